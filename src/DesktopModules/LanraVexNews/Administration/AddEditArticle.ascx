<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvriRen.Modules.LanraVexNews.Administration.AddEditArticle" %>
<%@ Register TagPrefix="dnn" Namespace="DotNetNuke.UI.UserControls" Assembly="DotNetNuke" %>
<asp:Panel ID="pnlMainWrapper" runat="server">
  <div><asp:Label ID="lblEditMessage" runat="server" Text="You have reached your article limit." Visible="false" /></div>
  <div><asp:Literal ID="liAdminNavigation" runat="server" /></div>
  <asp:Panel ID="pnlEditArticle" runat="server">
    <asp:HiddenField ID="hfUploadedDocs" runat="server" /> <asp:HiddenField ID="hfGUID" runat="server" /> <asp:HiddenField ID="hfImageLocaPicID" runat="server" />
    <asp:Panel ID="pnlImagelocalization" runat="server">
      <h3>Media localization</h3>
      <div><asp:Label ID="lblPortalDefLanguage" runat="server" Text="Default portal language:" /> <asp:Label ID="lblDefaultPortalLangugageImage" runat="server" /></div>
      <div><asp:Label ID="lblContentLocalizationLocalizedLanguages" runat="server" Text="Localized languages:" /> <asp:Label ID="lblContentLocalizationLocalizedLanguagesList" runat="server" /></div>
      <div>Language: <asp:DropDownList ID="ddlContentLocalizationSelectLanguage" runat="server" /> <asp:LinkButton ID="btnContentLocalizationCopyDefault" runat="server" Text="Copy default" /></div>
      <div><asp:Label ID="lblContentLocalizationMediaTitle" runat="server" Text="Title:" /> <asp:Label ID="lblContentLocalizationMediaTitleOriginal" runat="server" /></div>
      <div>Localized title: <asp:TextBox ID="tbContentLocalizationTitle" runat="server" /></div>
      <div><asp:Label ID="lblContentLocalizationMediaDescription" runat="server" Text="Description:" /> <asp:Label ID="lblContentLocalizationMediaDescriptionOriginal" runat="server" /></div>
      <div>Localized description: <dnn:TextEditor ID="txtGalleryDescriptionLocalized" runat="server" /></div>
      <div><asp:LinkButton ID="btnContentLocalizationUpdate" runat="server" Text="Update" /> <asp:LinkButton ID="btnContentLocalizationClose" runat="server" Text="Close" /></div>
    </asp:Panel>
    <asp:Panel ID="pnlContentLocalizationDetails" runat="server">
      <h3>Content localization</h3>
      <div><asp:Label ID="lblDefaultPortalLangugage" runat="server" Text="Default portal language" /></div>
      <div><asp:CheckBox ID="cbHideDefaultLocale" runat="server" Text="Hide the default language version" /></div>
      <div><asp:Label ID="lblLocLangArticle" runat="server" Text="Article localized to:" /> <asp:Label ID="lblLocalizedLanguages" runat="server" /></div>
      <div><asp:Label ID="lblCLSelectLanguage" runat="server" Text="Language:" /> <asp:DropDownList ID="ddlCLLanguageSelect" runat="server" /> <asp:LinkButton ID="lbCLCopyDefaults" runat="server" Text="Copy defaults" /> <asp:LinkButton ID="btnDeleteLocalization" runat="server" Text="Delete localization" /></div>
      <div>Title: <asp:TextBox ID="tbCLArticleTitle" runat="server" /> <asp:RequiredFieldValidator ID="rfvCLArticleTitle" runat="server" ControlToValidate="tbCLArticleTitle" ErrorMessage="A title is required." /></div>
      <div>Subtitle: <asp:TextBox ID="tbCLArticleSubtitle" runat="server" /></div>
      <div>Article URL: <asp:TextBox ID="tbxCLArticleURL" runat="server" /></div>
      <div>Title tag: <asp:TextBox ID="tbxCLTitleTag" runat="server" /></div>
      <div>Meta description: <asp:TextBox ID="tbxCLMetaDescription" runat="server" TextMode="MultiLine" Rows="4" /></div>
      <div>Meta keywords: <asp:TextBox ID="tbxCLMetaKeywords" runat="server" /></div>
      <div>Summary: <dnn:TextEditor ID="txtSummaryLocalized" runat="server" Visible="false" /></div>
      <div>Summary: <asp:TextBox ID="tbxSummaryLocalized" runat="server" TextMode="MultiLine" Rows="4" Visible="false" /> <asp:Label ID="lblSummaryLocalizedCountMaxChar" runat="server" /></div>
      <asp:Panel ID="pnlDetailTypeTextLocalization" runat="server">
        <div>Article text: <dnn:TextEditor ID="txtContentLocalized" runat="server" Visible="false" /></div>
        <div>Article text: <asp:TextBox ID="tbxContentLocalized" runat="server" TextMode="MultiLine" Rows="4" Visible="false" /> <asp:Label ID="lblContentLocalizedCountMaxChar" runat="server" /></div>
      </asp:Panel>
      <asp:Panel ID="pnlDetailTypePageLocalization" runat="server">
        <asp:Panel ID="pnlArticleDetailTypePageLoc" runat="server">
          <div>Page: <asp:DropDownList ID="ddlDetailTypePageLoc" runat="server" /></div>
        </asp:Panel>
        <div>URL: <dnn:UrlControl ID="ctlURLLoc" runat="server" /></div>
      </asp:Panel>
      <asp:Panel ID="pnlMainImageLocalization" runat="server">
        <div>Main image title: <asp:TextBox ID="tbMainImageTitleLozalization" runat="server" /></div>
        <div>Main image description: <asp:TextBox ID="tbMainImageDescriptionLozalization" runat="server" TextMode="MultiLine" Rows="4" /></div>
      </asp:Panel>
      <asp:Panel ID="pnlCustomFieldsLocalization" runat="server">
        <div><asp:PlaceHolder ID="phCustomFieldsLocalization" runat="server" /></div>
      </asp:Panel>
      <asp:Panel ID="pnlEventPaymentLocalization" runat="server">
        <div><asp:PlaceHolder ID="phEventPaymentByAttendees" runat="server" /></div>
      </asp:Panel>
      <div><asp:Label ID="lblErrorInfoMsg" runat="server" Visible="false" /></div>
      <div><asp:LinkButton ID="lbCLSaveLocalization" runat="server" Text="Save localization" /> <asp:LinkButton ID="lbCancelLocalization" runat="server" Text="Cancel" /></div>
    </asp:Panel>
    <asp:Panel ID="pnlMainEdit" runat="server">
      <div id="divContentLocalization" runat="server">
        <div><asp:LinkButton ID="lbLocalizeContent" runat="server" Text="Localize content" /></div>
      </div>
      <div>Title: <asp:TextBox ID="tbArticleTitle" runat="server" /> <asp:RequiredFieldValidator ID="rfvTitle" runat="server" ControlToValidate="tbArticleTitle" ErrorMessage="A title is required." /> <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="tbArticleTitle" ErrorMessage="The article title is required." /></div>
      <div id="pnlSubTitle" runat="server">
        <div>Subtitle: <asp:TextBox ID="txtSubtitle" runat="server" /></div>
      </div>
      <div id="pnlSEO" runat="server">
        <h3>SEO settings</h3>
        <div>Article URL: <asp:TextBox ID="tbArticleURL" runat="server" /></div>
        <div>Title tag: <asp:TextBox ID="tbTitleTag" runat="server" /></div>
        <div>Meta description: <asp:TextBox ID="tbMetaDescription" runat="server" TextMode="MultiLine" Rows="4" /></div>
        <div>Meta keywords: <asp:TextBox ID="tbMetaKeywords" runat="server" /></div>
        <asp:Panel ID="pnlOpenGraphMetaTagsTemplateSelection" runat="server">
          <div>Open Graph template: <asp:DropDownList ID="ddlOpenGraphTemplate" runat="server" /></div>
        </asp:Panel>
        <div>Open Graph meta tags: <asp:TextBox ID="tbOpenGraphMetaTags" runat="server" TextMode="MultiLine" Rows="4" /></div>
        <asp:Panel ID="pnlTwitterCardsTemplateSelection" runat="server">
          <div>Twitter Cards template: <asp:DropDownList ID="ddlTwitterCardsTemplate" runat="server" /></div>
        </asp:Panel>
        <div>Twitter Card meta tags: <asp:TextBox ID="tbTwitterCardMetaTags" runat="server" TextMode="MultiLine" Rows="4" /></div>
        <asp:Panel ID="pnlStructuredDataTemplateSelection" runat="server">
          <div>Structured data template: <asp:DropDownList ID="ddlStructuredDataTemplate" runat="server" /></div>
        </asp:Panel>
        <div>Structured data (JSON-LD): <asp:TextBox ID="tbStructuredDataJSON" runat="server" TextMode="MultiLine" Rows="4" /> <asp:CustomValidator ID="cvStructuredDataJSON" runat="server" ControlToValidate="tbStructuredDataJSON" ErrorMessage="The structured data is not valid JSON." /></div>
      </div>
      <div id="pnlCategoriesSelection" runat="server">
        <h3>Categories</h3>
        <div><asp:UpdateProgress ID="uppCategorySelection" runat="server" AssociatedUpdatePanelID="upCategorySelection"><ProgressTemplate>Loading...</ProgressTemplate></asp:UpdateProgress></div>
        <asp:UpdatePanel ID="upCategorySelection" runat="server">
          <ContentTemplate>
            <div><asp:Label ID="lblCategoryPermissionsInfo" runat="server" Text="Select the categories of the article." /></div>
            <div><asp:Label ID="lblCategorySelectError" runat="server" Visible="false" /></div>
            <div><asp:LinkButton ID="lblCategorySelectionExpandAll" runat="server" Text="Expand all" /> <asp:LinkButton ID="lblCategorySelectionCollapseAll" runat="server" Text="Collapse all" /></div>
            <div><asp:TreeView ID="tvCatAndSubCat" runat="server" ShowCheckBoxes="All" /></div>
          </ContentTemplate>
        </asp:UpdatePanel>
      </div>
      <div id="pnlSummary" runat="server">
        <h3>Summary</h3>
        <div>Summary: <dnn:TextEditor ID="txtSummary" runat="server" Visible="false" /></div>
        <div>Summary: <asp:TextBox ID="tbxSummary" runat="server" TextMode="MultiLine" Rows="4" Visible="false" /> <asp:Label ID="lblSummaryCountMaxChar" runat="server" /></div>
      </div>
      <div id="pnlDetailTypeSelection" runat="server">
        <h3>Article detail type</h3>
        <div><asp:RadioButtonList ID="rblDetailType" runat="server" /></div>
      </div>
      <div id="pnlDetailTypePanels" runat="server">
        <asp:Panel ID="pnlDetailTypeText" runat="server">
          <div>Article text: <dnn:TextEditor ID="txtContent" runat="server" Visible="false" /></div>
          <div>Article text: <asp:TextBox ID="tbxContent" runat="server" TextMode="MultiLine" Rows="4" Visible="false" /> <asp:Label ID="lblContentCountMaxChar" runat="server" /></div>
          <div>Tokens: <asp:TextBox ID="tbTokenList" runat="server" TextMode="MultiLine" Rows="4" /></div>
        </asp:Panel>
        <asp:Panel ID="pnlDetailTypePage" runat="server">
          <asp:Panel ID="pnlArticleDetailTypePage" runat="server">
            <div>Page: <asp:DropDownList ID="ddlDetailTypePage" runat="server" /></div>
          </asp:Panel>
          <div>URL: <dnn:UrlControl ID="ctlURL" runat="server" /></div>
          <div><asp:Label ID="lblSelectDetailTarget" runat="server" Text="Open in:" /> <asp:DropDownList ID="ddlDetailTarget" runat="server" /></div>
        </asp:Panel>
      </div>
      <div><asp:UpdateProgress ID="uppArticleTags" runat="server" AssociatedUpdatePanelID="upArticleTags"><ProgressTemplate>Loading...</ProgressTemplate></asp:UpdateProgress></div>
      <asp:UpdatePanel ID="upArticleTags" runat="server">
        <ContentTemplate>
          <asp:Panel ID="pnlAddTags" runat="server">
            <h3>Tags</h3>
            <div>Tags (comma separated): <asp:TextBox ID="tbTags" runat="server" /></div>
            <div><asp:LinkButton ID="lbAllAddedTags" runat="server" Text="All tags" /> <asp:LinkButton ID="lbMostPopularTags" runat="server" Text="Most popular tags" /> <asp:LinkButton ID="lbLastAddedTags" runat="server" Text="Last added tags" /></div>
            <div><asp:DataList ID="dlListOfExistingTags" runat="server" /></div>
            <%-- gvTagsPaging: DataSourceID="odsGetTagsByName" (or odsGetTagsByModified / odsGetTagsByPopularity, as the tag list shown) when its library lands --%>
            <div><asp:GridView ID="gvTagsPaging" runat="server" AutoGenerateColumns="false"></asp:GridView></div>
          </asp:Panel>
          <asp:Panel ID="pnlYouCanNotAddMoreTags" runat="server">
            <div><asp:Label ID="lblYouCanNotAddMoreTags" runat="server" /></div>
          </asp:Panel>
        </ContentTemplate>
      </asp:UpdatePanel>
      <div><asp:UpdateProgress ID="upArticleImagesProgress" runat="server" AssociatedUpdatePanelID="upArticleImages"><ProgressTemplate>Loading...</ProgressTemplate></asp:UpdateProgress></div>
      <asp:UpdatePanel ID="upArticleImages" runat="server">
        <ContentTemplate>
          <asp:Panel ID="pnlArticleImage" runat="server">
            <h3>Main article image</h3>
            <div><asp:Image ID="imgArticleImage" runat="server" Visible="false" /></div>
            <div><asp:CheckBox ID="cbShowMainArticleImageList" runat="server" Text="Show the main image in the article list" /></div>
            <div><asp:CheckBox ID="cbShowMainArticleImage" runat="server" Text="Show the main image in the article details" /></div>
            <div id="rblSelectMainImageEmbedTypeDiv" runat="server">
              <div>Main image embed type: <asp:RadioButtonList ID="rblSelectMainImageEmbedType" runat="server" /></div>
            </div>
            <div><asp:LinkButton ID="btnRemoveArticleImage" runat="server" Text="Remove article image" /></div>
            <asp:Panel ID="pnlDetailsimage" runat="server">
              <div id="divAddDetailsImage" runat="server">
                <div><asp:CheckBox ID="cbAddDetailsImage" runat="server" Text="Add a different image for the article details" /></div>
              </div>
              <div><div id="divAddDetailsImageMessage" runat="server">Select the details image in the gallery.</div></div>
              <div><asp:Image ID="imgDetailsArticleImage" runat="server" Visible="false" /></div>
              <div id="divRemoveDetailsImage" runat="server">
                <div><asp:LinkButton ID="lbRemoveDetailsImage" runat="server" Text="Remove details image" /></div>
              </div>
            </asp:Panel>
            <asp:Panel ID="pnlImageTitleDescription" runat="server">
              <div><asp:HyperLink ID="hlOpenImageTitleDescriptionOptions" runat="server" Text="Image title and description" /></div>
              <asp:Panel ID="pnlImageTitleDescriptionOptions" runat="server">
                <div>Image title: <asp:TextBox ID="tbMainImageTitle" runat="server" /></div>
                <div>Image description: <asp:TextBox ID="tbMainImageDescription" runat="server" TextMode="MultiLine" Rows="4" /></div>
              </asp:Panel>
            </asp:Panel>
          </asp:Panel>
          <asp:Panel ID="pnlIncludedGalleries" runat="server">
            <h3>Galleries included</h3>
            <div><asp:Repeater ID="repIncludedGalleries" runat="server" /></div>
            <asp:Panel ID="pnlViewGallerySettings" runat="server">
              <div><asp:HyperLink ID="lbGallerySettings" runat="server" Text="Gallery settings" /></div>
              <asp:Panel ID="pnlGallerySettings" runat="server">
                <table id="tblCommonGallerySettings" runat="server">
                  <tr>
                    <td>
                      <div>Gallery display type: <asp:DropDownList ID="ddlGalleryDisplayType" runat="server" /></div>
                      <div>Gallery position: <asp:DropDownList ID="ddlGalleryPosition" runat="server" /></div>
                      <div>Layout: <asp:RadioButtonList ID="rblFixedResponsiveLayoutTypeSelect" runat="server" /></div>
                    </td>
                  </tr>
                </table>
                <table>
                  <tr id="trGalleryLightboxSelection" runat="server">
                    <td>
                      <div>Lightbox: <asp:RadioButtonList ID="rblGalleryLightbox" runat="server" /></div>
                    </td>
                  </tr>
                </table>
                <asp:Panel ID="pnlChameleonGallery" runat="server">
                  <div>Width: <asp:TextBox ID="tbxGalleryWidth" runat="server" /> <asp:Label ID="lblChamMainPanelWidthType" runat="server" Text="%" /> <asp:RequiredFieldValidator ID="rfvRhumbImageWidth" runat="server" ControlToValidate="tbxGalleryWidth" ErrorMessage="The width is required." /> <asp:CompareValidator ID="cvtbxGalleryWidth" runat="server" ControlToValidate="tbxGalleryWidth" ErrorMessage="The width must be a whole number." Operator="DataTypeCheck" Type="Integer" /> <asp:RangeValidator ID="rvtbxGalleryWidth" runat="server" ControlToValidate="tbxGalleryWidth" ErrorMessage="The width must be between 1 and 100 percent." Type="Integer" MinimumValue="1" MaximumValue="100" /></div>
                  <div>Height: <asp:TextBox ID="tbxGalleryHeight" runat="server" /> <asp:Label ID="lblChamMainPanelHeightType" runat="server" Text="px" /> <asp:DropDownList ID="ddlChameleonGalleryHeightType" runat="server" /> <asp:RequiredFieldValidator ID="rfvtbxGalleryHeight" runat="server" ControlToValidate="tbxGalleryHeight" ErrorMessage="The height is required." /> <asp:CompareValidator ID="cvtbxGalleryHeight" runat="server" ControlToValidate="tbxGalleryHeight" ErrorMessage="The height must be a whole number." Operator="DataTypeCheck" Type="Integer" /> <asp:RangeValidator ID="rvtbxGalleryHeight" runat="server" ControlToValidate="tbxGalleryHeight" ErrorMessage="The height must be between 1 and 5000." Type="Integer" MinimumValue="1" MaximumValue="5000" /></div>
                  <table>
                    <tr id="trChameleonResponsiveMainImageWidth" runat="server">
                      <td>
                        <div>Main image width: <asp:TextBox ID="tbxChameleonResponsiveMainImageWidth" runat="server" /> <asp:Label ID="lblChameleonResponsiveMainImageWidthPX" runat="server" Text="px" /> <asp:RequiredFieldValidator ID="rfvtbxChameleonResponsiveMainImageWidth" runat="server" ControlToValidate="tbxChameleonResponsiveMainImageWidth" ErrorMessage="The main image width is required." /> <asp:CompareValidator ID="cvChameleonResponsiveMainImageWidth" runat="server" ControlToValidate="tbxChameleonResponsiveMainImageWidth" ErrorMessage="The main image width must be a whole number." Operator="DataTypeCheck" Type="Integer" /></div>
                      </td>
                    </tr>
                    <tr id="trChameleonResponsiveMainImageHeight" runat="server">
                      <td>
                        <div>Main image height: <asp:TextBox ID="tbxChameleonResponsiveMainImageHeight" runat="server" /> <asp:Label ID="lblChameleonResponsiveMainImageHeightPX" runat="server" Text="px" /> <asp:RequiredFieldValidator ID="rfvtbxChameleonResponsiveMainImageHeight" runat="server" ControlToValidate="tbxChameleonResponsiveMainImageHeight" ErrorMessage="The main image height is required." /> <asp:CompareValidator ID="cvChameleonResponsiveMainImageHeight" runat="server" ControlToValidate="tbxChameleonResponsiveMainImageHeight" ErrorMessage="The main image height must be a whole number." Operator="DataTypeCheck" Type="Integer" /></div>
                      </td>
                    </tr>
                  </table>
                  <div>JPEG quality: <asp:TextBox ID="tbChameleonJpegQuality" runat="server" /> <asp:RequiredFieldValidator ID="rfvChameleonJpegQuality" runat="server" ControlToValidate="tbChameleonJpegQuality" ErrorMessage="The JPEG quality is required." /> <asp:RangeValidator ID="rvChameleonJpegQuality" runat="server" ControlToValidate="tbChameleonJpegQuality" ErrorMessage="The JPEG quality must be between 1 and 100." Type="Integer" MinimumValue="1" MaximumValue="100" /></div>
                  <div>Resize method: <asp:RadioButtonList ID="rblChameleonResizeMethod" runat="server" /></div>
                  <div>Layout: <asp:DropDownList ID="ddlChameleonLayout" runat="server" /></div>
                  <div>Theme: <asp:DropDownList ID="ddlChameleonGalleryThemeSelect" runat="server" /></div>
                  <div>Theme styling: <asp:DropDownList ID="ddlChameleonGalleryThemeSelectStyling" runat="server" /></div>
                  <table>
                    <tr id="trChameleonShowLinkToGravityGallery" runat="server">
                      <td>
                        <div><asp:CheckBox ID="cbChameleonOpenDetailsInGravityGallery" runat="server" Text="Open details in Gravity gallery" /></div>
                      </td>
                    </tr>
                    <tr id="trChameleonGravityGalleryInstances" runat="server">
                      <td>
                        <div>Gravity gallery instance: <asp:DropDownList ID="ddlChameleonGravityGalleryInstances" runat="server" /> <asp:RequiredFieldValidator ID="rfvChameleonGravityGalleryInstances" runat="server" ControlToValidate="ddlChameleonGravityGalleryInstances" ErrorMessage="Select a Gravity gallery instance." /></div>
                      </td>
                    </tr>
                  </table>
                </asp:Panel>
                <asp:Panel ID="pnlLightboxGallery" runat="server">
                  <div>Gallery theme: <asp:DropDownList ID="ddlGalleryTheme" runat="server" /></div>
                  <div>Thumbnail width: <asp:TextBox ID="tbGIThumbnailWidth" runat="server" /> <asp:RequiredFieldValidator ID="rfvGIThumbanilWidth" runat="server" ControlToValidate="tbGIThumbnailWidth" ErrorMessage="The thumbnail width is required." /> <asp:CompareValidator ID="cvGIThumbnailWidth" runat="server" ControlToValidate="tbGIThumbnailWidth" ErrorMessage="The thumbnail width must be a whole number." Operator="DataTypeCheck" Type="Integer" /></div>
                  <div>Thumbnail height: <asp:TextBox ID="tbGIThumbnailHeight" runat="server" /> <asp:RequiredFieldValidator ID="rfvGIThumbanilHeight" runat="server" ControlToValidate="tbGIThumbnailHeight" ErrorMessage="The thumbnail height is required." /> <asp:CompareValidator ID="cvGIThumbnailHeight" runat="server" ControlToValidate="tbGIThumbnailHeight" ErrorMessage="The thumbnail height must be a whole number." Operator="DataTypeCheck" Type="Integer" /></div>
                  <table>
                    <tr id="trGIJpegQuality" runat="server">
                      <td>
                        <div>JPEG quality: <asp:TextBox ID="tbGIJpegQuality" runat="server" /> <asp:RequiredFieldValidator ID="rfvGIJpegQuality" runat="server" ControlToValidate="tbGIJpegQuality" ErrorMessage="The JPEG quality is required." /> <asp:RangeValidator ID="rvGIJpegQuality" runat="server" ControlToValidate="tbGIJpegQuality" ErrorMessage="The JPEG quality must be between 1 and 100." Type="Integer" MinimumValue="1" MaximumValue="100" /></div>
                      </td>
                    </tr>
                  </table>
                  <div>Items per page: <asp:TextBox ID="tbGIItemsPerPage" runat="server" /> <asp:RequiredFieldValidator ID="rfvGIItemsPerPage" runat="server" ControlToValidate="tbGIItemsPerPage" ErrorMessage="The number of items per page is required." /> <asp:CompareValidator ID="cvGINumber" runat="server" ControlToValidate="tbGIItemsPerPage" ErrorMessage="The number of items per page must be a whole number." Operator="DataTypeCheck" Type="Integer" /></div>
                  <div>Number of columns: <asp:TextBox ID="tbNumberOfColumns" runat="server" /> <asp:RequiredFieldValidator ID="rfvGIItemsPerPage0" runat="server" ControlToValidate="tbNumberOfColumns" ErrorMessage="The number of columns is required." /> <asp:CompareValidator ID="cvGINumber0" runat="server" ControlToValidate="tbNumberOfColumns" ErrorMessage="The number of columns must be a whole number." Operator="DataTypeCheck" Type="Integer" /></div>
                  <div>Resize method: <asp:RadioButtonList ID="rblLightboxGalleryResizeMethod" runat="server" /></div>
                  <div><asp:CheckBox ID="cbGIDisplayItemTitle" runat="server" Text="Display item title" /></div>
                  <div><asp:CheckBox ID="cbGIDisplayItemDescription" runat="server" Text="Display item description" /></div>
                  <table>
                    <tr id="rowOldGalleryTitleLightbox" runat="server">
                      <td>
                        <div><asp:CheckBox ID="cbGIDisplayItemTitleLightBox" runat="server" Text="Display item title in lightbox" /></div>
                      </td>
                    </tr>
                    <tr id="rowOldGalleryDescriptionLightbox" runat="server">
                      <td>
                        <div><asp:CheckBox ID="cbGIDisplayItemDescriptionLightBox" runat="server" Text="Display item description in lightbox" /></div>
                      </td>
                    </tr>
                  </table>
                </asp:Panel>
                <asp:Panel ID="pnlGravityGallerySettings" runat="server">
                  <div>Thumbnail width: <asp:TextBox ID="tbGravityGalleryThumbnailWidth" runat="server" /></div>
                  <div>Thumbnail height: <asp:TextBox ID="tbGravityGalleryThumbnailHeight" runat="server" /></div>
                  <div>Items per page: <asp:TextBox ID="tbGravityGalleryItemsPerPage" runat="server" /></div>
                  <div>JPEG quality: <asp:TextBox ID="tbGravityGalleryJpegQuality" runat="server" /> <asp:RequiredFieldValidator ID="rfvGravityGalleryJpegQuality" runat="server" ControlToValidate="tbGravityGalleryJpegQuality" ErrorMessage="The JPEG quality is required." /> <asp:RangeValidator ID="rvGravityGalleryJpegQuality" runat="server" ControlToValidate="tbGravityGalleryJpegQuality" ErrorMessage="The JPEG quality must be between 1 and 100." Type="Integer" MinimumValue="1" MaximumValue="100" /></div>
                  <div><asp:CheckBox ID="cbGravityGalleryEnablePagination" runat="server" Text="Enable pagination" /></div>
                  <div>Resize method: <asp:RadioButtonList ID="rblGravityGalleryResizeMethod" runat="server" /></div>
                  <div><asp:CheckBox ID="cbGravityGalleryDisplayTitle" runat="server" Text="Display title" /></div>
                  <div><asp:CheckBox ID="cbGravityGalleryDisplayDescription" runat="server" Text="Display description" /></div>
                  <div><asp:CheckBox ID="cbGravityGalleryDisplayTitleInLightbox" runat="server" Text="Display title in lightbox" /></div>
                  <div><asp:CheckBox ID="cbGravityGalleryDisplayDescriptionInLightbox" runat="server" Text="Display description in lightbox" /></div>
                  <div><asp:CheckBox ID="cbShowLinkToGravityGallery" runat="server" Text="Show link to Gravity gallery" /></div>
                  <table>
                    <tr id="trGravityGalleryInstances" runat="server">
                      <td>
                        <div>Gravity gallery instance: <asp:DropDownList ID="ddlGravityGalleryInstances" runat="server" /> <asp:RequiredFieldValidator ID="rfvGravityGalleryInstances" runat="server" ControlToValidate="ddlGravityGalleryInstances" ErrorMessage="Select a Gravity gallery instance." /></div>
                      </td>
                    </tr>
                  </table>
                </asp:Panel>
              </asp:Panel>
            </asp:Panel>
          </asp:Panel>
          <div><asp:LinkButton ID="lbArticleGalleryImages" runat="server" Text="Article gallery" /> <asp:LinkButton ID="lbSharedArticleGalleryImages" runat="server" Text="Shared gallery" /> <asp:LinkButton ID="lbCustomGallery" runat="server" Text="Custom gallery" /></div>
          <asp:Panel ID="pnlCustomIntegrationAndUpload" runat="server">
            <h3>Custom gallery</h3>
            <div><asp:Label ID="lblCategorySelect" runat="server" Text="Category:" /> <asp:DropDownList ID="ddlCategories" runat="server" /></div>
            <div><asp:Label ID="lblGallerySelect" runat="server" Text="Gallery:" /> <asp:DropDownList ID="ddlGaleries" runat="server" /> <asp:LinkButton ID="btnRefrehsData" runat="server" Text="Refresh" /> <asp:LinkButton ID="btnIntegGallery" runat="server" Text="Include gallery in article" /></div>
            <asp:Panel ID="pnlGalleryMediaUpload" runat="server">
              <div>Add media: <asp:RadioButtonList ID="rblCustomGalleryUploadType" runat="server" /></div>
              <asp:Panel ID="pnlCustomGalleryUploadImages" runat="server">
                <div id="galleryUploadifyContainer" runat="server">
                  <div>File: <asp:FileUpload ID="GalfileInput" runat="server" /></div>
                </div>
                <div id="galleryFineUploaderContainer" runat="server">
                  <div><asp:Label ID="galleryFineUploaderSelectFiles" runat="server" Text="Select files" /> <asp:Label ID="galleryFineUploaderStartUpload" runat="server" Text="Start upload" /> <asp:Label ID="galleryFineUploaderDragImagesHere" runat="server" Text="Drop images here" /></div>
                </div>
              </asp:Panel>
              <asp:Panel ID="pnlCustomGalleryAddImagesFromServer" runat="server">
                <div>File on the server: <dnn:UrlControl ID="urlAddCustomGalleryImagesFromServer" runat="server" /></div>
                <div><asp:Label ID="lblAddCustomGalleryImagesFromServerMessage" runat="server" Visible="false" /></div>
                <div><asp:LinkButton ID="lbAddCustomGalleryImageFromServer" runat="server" Text="Add from server" /></div>
              </asp:Panel>
              <div><asp:Label ID="lblCustomAddEmbedToGallery" runat="server" Text="Embed video (URL):" /> <asp:TextBox ID="tbCustomEmbedVideoURL" runat="server" /> <asp:LinkButton ID="lbCustomAddEmedVideoToGallery" runat="server" Text="Add video" /> <asp:CustomValidator ID="cvCustomAddEmbedVideo" runat="server" ControlToValidate="tbCustomEmbedVideoURL" ErrorMessage="The video URL is not supported." /> <asp:RequiredFieldValidator ID="rfvCustomAddEmbedVideoURL" runat="server" ControlToValidate="tbCustomEmbedVideoURL" ErrorMessage="Enter the video URL." /></div>
            </asp:Panel>
          </asp:Panel>
          <asp:Panel ID="pnlArticleGalleryUpload" runat="server">
            <asp:Panel ID="pnlEmptyGallery" runat="server">
              <div><asp:LinkButton ID="ibAddImages" runat="server" Text="Add images" /></div>
            </asp:Panel>
            <asp:Panel ID="pnlYouCanNotAddMedia" runat="server">
              <div><asp:Label ID="lblYouCanNotAddMedia" runat="server" /></div>
            </asp:Panel>
            <asp:Panel ID="pnlDisplayArticleGallery" runat="server">
              <div><asp:LinkButton ID="ibDisplayArticleGallery" runat="server" Text="Display gallery with article" /></div>
            </asp:Panel>
            <asp:Panel ID="pnlRemoveArticleGallery" runat="server">
              <div><asp:LinkButton ID="lbRemoveDisplayArticleGallery" runat="server" Text="Do not display gallery with article" /></div>
            </asp:Panel>
            <asp:Panel ID="pnlArticleGalleryAddMedia" runat="server" Visible="false">
              <asp:Panel ID="pnlArticleGalleryImageUpload" runat="server">
                <div>Add media: <asp:RadioButtonList ID="rblArticleGalleryUploadType" runat="server" /></div>
                <asp:Panel ID="pnlArticleGalleryUploadImages" runat="server">
                  <div id="articleUploadifyContainer" runat="server">
                    <div>File: <asp:FileUpload ID="fileInput" runat="server" /></div>
                  </div>
                  <div id="articleFineUploaderContainer" runat="server">
                    <div><asp:Label ID="lblArticleFineUploaderSelectFiles" runat="server" /> <asp:Label ID="lblArticleFineUploaderStartUpload" runat="server" Text="Start upload" /> <asp:Label ID="lblArticleFineUploaderDragImagesHere" runat="server" Text="Drop images here" /></div>
                  </div>
                </asp:Panel>
                <asp:Panel ID="pnlArticleGalleryAddImagesFromServer" runat="server">
                  <div>File on the server: <dnn:UrlControl ID="urlAddGalleryImagesFromServer" runat="server" /></div>
                  <div><asp:Label ID="lblAddGalleryImagesFromServerMessage" runat="server" Visible="false" /></div>
                  <div><asp:LinkButton ID="lbAddGalleryImageFromServer" runat="server" Text="Add from server" /></div>
                </asp:Panel>
              </asp:Panel>
              <div id="divYouCanNotUploadMoreImages" runat="server">
                <div><asp:Label ID="lblYouCanNotUploadMoreImages" runat="server" /></div>
              </div>
              <asp:Panel ID="pnlArticleGalleryAddVideo" runat="server">
                <div><asp:Label ID="lblAddEmbedToGallery" runat="server" Text="Embed video (URL):" /> <asp:TextBox ID="tbEmbedVideoURL" runat="server" /> <asp:LinkButton ID="lbAddEmedVideoToGallery" runat="server" Text="Add video" /> <asp:CustomValidator ID="cvMainGalleryAddEmbedVideo" runat="server" ControlToValidate="tbEmbedVideoURL" ErrorMessage="The video URL is not supported." /> <asp:RequiredFieldValidator ID="rfvAddEmbedVideoURL" runat="server" ControlToValidate="tbEmbedVideoURL" ErrorMessage="Enter the video URL." /></div>
                <div id="divUploadToWistiaService" runat="server">
                  <div><asp:Label ID="lblUploadToWistiaService" runat="server" Text="Upload to Wistia:" /> <asp:FileUpload ID="fuWistiaVideoFileInput" runat="server" /> <asp:Button ID="btnWistiaSingleUpload" runat="server" Text="Upload" /></div>
                  <div><asp:Label ID="lblWistiaSingleUploadMessage" runat="server" /></div>
                </div>
                <div id="divUploadToVimeoService" runat="server">
                  <div><asp:Label ID="lblUploadToVimeoService" runat="server" Text="Upload to Vimeo:" /> <asp:FileUpload ID="fuVimeoVideoFileInput" runat="server" /> <asp:Button ID="btnVimeoSingleUpload" runat="server" Text="Upload" /></div>
                  <div><asp:Label ID="lblVimeoSingleUploadMessage" runat="server" /></div>
                </div>
              </asp:Panel>
              <div id="divYouCanNotAddMoreVideos" runat="server">
                <div><asp:Label ID="lblYouCanNotAddMoreVideos" runat="server" /></div>
              </div>
            </asp:Panel>
          </asp:Panel>
          <asp:Panel ID="pnlSharedGalleryUpload" runat="server">
            <div>Add media: <asp:RadioButtonList ID="rblSharedGalleryUploadType" runat="server" /></div>
            <asp:Panel ID="pnlSharedGalleryUploadImages" runat="server">
              <div id="sharedUploadifyContainer" runat="server">
                <div>File: <asp:FileUpload ID="SharedfileInput" runat="server" /></div>
              </div>
              <div id="sharedFineUploaderContainer" runat="server">
                <div><asp:Label ID="sharedFineUploaderSelectFiles" runat="server" Text="Select files" /> <asp:Label ID="sharedFineUploaderStartUpload" runat="server" Text="Start upload" /> <asp:Label ID="sharedFineUploaderDragImagesHere" runat="server" Text="Drop images here" /></div>
              </div>
            </asp:Panel>
            <asp:Panel ID="pnlSharedGalleryAddImagesFromServer" runat="server">
              <div>File on the server: <dnn:UrlControl ID="urlAddSharedGalleryImagesFromServer" runat="server" /></div>
              <div><asp:Label ID="lblAddSharedGalleryImagesFromServerMessage" runat="server" Visible="false" /></div>
              <div><asp:LinkButton ID="lbSharedAddGalleryImageFromServer" runat="server" Text="Add from server" /></div>
            </asp:Panel>
            <div><asp:Label ID="lblSharedAddEmbedToGallery" runat="server" Text="Embed video (URL):" /> <asp:TextBox ID="tbSharedEmbedVideoURL" runat="server" /> <asp:LinkButton ID="lbSharedAddEmedVideoToGallery" runat="server" Text="Add video" /> <asp:CustomValidator ID="cvSharedAddEmbedVideo" runat="server" ControlToValidate="tbSharedEmbedVideoURL" ErrorMessage="The video URL is not supported." /> <asp:RequiredFieldValidator ID="rfvSharedAddEmbedVideoURL" runat="server" ControlToValidate="tbSharedEmbedVideoURL" ErrorMessage="Enter the video URL." /></div>
          </asp:Panel>
          <div><asp:Button ID="galleryUploadComplete" runat="server" Text="Refresh gallery" /></div>
          <%-- gvArticleMediaList: DataSourceID="odsArticleImages" (odsSharedImages for the shared gallery) when its library lands --%>
          <div><asp:GridView ID="gvArticleMediaList" runat="server" AutoGenerateColumns="false"></asp:GridView></div>
          <div id="divGalleryOrderBy" runat="server">
            <div><asp:Label ID="lblGalleryOrderBy" runat="server" Text="Order by:" /> <asp:DropDownList ID="ddlGalleryOrderBy" runat="server" /></div>
          </div>
          <div id="mediaPageManagment" runat="server">
            <div><asp:Label ID="lblGalSetThenumberOfItems" runat="server" Text="Items per page:" /> <asp:DropDownList ID="ddlArticleViewNumberOfItems" runat="server" /></div>
          </div>
          <asp:HiddenField ID="hfGalID" runat="server" /> <asp:HiddenField ID="hfResizeHeight" runat="server" /> <asp:HiddenField ID="hfResizeWidth" runat="server" /> <asp:HiddenField ID="hfResize" runat="server" /> <asp:HiddenField ID="hfSharedGalID" runat="server" /> <asp:HiddenField ID="hfImageChanged" runat="server" /> <asp:HiddenField ID="hfMainArticlePictureID" runat="server" /> <asp:HiddenField ID="hfDetailsArticlePictureID" runat="server" /> <asp:HiddenField ID="curentActiveGalleryId" runat="server" />
          <asp:Panel ID="pnlCustomGalleryManager" runat="server">
            <div><asp:HyperLink ID="hlOpenGallery" runat="server" Text="Open gallery" /></div>
          </asp:Panel>
        </ContentTemplate>
      </asp:UpdatePanel>
      <asp:Panel ID="pnlDocumentUpload" runat="server">
        <h3>Documents</h3>
        <div>Add document: <asp:RadioButtonList ID="rblAddDocumentType" runat="server" /></div>
        <div id="divAddDocuments" runat="server">
          <asp:Panel ID="pnlAddDocument" runat="server">
            <asp:Panel ID="pnlUploadDocuments" runat="server">
              <div>Upload type: <asp:RadioButtonList ID="rblDocumentUploadType" runat="server" /></div>
              <div id="divAddDocumentFineUploader" runat="server">
                <div><asp:Label ID="lblDocumentFineUploaderSelect" runat="server" Text="Select files" /> <asp:Label ID="lblDocumentFineUploaderStart" runat="server" Text="Start upload" /> <asp:Label ID="lblDocumentFineUploaderDrag" runat="server" Text="Drop files here" /></div>
              </div>
              <div id="divAddDocumentStandardUploader" runat="server">
                <div><asp:Label ID="lblDocUploadmessage" runat="server" Visible="false" /></div>
                <div>File: <asp:FileUpload ID="fuDocFileUpload" runat="server" /> <asp:LinkButton ID="btnDocUpload" runat="server" Text="Upload" /></div>
              </div>
            </asp:Panel>
            <asp:Panel ID="pnlAddDocumentsFromServer" runat="server">
              <div>File on the server: <dnn:UrlControl ID="urlAddDocumentsFromServer" runat="server" /></div>
              <div><asp:Label ID="lblAddDocumentsFromServerMessage" runat="server" Visible="false" /></div>
              <div><asp:LinkButton ID="lbAddDocumentsFromServer" runat="server" Text="Add from server" /></div>
            </asp:Panel>
          </asp:Panel>
          <asp:Panel ID="pnlAddExistingDocument" runat="server">
            <div><asp:Label ID="lblAddDocumentInfo" runat="server" Visible="false" /></div>
            <div>Search documents: <asp:TextBox ID="tbxDocumentText" runat="server" /></div>
            <div>Document ID: <asp:TextBox ID="tbxExistingDocumentID" runat="server" /> <asp:RequiredFieldValidator ID="rfvExistingDocumentID" runat="server" ControlToValidate="tbxExistingDocumentID" ErrorMessage="Enter the document ID." /> <asp:CompareValidator ID="cvExistingDocumentID" runat="server" ControlToValidate="tbxExistingDocumentID" ErrorMessage="The document ID must be a whole number." Operator="DataTypeCheck" Type="Integer" /></div>
            <div><asp:LinkButton ID="btnAddExistingDocument" runat="server" Text="Add document" /></div>
          </asp:Panel>
        </div>
        <div id="divYouCanNotAddMoreDocuments" runat="server">
          <div><asp:Label ID="lblYouCanNotAddMoreDocuments" runat="server" /></div>
        </div>
        <div><asp:GridView ID="gvArticleDocuments" runat="server" AutoGenerateColumns="false"></asp:GridView></div>
        <div><asp:Button ID="btnDocUploadRefresh" runat="server" Text="Refresh documents" /></div>
      </asp:Panel>
      <asp:Panel ID="pnlLinksIncluded" runat="server">
        <h3>Links</h3>
        <div><asp:UpdateProgress ID="uppLinksIncluded" runat="server" AssociatedUpdatePanelID="upLinksIncluded"><ProgressTemplate>Loading...</ProgressTemplate></asp:UpdateProgress></div>
        <asp:UpdatePanel ID="upLinksIncluded" runat="server">
          <ContentTemplate>
            <div><asp:PlaceHolder ID="phincludeAutoComplete" runat="server" /></div>
            <div>Link type: <asp:RadioButtonList ID="rblCreateLinkType" runat="server" /></div>
            <div id="divAddLinks" runat="server">
              <div><asp:Label ID="lblLinksInfo" runat="server" /></div>
              <asp:Panel ID="pnlLinksCreateNewWrapper" runat="server">
                <asp:Panel ID="pnlAddCustomLink" runat="server">
                  <div><asp:Label ID="lblCustomLink" runat="server" Text="Link URL:" /> <asp:TextBox ID="tbxCustomLink" runat="server" /> <asp:RequiredFieldValidator ID="rfvtbxCustomLink" runat="server" ControlToValidate="tbxCustomLink" ErrorMessage="Enter the link URL." /></div>
                </asp:Panel>
                <asp:Panel ID="pnlAddLinkPage" runat="server">
                  <div>Page: <dnn:UrlControl ID="urlLinksIncluded" runat="server" /></div>
                </asp:Panel>
                <asp:Panel ID="pnlAddNewsArticleLink" runat="server">
                  <div><asp:Label ID="lblSearchArticleText" runat="server" Text="Search article:" /> <asp:TextBox ID="tbxSearchText" runat="server" /></div>
                  <div>Article ID: <asp:TextBox ID="tbxExistingArticleID" runat="server" /> <asp:RequiredFieldValidator ID="rfvNewsArticleID" runat="server" ControlToValidate="tbxExistingArticleID" ErrorMessage="Select an article." /></div>
                </asp:Panel>
                <div><asp:Label ID="lblLinkTitle" runat="server" Text="Link title:" /> <asp:TextBox ID="tbxLinkTitle" runat="server" /></div>
                <div><asp:Label ID="lblLinkDescription" runat="server" Text="Link description:" /> <asp:TextBox ID="tbxLinkDescription" runat="server" TextMode="MultiLine" Rows="4" /></div>
              </asp:Panel>
              <asp:Panel ID="pnlLinksAddExistingLink" runat="server">
                <div><asp:Label ID="lblSearchLinkText" runat="server" Text="Search links:" /> <asp:TextBox ID="tbxSearchLinkText" runat="server" /></div>
                <div><asp:Label ID="lblExistingLinksID" runat="server" Text="Link ID:" /> <asp:TextBox ID="tbxExistingLinksID" runat="server" /> <asp:RequiredFieldValidator ID="rfvExistingLinksID" runat="server" ControlToValidate="tbxExistingLinksID" ErrorMessage="Enter the link ID." /> <asp:CompareValidator ID="cvExistingLinksID" runat="server" ControlToValidate="tbxExistingLinksID" ErrorMessage="The link ID must be a whole number." Operator="DataTypeCheck" Type="Integer" /></div>
              </asp:Panel>
              <div><asp:LinkButton ID="lbAddLink" runat="server" Text="Add link" /></div>
            </div>
            <div id="divYouCanNotAddMoreLinks" runat="server">
              <div><asp:Label ID="lblYouCanNotAddMoreLinks" runat="server" /></div>
            </div>
            <div><asp:GridView ID="gvArticleLinks" runat="server" AutoGenerateColumns="false"></asp:GridView></div>
          </ContentTemplate>
        </asp:UpdatePanel>
      </asp:Panel>
      <asp:Panel ID="google_maps_main" runat="server">
        <h3>Google map</h3>
        <asp:HiddenField ID="hfGooglemapTokenGenerated" runat="server" />
        <div><div id="idAddGmap" runat="server">Add map</div></div>
        <div><div id="idRemoveGmap" runat="server">Remove map</div></div>
      </asp:Panel>
      <asp:Panel ID="pnlEventManager" runat="server">
        <h3>Event</h3>
        <div id="tblIsArticleEvent" runat="server">
          <div><asp:Label ID="lblIsArticleEvent" runat="server" Text="Article is an event" /> <asp:CheckBox ID="cbIsArticleEvent" runat="server" /></div>
        </div>
        <asp:Panel ID="pnlEventsData" runat="server">
          <asp:Panel ID="pnlEventInfoAndData" runat="server">
            <asp:Panel ID="pnlSimpleEvents" runat="server">
              <div><asp:Label ID="lblEventDateError" runat="server" Visible="false" /></div>
              <div>Start date: <asp:TextBox ID="tbEventStartDate" runat="server" /> <asp:RequiredFieldValidator ID="rfvEventStartDate" runat="server" ControlToValidate="tbEventStartDate" ErrorMessage="The start date is required." /> <asp:Label ID="lblEvStartDateError" runat="server" Visible="false" /></div>
              <div>Start time: <asp:TextBox ID="tbEventStartTime" runat="server" /> <span id="tbEventStartTimeIcon" runat="server"></span> <asp:RegularExpressionValidator ID="revEventStartTime" runat="server" ControlToValidate="tbEventStartTime" ErrorMessage="The start time is not valid." ValidationExpression="^\s*(([01]?[0-9]|2[0-3]):[0-5][0-9]|(0?[1-9]|1[0-2]):[0-5][0-9]\s*([AaPp][Mm]))\s*$" /> <asp:RequiredFieldValidator ID="rfvEventStartTime" runat="server" ControlToValidate="tbEventStartTime" ErrorMessage="The start time is required." /></div>
              <div><asp:CheckBox ID="cbAllDayEvent" runat="server" Text="All-day event" /></div>
              <div><asp:CheckBox ID="cbShowEndDate" runat="server" Text="Show end date" /></div>
              <div>End date: <asp:TextBox ID="tbEventEndDate" runat="server" /> <asp:RequiredFieldValidator ID="rfvEventEndDate" runat="server" ControlToValidate="tbEventEndDate" ErrorMessage="The end date is required." /> <asp:Label ID="lblEvEndDateError" runat="server" Visible="false" /></div>
              <div>End time: <asp:TextBox ID="tbEventEndTime" runat="server" /> <span id="tbEventEndTimeIcon" runat="server"></span> <asp:RegularExpressionValidator ID="revEventEndTIme" runat="server" ControlToValidate="tbEventEndTime" ErrorMessage="The end time is not valid." ValidationExpression="^\s*(([01]?[0-9]|2[0-3]):[0-5][0-9]|(0?[1-9]|1[0-2]):[0-5][0-9]\s*([AaPp][Mm]))\s*$" /> <asp:RequiredFieldValidator ID="rfvEventEnd" runat="server" ControlToValidate="tbEventEndTime" ErrorMessage="The end time is required." /></div>
              <table>
                <tr id="trRecurringEvent" runat="server">
                  <td>
                    <div><asp:CheckBox ID="cbRecurringEvent" runat="server" Text="Recurring event" /></div>
                  </td>
                </tr>
              </table>
            </asp:Panel>
            <asp:Panel ID="pnlRecurringEvent" runat="server">
              <h3>Recurring event</h3>
              <div id="divEventRecurringOptionsPanel" runat="server">
                <asp:Panel ID="pnlRecurringEditsSettings" runat="server">
                  <div>Repeat: <asp:RadioButtonList ID="rblRecurringEventType" runat="server" /></div>
                  <asp:Panel ID="pnlDailyRecurringEvent" runat="server">
                    <div><asp:Label ID="lblRecurringEvery" runat="server" Text="Every" /> <asp:TextBox ID="tbxDailyRecurringEventDays" runat="server" /> <asp:Label ID="lblRecurringDays" runat="server" Text="day(s)" /> <asp:RequiredFieldValidator ID="rfvDailyRecurringEventDays" runat="server" ControlToValidate="tbxDailyRecurringEventDays" ErrorMessage="The number of days is required." /> <asp:CompareValidator ID="cvDailyRecurringEventDays" runat="server" ControlToValidate="tbxDailyRecurringEventDays" ErrorMessage="The number of days must be a whole number." Operator="DataTypeCheck" Type="Integer" /></div>
                  </asp:Panel>
                  <asp:Panel ID="pnlWeeklyRecurringEvent" runat="server">
                    <div><asp:Label ID="lblWeeklyRecurringEvery" runat="server" Text="Every" /> <asp:TextBox ID="tbxWeeklyRecurringEventWeeks" runat="server" /> <asp:Label ID="lblRecurringWeeks" runat="server" Text="week(s) on:" /> <asp:RequiredFieldValidator ID="rfvWeeklyRecurringEventWeeks" runat="server" ControlToValidate="tbxWeeklyRecurringEventWeeks" ErrorMessage="The number of weeks is required." /> <asp:CompareValidator ID="cvWeeklyRecurringEventWeeks" runat="server" ControlToValidate="tbxWeeklyRecurringEventWeeks" ErrorMessage="The number of weeks must be a whole number." Operator="DataTypeCheck" Type="Integer" /></div>
                    <div><asp:CheckBoxList ID="cblWeeklyRecurringEvent" runat="server" /></div>
                  </asp:Panel>
                  <asp:Panel ID="pnlMonthlyRecurringEvent" runat="server">
                    <div>Repeat on: <asp:RadioButtonList ID="rblMonthlyRecurringEventType" runat="server" /></div>
                    <asp:Panel ID="pnlRepeatedOn" runat="server">
                      <div>The <asp:DropDownList ID="ddlRepeatedOnEvery" runat="server" /> <asp:DropDownList ID="ddlRepeatedOnDay" runat="server" /></div>
                    </asp:Panel>
                    <asp:Panel ID="pnlRepeatedOnDay" runat="server">
                      <div>Day: <asp:TextBox ID="tbxRepeatedOnDay" runat="server" /> <asp:RequiredFieldValidator ID="rfvRepeatedOnDay" runat="server" ControlToValidate="tbxRepeatedOnDay" ErrorMessage="The day is required." /> <asp:CompareValidator ID="cvtbxRepeatedOnDay" runat="server" ControlToValidate="tbxRepeatedOnDay" ErrorMessage="The day must be a whole number." Operator="DataTypeCheck" Type="Integer" /> <asp:RangeValidator ID="rvRepeatedOnDay" runat="server" ControlToValidate="tbxRepeatedOnDay" ErrorMessage="The day must be between 1 and 31." Type="Integer" MinimumValue="1" MaximumValue="31" /></div>
                    </asp:Panel>
                    <div><asp:Label ID="lblRecurringMonthEvery" runat="server" Text="of every" /> <asp:TextBox ID="tbxOfEveryMonth" runat="server" /> <asp:Label ID="lblRecurringMonth" runat="server" Text="month(s)" /> <asp:RequiredFieldValidator ID="rfvOfEveryMonth" runat="server" ControlToValidate="tbxOfEveryMonth" ErrorMessage="The number of months is required." /> <asp:CompareValidator ID="cvOfEveryMonth" runat="server" ControlToValidate="tbxOfEveryMonth" ErrorMessage="The number of months must be a whole number." Operator="DataTypeCheck" Type="Integer" /></div>
                  </asp:Panel>
                  <asp:Panel ID="pnlYearlyRecurringEvent" runat="server">
                    <div>Repeat on: <asp:RadioButtonList ID="rblYearlyRecurringEventType" runat="server" /></div>
                    <asp:Panel ID="pnlYearlyRecurringEventSimple" runat="server">
                      <div>Month: <asp:DropDownList ID="ddlSimpleMonthOfYear" runat="server" /> Day: <asp:TextBox ID="tbxYearlyDayOfMonth" runat="server" /> <asp:RequiredFieldValidator ID="rfvDayOfMonth" runat="server" ControlToValidate="tbxYearlyDayOfMonth" ErrorMessage="The day is required." /> <asp:CompareValidator ID="cvDayOfMonth" runat="server" ControlToValidate="tbxYearlyDayOfMonth" ErrorMessage="The day must be a whole number." Operator="DataTypeCheck" Type="Integer" /> <asp:RangeValidator ID="rvDayOfMonth" runat="server" ControlToValidate="tbxYearlyDayOfMonth" ErrorMessage="The day must be between 1 and 31." Type="Integer" MinimumValue="1" MaximumValue="31" /></div>
                    </asp:Panel>
                    <asp:Panel ID="pnlYearlyRecurringEventComplex" runat="server">
                      <div>The <asp:DropDownList ID="ddlYearlyRepeatedOnEvery" runat="server" /> <asp:DropDownList ID="ddlYearlyRepeatedOnDay" runat="server" /> of <asp:DropDownList ID="ddlComplexMonthOfYear" runat="server" /></div>
                    </asp:Panel>
                  </asp:Panel>
                  <asp:Panel ID="pnlUpcomingOccurrences" runat="server">
                    <div>Show <asp:TextBox ID="tbxUpcomingOccurrences" runat="server" /> <asp:Label ID="lblUpcomingOccurrences" runat="server" Text="upcoming occurrences" /> <asp:RequiredFieldValidator ID="rfvUpcomingOccurrences" runat="server" ControlToValidate="tbxUpcomingOccurrences" ErrorMessage="The number of upcoming occurrences is required." /> <asp:CompareValidator ID="cvUpcomingOccurrences" runat="server" ControlToValidate="tbxUpcomingOccurrences" ErrorMessage="The number of upcoming occurrences must be a whole number." Operator="DataTypeCheck" Type="Integer" /> <asp:RegularExpressionValidator ID="revUpcomingOccurrences" runat="server" ControlToValidate="tbxUpcomingOccurrences" ErrorMessage="Enter a positive whole number." ValidationExpression="^\d+$" /></div>
                  </asp:Panel>
                  <asp:Panel ID="pnlRecurringEndType" runat="server">
                    <div>Ends: <asp:RadioButtonList ID="rblRecurringEndType" runat="server" /></div>
                    <asp:Panel ID="pnlRecurringEndsAfterOcurrences" runat="server">
                      <div>After occurrences: <asp:TextBox ID="tbxEndsAfterOcurrences" runat="server" /> <asp:RequiredFieldValidator ID="rfvEndsAfterOcurrences" runat="server" ControlToValidate="tbxEndsAfterOcurrences" ErrorMessage="The number of occurrences is required." /> <asp:CompareValidator ID="cvEndsAfterOcurrences" runat="server" ControlToValidate="tbxEndsAfterOcurrences" ErrorMessage="The number of occurrences must be a whole number." Operator="DataTypeCheck" Type="Integer" /> <asp:RegularExpressionValidator ID="revEndsAfterOcurrences" runat="server" ControlToValidate="tbxEndsAfterOcurrences" ErrorMessage="Enter a positive whole number." ValidationExpression="^\d+$" /></div>
                    </asp:Panel>
                    <asp:Panel ID="pnlRecurringEndByDate" runat="server">
                      <div>End by date: <asp:TextBox ID="tbxRecurringEndByDate" runat="server" /> <asp:RequiredFieldValidator ID="rfvRecurringEndByDate" runat="server" ControlToValidate="tbxRecurringEndByDate" ErrorMessage="The end date is required." /></div>
                    </asp:Panel>
                  </asp:Panel>
                </asp:Panel>
                <div><asp:Label ID="lblInfoEventLock" runat="server" /></div>
                <table id="tblEnableEditOccurances" runat="server">
                  <tr>
                    <td>
                      <div><asp:CheckBox ID="cbReccuringInEditMode" runat="server" Text="Edit occurrences" /></div>
                    </td>
                  </tr>
                </table>
                <div><asp:Label ID="lblReccuringInEditModeInfo" runat="server" /></div>
              </div>
              <asp:Panel ID="pnlAddEditRecurringEvents" runat="server">
                <div><asp:GridView ID="gvRecurringEvents" runat="server" AutoGenerateColumns="false"></asp:GridView></div>
                <div><asp:Button ID="btnShowAddRecuringEvent" runat="server" Text="Add occurrence" /></div>
                <asp:Panel ID="pnlAddRecurringEvent" runat="server">
                  <table id="tblRecurringDatesEdit" runat="server">
                    <tr>
                      <td>
                        <div>Start date: <asp:TextBox ID="tbxRecurringEventStartDate" runat="server" /> <asp:RequiredFieldValidator ID="rfvRecurringEventStartDate" runat="server" ControlToValidate="tbxRecurringEventStartDate" ErrorMessage="The start date is required." /> <asp:Label ID="lblRecurringEvStartDateError" runat="server" /></div>
                        <div>Start time: <asp:TextBox ID="tbxRecurringEventStartTime" runat="server" /> <span id="tbxRecurringEventStartTimeIcon" runat="server"></span> <asp:RegularExpressionValidator ID="revRecurringEventStartTime" runat="server" ControlToValidate="tbxRecurringEventStartTime" ErrorMessage="The start time is not valid." ValidationExpression="^\s*(([01]?[0-9]|2[0-3]):[0-5][0-9]|(0?[1-9]|1[0-2]):[0-5][0-9]\s*([AaPp][Mm]))\s*$" /> <asp:RequiredFieldValidator ID="rfvRecurringEventStartTime" runat="server" ControlToValidate="tbxRecurringEventStartTime" ErrorMessage="The start time is required." /></div>
                        <div>End date: <asp:TextBox ID="tbxRecurringEventEndDate" runat="server" /> <asp:RequiredFieldValidator ID="rfvRecurringEventEndDate" runat="server" ControlToValidate="tbxRecurringEventEndDate" ErrorMessage="The end date is required." /> <asp:Label ID="lblRecurringEvEndDateError" runat="server" /></div>
                        <div>End time: <asp:TextBox ID="tbxRecurringEventEndTime" runat="server" /> <span id="tbxRecurringEventEndTimeIcon" runat="server"></span> <asp:RegularExpressionValidator ID="revRecurringEventEndTime" runat="server" ControlToValidate="tbxRecurringEventEndTime" ErrorMessage="The end time is not valid." ValidationExpression="^\s*(([01]?[0-9]|2[0-3]):[0-5][0-9]|(0?[1-9]|1[0-2]):[0-5][0-9]\s*([AaPp][Mm]))\s*$" /> <asp:RequiredFieldValidator ID="rfvRecurringEventEndTime" runat="server" ControlToValidate="tbxRecurringEventEndTime" ErrorMessage="The end time is required." /></div>
                      </td>
                    </tr>
                  </table>
                  <div><asp:Literal ID="litRecurringEventDateInfo" runat="server" /></div>
                  <table id="tblRecurringDateRestrictionPayment" runat="server">
                    <tr>
                      <td>
                        <asp:HiddenField ID="hfRecurringDateCostMatrix" runat="server" /> <asp:HiddenField ID="hfRecurringDateCostMatrixViewSpecific" runat="server" />
                        <div>Price: <asp:TextBox ID="tbRecurringValidateDecimal" runat="server" /> <asp:CompareValidator ID="CompareValidator1" runat="server" ControlToValidate="tbRecurringValidateDecimal" ErrorMessage="Enter a number." Operator="DataTypeCheck" Type="Double" /></div>
                      </td>
                    </tr>
                  </table>
                  <div><asp:Button ID="btnSaveRecuringEvent" runat="server" Text="Save" /> <asp:Button ID="btnUpdateRecuringEvent" runat="server" Text="Update" Visible="false" /> <asp:Button ID="btnCloseRecuringEvent" runat="server" Text="Close" /></div>
                  <div><asp:Label ID="lblSaveRecuringEventInfo" runat="server" /></div>
                </asp:Panel>
              </asp:Panel>
              <asp:Panel ID="pnlRecurringContentEdit" runat="server">
                <div><asp:Label ID="lblRecurringPortalDefLanguage" runat="server" Text="Default portal language:" /> <asp:Label ID="lblRecurringDefaultPortalLangugageImage" runat="server" /></div>
                <div><asp:Label ID="lblRecurringContentLocalizationLocalizedLanguages" runat="server" Text="Localized languages:" /> <asp:Label ID="lblRecurringContentLocalizationLocalizedLanguagesList" runat="server" /></div>
                <div>Language: <asp:DropDownList ID="ddlRecurringEventsLocales" runat="server" /> <asp:LinkButton ID="lbRecurringEventsDeleteContent" runat="server" Text="Delete content" /> <asp:LinkButton ID="lbRecurringEventsCopyContent" runat="server" Text="Copy content" /></div>
                <div>Summary: <dnn:TextEditor ID="teRecurringEventSummary" runat="server" Visible="false" /></div>
                <div>Summary: <asp:TextBox ID="tbxRecurringEventSummary" runat="server" TextMode="MultiLine" Rows="4" Visible="false" /> <asp:Label ID="lblRecurringEventSummaryCountMaxChar" runat="server" /></div>
                <div>Article text: <dnn:TextEditor ID="teRecurringEventArticle" runat="server" Visible="false" /></div>
                <div>Article text: <asp:TextBox ID="tbxRecurringEventArticle" runat="server" TextMode="MultiLine" Rows="4" Visible="false" /> <asp:Label ID="lblRecurringEventArticleCountMaxChar" runat="server" /></div>
                <div><asp:Label ID="lblAddEventContentInfo" runat="server" /></div>
                <asp:Panel ID="pnlRecurringEventDocumentUpload" runat="server">
                  <div>Add document: <asp:RadioButtonList ID="rblRecurringEventAddDocumentType" runat="server" /></div>
                  <div id="divRecurringEventAddDocuments" runat="server">
                    <asp:Panel ID="pnlRecurringEventAddDocument" runat="server">
                      <div id="divRecurringEventAddDocumentFineUploader" runat="server">
                        <div><asp:Label ID="lblRecurringEventDocumentFineUploaderSelect" runat="server" Text="Select files" /> <asp:Label ID="lblRecurringEventDocumentFineUploaderStart" runat="server" Text="Start upload" /> <asp:Label ID="lblRecurringEventDocumentFineUploaderDrag" runat="server" Text="Drop files here" /></div>
                      </div>
                      <div id="divRecurringEventAddDocumentStandardUploader" runat="server">
                        <div><asp:Label ID="lblRecurringEventDocUploadmessage" runat="server" Visible="false" /></div>
                        <div>File: <asp:FileUpload ID="fuRecurringEventDocFileUpload" runat="server" /> <asp:LinkButton ID="btnRecurringEventDocUpload" runat="server" Text="Upload" /></div>
                      </div>
                    </asp:Panel>
                    <asp:Panel ID="pnlRecurringEventAddExistingDocument" runat="server">
                      <div><asp:Label ID="lblRecurringEventAddDocumentInfo" runat="server" Visible="false" /></div>
                      <div>Search documents: <asp:TextBox ID="tbxRecurringEventDocumentText" runat="server" /></div>
                      <div>Document ID: <asp:TextBox ID="tbxRecurringEventExistingDocumentID" runat="server" /> <asp:RequiredFieldValidator ID="rfvRecurringEventExistingDocumentID" runat="server" ControlToValidate="tbxRecurringEventExistingDocumentID" ErrorMessage="Enter the document ID." /> <asp:CompareValidator ID="cvRecurringEventExistingDocumentID" runat="server" ControlToValidate="tbxRecurringEventExistingDocumentID" ErrorMessage="The document ID must be a whole number." Operator="DataTypeCheck" Type="Integer" /></div>
                      <div><asp:LinkButton ID="btnRecurringEventAddExistingDocument" runat="server" Text="Add document" /></div>
                    </asp:Panel>
                  </div>
                  <div id="divRecurringEventYouCanNotAddMoreDocuments" runat="server">
                    <div><asp:Label ID="lblRecurringEventYouCanNotAddMoreDocuments" runat="server" /></div>
                  </div>
                  <div><asp:GridView ID="gvRecurringEventDocuments" runat="server" AutoGenerateColumns="false"></asp:GridView></div>
                  <div><asp:Button ID="btnRecurringEventDocUploadRefresh" runat="server" Text="Refresh documents" /></div>
                </asp:Panel>
                <div><asp:Button ID="btnSaveRecurringEventContent" runat="server" Text="Save" /> <asp:Button ID="btnSaveAndCloseRecurringEventContent" runat="server" Text="Save and close" /> <asp:Button ID="btnCloseRecurringEventContent" runat="server" Text="Close" /></div>
              </asp:Panel>
            </asp:Panel>
            <table id="tblEventRegistration" runat="server">
              <tr>
                <td>
                  <div><asp:CheckBox ID="cbRegistrationOnEvent" runat="server" /> <asp:Label ID="lblRegistrationInfo" runat="server" Text="Enable registration for this event" /></div>
                </td>
              </tr>
            </table>
            <asp:Panel ID="pnlEventRegistration" runat="server">
              <h3>Registration</h3>
              <asp:Panel ID="pnlPostSettings" runat="server">
                <div><asp:CheckBox ID="cbSendInvitations" runat="server" Text="Send invitations" /></div>
                <div><asp:CheckBox ID="cbSendReminders" runat="server" Text="Send reminders" /></div>
              </asp:Panel>
              <div>Registration: <asp:RadioButtonList ID="rblEventRegistrationType" runat="server" /></div>
              <table>
                <tr id="rowEventMaxNumberOfTickets" runat="server">
                  <td>
                    <div>Number of seats: <asp:TextBox ID="tbxMaxNumberOfTickets" runat="server" /> <asp:Label ID="lblNumberofseatsunlimited" runat="server" Text="(0 = unlimited)" /> <asp:RequiredFieldValidator ID="rfvMaxNumberOfTickets" runat="server" ControlToValidate="tbxMaxNumberOfTickets" ErrorMessage="The number of seats is required." /> <asp:CompareValidator ID="cvMaxNumberOfTickets" runat="server" ControlToValidate="tbxMaxNumberOfTickets" ErrorMessage="The number of seats must be a whole number." Operator="DataTypeCheck" Type="Integer" /> <asp:RegularExpressionValidator ID="revMaxNumberOfTickets" runat="server" ControlToValidate="tbxMaxNumberOfTickets" ErrorMessage="Enter a positive whole number." ValidationExpression="^\d+$" /></div>
                  </td>
                </tr>
              </table>
              <div>Registration opens: <asp:RadioButtonList ID="rblEnableRegistrationType" runat="server" /></div>
              <asp:Panel ID="pnlEnableRegistrationType" runat="server">
                <div>Days before the start date: <asp:TextBox ID="tbxEnableDaysBeforeStartDate" runat="server" /> <asp:RequiredFieldValidator ID="rfvEnableDaysBeforeStartDate" runat="server" ControlToValidate="tbxEnableDaysBeforeStartDate" ErrorMessage="The number of days is required." /> <asp:CompareValidator ID="cvEnableDaysBeforeStartDate" runat="server" ControlToValidate="tbxEnableDaysBeforeStartDate" ErrorMessage="The number of days must be a whole number." Operator="DataTypeCheck" Type="Integer" /> <asp:RegularExpressionValidator ID="revEnableDaysBeforeStartDate" runat="server" ControlToValidate="tbxEnableDaysBeforeStartDate" ErrorMessage="Enter a positive whole number." ValidationExpression="^\d+$" /></div>
              </asp:Panel>
              <div>Registration closes: <asp:RadioButtonList ID="rblDisableRegistrationType" runat="server" /></div>
              <asp:Panel ID="pnlDisableRegistrationType" runat="server">
                <div>Days before the start date: <asp:TextBox ID="tbxDisableDaysBeforeStartDate" runat="server" /> <asp:RequiredFieldValidator ID="rfvDisableDaysBeforeStartDate" runat="server" ControlToValidate="tbxDisableDaysBeforeStartDate" ErrorMessage="The number of days is required." /> <asp:CompareValidator ID="cvDisableDaysBeforeStartDate" runat="server" ControlToValidate="tbxDisableDaysBeforeStartDate" ErrorMessage="The number of days must be a whole number." Operator="DataTypeCheck" Type="Integer" /> <asp:RegularExpressionValidator ID="revDisableDaysBeforeStartDate" runat="server" ControlToValidate="tbxDisableDaysBeforeStartDate" ErrorMessage="Enter a positive whole number." ValidationExpression="^\d+$" /></div>
              </asp:Panel>
              <table>
                <tr id="rowTicketsUserCanRegister" runat="server">
                  <td>
                    <div>Tickets per user: <asp:RadioButtonList ID="rblTicketsUserCanRegister" runat="server" /></div>
                    <asp:Panel ID="pnlTicketsUserCanRegister" runat="server">
                      <div>Minimum tickets: <asp:TextBox ID="tbxEventRegisterMinTickets" runat="server" /> <asp:RequiredFieldValidator ID="rfvEventRegisterMinTickets" runat="server" ControlToValidate="tbxEventRegisterMinTickets" ErrorMessage="The minimum number of tickets is required." /> <asp:CompareValidator ID="cvEventRegisterMinTickets" runat="server" ControlToValidate="tbxEventRegisterMinTickets" ErrorMessage="The minimum number of tickets must be a whole number." Operator="DataTypeCheck" Type="Integer" /> <asp:RegularExpressionValidator ID="revEventRegisterMinTickets" runat="server" ControlToValidate="tbxEventRegisterMinTickets" ErrorMessage="Enter a positive whole number." ValidationExpression="^\d+$" /></div>
                      <div>Maximum tickets: <asp:TextBox ID="tbxEventRegisterMaxTickets" runat="server" /> <asp:RequiredFieldValidator ID="rfEventRegisterMaxTickets" runat="server" ControlToValidate="tbxEventRegisterMaxTickets" ErrorMessage="The maximum number of tickets is required." /> <asp:CompareValidator ID="cvEventRegisterMaxTickets" runat="server" ControlToValidate="tbxEventRegisterMaxTickets" ErrorMessage="The maximum number of tickets must be a whole number." Operator="DataTypeCheck" Type="Integer" /> <asp:RegularExpressionValidator ID="revEventRegisterMaxTickets" runat="server" ControlToValidate="tbxEventRegisterMaxTickets" ErrorMessage="Enter a positive whole number." ValidationExpression="^\d+$" /></div>
                    </asp:Panel>
                  </td>
                </tr>
                <tr id="rowRegistrationType" runat="server">
                  <td>
                    <div>Who can register: <asp:RadioButtonList ID="rblRegistrationType" runat="server" /></div>
                  </td>
                </tr>
              </table>
              <div>Registration role: <asp:RadioButtonList ID="rblEventRegistrationRole" runat="server" /></div>
              <asp:Panel ID="pnlEventRegistrationRole" runat="server">
                <div>Role: <asp:DropDownList ID="ddlEventRegistrationRoles" runat="server" /></div>
              </asp:Panel>
              <table>
                <tr id="rowRegistrationApproval" runat="server">
                  <td>
                    <div><asp:CheckBox ID="cbRegistrationApproval" runat="server" Text="Registrations need approval" /></div>
                  </td>
                </tr>
              </table>
              <div><asp:CheckBox ID="cbDisableFurtherRegistration" runat="server" Text="Disable further registration" /></div>
              <div><asp:CheckBox ID="cbEnableCancelRegistrations" runat="server" Text="Allow users to cancel their registration" /></div>
              <div>Show registered users to: <asp:RadioButtonList ID="rblShowRegistredUsersTo" runat="server" /></div>
              <div>Role: <asp:DropDownList ID="ddlShowRegistredUsersRole" runat="server" /></div>
              <table>
                <tr id="rowRegistrationCFtemplateID" runat="server">
                  <td>
                    <div>Registration form (custom fields): <asp:DropDownList ID="ddlRegistrationCFtemplateID" runat="server" /></div>
                  </td>
                </tr>
              </table>
              <asp:Panel ID="pnlEventPayment" runat="server">
                <h3>Payment</h3>
                <asp:HiddenField ID="hfCostPerAttendee" runat="server" /> <asp:HiddenField ID="hfAttendeesDiscount" runat="server" />
                <div><asp:UpdateProgress ID="uppEventPayment" runat="server" AssociatedUpdatePanelID="upEventPayment"><ProgressTemplate>Loading...</ProgressTemplate></asp:UpdateProgress></div>
                <asp:UpdatePanel ID="upEventPayment" runat="server">
                  <ContentTemplate>
                    <div>Payment: <asp:RadioButtonList ID="rblEventPayment" runat="server" /></div>
                    <div id="pnlEventPaymentSettings" runat="server">
                      <div>Payment type: <asp:RadioButtonList ID="rblEventPaymentType" runat="server" /></div>
                      <asp:Panel ID="pnlEventCostByBooking" runat="server">
                        <div><asp:Label ID="lblPortalCurrency" runat="server" /> Cost: <asp:TextBox ID="tbxEventCost" runat="server" /> <asp:RequiredFieldValidator ID="rfvEventCost" runat="server" ControlToValidate="tbxEventCost" ErrorMessage="The cost is required." /> <asp:CompareValidator ID="cvEventCost" runat="server" ControlToValidate="tbxEventCost" ErrorMessage="The cost must be a number." Operator="DataTypeCheck" Type="Double" /></div>
                      </asp:Panel>
                      <asp:Panel ID="pnlEventCostByAttendee" runat="server">
                        <table id="tblCostPerAttendee" runat="server">
                          <tr>
                            <td>
                              <div><input type="hidden" id="eds_costid" runat="server" /> Cost name: <input type="text" id="eds_CostRowName" runat="server" /> Value: <input type="text" id="eds_CostRowValue" runat="server" /> <asp:CompareValidator ID="cv_eds_CostRowValue" runat="server" ControlToValidate="eds_CostRowValue" ErrorMessage="The value must be a number." Operator="DataTypeCheck" Type="Double" /></div>
                            </td>
                          </tr>
                        </table>
                        <table id="tblAttendeesDiscount" runat="server">
                          <tr>
                            <td>
                              <div>Discount name: <input type="text" id="eds_RowName" runat="server" /> Value: <input type="text" id="eds_RowValue" runat="server" /> <select id="eds_valueTypeID" runat="server"></select></div>
                            </td>
                          </tr>
                        </table>
                        <div>Amount: <asp:TextBox ID="tbxCheckDecimal" runat="server" /> <asp:CompareValidator ID="cvCheckDecimal" runat="server" ControlToValidate="tbxCheckDecimal" ErrorMessage="Enter a number." Operator="DataTypeCheck" Type="Double" /></div>
                      </asp:Panel>
                      <asp:Panel ID="pnlEventCostByDateRestriction" runat="server">
                        <asp:HiddenField ID="hfDateCostMatrix" runat="server" /> <asp:HiddenField ID="hfDateCostMatrixViewSpecific" runat="server" />
                        <div>Price: <asp:TextBox ID="tbValidateDecimal" runat="server" /> <asp:CompareValidator ID="cvValidateDecimal" runat="server" ControlToValidate="tbValidateDecimal" ErrorMessage="Enter a number." Operator="DataTypeCheck" Type="Double" /></div>
                      </asp:Panel>
                    </div>
                  </ContentTemplate>
                </asp:UpdatePanel>
              </asp:Panel>
            </asp:Panel>
          </asp:Panel>
        </asp:Panel>
      </asp:Panel>
      <asp:Panel ID="pnlCustomFieldsSelect" runat="server">
        <h3>Custom fields</h3>
        <div id="tblShowHideCustomFields" runat="server" Visible="false">
          <div><asp:Label ID="lblShowCustomFields" runat="server" Text="Show custom fields" /> <asp:CheckBox ID="cbShowCustomFields" runat="server" /></div>
        </div>
        <asp:Panel ID="pnlCustomFieldsDisplay" runat="server">
          <table id="tblCFGroupSelection" runat="server">
            <tr>
              <td>
                <div>Custom fields group: <asp:DropDownList ID="ddlCFgroup" runat="server" /></div>
              </td>
            </tr>
          </table>
          <asp:HiddenField ID="hfParenSelectedValue" runat="server" /> <asp:HiddenField ID="hfLastSelectedIndexChanged" runat="server" /> <asp:HiddenField ID="hfCFLastTriggerdByList" runat="server" /> <asp:HiddenField ID="hfPreviousCFTemplateID" runat="server" /> <asp:HiddenField ID="hfUploadFieldState" runat="server" />
          <div><asp:PlaceHolder ID="phCustomFields" runat="server" Visible="false" /></div>
        </asp:Panel>
      </asp:Panel>
      <div id="divAdvancedSettings" runat="server">
        <h3>Advanced settings</h3>
        <div><asp:UpdateProgress ID="uppAdvancedSettings" runat="server" AssociatedUpdatePanelID="upAdvancedSettings"><ProgressTemplate>Loading...</ProgressTemplate></asp:UpdateProgress></div>
        <asp:UpdatePanel ID="upAdvancedSettings" runat="server">
          <ContentTemplate>
            <asp:Panel ID="pnlAdvancedSettingsContent" runat="server">
              <div>Author: <asp:Label ID="tbArticleAuthorName" runat="server" /></div>
              <table id="tblChangeOwner" runat="server">
                <tr>
                  <td>
                    <div>Role: <asp:DropDownList ID="ddlRoles" runat="server" /></div>
                    <div>Author: <asp:DropDownList ID="ddlAuthors" runat="server" /></div>
                  </td>
                </tr>
              </table>
              <asp:Panel ID="pnlAuthorAlias" runat="server">
                <table id="tblAuthorAlias" runat="server">
                  <tr>
                    <td>
                      <div>Author alias: <asp:TextBox ID="tbAuthorAliasName" runat="server" /></div>
                    </td>
                  </tr>
                </table>
              </asp:Panel>
              <asp:Panel ID="pnlContactEmail" runat="server">
                <table id="tblContactEmail" runat="server">
                  <tr>
                    <td>
                      <div>Contact email: <asp:TextBox ID="tbxContactEmail" runat="server" /></div>
                    </td>
                  </tr>
                </table>
              </asp:Panel>
              <asp:Panel ID="pnlChangeTheme" runat="server">
                <table id="tblUseDefaultTemplate" runat="server">
                  <tr>
                    <td>
                      <div><asp:CheckBox ID="cbUseDefaultTemplate" runat="server" Text="Use the default template" /></div>
                    </td>
                  </tr>
                </table>
                <asp:Panel ID="pnlSelectThemes" runat="server">
                  <div>Theme: <asp:DropDownList ID="ddlArticleDetailsTheme" runat="server" /></div>
                  <div>Display style: <asp:DropDownList ID="ddlDisplayStyle" runat="server" /></div>
                  <div>Article details template: <asp:DropDownList ID="ddlArticleDetailsTemplate" runat="server" /></div>
                  <div>Documents template: <asp:DropDownList ID="ddlDetailsDocumentsTemplate" runat="server" /></div>
                  <div>Links template: <asp:DropDownList ID="ddlDetailsLinksTemplate" runat="server" /></div>
                  <div>Related articles template: <asp:DropDownList ID="ddlDetailsRelatedArticlesTemplate" runat="server" /></div>
                  <div>Comments template: <asp:DropDownList ID="ddlCommentsTemplate" runat="server" /></div>
                  <div>Gravity gallery template: <asp:DropDownList ID="ddlGravityGallerySelectTemplate" runat="server" /></div>
                </asp:Panel>
              </asp:Panel>
            </asp:Panel>
          </ContentTemplate>
        </asp:UpdatePanel>
      </div>
      <table>
        <tr id="rowAllowComents" runat="server">
          <td>
            <div><asp:CheckBox ID="cbAllowComments" runat="server" Text="Allow comments" /></div>
          </td>
        </tr>
        <tr id="rowFeaturedArticle" runat="server">
          <td>
            <div><asp:CheckBox ID="cbFeaturedArticle" runat="server" Text="Featured article" /></div>
          </td>
        </tr>
        <tr id="rowPublishDate" runat="server">
          <td>
            <div>Publish date: <asp:TextBox ID="tbPublishDate" runat="server" /> <asp:RequiredFieldValidator ID="rfvArchiveDate" runat="server" ControlToValidate="tbPublishDate" ErrorMessage="The publish date is required." /> <asp:CompareValidator ID="cvPublishDate" runat="server" ControlToValidate="tbPublishDate" ErrorMessage="The publish date is not a valid date." Operator="DataTypeCheck" Type="Date" /> <asp:Label ID="lblPubDateError" runat="server" /></div>
            <div>Publish time: <asp:TextBox ID="tbPublishTime" runat="server" /> <asp:RegularExpressionValidator ID="revPublishTime" runat="server" ControlToValidate="tbPublishTime" ErrorMessage="The publish time is not valid." ValidationExpression="^\s*(([01]?[0-9]|2[0-3]):[0-5][0-9]|(0?[1-9]|1[0-2]):[0-5][0-9]\s*([AaPp][Mm]))\s*$" /></div>
          </td>
        </tr>
        <tr id="rowExpireDate" runat="server">
          <td>
            <div>Expire date: <asp:TextBox ID="tbExpireDate" runat="server" /> <asp:RequiredFieldValidator ID="rfvExpireDate" runat="server" ControlToValidate="tbExpireDate" ErrorMessage="The expire date is required." /> <asp:CompareValidator ID="cvExpireDate" runat="server" ControlToValidate="tbExpireDate" ErrorMessage="The expire date is not a valid date." Operator="DataTypeCheck" Type="Date" /> <asp:Label ID="lblExpireDateError" runat="server" /></div>
            <div>Expire time: <asp:TextBox ID="tbExpireTime" runat="server" /> <asp:RegularExpressionValidator ID="revExpireTime" runat="server" ControlToValidate="tbExpireTime" ErrorMessage="The expire time is not valid." ValidationExpression="^\s*(([01]?[0-9]|2[0-3]):[0-5][0-9]|(0?[1-9]|1[0-2]):[0-5][0-9]\s*([AaPp][Mm]))\s*$" /></div>
          </td>
        </tr>
        <tr id="rowTimeZone" runat="server">
          <td>
            <div><asp:Label ID="lblTimeZone" runat="server" Text="Dates and times are in the portal time zone." /></div>
          </td>
        </tr>
      </table>
      <asp:Panel ID="pnlPerArticlePermissions" runat="server">
        <h3>Permissions per article</h3>
        <div><asp:UpdateProgress ID="uppPerArticlePermissions" runat="server" AssociatedUpdatePanelID="upPerArticlePermissions"><ProgressTemplate>Loading...</ProgressTemplate></asp:UpdateProgress></div>
        <asp:UpdatePanel ID="upPerArticlePermissions" runat="server">
          <ContentTemplate>
            <div><asp:Label ID="lblAddPerArticlePermission" runat="server" Text="Add permissions for this article" /> <asp:CheckBox ID="cbAddPerArticlePermissions" runat="server" /></div>
            <asp:Panel ID="pnlAddPerArticlePermissions" runat="server">
              <div><asp:GridView ID="gvPermissionDefault" runat="server" AutoGenerateColumns="false"></asp:GridView></div>
              <div><asp:GridView ID="gvRolePremissions" runat="server" AutoGenerateColumns="false"></asp:GridView></div>
              <div><asp:Label ID="lblShowToUnauthorizedUser" runat="server" Text="Show to unauthorized users" /> <asp:CheckBox ID="cbShowToUnauthorizedUser" runat="server" /></div>
              <div><asp:CheckBox ID="cbEventRegistrationToUnauthorizedUser" runat="server" Text="Show event registration to unauthorized users" /></div>
              <div><asp:CheckBox ID="cbDocumentDownloadToUnauthorizedUser" runat="server" Text="Allow document download to unauthorized users" /></div>
              <div><asp:GridView ID="gvUserPermissions" runat="server" AutoGenerateColumns="false"></asp:GridView></div>
              <div><asp:Label ID="lblAdduserMessage" runat="server" /></div>
              <div><asp:Label ID="lblUsernameToAdd" runat="server" Text="Username:" /> <asp:TextBox ID="tbUserNameToAdd" runat="server" /> <asp:LinkButton ID="lbUsernameAdd" runat="server" Text="Add user" /></div>
            </asp:Panel>
          </ContentTemplate>
        </asp:UpdatePanel>
      </asp:Panel>
      <asp:Panel ID="pnlAddTopicForComments" runat="server" Visible="false">
        <div><asp:CheckBox ID="cbAddTopicForComments" runat="server" Text="Create a forum topic for comments" /></div>
      </asp:Panel>
      <div id="divWorkflowinfo" runat="server">
        <div><span id="spnCurrentWorkFlow" runat="server"></span></div>
        <div><asp:Literal ID="ltWorkflowStatesList" runat="server" /></div>
      </div>
      <div><span id="lblApprove" runat="server">Approve article</span> <span id="lblApproveDirectPublish" runat="server">Approve and publish</span> <asp:CheckBox ID="cbApproveArticle" runat="server" /></div>
      <div><asp:CheckBox ID="cbRejectArticle" runat="server" Text="Reject article" /></div>
      <div id="divRejectArticle" runat="server" Visible="false">
        <div>Reject message: <asp:TextBox ID="tbRejectMessage" runat="server" TextMode="MultiLine" Rows="4" /></div>
      </div>
      <div><span id="spnIsRevision" runat="server" Visible="false">This is a revision of the article.</span></div>
      <div id="divCurrentWorkflowStateList" runat="server" Visible="false">
        <div><asp:Literal ID="liCurrentWorkFlowState" runat="server" /></div>
      </div>
      <div id="pnlSocialSharing" runat="server">
        <div><span id="lblSocialSharingTitle" runat="server">Social sharing</span></div>
        <div id="pnlPostToFacebook" runat="server">
          <div><asp:CheckBox ID="cbPostToFacebook" runat="server" /> <asp:Label ID="lblPostToFacebook" runat="server" Text="Post to Facebook" /> <asp:DropDownList ID="ddlPostToFacebook" runat="server" /></div>
        </div>
        <div id="pnlPostToLinkedIn" runat="server">
          <div><asp:CheckBox ID="cbPostToLinkedIn" runat="server" /> <asp:Label ID="lblPostToLinkedIn" runat="server" Text="Post to LinkedIn" /> <asp:DropDownList ID="ddlPostToLinkedIn" runat="server" /></div>
        </div>
        <div id="pnlPostToTwitter" runat="server">
          <div><asp:CheckBox ID="cbPostToTwitter" runat="server" /> <asp:Label ID="lblPostToTwitter" runat="server" Text="Post to Twitter" /> <asp:DropDownList ID="ddlPostToTwitter" runat="server" /></div>
        </div>
      </div>
      <div id="pnlSocialSecurity" runat="server">
        <div><span id="lblSocialSecurityTitle" runat="server">Security</span></div>
        <div id="pnlSocialSecuritySelect" runat="server">
          <div><asp:Label ID="lblSocialSecuritySelect" runat="server" Text="Visible to:" /> <asp:DropDownList ID="ddlSocialSecuritySelect" runat="server" /></div>
        </div>
        <div><asp:Label ID="lblSocialSecurityGroups" runat="server" Text="Groups:" /> <asp:ListBox ID="lbSocialSecurityGroups" runat="server" SelectionMode="Multiple" /></div>
        <div id="pnlPostToJournal" runat="server">
          <div><asp:CheckBox ID="cbPostToJournal" runat="server" /> <asp:Label ID="lblPostToJournal" runat="server" Text="Post to journal" /></div>
        </div>
      </div>
      <div><asp:LinkButton ID="btnAddNewArticle" runat="server" Text="Add" Visible="false" /> <asp:LinkButton ID="btnAddAndClose" runat="server" Text="Add and close" Visible="false" /> <asp:LinkButton ID="btnAddAndView" runat="server" Text="Add and view" /> <asp:LinkButton ID="btnUpdateArticle" runat="server" Text="Update" Visible="false" /> <asp:LinkButton ID="btnUpdateClose" runat="server" Text="Update and close" Visible="false" /> <asp:LinkButton ID="btnUpdateAndView" runat="server" Text="Update and view" /> <asp:LinkButton ID="btnCancel" runat="server" Text="Cancel" /></div>
      <div id="divDeleteArticle" runat="server">
        <div><asp:LinkButton ID="lbDeleteArticle" runat="server" Text="Delete article" /></div>
      </div>
      <div><asp:Label ID="lblMainEditMessage" runat="server" Visible="false" /></div>
    </asp:Panel>
    <div><asp:Literal ID="containerSocialSharingHistory" runat="server" /></div>
    <asp:Panel ID="pnlPreviousVersions" runat="server">
      <h3>History</h3>
      <div><asp:Repeater ID="repPreviousVersions" runat="server" /></div>
    </asp:Panel>
    <asp:ObjectDataSource ID="odsArticleImages" runat="server">
      <SelectParameters>
        <asp:Parameter Name="GalleryID" />
        <asp:Parameter Name="OrderByDescription" />
      </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsSharedImages" runat="server">
      <SelectParameters>
        <asp:Parameter Name="PortalID" />
        <asp:Parameter Name="ModuleID" />
        <asp:Parameter Name="GalleryID" />
        <asp:Parameter Name="UserID" />
        <asp:Parameter Name="OrderByDescription" />
      </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsGetTagsByName" runat="server">
      <SelectParameters>
        <asp:Parameter Name="PortalID" />
        <asp:Parameter Name="StartIndex" />
        <asp:Parameter Name="MaxRows" />
      </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsGetTagsByModified" runat="server"></asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsGetTagsByPopularity" runat="server"></asp:ObjectDataSource>
  </asp:Panel>
</asp:Panel>
<asp:Panel ID="pnlErrorInfo" runat="server" Visible="false">
  <h3><%= Youdonothavepermision %></h3>
  <div><span id="lblErrorReasonMessage" runat="server" Visible="false"></span></div>
</asp:Panel>
