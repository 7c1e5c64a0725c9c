<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvriRen.Modules.LanraVexNews.Administration.AddEditArticle" %>
<%@ Register TagPrefix="dnn" Namespace="DotNetNuke.UI.UserControls" Assembly="DotNetNuke" %>
<style type="text/css">.pnlHide, .hiddenTab, .Hidden { display: none; }</style>
<asp:Panel ID="pnlMainWrapper" runat="server">
  <div><asp:Label ID="lblEditMessage" runat="server" Text="You have reached your article limit." Visible="false" /></div>
  <div><asp:Literal ID="liAdminNavigation" runat="server" /></div>
  <asp:Panel ID="pnlEditArticle" runat="server">
    <asp:HiddenField ID="hfUploadedDocs" runat="server" /> <asp:HiddenField ID="hfGUID" runat="server" /> <asp:HiddenField ID="hfImageLocaPicID" runat="server" />
    <asp:Panel ID="pnlImagelocalization" runat="server" Visible="false">
      <h3>Media localization</h3>
      <div><asp:Label ID="lblPortalDefLanguage" runat="server" Text="Default portal language:" /> <asp:Label ID="lblDefaultPortalLangugageImage" runat="server" /></div>
      <div><asp:Label ID="lblContentLocalizationLocalizedLanguages" runat="server" Text="Localized languages:" /> <asp:Label ID="lblContentLocalizationLocalizedLanguagesList" runat="server" /></div>
      <div>Language: <asp:DropDownList ID="ddlContentLocalizationSelectLanguage" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlImageEditorContentLocalizationSelectLanguage_SelectedIndexChanged" /> <asp:LinkButton ID="btnContentLocalizationCopyDefault" runat="server" OnClick="btnContentLocalizationCopyDefault_Click" CausesValidation="false" Text="Copy default" /></div>
      <div><asp:Label ID="lblContentLocalizationMediaTitle" runat="server" Text="Title:" /> <asp:Label ID="lblContentLocalizationMediaTitleOriginal" runat="server" /></div>
      <div>Localized title: <asp:TextBox ID="tbContentLocalizationTitle" runat="server" /></div>
      <div><asp:Label ID="lblContentLocalizationMediaDescription" runat="server" Text="Description:" /> <asp:Label ID="lblContentLocalizationMediaDescriptionOriginal" runat="server" /></div>
      <div>Localized description: <dnn:TextEditor ID="txtGalleryDescriptionLocalized" runat="server" /></div>
      <div><asp:LinkButton ID="btnContentLocalizationUpdate" runat="server" OnClick="btnImageEditorContentLocalizationUpdate_Click" CausesValidation="false" Text="Update" /> <asp:LinkButton ID="btnContentLocalizationClose" runat="server" OnClick="btnContentLocalizationClose_Click" CausesValidation="false" Text="Close" /></div>
    </asp:Panel>
    <asp:Panel ID="pnlContentLocalizationDetails" runat="server" Visible="false">
      <h3>Content localization</h3>
      <div>Default portal language: <asp:Label ID="lblDefaultPortalLangugage" runat="server" /></div>
      <div><asp:CheckBox ID="cbHideDefaultLocale" runat="server" Text="Hide the default language version" /></div>
      <div><asp:Label ID="lblLocLangArticle" runat="server" Text="Article localized to:" /> <asp:Label ID="lblLocalizedLanguages" runat="server" /></div>
      <div><asp:Label ID="lblCLSelectLanguage" runat="server" Text="Language:" /> <asp:DropDownList ID="ddlCLLanguageSelect" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCLLanguageSelect_SelectedIndexChanged" /> <asp:LinkButton ID="lbCLCopyDefaults" runat="server" OnClick="lbCLCopyDefaults_Click" CausesValidation="false" Text="Copy defaults" /> <asp:LinkButton ID="btnDeleteLocalization" runat="server" OnClick="btnDeleteLocalization_Click" CausesValidation="false" Text="Delete localization" /></div>
      <div>Title: <asp:TextBox ID="tbCLArticleTitle" runat="server" /> <asp:RequiredFieldValidator ID="rfvCLArticleTitle" runat="server" ValidationGroup="Localization" ControlToValidate="tbCLArticleTitle" ErrorMessage="A title is required." /></div>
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
          <div>Page: <asp:DropDownList ID="ddlDetailTypePageLoc" runat="server" DataTextField="TabName" DataValueField="TabID" /></div>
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
      <div><asp:LinkButton ID="lbCLSaveLocalization" runat="server" OnClick="lbCLSaveLocalization_Click" ValidationGroup="Localization" Text="Save localization" /> <asp:LinkButton ID="lbCancelLocalization" runat="server" OnClick="lbCancelLocalization_Click" CausesValidation="false" Text="Cancel" /></div>
    </asp:Panel>
    <asp:Panel ID="pnlMainEdit" runat="server">
      <div id="divContentLocalization" runat="server">
        <div><asp:LinkButton ID="lbLocalizeContent" runat="server" OnClick="lbLocalizeContent_Click" CausesValidation="false" Text="Localize content" /></div>
      </div>
      <div>Title: <asp:TextBox ID="tbArticleTitle" runat="server" /> <asp:RequiredFieldValidator ID="rfvTitle" runat="server" ValidationGroup="Article" ControlToValidate="tbArticleTitle" ErrorMessage="A title is required." /> <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ValidationGroup="Article" ControlToValidate="tbArticleTitle" ErrorMessage="The article title is required." /></div>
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
        <div>Structured data (JSON-LD): <asp:TextBox ID="tbStructuredDataJSON" runat="server" TextMode="MultiLine" Rows="4" /> <asp:CustomValidator ID="cvStructuredDataJSON" runat="server" ValidationGroup="Article" ControlToValidate="tbStructuredDataJSON" ErrorMessage="The structured data is not valid JSON." /></div>
      </div>
      <div id="pnlCategoriesSelection" runat="server">
        <h3>Categories</h3>
        <div><asp:UpdateProgress ID="uppCategorySelection" runat="server" AssociatedUpdatePanelID="upCategorySelection"><ProgressTemplate>Loading...</ProgressTemplate></asp:UpdateProgress></div>
        <asp:UpdatePanel ID="upCategorySelection" runat="server" OnUnload="UpdatePanel_Unload">
          <ContentTemplate>
            <div><asp:Label ID="lblCategoryPermissionsInfo" runat="server" Text="Select the categories of the article." /></div>
            <div><asp:Label ID="lblCategorySelectError" runat="server" Visible="false" /></div>
            <div><asp:LinkButton ID="lblCategorySelectionExpandAll" runat="server" OnClick="lblCategorySelectionExpandAll_Click" CausesValidation="false" Text="Expand all" /> <asp:LinkButton ID="lblCategorySelectionCollapseAll" runat="server" OnClick="lblCategorySelectionCollapseAll_Click" CausesValidation="false" Text="Collapse all" /></div>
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
        <div><asp:RadioButtonList ID="rblDetailType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblDetailType_SelectedIndexChanged"><asp:ListItem Value="Text" Text="Article text" /><asp:ListItem Value="Page" Text="Portal page" /><asp:ListItem Value="File" Text="File" /><asp:ListItem Value="Link" Text="Link (URL)" /><asp:ListItem Value="None" Text="No details" /></asp:RadioButtonList></div>
      </div>
      <div id="pnlDetailTypePanels" runat="server">
        <asp:Panel ID="pnlDetailTypeText" runat="server">
          <div>Article text: <dnn:TextEditor ID="txtContent" runat="server" Visible="false" /></div>
          <div>Article text: <asp:TextBox ID="tbxContent" runat="server" TextMode="MultiLine" Rows="4" Visible="false" /> <asp:Label ID="lblContentCountMaxChar" runat="server" /></div>
          <div>Tokens: <asp:TextBox ID="tbTokenList" runat="server" TextMode="MultiLine" Rows="4" /></div>
        </asp:Panel>
        <asp:Panel ID="pnlDetailTypePage" runat="server">
          <asp:Panel ID="pnlArticleDetailTypePage" runat="server">
            <div>Page: <asp:DropDownList ID="ddlDetailTypePage" runat="server" DataTextField="TabName" DataValueField="TabID" /></div>
          </asp:Panel>
          <div>URL: <dnn:UrlControl ID="ctlURL" runat="server" /></div>
          <div><asp:Label ID="lblSelectDetailTarget" runat="server" Text="Open in:" /> <asp:DropDownList ID="ddlDetailTarget" runat="server"><asp:ListItem Value="_self" Text="Same window" /><asp:ListItem Value="_blank" Text="New window" /></asp:DropDownList></div>
        </asp:Panel>
      </div>
      <div><asp:UpdateProgress ID="uppArticleTags" runat="server" AssociatedUpdatePanelID="upArticleTags"><ProgressTemplate>Loading...</ProgressTemplate></asp:UpdateProgress></div>
      <asp:UpdatePanel ID="upArticleTags" runat="server" OnUnload="UpdatePanel_Unload">
        <ContentTemplate>
          <asp:Panel ID="pnlAddTags" runat="server">
            <h3>Tags</h3>
            <div>Tags (comma separated): <asp:TextBox ID="tbTags" runat="server" /></div>
            <div><asp:LinkButton ID="lbAllAddedTags" runat="server" OnClick="lbAllAddedTags_Click" CausesValidation="false" Text="All tags" /> <asp:LinkButton ID="lbMostPopularTags" runat="server" OnClick="lbMostPopularTags_Click" CausesValidation="false" Text="Most popular tags" /> <asp:LinkButton ID="lbLastAddedTags" runat="server" OnClick="lbLastAddedTags_Click" CausesValidation="false" Text="Last added tags" /></div>
            <div>
              <asp:DataList ID="dlListOfExistingTags" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow" OnItemCommand="dlListOfExistingTags_ItemCommand">
                <ItemTemplate>
                  <asp:LinkButton ID="lbAddExistingTag" runat="server" CommandName="TAG_ADD" CommandArgument='<%# Eval("Name") %>' CausesValidation="false" Text='<%# System.Web.HttpUtility.HtmlEncode(Convert.ToString(Eval("Name"))) + " (" + Eval("ArticleCount") + ")" %>' />
                </ItemTemplate>
              </asp:DataList>
            </div>
            <div>
              <asp:GridView ID="gvTagsPaging" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="50" ShowHeader="false" OnPageIndexChanged="gvTagsPaging_PageIndexChanged">
                <Columns>
                  <asp:TemplateField>
                    <ItemTemplate></ItemTemplate>
                  </asp:TemplateField>
                </Columns>
              </asp:GridView>
            </div>
          </asp:Panel>
          <asp:Panel ID="pnlYouCanNotAddMoreTags" runat="server">
            <div><asp:Label ID="lblYouCanNotAddMoreTags" runat="server" /></div>
          </asp:Panel>
        </ContentTemplate>
      </asp:UpdatePanel>
      <div><asp:UpdateProgress ID="upArticleImagesProgress" runat="server" AssociatedUpdatePanelID="upArticleImages"><ProgressTemplate>Loading...</ProgressTemplate></asp:UpdateProgress></div>
      <asp:UpdatePanel ID="upArticleImages" runat="server" OnUnload="UpdatePanel_Unload">
        <Triggers>
          <asp:PostBackTrigger ControlID="btnWistiaSingleUpload" />
          <asp:PostBackTrigger ControlID="btnVimeoSingleUpload" />
        </Triggers>
        <ContentTemplate>
          <asp:Panel ID="pnlArticleImage" runat="server">
            <h3>Main article image</h3>
            <div><asp:Image ID="imgArticleImage" runat="server" Visible="false" /></div>
            <div><asp:CheckBox ID="cbShowMainArticleImageList" runat="server" Text="Show the main image in the article list" /></div>
            <div><asp:CheckBox ID="cbShowMainArticleImage" runat="server" Text="Show the main image in the article details" /></div>
            <div id="rblSelectMainImageEmbedTypeDiv" runat="server">
              <div>Main image embed type: <asp:RadioButtonList ID="rblSelectMainImageEmbedType" runat="server"><asp:ListItem Value="image" Text="Image" Selected="true" /><asp:ListItem Value="Video" Text="Video" /></asp:RadioButtonList></div>
            </div>
            <div><asp:LinkButton ID="btnRemoveArticleImage" runat="server" OnClick="btnRemoveArticleImage_Click" CausesValidation="false" Text="Remove article image" /></div>
            <asp:Panel ID="pnlDetailsimage" runat="server">
              <div id="divAddDetailsImage" runat="server">
                <div><asp:CheckBox ID="cbAddDetailsImage" runat="server" Text="Add a different image for the article details" /></div>
              </div>
              <div><div id="divAddDetailsImageMessage" runat="server">Select the details image in the gallery.</div></div>
              <div><asp:Image ID="imgDetailsArticleImage" runat="server" Visible="false" /></div>
              <div id="divRemoveDetailsImage" runat="server">
                <div><asp:LinkButton ID="lbRemoveDetailsImage" runat="server" OnClick="lbRemoveDetailsImage_Click" CausesValidation="false" Text="Remove details image" /></div>
              </div>
            </asp:Panel>
            <asp:Panel ID="pnlImageTitleDescription" runat="server">
              <div><asp:HyperLink ID="hlOpenImageTitleDescriptionOptions" runat="server" Text="Image title and description" NavigateUrl="#" onclick="return lvnToggleNext(this);" /></div>
              <asp:Panel ID="pnlImageTitleDescriptionOptions" runat="server">
                <div>Image title: <asp:TextBox ID="tbMainImageTitle" runat="server" /></div>
                <div>Image description: <asp:TextBox ID="tbMainImageDescription" runat="server" TextMode="MultiLine" Rows="4" /></div>
              </asp:Panel>
            </asp:Panel>
          </asp:Panel>
          <asp:Panel ID="pnlIncludedGalleries" runat="server" Visible="false">
            <h3>Galleries included</h3>
            <div>
              <asp:Repeater ID="repIncludedGalleries" runat="server" OnItemCommand="repIncludedGalleries_ItemCommand">
                <ItemTemplate>
                  <div>
                    <asp:HiddenField ID="hfGalID" runat="server" Value='<%# Eval("GalleryID") %>' />
                    <%# "<span" + GetDotClass((int)Eval("GalleryID")) + ">&bull;</span>" %>
                    <asp:LinkButton ID="lbShowGallery" runat="server" CommandName="showGallery" CommandArgument='<%# Eval("GalleryID") %>' CausesValidation="false" Text='<%# System.Web.HttpUtility.HtmlEncode(Convert.ToString(Eval("GalleryName"))) %>' /><%# GetCategoryName((int)Eval("GalleryID")) %>
                    <asp:LinkButton ID="lbRemoveInclude" runat="server" CommandName="RemoveInclude" CommandArgument='<%# Container.ItemIndex %>' CausesValidation="false" Text="Remove" />
                  </div>
                </ItemTemplate>
              </asp:Repeater>
            </div>
            <asp:Panel ID="pnlViewGallerySettings" runat="server">
              <div><asp:HyperLink ID="lbGallerySettings" runat="server" Text="Gallery settings" NavigateUrl="#" onclick="return lvnToggleNext(this);" /></div>
              <asp:Panel ID="pnlGallerySettings" runat="server">
                <div>Gallery display type: <asp:DropDownList ID="ddlGalleryDisplayType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlGalleryDisplayType_SelectedIndexChanged"><asp:ListItem Value="Lightbox Gallery" Text="Lightbox gallery" /><asp:ListItem Value="Gravity Gallery" Text="Gravity gallery" /><asp:ListItem Value="Chameleon Slider" Text="Chameleon slider" /><asp:ListItem Value="LanraVex AudioGallery" Text="Audio gallery" /><asp:ListItem Value="LanraVex VideoGallery" Text="Video gallery" /></asp:DropDownList></div>
                <table id="tblCommonGallerySettings" runat="server">
                  <tr>
                    <td>
                      <div>Gallery position: <asp:DropDownList ID="ddlGalleryPosition" runat="server"><asp:ListItem Value="bottom" Text="Below the article" /><asp:ListItem Value="top" Text="Above the article" /></asp:DropDownList></div>
                      <div>Layout: <asp:RadioButtonList ID="rblFixedResponsiveLayoutTypeSelect" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblFixedResponsiveLayoutTypeSelect_SelectedIndexChanged"><asp:ListItem Value="FixedWidth" Text="Fixed width" /><asp:ListItem Value="Responsive" Text="Responsive" Selected="true" /></asp:RadioButtonList></div>
                    </td>
                  </tr>
                </table>
                <table>
                  <tr id="trGalleryLightboxSelection" runat="server">
                    <td>
                      <div>Lightbox: <asp:RadioButtonList ID="rblGalleryLightbox" runat="server"><asp:ListItem Value="0" Text="None" /><asp:ListItem Value="1" Text="PrettyPhoto lightbox" Selected="true" /><asp:ListItem Value="2" Text="Gallery lightbox" /><asp:ListItem Value="3" Text="Open in Gravity gallery" /><asp:ListItem Value="4" Text="Gravity lightbox" /></asp:RadioButtonList></div>
                    </td>
                  </tr>
                </table>
                <asp:Panel ID="pnlChameleonGallery" runat="server" Visible="false">
                  <div>Width: <asp:TextBox ID="tbxGalleryWidth" runat="server" /> <asp:Label ID="lblChamMainPanelWidthType" runat="server" Text="%" /> <asp:RequiredFieldValidator ID="rfvRhumbImageWidth" runat="server" ValidationGroup="Article" ControlToValidate="tbxGalleryWidth" ErrorMessage="The width is required." /> <asp:CompareValidator ID="cvtbxGalleryWidth" runat="server" ValidationGroup="Article" ControlToValidate="tbxGalleryWidth" ErrorMessage="The width must be a whole number." Operator="DataTypeCheck" Type="Integer" /> <asp:RangeValidator ID="rvtbxGalleryWidth" runat="server" ValidationGroup="Article" ControlToValidate="tbxGalleryWidth" ErrorMessage="The width must be between 1 and 100 percent." Type="Integer" MinimumValue="1" MaximumValue="100" /></div>
                  <div>Height: <asp:TextBox ID="tbxGalleryHeight" runat="server" /> <asp:Label ID="lblChamMainPanelHeightType" runat="server" Text="px" /> <asp:DropDownList ID="ddlChameleonGalleryHeightType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlChameleonGalleryHeightType_SelectedIndexChanged"><asp:ListItem Value="0" Text="Main image height" /><asp:ListItem Value="1" Text="Fixed height" /></asp:DropDownList> <asp:RequiredFieldValidator ID="rfvtbxGalleryHeight" runat="server" ValidationGroup="Article" ControlToValidate="tbxGalleryHeight" ErrorMessage="The height is required." /> <asp:CompareValidator ID="cvtbxGalleryHeight" runat="server" ValidationGroup="Article" ControlToValidate="tbxGalleryHeight" ErrorMessage="The height must be a whole number." Operator="DataTypeCheck" Type="Integer" /> <asp:RangeValidator ID="rvtbxGalleryHeight" runat="server" ValidationGroup="Article" ControlToValidate="tbxGalleryHeight" ErrorMessage="The height must be between 1 and 5000." Type="Integer" MinimumValue="1" MaximumValue="5000" /></div>
                  <table>
                    <tr id="trChameleonResponsiveMainImageWidth" runat="server">
                      <td>
                        <div>Main image width: <asp:TextBox ID="tbxChameleonResponsiveMainImageWidth" runat="server" /> <asp:Label ID="lblChameleonResponsiveMainImageWidthPX" runat="server" Text="px" /> <asp:RequiredFieldValidator ID="rfvtbxChameleonResponsiveMainImageWidth" runat="server" ValidationGroup="Article" ControlToValidate="tbxChameleonResponsiveMainImageWidth" ErrorMessage="The main image width is required." /> <asp:CompareValidator ID="cvChameleonResponsiveMainImageWidth" runat="server" ValidationGroup="Article" ControlToValidate="tbxChameleonResponsiveMainImageWidth" ErrorMessage="The main image width must be a whole number." Operator="DataTypeCheck" Type="Integer" /></div>
                      </td>
                    </tr>
                    <tr id="trChameleonResponsiveMainImageHeight" runat="server" Visible="false">
                      <td>
                        <div>Main image height: <asp:TextBox ID="tbxChameleonResponsiveMainImageHeight" runat="server" /> <asp:Label ID="lblChameleonResponsiveMainImageHeightPX" runat="server" Text="px" /> <asp:RequiredFieldValidator ID="rfvtbxChameleonResponsiveMainImageHeight" runat="server" ValidationGroup="Article" ControlToValidate="tbxChameleonResponsiveMainImageHeight" ErrorMessage="The main image height is required." /> <asp:CompareValidator ID="cvChameleonResponsiveMainImageHeight" runat="server" ValidationGroup="Article" ControlToValidate="tbxChameleonResponsiveMainImageHeight" ErrorMessage="The main image height must be a whole number." Operator="DataTypeCheck" Type="Integer" /></div>
                      </td>
                    </tr>
                  </table>
                  <div>JPEG quality: <asp:TextBox ID="tbChameleonJpegQuality" runat="server" /> <asp:RequiredFieldValidator ID="rfvChameleonJpegQuality" runat="server" ValidationGroup="Article" ControlToValidate="tbChameleonJpegQuality" ErrorMessage="The JPEG quality is required." /> <asp:RangeValidator ID="rvChameleonJpegQuality" runat="server" ValidationGroup="Article" ControlToValidate="tbChameleonJpegQuality" ErrorMessage="The JPEG quality must be between 1 and 100." Type="Integer" MinimumValue="1" MaximumValue="100" /></div>
                  <div>Resize method: <asp:RadioButtonList ID="rblChameleonResizeMethod" runat="server"><asp:ListItem Value="Proportional" Text="Proportional" Selected="true" /><asp:ListItem Value="Crop" Text="Crop" /></asp:RadioButtonList></div>
                  <div>Layout: <asp:DropDownList ID="ddlChameleonLayout" runat="server" /></div>
                  <div>Theme: <asp:DropDownList ID="ddlChameleonGalleryThemeSelect" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlChameleonGalleryThemeSelect_SelectedIndexChanged" /></div>
                  <div>Theme styling: <asp:DropDownList ID="ddlChameleonGalleryThemeSelectStyling" runat="server" /></div>
                  <table>
                    <tr id="trChameleonShowLinkToGravityGallery" runat="server">
                      <td>
                        <div><asp:CheckBox ID="cbChameleonOpenDetailsInGravityGallery" runat="server" AutoPostBack="true" OnCheckedChanged="cbChameleonOpenDetailsInGravityGallery_CheckedChanged" Text="Open details in Gravity gallery" /></div>
                      </td>
                    </tr>
                    <tr id="trChameleonGravityGalleryInstances" runat="server" Visible="false">
                      <td>
                        <div>Gravity gallery instance: <asp:DropDownList ID="ddlChameleonGravityGalleryInstances" runat="server"><asp:ListItem Value="-1" Text="Select a gallery" /></asp:DropDownList> <asp:RequiredFieldValidator ID="rfvChameleonGravityGalleryInstances" runat="server" InitialValue="-1" ValidationGroup="Article" ControlToValidate="ddlChameleonGravityGalleryInstances" ErrorMessage="Select a Gravity gallery instance." /></div>
                      </td>
                    </tr>
                  </table>
                </asp:Panel>
                <asp:Panel ID="pnlLightboxGallery" runat="server">
                  <div>Gallery theme: <asp:DropDownList ID="ddlGalleryTheme" runat="server"><asp:ListItem Value="Light" Text="Light" /><asp:ListItem Value="Dark" Text="Dark" /><asp:ListItem Value="minimal" Text="Minimal" /></asp:DropDownList></div>
                  <div>Thumbnail width: <asp:TextBox ID="tbGIThumbnailWidth" runat="server" /> <asp:RequiredFieldValidator ID="rfvGIThumbanilWidth" runat="server" ValidationGroup="Article" ControlToValidate="tbGIThumbnailWidth" ErrorMessage="The thumbnail width is required." /> <asp:CompareValidator ID="cvGIThumbnailWidth" runat="server" ValidationGroup="Article" ControlToValidate="tbGIThumbnailWidth" ErrorMessage="The thumbnail width must be a whole number." Operator="DataTypeCheck" Type="Integer" /></div>
                  <div>Thumbnail height: <asp:TextBox ID="tbGIThumbnailHeight" runat="server" /> <asp:RequiredFieldValidator ID="rfvGIThumbanilHeight" runat="server" ValidationGroup="Article" ControlToValidate="tbGIThumbnailHeight" ErrorMessage="The thumbnail height is required." /> <asp:CompareValidator ID="cvGIThumbnailHeight" runat="server" ValidationGroup="Article" ControlToValidate="tbGIThumbnailHeight" ErrorMessage="The thumbnail height must be a whole number." Operator="DataTypeCheck" Type="Integer" /></div>
                  <table>
                    <tr id="trGIJpegQuality" runat="server">
                      <td>
                        <div>JPEG quality: <asp:TextBox ID="tbGIJpegQuality" runat="server" /> <asp:RequiredFieldValidator ID="rfvGIJpegQuality" runat="server" ValidationGroup="Article" ControlToValidate="tbGIJpegQuality" ErrorMessage="The JPEG quality is required." /> <asp:RangeValidator ID="rvGIJpegQuality" runat="server" ValidationGroup="Article" ControlToValidate="tbGIJpegQuality" ErrorMessage="The JPEG quality must be between 1 and 100." Type="Integer" MinimumValue="1" MaximumValue="100" /></div>
                      </td>
                    </tr>
                  </table>
                  <div>Items per page: <asp:TextBox ID="tbGIItemsPerPage" runat="server" /> <asp:RequiredFieldValidator ID="rfvGIItemsPerPage" runat="server" ValidationGroup="Article" ControlToValidate="tbGIItemsPerPage" ErrorMessage="The number of items per page is required." /> <asp:CompareValidator ID="cvGINumber" runat="server" ValidationGroup="Article" ControlToValidate="tbGIItemsPerPage" ErrorMessage="The number of items per page must be a whole number." Operator="DataTypeCheck" Type="Integer" /></div>
                  <div>Number of columns: <asp:TextBox ID="tbNumberOfColumns" runat="server" /> <asp:RequiredFieldValidator ID="rfvGIItemsPerPage0" runat="server" ValidationGroup="Article" ControlToValidate="tbNumberOfColumns" ErrorMessage="The number of columns is required." /> <asp:CompareValidator ID="cvGINumber0" runat="server" ValidationGroup="Article" ControlToValidate="tbNumberOfColumns" ErrorMessage="The number of columns must be a whole number." Operator="DataTypeCheck" Type="Integer" /></div>
                  <div>Resize method: <asp:RadioButtonList ID="rblLightboxGalleryResizeMethod" runat="server"><asp:ListItem Value="Proportional" Text="Proportional" Selected="true" /><asp:ListItem Value="Crop" Text="Crop" /></asp:RadioButtonList></div>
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
                <asp:Panel ID="pnlGravityGallerySettings" runat="server" Visible="false">
                  <div>Thumbnail width: <asp:TextBox ID="tbGravityGalleryThumbnailWidth" runat="server" /></div>
                  <div>Thumbnail height: <asp:TextBox ID="tbGravityGalleryThumbnailHeight" runat="server" /></div>
                  <div>Items per page: <asp:TextBox ID="tbGravityGalleryItemsPerPage" runat="server" /></div>
                  <div>JPEG quality: <asp:TextBox ID="tbGravityGalleryJpegQuality" runat="server" /> <asp:RequiredFieldValidator ID="rfvGravityGalleryJpegQuality" runat="server" ValidationGroup="Article" ControlToValidate="tbGravityGalleryJpegQuality" ErrorMessage="The JPEG quality is required." /> <asp:RangeValidator ID="rvGravityGalleryJpegQuality" runat="server" ValidationGroup="Article" ControlToValidate="tbGravityGalleryJpegQuality" ErrorMessage="The JPEG quality must be between 1 and 100." Type="Integer" MinimumValue="1" MaximumValue="100" /></div>
                  <div><asp:CheckBox ID="cbGravityGalleryEnablePagination" runat="server" Text="Enable pagination" /></div>
                  <div>Resize method: <asp:RadioButtonList ID="rblGravityGalleryResizeMethod" runat="server"><asp:ListItem Value="0" Text="Proportional" Selected="true" /><asp:ListItem Value="1" Text="Crop" /></asp:RadioButtonList></div>
                  <div><asp:CheckBox ID="cbGravityGalleryDisplayTitle" runat="server" Text="Display title" /></div>
                  <div><asp:CheckBox ID="cbGravityGalleryDisplayDescription" runat="server" Text="Display description" /></div>
                  <div><asp:CheckBox ID="cbGravityGalleryDisplayTitleInLightbox" runat="server" Text="Display title in lightbox" /></div>
                  <div><asp:CheckBox ID="cbGravityGalleryDisplayDescriptionInLightbox" runat="server" Text="Display description in lightbox" /></div>
                  <div><asp:CheckBox ID="cbShowLinkToGravityGallery" runat="server" AutoPostBack="true" OnCheckedChanged="cbShowLinkToGravityGallery_CheckedChanged" Text="Show link to Gravity gallery" /></div>
                  <table>
                    <tr id="trGravityGalleryInstances" runat="server" Visible="false">
                      <td>
                        <div>Gravity gallery instance: <asp:DropDownList ID="ddlGravityGalleryInstances" runat="server"><asp:ListItem Value="-1" Text="Select a gallery" /></asp:DropDownList> <asp:RequiredFieldValidator ID="rfvGravityGalleryInstances" runat="server" InitialValue="-1" ValidationGroup="Article" ControlToValidate="ddlGravityGalleryInstances" ErrorMessage="Select a Gravity gallery instance." /></div>
                      </td>
                    </tr>
                  </table>
                </asp:Panel>
              </asp:Panel>
            </asp:Panel>
          </asp:Panel>
          <div><asp:LinkButton ID="lbArticleGalleryImages" runat="server" OnClick="lbArticleGallery_Click" CausesValidation="false" Text="Article gallery" /> <asp:LinkButton ID="lbSharedArticleGalleryImages" runat="server" OnClick="lbSharedArticleGallery_Click" CausesValidation="false" Text="Shared gallery" /> <asp:LinkButton ID="lbCustomGallery" runat="server" OnClick="lbCustomGallery_Click" CausesValidation="false" Text="Custom gallery" /></div>
          <asp:Panel ID="pnlCustomIntegrationAndUpload" runat="server" Visible="false">
            <h3>Custom gallery</h3>
            <div><asp:Label ID="lblCategorySelect" runat="server" Text="Category:" /> <asp:DropDownList ID="ddlCategories" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCategories_SelectedIndexChanged" OnDataBound="ddlCategories_DataBound" AppendDataBoundItems="true" DataTextField="CategoryName" DataValueField="CategoryID" /></div>
            <div><asp:Label ID="lblGallerySelect" runat="server" Text="Gallery:" /> <asp:DropDownList ID="ddlGaleries" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlGaleries_SelectedIndexChanged" OnDataBound="ddlGaleries_DataBound" AppendDataBoundItems="true" DataTextField="GalleryName" DataValueField="GalleryID" /> <asp:LinkButton ID="btnRefrehsData" runat="server" OnClick="btnRefrehsData_Click" CausesValidation="false" Text="Refresh" /> <asp:LinkButton ID="btnIntegGallery" runat="server" OnClick="btnIntegGallery_Click" CausesValidation="false" Text="Include gallery in article" /></div>
            <asp:Panel ID="pnlGalleryMediaUpload" runat="server" Visible="false">
              <div>Add media: <asp:RadioButtonList ID="rblCustomGalleryUploadType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblCustomGalleryUploadType_SelectedIndexChanged"><asp:ListItem Value="Image File" Text="Upload images" Selected="true" /><asp:ListItem Value="Server File" Text="Add images from the server" /></asp:RadioButtonList></div>
              <asp:Panel ID="pnlCustomGalleryUploadImages" runat="server">
                <div id="galleryUploadifyContainer" runat="server">
                  <div>File: <asp:FileUpload ID="GalfileInput" runat="server" /></div>
                </div>
                <div id="galleryFineUploaderContainer" runat="server">
                  <div><asp:Label ID="galleryFineUploaderSelectFiles" runat="server" Text="Select files" /> <asp:Label ID="galleryFineUploaderStartUpload" runat="server" Text="Start upload" /> <asp:Label ID="galleryFineUploaderDragImagesHere" runat="server" Text="Drop images here" /></div>
                </div>
              </asp:Panel>
              <asp:Panel ID="pnlCustomGalleryAddImagesFromServer" runat="server" Visible="false">
                <div>File on the server: <dnn:UrlControl ID="urlAddCustomGalleryImagesFromServer" runat="server" ShowUpLoad="true" /></div>
                <div><asp:Label ID="lblAddCustomGalleryImagesFromServerMessage" runat="server" Visible="false" /></div>
                <div><asp:LinkButton ID="lbAddCustomGalleryImageFromServer" runat="server" OnClick="lbAddCustomGalleryImageFromServer_Click" CausesValidation="false" Text="Add from server" /></div>
              </asp:Panel>
              <div><asp:Label ID="lblCustomAddEmbedToGallery" runat="server" Text="Embed video (URL):" /> <asp:TextBox ID="tbCustomEmbedVideoURL" runat="server" /> <asp:LinkButton ID="lbCustomAddEmedVideoToGallery" runat="server" OnClick="lbCustomAddEmedVideoToGallery_Click" ValidationGroup="CustomGalleryVideo" Text="Add video" /> <asp:CustomValidator ID="cvCustomAddEmbedVideo" runat="server" OnServerValidate="cvAddEmbedVideo_ServerValidate" ValidationGroup="CustomGalleryVideo" ControlToValidate="tbCustomEmbedVideoURL" ErrorMessage="The video URL is not supported." /> <asp:RequiredFieldValidator ID="rfvCustomAddEmbedVideoURL" runat="server" ValidationGroup="CustomGalleryVideo" ControlToValidate="tbCustomEmbedVideoURL" ErrorMessage="Enter the video URL." /></div>
            </asp:Panel>
          </asp:Panel>
          <asp:Panel ID="pnlArticleGalleryUpload" runat="server">
            <asp:Panel ID="pnlEmptyGallery" runat="server">
              <div><asp:LinkButton ID="ibAddImages" runat="server" OnClick="ibAddImages_Click" CausesValidation="false" Text="Add images" /></div>
            </asp:Panel>
            <asp:Panel ID="pnlYouCanNotAddMedia" runat="server">
              <div><asp:Label ID="lblYouCanNotAddMedia" runat="server" /></div>
            </asp:Panel>
            <asp:Panel ID="pnlDisplayArticleGallery" runat="server" Visible="false">
              <div><asp:LinkButton ID="ibDisplayArticleGallery" runat="server" OnClick="lbDisplayArticleGallery_Click" CausesValidation="false" Text="Display gallery with article" /></div>
            </asp:Panel>
            <asp:Panel ID="pnlRemoveArticleGallery" runat="server" Visible="false">
              <div><asp:LinkButton ID="lbRemoveDisplayArticleGallery" runat="server" OnClick="lbRemoveDisplayArticleGallery_Click" CausesValidation="false" Text="Do not display gallery with article" /></div>
            </asp:Panel>
            <asp:Panel ID="pnlArticleGalleryAddMedia" runat="server" Visible="false">
              <asp:Panel ID="pnlArticleGalleryImageUpload" runat="server">
                <div>Add media: <asp:RadioButtonList ID="rblArticleGalleryUploadType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblArticleGalleryUploadType_SelectedIndexChanged"><asp:ListItem Value="0" Text="Upload images" Selected="true" /><asp:ListItem Value="1" Text="Add images from the server" /></asp:RadioButtonList></div>
                <asp:Panel ID="pnlArticleGalleryUploadImages" runat="server">
                  <div id="articleUploadifyContainer" runat="server">
                    <div>File: <asp:FileUpload ID="fileInput" runat="server" /></div>
                  </div>
                  <div id="articleFineUploaderContainer" runat="server">
                    <div><asp:Label ID="lblArticleFineUploaderSelectFiles" runat="server" /> <asp:Label ID="lblArticleFineUploaderStartUpload" runat="server" Text="Start upload" /> <asp:Label ID="lblArticleFineUploaderDragImagesHere" runat="server" Text="Drop images here" /></div>
                  </div>
                </asp:Panel>
                <asp:Panel ID="pnlArticleGalleryAddImagesFromServer" runat="server" Visible="false">
                  <div>File on the server: <dnn:UrlControl ID="urlAddGalleryImagesFromServer" runat="server" ShowUpLoad="true" /></div>
                  <div><asp:Label ID="lblAddGalleryImagesFromServerMessage" runat="server" Visible="false" /></div>
                  <div><asp:LinkButton ID="lbAddGalleryImageFromServer" runat="server" OnClick="lbAddGalleryImageFromServer_Click" CausesValidation="false" Text="Add from server" /></div>
                </asp:Panel>
              </asp:Panel>
              <div id="divYouCanNotUploadMoreImages" runat="server">
                <div><asp:Label ID="lblYouCanNotUploadMoreImages" runat="server" /></div>
              </div>
              <asp:Panel ID="pnlArticleGalleryAddVideo" runat="server">
                <div><asp:Label ID="lblAddEmbedToGallery" runat="server" Text="Embed video (URL):" /> <asp:TextBox ID="tbEmbedVideoURL" runat="server" /> <asp:LinkButton ID="lbAddEmedVideoToGallery" runat="server" OnClick="lbAddEmedVideoToGallery_Click" ValidationGroup="ArticleGalleryVideo" Text="Add video" /> <asp:CustomValidator ID="cvMainGalleryAddEmbedVideo" runat="server" OnServerValidate="cvAddEmbedVideo_ServerValidate" ValidationGroup="ArticleGalleryVideo" ControlToValidate="tbEmbedVideoURL" ErrorMessage="The video URL is not supported." /> <asp:RequiredFieldValidator ID="rfvAddEmbedVideoURL" runat="server" ValidationGroup="ArticleGalleryVideo" ControlToValidate="tbEmbedVideoURL" ErrorMessage="Enter the video URL." /></div>
                <div id="divUploadToWistiaService" runat="server">
                  <div><asp:Label ID="lblUploadToWistiaService" runat="server" Text="Upload to Wistia:" /> <asp:FileUpload ID="fuWistiaVideoFileInput" runat="server" /> <asp:Button ID="btnWistiaSingleUpload" runat="server" OnClick="btnWistiaSingleUpload_Click" CausesValidation="false" Text="Upload" /></div>
                  <div><asp:Label ID="lblWistiaSingleUploadMessage" runat="server" /></div>
                </div>
                <div id="divUploadToVimeoService" runat="server">
                  <div><asp:Label ID="lblUploadToVimeoService" runat="server" Text="Upload to Vimeo:" /> <asp:FileUpload ID="fuVimeoVideoFileInput" runat="server" /> <asp:Button ID="btnVimeoSingleUpload" runat="server" OnClick="btnVimeoSingleUpload_Click" CausesValidation="false" Text="Upload" /></div>
                  <div><asp:Label ID="lblVimeoSingleUploadMessage" runat="server" /></div>
                </div>
              </asp:Panel>
              <div id="divYouCanNotAddMoreVideos" runat="server">
                <div><asp:Label ID="lblYouCanNotAddMoreVideos" runat="server" /></div>
              </div>
            </asp:Panel>
          </asp:Panel>
          <asp:Panel ID="pnlSharedGalleryUpload" runat="server" Visible="false">
            <div>Add media: <asp:RadioButtonList ID="rblSharedGalleryUploadType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblSharedGalleryUploadType_SelectedIndexChanged"><asp:ListItem Value="0" Text="Upload images" Selected="true" /><asp:ListItem Value="1" Text="Add images from the server" /></asp:RadioButtonList></div>
            <asp:Panel ID="pnlSharedGalleryUploadImages" runat="server">
              <div id="sharedUploadifyContainer" runat="server">
                <div>File: <asp:FileUpload ID="SharedfileInput" runat="server" /></div>
              </div>
              <div id="sharedFineUploaderContainer" runat="server">
                <div><asp:Label ID="sharedFineUploaderSelectFiles" runat="server" Text="Select files" /> <asp:Label ID="sharedFineUploaderStartUpload" runat="server" Text="Start upload" /> <asp:Label ID="sharedFineUploaderDragImagesHere" runat="server" Text="Drop images here" /></div>
              </div>
            </asp:Panel>
            <asp:Panel ID="pnlSharedGalleryAddImagesFromServer" runat="server" Visible="false">
              <div>File on the server: <dnn:UrlControl ID="urlAddSharedGalleryImagesFromServer" runat="server" ShowUpLoad="true" /></div>
              <div><asp:Label ID="lblAddSharedGalleryImagesFromServerMessage" runat="server" Visible="false" /></div>
              <div><asp:LinkButton ID="lbSharedAddGalleryImageFromServer" runat="server" OnClick="lbSharedAddGalleryImageFromServer_Click" CausesValidation="false" Text="Add from server" /></div>
            </asp:Panel>
            <div><asp:Label ID="lblSharedAddEmbedToGallery" runat="server" Text="Embed video (URL):" /> <asp:TextBox ID="tbSharedEmbedVideoURL" runat="server" /> <asp:LinkButton ID="lbSharedAddEmedVideoToGallery" runat="server" OnClick="lbSharedAddEmedVideoToGallery_Click" ValidationGroup="SharedGalleryVideo" Text="Add video" /> <asp:CustomValidator ID="cvSharedAddEmbedVideo" runat="server" OnServerValidate="cvAddEmbedVideo_ServerValidate" ValidationGroup="SharedGalleryVideo" ControlToValidate="tbSharedEmbedVideoURL" ErrorMessage="The video URL is not supported." /> <asp:RequiredFieldValidator ID="rfvSharedAddEmbedVideoURL" runat="server" ValidationGroup="SharedGalleryVideo" ControlToValidate="tbSharedEmbedVideoURL" ErrorMessage="Enter the video URL." /></div>
          </asp:Panel>
          <div><asp:Button ID="galleryUploadComplete" runat="server" OnClick="galleryUploadComplete_Click" CausesValidation="false" Text="Refresh gallery" /></div>
          <div>
            <asp:GridView ID="gvArticleMediaList" runat="server" AutoGenerateColumns="false" DataSourceID="odsArticleImages" DataKeyNames="PictureID" AllowPaging="true" PageSize="10" OnRowCommand="gvArticleMediaList_RowCommand" OnRowDeleting="gvArticleMediaList_RowDeleting" OnRowDeleted="gvArticleMediaList_RowDeleted" OnDataBound="gvArticleMediaList_DataBound">
              <Columns>
                <asp:TemplateField HeaderText="Media">
                  <ItemTemplate>
                    <div class='<%# GetMediaTypeClass(Convert.ToString(Eval("MediaType"))) %>'><asp:Image ID="imgMediaThumb" runat="server" ImageUrl='<%# FixImageUrl(Convert.ToString(Eval("ThumbUrl"))) %>' AlternateText='<%# Convert.ToString(Eval("MediaType")) %>' /></div>
                  </ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Title">
                  <ItemTemplate>
                    <div><%# System.Web.HttpUtility.HtmlEncode(Convert.ToString(Eval("Title"))) %></div>
                    <div><%# System.Web.HttpUtility.HtmlEncode(Convert.ToString(Eval("Description"))) %></div>
                  </ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Show">
                  <ItemTemplate>
                    <asp:Label ID="lblShow" runat="server" Text="True" Visible="false" />
                    <asp:HiddenField ID="hfShowEnabled" runat="server" Value='<%# (!(bool)Eval("ShowMedia")).ToString() %>' />
                    <asp:LinkButton ID="lbEnable" runat="server" CommandName="enable" CommandArgument='<%# Eval("PictureID") %>' CssClass='<%# GetShowMediaClass((bool)Eval("ShowMedia")) %>' CausesValidation="false" Text='<%# (bool)Eval("ShowMedia") ? "Shown (hide)" : "Hidden (show)" %>' />
                  </ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Customtoken">
                  <ItemTemplate><%# GenerateTokens((int)Eval("PictureID")) %></ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Action">
                  <ItemTemplate>
                    <asp:ImageButton ID="btnNext" runat="server" CommandName="changePosition" CommandArgument='<%# Eval("PictureID") %>' AlternateText="Move up" CausesValidation="false" />
                    <asp:ImageButton ID="btnPrevious" runat="server" CommandName="changePositionR" CommandArgument='<%# Eval("PictureID") %>' AlternateText="Move down" CausesValidation="false" />
                    <asp:LinkButton ID="lbSetArticleImage" runat="server" CommandName="moveup" CommandArgument='<%# Eval("PictureID") %>' CausesValidation="false" Text="Set as article image" />
                    <asp:LinkButton ID="lbSetDetailsImage" runat="server" CommandName="movedown" CommandArgument='<%# Eval("PictureID") %>' CausesValidation="false" Text="Set as details image" />
                    <asp:LinkButton ID="lbContentLocalization" runat="server" CommandName="image_localization" CommandArgument='<%# Eval("PictureID") %>' Visible='<%# LocalizationEnabled %>' CausesValidation="false" Text="Localize" />
                    <asp:LinkButton ID="lbDeleteMedia" runat="server" CommandName="Delete" CausesValidation="false" Text="Delete" />
                  </ItemTemplate>
                </asp:TemplateField>
              </Columns>
            </asp:GridView>
          </div>
          <div id="divGalleryOrderBy" runat="server">
            <div><asp:Label ID="lblGalleryOrderBy" runat="server" Text="Order by:" /> <asp:DropDownList ID="ddlGalleryOrderBy" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlGalleryOrderBy_SelectedIndexChanged"><asp:ListItem Value="Position" Text="Position" /><asp:ListItem Value="Description" Text="Description" /></asp:DropDownList></div>
          </div>
          <div id="mediaPageManagment" runat="server">
            <div><asp:Label ID="lblGalSetThenumberOfItems" runat="server" Text="Items per page:" /> <asp:DropDownList ID="ddlArticleViewNumberOfItems" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlArticleViewNumberOfItems_SelectedIndexChanged"><asp:ListItem Value="10" Text="10" /><asp:ListItem Value="20" Text="20" /><asp:ListItem Value="50" Text="50" /><asp:ListItem Value="100" Text="100" /></asp:DropDownList></div>
          </div>
          <asp:HiddenField ID="hfGalID" runat="server" /> <asp:HiddenField ID="hfResizeHeight" runat="server" /> <asp:HiddenField ID="hfResizeWidth" runat="server" /> <asp:HiddenField ID="hfResize" runat="server" /> <asp:HiddenField ID="hfSharedGalID" runat="server" /> <asp:HiddenField ID="hfImageChanged" runat="server" /> <asp:HiddenField ID="hfMainArticlePictureID" runat="server" Value="-1" /> <asp:HiddenField ID="hfDetailsArticlePictureID" runat="server" Value="-1" /> <asp:HiddenField ID="curentActiveGalleryId" runat="server" />
          <asp:Panel ID="pnlCustomGalleryManager" runat="server" Visible="false">
            <div><asp:HyperLink ID="hlOpenGallery" runat="server" Text="Open gallery" /></div>
          </asp:Panel>
        </ContentTemplate>
      </asp:UpdatePanel>
      <asp:Panel ID="pnlDocumentUpload" runat="server">
        <h3>Documents</h3>
        <div>Add document: <asp:RadioButtonList ID="rblAddDocumentType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblAddDocumentType_SelectedIndexChanged"><asp:ListItem Value="0" Text="Upload a document" Selected="true" /><asp:ListItem Value="1" Text="Add an existing document" /></asp:RadioButtonList></div>
        <div id="divAddDocuments" runat="server">
          <asp:Panel ID="pnlAddDocument" runat="server">
            <asp:Panel ID="pnlUploadDocuments" runat="server">
              <div>Upload type: <asp:RadioButtonList ID="rblDocumentUploadType" runat="server" /></div>
              <div id="divAddDocumentFineUploader" runat="server">
                <div><asp:Label ID="lblDocumentFineUploaderSelect" runat="server" Text="Select files" /> <asp:Label ID="lblDocumentFineUploaderStart" runat="server" Text="Start upload" /> <asp:Label ID="lblDocumentFineUploaderDrag" runat="server" Text="Drop files here" /></div>
              </div>
              <div id="divAddDocumentStandardUploader" runat="server">
                <div><asp:Label ID="lblDocUploadmessage" runat="server" Visible="false" /></div>
                <div>File: <asp:FileUpload ID="fuDocFileUpload" runat="server" /> <asp:LinkButton ID="btnDocUpload" runat="server" OnClick="btnDocUpload_Click" CausesValidation="false" Text="Upload" /></div>
              </div>
            </asp:Panel>
            <asp:Panel ID="pnlAddDocumentsFromServer" runat="server">
              <div>File on the server: <dnn:UrlControl ID="urlAddDocumentsFromServer" runat="server" /></div>
              <div><asp:Label ID="lblAddDocumentsFromServerMessage" runat="server" Visible="false" /></div>
              <div><asp:LinkButton ID="lbAddDocumentsFromServer" runat="server" OnClick="lbAddDocumentsFromServer_Click" CausesValidation="false" Text="Add from server" /></div>
            </asp:Panel>
          </asp:Panel>
          <asp:Panel ID="pnlAddExistingDocument" runat="server" Visible="false">
            <div><asp:Label ID="lblAddDocumentInfo" runat="server" Visible="false" /></div>
            <div>Search documents: <asp:TextBox ID="tbxDocumentText" runat="server" /></div>
            <div>Document ID: <asp:TextBox ID="tbxExistingDocumentID" runat="server" /> <asp:RequiredFieldValidator ID="rfvExistingDocumentID" runat="server" ValidationGroup="ExistingDocument" ControlToValidate="tbxExistingDocumentID" ErrorMessage="Enter the document ID." /> <asp:CompareValidator ID="cvExistingDocumentID" runat="server" ValidationGroup="ExistingDocument" ControlToValidate="tbxExistingDocumentID" ErrorMessage="The document ID must be a whole number." Operator="DataTypeCheck" Type="Integer" /></div>
            <div><asp:LinkButton ID="btnAddExistingDocument" runat="server" OnClick="lbAddExistingDocument_Click" ValidationGroup="ExistingDocument" Text="Add document" /></div>
          </asp:Panel>
        </div>
        <div id="divYouCanNotAddMoreDocuments" runat="server">
          <div><asp:Label ID="lblYouCanNotAddMoreDocuments" runat="server" /></div>
        </div>
        <div>
          <asp:GridView ID="gvArticleDocuments" runat="server" AutoGenerateColumns="false" DataKeyNames="DocumentID,FilePath" AllowPaging="false" OnRowCommand="gvArticleDocuments_RowCommand" OnRowEditing="gvArticleDocuments_RowEditing" OnRowCancelingEdit="gvArticleDocuments_RowCancelingEdit" OnRowUpdating="gvArticleDocuments_RowUpdating" OnRowUpdated="gvArticleDocuments_RowUpdated" OnRowDeleting="gvArticleDocuments_RowDeleting" OnRowDataBound="gvArticleDocuments_RowDataBound" OnPreRender="gvArticleDocuments_PreRender" OnPageIndexChanging="gvArticleDocuments_PageIndexChanging" OnPageIndexChanged="gvArticleDocuments_PageIndexChanged">
            <Columns>
              <asp:TemplateField HeaderText="Position">
                <ItemTemplate>
                  <asp:LinkButton ID="btnMoveUp" runat="server" CommandName="moveupDocument" CommandArgument='<%# IsArticleEditMode ? Eval("DocumentID") : Eval("FilePath") %>' CausesValidation="false" Text="Up" />
                  <asp:LinkButton ID="btnMoveDown" runat="server" CommandName="movedownDocument" CommandArgument='<%# IsArticleEditMode ? Eval("DocumentID") : Eval("FilePath") %>' CausesValidation="false" Text="Down" />
                </ItemTemplate>
                <EditItemTemplate>
                  Position: <asp:TextBox ID="txtDocumentPosition" runat="server" Text='<%# Bind("Position") %>' />
                </EditItemTemplate>
              </asp:TemplateField>
              <asp:TemplateField HeaderText="Title">
                <ItemTemplate>
                  <%# GenerateDocumentToken(Convert.ToString(Eval("DocEntryID"))) %>
                    <div><%# GetDocumentDownloadLink(Convert.ToString(Eval("DocEntryID")), Convert.ToString(Eval("FileName")), Convert.ToString(Eval("FileExtension"))) %><%# GetDocumentDownloadLink(Convert.ToString(Eval("DocEntryID")), Convert.ToString(Eval("FileName")), Convert.ToString(Eval("FileExtension"))).StartsWith("<a") ? GetDocumentFilename(Convert.ToString(Eval("FileName")), Convert.ToString(Eval("FileExtension"))) + "</a>" : "" %></div>
                    <div><%# Eval("Title") %></div>
                    <div><%# Eval("Description") %></div>
                    <div><%# NumberOfDownloadsText(Convert.ToString(Eval("NumberOfDownloads"))) %></div>
                  </div>
                </ItemTemplate>
                <EditItemTemplate>
                  <div>Title: <asp:TextBox ID="txtDocumentTitle" runat="server" Text='<%# Bind("Title") %>' /></div>
                  <div>Description: <asp:TextBox ID="txtDocumentDescription" runat="server" Text='<%# Bind("Description") %>' TextMode="MultiLine" Rows="3" /></div>
                  <div class='<%# PrintAlreadyInUseClass((bool)Eval("InUseByOther")) %>'>Replace the file: <asp:FileUpload ID="FileUploadArticleDocument" runat="server" /></div>
                </EditItemTemplate>
              </asp:TemplateField>
              <asp:TemplateField HeaderText="Options">
                <ItemTemplate>
                  <div><%# TargetToString((byte)Eval("Target")) %></div>
                  <div><%# (bool)Eval("Visible") ? "Visible" : "Hidden" %></div>
                </ItemTemplate>
                <EditItemTemplate>
                  <div>Open in: <asp:DropDownList ID="ddlTarget" runat="server" SelectedValue='<%# Bind("Target") %>'><asp:ListItem Value="0" Text="Same window" /><asp:ListItem Value="1" Text="New window" /><asp:ListItem Value="2" Text="Popup" /></asp:DropDownList></div>
                  <div><asp:CheckBox ID="ckIsVisible" runat="server" Checked='<%# Bind("Visible") %>' Text="Visible" /></div>
                </EditItemTemplate>
              </asp:TemplateField>
              <asp:TemplateField HeaderText="Permissions">
                <ItemTemplate><%# GetDocumentPermissions(Convert.ToString(Eval("SelectedRolePermissions")), Convert.ToString(Eval("SelectedRolePermissionsText"))) %></ItemTemplate>
                <EditItemTemplate><asp:ListBox ID="dllRoles" runat="server" SelectionMode="Multiple" /></EditItemTemplate>
              </asp:TemplateField>
              <asp:TemplateField HeaderText="Languages">
                <ItemTemplate><%# GetDocumentLocalization(Convert.ToString(Eval("SelectedLocales"))) %></ItemTemplate>
                <EditItemTemplate><asp:ListBox ID="dllLocales" runat="server" SelectionMode="Multiple" /></EditItemTemplate>
              </asp:TemplateField>
              <asp:TemplateField HeaderText="Action">
                <ItemTemplate>
                  <asp:LinkButton ID="btnEditDocument" runat="server" CommandName="Edit" CausesValidation="false" Text="Edit" />
                  <asp:LinkButton ID="btnDeleteDocument" runat="server" CommandName='<%# IsArticleEditMode ? "delete" : "deleted" %>' CommandArgument='<%# IsArticleEditMode ? Eval("DocumentID") : Eval("FilePath") %>' CausesValidation="false" Text="Delete" />
                </ItemTemplate>
                <EditItemTemplate>
                  <asp:LinkButton ID="btnSaveDocument" runat="server" CommandName="editDocument" CommandArgument='<%# Container.DisplayIndex %>' CausesValidation="false" Text="Save" />
                  <asp:LinkButton ID="btnCancelDocument" runat="server" CommandName="Cancel" CausesValidation="false" Text="Cancel" />
                </EditItemTemplate>
              </asp:TemplateField>
            </Columns>
          </asp:GridView>
        </div>
        <div><asp:Button ID="btnDocUploadRefresh" runat="server" OnClick="btnDocUploadRefresh_Click" CausesValidation="false" Text="Refresh documents" /></div>
      </asp:Panel>
      <asp:Panel ID="pnlLinksIncluded" runat="server">
        <h3>Links</h3>
        <div><asp:UpdateProgress ID="uppLinksIncluded" runat="server" AssociatedUpdatePanelID="upLinksIncluded"><ProgressTemplate>Loading...</ProgressTemplate></asp:UpdateProgress></div>
        <asp:UpdatePanel ID="upLinksIncluded" runat="server" OnUnload="UpdatePanel_Unload">
          <ContentTemplate>
            <div><asp:PlaceHolder ID="phincludeAutoComplete" runat="server" /></div>
            <div>Link type: <asp:RadioButtonList ID="rblCreateLinkType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblCreateLinkType_SelectedIndexChanged"><asp:ListItem Value="0" Text="URL" Selected="true" /><asp:ListItem Value="1" Text="Page" /><asp:ListItem Value="2" Text="News article" /><asp:ListItem Value="3" Text="Existing link" /></asp:RadioButtonList></div>
            <div id="divAddLinks" runat="server">
              <div><asp:Label ID="lblLinksInfo" runat="server" /></div>
              <asp:Panel ID="pnlLinksCreateNewWrapper" runat="server">
                <asp:Panel ID="pnlAddCustomLink" runat="server">
                  <div><asp:Label ID="lblCustomLink" runat="server" Text="Link URL:" /> <asp:TextBox ID="tbxCustomLink" runat="server" /> <asp:RequiredFieldValidator ID="rfvtbxCustomLink" runat="server" ValidationGroup="Links" ControlToValidate="tbxCustomLink" ErrorMessage="Enter the link URL." /></div>
                </asp:Panel>
                <asp:Panel ID="pnlAddLinkPage" runat="server" Visible="false">
                  <div>Page: <dnn:UrlControl ID="urlLinksIncluded" runat="server" /></div>
                </asp:Panel>
                <asp:Panel ID="pnlAddNewsArticleLink" runat="server" Visible="false">
                  <div><asp:Label ID="lblSearchArticleText" runat="server" Text="Search article:" /> <asp:TextBox ID="tbxSearchText" runat="server" /></div>
                  <div>Article ID: <asp:TextBox ID="tbxExistingArticleID" runat="server" /> <asp:RequiredFieldValidator ID="rfvNewsArticleID" runat="server" ValidationGroup="Links" ControlToValidate="tbxExistingArticleID" ErrorMessage="Select an article." /></div>
                </asp:Panel>
                <div><asp:Label ID="lblLinkTitle" runat="server" Text="Link title:" /> <asp:TextBox ID="tbxLinkTitle" runat="server" /></div>
                <div><asp:Label ID="lblLinkDescription" runat="server" Text="Link description:" /> <asp:TextBox ID="tbxLinkDescription" runat="server" TextMode="MultiLine" Rows="4" /></div>
              </asp:Panel>
              <asp:Panel ID="pnlLinksAddExistingLink" runat="server" Visible="false">
                <div><asp:Label ID="lblSearchLinkText" runat="server" Text="Search links:" /> <asp:TextBox ID="tbxSearchLinkText" runat="server" /></div>
                <div><asp:Label ID="lblExistingLinksID" runat="server" Text="Link ID:" /> <asp:TextBox ID="tbxExistingLinksID" runat="server" /> <asp:RequiredFieldValidator ID="rfvExistingLinksID" runat="server" ValidationGroup="Links" ControlToValidate="tbxExistingLinksID" ErrorMessage="Enter the link ID." /> <asp:CompareValidator ID="cvExistingLinksID" runat="server" ValidationGroup="Links" ControlToValidate="tbxExistingLinksID" ErrorMessage="The link ID must be a whole number." Operator="DataTypeCheck" Type="Integer" /></div>
              </asp:Panel>
              <div><asp:LinkButton ID="lbAddLink" runat="server" OnClick="lbAddLink_Click" ValidationGroup="Links" Text="Add link" /></div>
            </div>
            <div id="divYouCanNotAddMoreLinks" runat="server">
              <div><asp:Label ID="lblYouCanNotAddMoreLinks" runat="server" /></div>
            </div>
            <div>
              <asp:GridView ID="gvArticleLinks" runat="server" AutoGenerateColumns="false" DataKeyNames="LinkID,Position" OnRowCommand="gvArticleLinks_RowCommand" OnRowEditing="gvArticleLinks_RowEditing" OnRowCancelingEdit="gvArticleLinks_RowCancelingEdit" OnRowUpdating="gvArticleLinks_RowUpdating" OnRowUpdated="gvArticleLinks_RowUpdated" OnRowDeleting="gvArticleLinks_RowDeleting" OnRowDataBound="gvArticleLinks_RowDataBound" OnPreRender="gvArticleLinks_PreRender">
                <Columns>
                  <asp:TemplateField HeaderText="Position">
                    <ItemTemplate>
                      <asp:LinkButton ID="lnkDown" runat="server" CommandName="MoveUp" CommandArgument='<%# Container.DisplayIndex %>' CausesValidation="false" Text="Up" />
                      <asp:LinkButton ID="lnkUp" runat="server" CommandName="MoveDown" CommandArgument='<%# Container.DisplayIndex %>' CausesValidation="false" Text="Down" />
                    </ItemTemplate>
                    <EditItemTemplate>
                      Position: <asp:TextBox ID="txtLinkPosition" runat="server" Text='<%# Bind("Position") %>' />
                    </EditItemTemplate>
                  </asp:TemplateField>
                  <asp:TemplateField HeaderText="Title">
                    <ItemTemplate>
                      <div><%# Eval("Title") %></div>
                      <div><%# GetGeneratedLink(Eval("Type"), Eval("URL"), Eval("Protocol"), Eval("ArticleID"), Eval("TabID"), Eval("ExistingArticleData")) %></div>
                      <div><%# Eval("Description") %></div>
                      <div><%# GenerateLinkToken(Convert.ToInt32(Eval("LinkID"))) %></div>
                    </ItemTemplate>
                    <EditItemTemplate>
                      <div>Title: <asp:TextBox ID="txtTitle" runat="server" /></div>
                      <div>Description: <asp:TextBox ID="txtDescription" runat="server" TextMode="MultiLine" Rows="3" /></div>
                      <div><asp:TextBox ID="txtType1" runat="server" Visible="false" Text='<%# GetGeneratedLinkForEdit(Eval("Type"), Eval("URL"), Eval("Protocol"), Eval("ArticleID"), Eval("TabID")) %>' /><dnn:UrlControl ID="ufLinksURLType2" runat="server" Visible="false" /></div>
                    </EditItemTemplate>
                  </asp:TemplateField>
                  <asp:TemplateField HeaderText="Options">
                    <ItemTemplate>
                      <div><%# TargetToString((byte)Eval("Target")) %></div>
                      <div><%# (bool)Eval("Visible") ? "Visible" : "Hidden" %></div>
                    </ItemTemplate>
                    <EditItemTemplate>
                      <div>Open in: <asp:DropDownList ID="ddlLinkTarget" runat="server"><asp:ListItem Value="0" Text="Same window" /><asp:ListItem Value="1" Text="New window" /><asp:ListItem Value="2" Text="Popup" /></asp:DropDownList></div>
                      <div><asp:CheckBox ID="cbLinkVisible" runat="server" Checked='<%# Bind("Visible") %>' Text="Visible" /></div>
                    </EditItemTemplate>
                  </asp:TemplateField>
                  <asp:TemplateField HeaderText="Languages">
                    <ItemTemplate><%# string.IsNullOrEmpty(Convert.ToString(Eval("SelectedLocalesText"))) ? Convert.ToString(Eval("SelectedLocales")) : Convert.ToString(Eval("SelectedLocalesText")) %></ItemTemplate>
                    <EditItemTemplate><asp:ListBox ID="ListLinkLocales" runat="server" SelectionMode="Multiple" /></EditItemTemplate>
                  </asp:TemplateField>
                  <asp:TemplateField HeaderText="Action">
                    <ItemTemplate>
                      <asp:LinkButton ID="lnkEditLink" runat="server" CommandName="Edit" CommandArgument='<%# Container.DisplayIndex %>' CausesValidation="false" Text="Edit" />
                      <asp:LinkButton ID="lnkDeleteLink" runat="server" CommandName="DeleteRecord" CommandArgument='<%# Container.DisplayIndex %>' CausesValidation="false" Text="Delete" />
                    </ItemTemplate>
                    <EditItemTemplate>
                      <asp:LinkButton ID="lnkSaveLink" runat="server" CommandName="EditLink" CommandArgument='<%# Container.DisplayIndex %>' CausesValidation="false" Text="Save" />
                      <asp:LinkButton ID="lnkCancelLink" runat="server" CommandName="Cancel" CausesValidation="false" Text="Cancel" />
                    </EditItemTemplate>
                  </asp:TemplateField>
                </Columns>
              </asp:GridView>
            </div>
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
          <div><asp:Label ID="lblIsArticleEvent" runat="server" Text="Article is an event" /> <asp:CheckBox ID="cbIsArticleEvent" runat="server" AutoPostBack="true" OnCheckedChanged="cbIsArticleEvent_CheckedChanged" /></div>
        </div>
        <asp:Panel ID="pnlEventsData" runat="server" Visible="false">
          <asp:Panel ID="pnlEventInfoAndData" runat="server">
            <asp:Panel ID="pnlSimpleEvents" runat="server">
              <div><asp:Label ID="lblEventDateError" runat="server" Visible="false" /></div>
              <div>Start date: <asp:TextBox ID="tbEventStartDate" runat="server" /> <asp:RequiredFieldValidator ID="rfvEventStartDate" runat="server" ValidationGroup="Article" ControlToValidate="tbEventStartDate" ErrorMessage="The start date is required." /> <asp:Label ID="lblEvStartDateError" runat="server" Visible="false" /></div>
              <div>Start time: <asp:TextBox ID="tbEventStartTime" runat="server" /> <span id="tbEventStartTimeIcon" runat="server"></span> <asp:RegularExpressionValidator ID="revEventStartTime" runat="server" ValidationGroup="Article" ControlToValidate="tbEventStartTime" ErrorMessage="The start time is not valid." ValidationExpression="^\s*(([01]?[0-9]|2[0-3]):[0-5][0-9]|(0?[1-9]|1[0-2]):[0-5][0-9]\s*([AaPp][Mm]))\s*$" /> <asp:RequiredFieldValidator ID="rfvEventStartTime" runat="server" ValidationGroup="Article" ControlToValidate="tbEventStartTime" ErrorMessage="The start time is required." /></div>
              <div><asp:CheckBox ID="cbAllDayEvent" runat="server" AutoPostBack="true" OnCheckedChanged="cbAllDayEvent_CheckedChanged" Text="All-day event" /></div>
              <div><asp:CheckBox ID="cbShowEndDate" runat="server" Text="Show end date" /></div>
              <div>End date: <asp:TextBox ID="tbEventEndDate" runat="server" /> <asp:RequiredFieldValidator ID="rfvEventEndDate" runat="server" ValidationGroup="Article" ControlToValidate="tbEventEndDate" ErrorMessage="The end date is required." /> <asp:Label ID="lblEvEndDateError" runat="server" Visible="false" /></div>
              <div>End time: <asp:TextBox ID="tbEventEndTime" runat="server" /> <span id="tbEventEndTimeIcon" runat="server"></span> <asp:RegularExpressionValidator ID="revEventEndTIme" runat="server" ValidationGroup="Article" ControlToValidate="tbEventEndTime" ErrorMessage="The end time is not valid." ValidationExpression="^\s*(([01]?[0-9]|2[0-3]):[0-5][0-9]|(0?[1-9]|1[0-2]):[0-5][0-9]\s*([AaPp][Mm]))\s*$" /> <asp:RequiredFieldValidator ID="rfvEventEnd" runat="server" ValidationGroup="Article" ControlToValidate="tbEventEndTime" ErrorMessage="The end time is required." /></div>
              <table>
                <tr id="trRecurringEvent" runat="server">
                  <td>
                    <div><asp:CheckBox ID="cbRecurringEvent" runat="server" AutoPostBack="true" OnCheckedChanged="cbRecurringEvent_CheckedChanged" Text="Recurring event" /></div>
                  </td>
                </tr>
              </table>
            </asp:Panel>
            <asp:Panel ID="pnlRecurringEvent" runat="server" Visible="false">
              <h3>Recurring event</h3>
              <div id="divEventRecurringOptionsPanel" runat="server">
                <asp:Panel ID="pnlRecurringEditsSettings" runat="server">
                  <div>Repeat: <asp:RadioButtonList ID="rblRecurringEventType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblRecurringEventType_SelectedIndexChanged"><asp:ListItem Value="0" Text="Daily" Selected="true" /><asp:ListItem Value="1" Text="Weekly" /><asp:ListItem Value="2" Text="Monthly" /><asp:ListItem Value="3" Text="Yearly" /></asp:RadioButtonList></div>
                  <asp:Panel ID="pnlDailyRecurringEvent" runat="server">
                    <div><asp:Label ID="lblRecurringEvery" runat="server" Text="Every" /> <asp:TextBox ID="tbxDailyRecurringEventDays" runat="server" /> <asp:Label ID="lblRecurringDays" runat="server" Text="day(s)" /> <asp:RequiredFieldValidator ID="rfvDailyRecurringEventDays" runat="server" ValidationGroup="Article" ControlToValidate="tbxDailyRecurringEventDays" ErrorMessage="The number of days is required." /> <asp:CompareValidator ID="cvDailyRecurringEventDays" runat="server" ValidationGroup="Article" ControlToValidate="tbxDailyRecurringEventDays" ErrorMessage="The number of days must be a whole number." Operator="DataTypeCheck" Type="Integer" /></div>
                  </asp:Panel>
                  <asp:Panel ID="pnlWeeklyRecurringEvent" runat="server" Visible="false">
                    <div><asp:Label ID="lblWeeklyRecurringEvery" runat="server" Text="Every" /> <asp:TextBox ID="tbxWeeklyRecurringEventWeeks" runat="server" /> <asp:Label ID="lblRecurringWeeks" runat="server" Text="week(s) on:" /> <asp:RequiredFieldValidator ID="rfvWeeklyRecurringEventWeeks" runat="server" ValidationGroup="Article" ControlToValidate="tbxWeeklyRecurringEventWeeks" ErrorMessage="The number of weeks is required." /> <asp:CompareValidator ID="cvWeeklyRecurringEventWeeks" runat="server" ValidationGroup="Article" ControlToValidate="tbxWeeklyRecurringEventWeeks" ErrorMessage="The number of weeks must be a whole number." Operator="DataTypeCheck" Type="Integer" /></div>
                    <div><asp:CheckBoxList ID="cblWeeklyRecurringEvent" runat="server"><asp:ListItem Value="1" Text="Sunday" /><asp:ListItem Value="2" Text="Monday" /><asp:ListItem Value="3" Text="Tuesday" /><asp:ListItem Value="4" Text="Wednesday" /><asp:ListItem Value="5" Text="Thursday" /><asp:ListItem Value="6" Text="Friday" /><asp:ListItem Value="7" Text="Saturday" /></asp:CheckBoxList></div>
                  </asp:Panel>
                  <asp:Panel ID="pnlMonthlyRecurringEvent" runat="server" Visible="false">
                    <div>Repeat on: <asp:RadioButtonList ID="rblMonthlyRecurringEventType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblMonthlyRecurringEventType_SelectedIndexChanged"><asp:ListItem Value="0" Text="A week day of the month" Selected="true" /><asp:ListItem Value="1" Text="A day of the month" /></asp:RadioButtonList></div>
                    <asp:Panel ID="pnlRepeatedOn" runat="server">
                      <div>The <asp:DropDownList ID="ddlRepeatedOnEvery" runat="server"><asp:ListItem Value="1" Text="first" /><asp:ListItem Value="2" Text="second" /><asp:ListItem Value="3" Text="third" /><asp:ListItem Value="4" Text="fourth" /><asp:ListItem Value="5" Text="last" /></asp:DropDownList> <asp:DropDownList ID="ddlRepeatedOnDay" runat="server"><asp:ListItem Value="1" Text="Sunday" /><asp:ListItem Value="2" Text="Monday" /><asp:ListItem Value="3" Text="Tuesday" /><asp:ListItem Value="4" Text="Wednesday" /><asp:ListItem Value="5" Text="Thursday" /><asp:ListItem Value="6" Text="Friday" /><asp:ListItem Value="7" Text="Saturday" /></asp:DropDownList></div>
                    </asp:Panel>
                    <asp:Panel ID="pnlRepeatedOnDay" runat="server" Visible="false">
                      <div>Day: <asp:TextBox ID="tbxRepeatedOnDay" runat="server" /> <asp:RequiredFieldValidator ID="rfvRepeatedOnDay" runat="server" ValidationGroup="Article" ControlToValidate="tbxRepeatedOnDay" ErrorMessage="The day is required." /> <asp:CompareValidator ID="cvtbxRepeatedOnDay" runat="server" ValidationGroup="Article" ControlToValidate="tbxRepeatedOnDay" ErrorMessage="The day must be a whole number." Operator="DataTypeCheck" Type="Integer" /> <asp:RangeValidator ID="rvRepeatedOnDay" runat="server" ValidationGroup="Article" ControlToValidate="tbxRepeatedOnDay" ErrorMessage="The day must be between 1 and 31." Type="Integer" MinimumValue="1" MaximumValue="31" /></div>
                    </asp:Panel>
                    <div><asp:Label ID="lblRecurringMonthEvery" runat="server" Text="of every" /> <asp:TextBox ID="tbxOfEveryMonth" runat="server" /> <asp:Label ID="lblRecurringMonth" runat="server" Text="month(s)" /> <asp:RequiredFieldValidator ID="rfvOfEveryMonth" runat="server" ValidationGroup="Article" ControlToValidate="tbxOfEveryMonth" ErrorMessage="The number of months is required." /> <asp:CompareValidator ID="cvOfEveryMonth" runat="server" ValidationGroup="Article" ControlToValidate="tbxOfEveryMonth" ErrorMessage="The number of months must be a whole number." Operator="DataTypeCheck" Type="Integer" /></div>
                  </asp:Panel>
                  <asp:Panel ID="pnlYearlyRecurringEvent" runat="server" Visible="false">
                    <div>Repeat on: <asp:RadioButtonList ID="rblYearlyRecurringEventType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblYearlyRecurringEventType_SelectedIndexChanged"><asp:ListItem Value="0" Text="A day of a month" Selected="true" /><asp:ListItem Value="1" Text="A week day of a month" /></asp:RadioButtonList></div>
                    <asp:Panel ID="pnlYearlyRecurringEventSimple" runat="server">
                      <div>Month: <asp:DropDownList ID="ddlSimpleMonthOfYear" runat="server"><asp:ListItem Value="1" Text="January" /><asp:ListItem Value="2" Text="February" /><asp:ListItem Value="3" Text="March" /><asp:ListItem Value="4" Text="April" /><asp:ListItem Value="5" Text="May" /><asp:ListItem Value="6" Text="June" /><asp:ListItem Value="7" Text="July" /><asp:ListItem Value="8" Text="August" /><asp:ListItem Value="9" Text="September" /><asp:ListItem Value="10" Text="October" /><asp:ListItem Value="11" Text="November" /><asp:ListItem Value="12" Text="December" /></asp:DropDownList> Day: <asp:TextBox ID="tbxYearlyDayOfMonth" runat="server" /> <asp:RequiredFieldValidator ID="rfvDayOfMonth" runat="server" ValidationGroup="Article" ControlToValidate="tbxYearlyDayOfMonth" ErrorMessage="The day is required." /> <asp:CompareValidator ID="cvDayOfMonth" runat="server" ValidationGroup="Article" ControlToValidate="tbxYearlyDayOfMonth" ErrorMessage="The day must be a whole number." Operator="DataTypeCheck" Type="Integer" /> <asp:RangeValidator ID="rvDayOfMonth" runat="server" ValidationGroup="Article" ControlToValidate="tbxYearlyDayOfMonth" ErrorMessage="The day must be between 1 and 31." Type="Integer" MinimumValue="1" MaximumValue="31" /></div>
                    </asp:Panel>
                    <asp:Panel ID="pnlYearlyRecurringEventComplex" runat="server" Visible="false">
                      <div>The <asp:DropDownList ID="ddlYearlyRepeatedOnEvery" runat="server"><asp:ListItem Value="1" Text="first" /><asp:ListItem Value="2" Text="second" /><asp:ListItem Value="3" Text="third" /><asp:ListItem Value="4" Text="fourth" /><asp:ListItem Value="5" Text="last" /></asp:DropDownList> <asp:DropDownList ID="ddlYearlyRepeatedOnDay" runat="server"><asp:ListItem Value="1" Text="Sunday" /><asp:ListItem Value="2" Text="Monday" /><asp:ListItem Value="3" Text="Tuesday" /><asp:ListItem Value="4" Text="Wednesday" /><asp:ListItem Value="5" Text="Thursday" /><asp:ListItem Value="6" Text="Friday" /><asp:ListItem Value="7" Text="Saturday" /></asp:DropDownList> of <asp:DropDownList ID="ddlComplexMonthOfYear" runat="server"><asp:ListItem Value="1" Text="January" /><asp:ListItem Value="2" Text="February" /><asp:ListItem Value="3" Text="March" /><asp:ListItem Value="4" Text="April" /><asp:ListItem Value="5" Text="May" /><asp:ListItem Value="6" Text="June" /><asp:ListItem Value="7" Text="July" /><asp:ListItem Value="8" Text="August" /><asp:ListItem Value="9" Text="September" /><asp:ListItem Value="10" Text="October" /><asp:ListItem Value="11" Text="November" /><asp:ListItem Value="12" Text="December" /></asp:DropDownList></div>
                    </asp:Panel>
                  </asp:Panel>
                  <asp:Panel ID="pnlUpcomingOccurrences" runat="server">
                    <div>Show <asp:TextBox ID="tbxUpcomingOccurrences" runat="server" /> <asp:Label ID="lblUpcomingOccurrences" runat="server" Text="upcoming occurrences" /> <asp:RequiredFieldValidator ID="rfvUpcomingOccurrences" runat="server" ValidationGroup="Article" ControlToValidate="tbxUpcomingOccurrences" ErrorMessage="The number of upcoming occurrences is required." /> <asp:CompareValidator ID="cvUpcomingOccurrences" runat="server" ValidationGroup="Article" ControlToValidate="tbxUpcomingOccurrences" ErrorMessage="The number of upcoming occurrences must be a whole number." Operator="DataTypeCheck" Type="Integer" /> <asp:RegularExpressionValidator ID="revUpcomingOccurrences" runat="server" ValidationGroup="Article" ControlToValidate="tbxUpcomingOccurrences" ErrorMessage="Enter a positive whole number." ValidationExpression="^\d+$" /></div>
                  </asp:Panel>
                  <asp:Panel ID="pnlRecurringEndType" runat="server">
                    <div>Ends: <asp:RadioButtonList ID="rblRecurringEndType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblRecurringEndType_SelectedIndexChanged"><asp:ListItem Value="0" Text="Never" Selected="true" /><asp:ListItem Value="1" Text="After a number of occurrences" /><asp:ListItem Value="2" Text="By a date" /></asp:RadioButtonList></div>
                    <asp:Panel ID="pnlRecurringEndsAfterOcurrences" runat="server" Visible="false">
                      <div>After occurrences: <asp:TextBox ID="tbxEndsAfterOcurrences" runat="server" /> <asp:RequiredFieldValidator ID="rfvEndsAfterOcurrences" runat="server" ValidationGroup="Article" ControlToValidate="tbxEndsAfterOcurrences" ErrorMessage="The number of occurrences is required." /> <asp:CompareValidator ID="cvEndsAfterOcurrences" runat="server" ValidationGroup="Article" ControlToValidate="tbxEndsAfterOcurrences" ErrorMessage="The number of occurrences must be a whole number." Operator="DataTypeCheck" Type="Integer" /> <asp:RegularExpressionValidator ID="revEndsAfterOcurrences" runat="server" ValidationGroup="Article" ControlToValidate="tbxEndsAfterOcurrences" ErrorMessage="Enter a positive whole number." ValidationExpression="^\d+$" /></div>
                    </asp:Panel>
                    <asp:Panel ID="pnlRecurringEndByDate" runat="server" Visible="false">
                      <div>End by date: <asp:TextBox ID="tbxRecurringEndByDate" runat="server" /> <asp:RequiredFieldValidator ID="rfvRecurringEndByDate" runat="server" ValidationGroup="Article" ControlToValidate="tbxRecurringEndByDate" ErrorMessage="The end date is required." /></div>
                    </asp:Panel>
                  </asp:Panel>
                </asp:Panel>
                <div><asp:Label ID="lblInfoEventLock" runat="server" /></div>
                <table id="tblEnableEditOccurances" runat="server">
                  <tr>
                    <td>
                      <div><asp:CheckBox ID="cbReccuringInEditMode" runat="server" AutoPostBack="true" OnCheckedChanged="cbReccuringInEditMode_CheckedChanged" Text="Edit occurrences" /></div>
                    </td>
                  </tr>
                </table>
                <div><asp:Label ID="lblReccuringInEditModeInfo" runat="server" /></div>
              </div>
              <asp:Panel ID="pnlAddEditRecurringEvents" runat="server" Visible="false">
                <div>
                  <asp:GridView ID="gvRecurringEvents" runat="server" AutoGenerateColumns="false" OnRowCommand="gvRecurringEvents_RowCommand" OnRowEditing="gvRecurringEvents_RowEditing" OnRowDeleting="gvRecurringEvents_RowDeleting">
                    <Columns>
                      <asp:TemplateField HeaderText="Start">
                        <ItemTemplate><%# ConvertDateTimeFromUTCToPortalTimeZone(Eval("StartDateTime")) %></ItemTemplate>
                      </asp:TemplateField>
                      <asp:TemplateField HeaderText="End">
                        <ItemTemplate><%# ConvertDateTimeFromUTCToPortalTimeZone(Eval("EndDateTime")) %></ItemTemplate>
                      </asp:TemplateField>
                      <asp:TemplateField HeaderText="Languages">
                        <ItemTemplate><%# GetRecurringEventLocalization(Eval("SelectedLocales")) %></ItemTemplate>
                      </asp:TemplateField>
                      <asp:TemplateField HeaderText="Action">
                        <ItemTemplate>
                          <asp:LinkButton ID="lbRecurringEventEdit" runat="server" CommandName="EDIT" CommandArgument='<%# Eval("RecurringID") %>' CausesValidation="false" Text="Edit dates" />
                          <asp:LinkButton ID="lbRecurringEventDocs" runat="server" CommandName="DOCS" CommandArgument='<%# Eval("RecurringID") %>' CausesValidation="false" Text="Content and documents" />
                          <asp:LinkButton ID="lbRecurringEventRestriction" runat="server" CommandName="RESTRICTION" CommandArgument='<%# Eval("RecurringID") %>' Visible='<%# IsEventRegistrationByDateRestrictionPayment %>' CausesValidation="false" Text="Costs by date" />
                          <asp:LinkButton ID="lbRecurringEventDelete" runat="server" CommandName="DELETE" CommandArgument='<%# Eval("RecurringID") %>' CausesValidation="false" Text="Delete" />
                        </ItemTemplate>
                      </asp:TemplateField>
                    </Columns>
                  </asp:GridView>
                </div>
                <div><asp:Button ID="btnShowAddRecuringEvent" runat="server" OnClick="btnShowAddRecuringEvent_Click" CausesValidation="false" Text="Add occurrence" /></div>
                <asp:Panel ID="pnlAddRecurringEvent" runat="server" Visible="false">
                  <table id="tblRecurringDatesEdit" runat="server">
                    <tr>
                      <td>
                        <div>Start date: <asp:TextBox ID="tbxRecurringEventStartDate" runat="server" /> <asp:RequiredFieldValidator ID="rfvRecurringEventStartDate" runat="server" ValidationGroup="RecurringEvent" ControlToValidate="tbxRecurringEventStartDate" ErrorMessage="The start date is required." /> <asp:Label ID="lblRecurringEvStartDateError" runat="server" /></div>
                        <div>Start time: <asp:TextBox ID="tbxRecurringEventStartTime" runat="server" /> <span id="tbxRecurringEventStartTimeIcon" runat="server"></span> <asp:RegularExpressionValidator ID="revRecurringEventStartTime" runat="server" ValidationGroup="RecurringEvent" ControlToValidate="tbxRecurringEventStartTime" ErrorMessage="The start time is not valid." ValidationExpression="^\s*(([01]?[0-9]|2[0-3]):[0-5][0-9]|(0?[1-9]|1[0-2]):[0-5][0-9]\s*([AaPp][Mm]))\s*$" /> <asp:RequiredFieldValidator ID="rfvRecurringEventStartTime" runat="server" ValidationGroup="RecurringEvent" ControlToValidate="tbxRecurringEventStartTime" ErrorMessage="The start time is required." /></div>
                        <div>End date: <asp:TextBox ID="tbxRecurringEventEndDate" runat="server" /> <asp:RequiredFieldValidator ID="rfvRecurringEventEndDate" runat="server" ValidationGroup="RecurringEvent" ControlToValidate="tbxRecurringEventEndDate" ErrorMessage="The end date is required." /> <asp:Label ID="lblRecurringEvEndDateError" runat="server" /></div>
                        <div>End time: <asp:TextBox ID="tbxRecurringEventEndTime" runat="server" /> <span id="tbxRecurringEventEndTimeIcon" runat="server"></span> <asp:RegularExpressionValidator ID="revRecurringEventEndTime" runat="server" ValidationGroup="RecurringEvent" ControlToValidate="tbxRecurringEventEndTime" ErrorMessage="The end time is not valid." ValidationExpression="^\s*(([01]?[0-9]|2[0-3]):[0-5][0-9]|(0?[1-9]|1[0-2]):[0-5][0-9]\s*([AaPp][Mm]))\s*$" /> <asp:RequiredFieldValidator ID="rfvRecurringEventEndTime" runat="server" ValidationGroup="RecurringEvent" ControlToValidate="tbxRecurringEventEndTime" ErrorMessage="The end time is required." /></div>
                      </td>
                    </tr>
                  </table>
                  <div><asp:Literal ID="litRecurringEventDateInfo" runat="server" /></div>
                  <table id="tblRecurringDateRestrictionPayment" runat="server">
                    <tr>
                      <td>
                        <asp:HiddenField ID="hfRecurringDateCostMatrix" runat="server" /> <asp:HiddenField ID="hfRecurringDateCostMatrixViewSpecific" runat="server" />
                        <div>Price: <asp:TextBox ID="tbRecurringValidateDecimal" runat="server" /> <asp:CompareValidator ID="CompareValidator1" runat="server" ValidationGroup="RecurringEvent" ControlToValidate="tbRecurringValidateDecimal" ErrorMessage="Enter a number." Operator="DataTypeCheck" Type="Double" /></div>
                      </td>
                    </tr>
                  </table>
                  <div><asp:Button ID="btnSaveRecuringEvent" runat="server" CommandName="SaveRecuringEvent" OnClick="EditRecuringEventButtonsClick" ValidationGroup="RecurringEvent" Text="Save" /> <asp:Button ID="btnUpdateRecuringEvent" runat="server" OnClick="EditRecuringEventButtonsClick" ValidationGroup="RecurringEvent" Text="Update" Visible="false" /> <asp:Button ID="btnCloseRecuringEvent" runat="server" OnClick="btnCloseRecuringEvent_Click" CausesValidation="false" Text="Close" /></div>
                  <div><asp:Label ID="lblSaveRecuringEventInfo" runat="server" /></div>
                </asp:Panel>
              </asp:Panel>
              <asp:Panel ID="pnlRecurringContentEdit" runat="server" Visible="false">
                <div><asp:Label ID="lblRecurringPortalDefLanguage" runat="server" Text="Default portal language:" /> <asp:Label ID="lblRecurringDefaultPortalLangugageImage" runat="server" /></div>
                <div><asp:Label ID="lblRecurringContentLocalizationLocalizedLanguages" runat="server" Text="Localized languages:" /> <asp:Label ID="lblRecurringContentLocalizationLocalizedLanguagesList" runat="server" /></div>
                <div>Language: <asp:DropDownList ID="ddlRecurringEventsLocales" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlRecurringEventsLocales_SelectedIndexChanged" /> <asp:LinkButton ID="lbRecurringEventsDeleteContent" runat="server" OnClick="lbRecurringEventsDeleteContent_Click" CausesValidation="false" Text="Delete content" /> <asp:LinkButton ID="lbRecurringEventsCopyContent" runat="server" OnClick="lbRecurringEventsCopyContent_Click" CausesValidation="false" Text="Copy content" /></div>
                <div>Summary: <dnn:TextEditor ID="teRecurringEventSummary" runat="server" Visible="false" /></div>
                <div>Summary: <asp:TextBox ID="tbxRecurringEventSummary" runat="server" TextMode="MultiLine" Rows="4" Visible="false" /> <asp:Label ID="lblRecurringEventSummaryCountMaxChar" runat="server" /></div>
                <div>Article text: <dnn:TextEditor ID="teRecurringEventArticle" runat="server" Visible="false" /></div>
                <div>Article text: <asp:TextBox ID="tbxRecurringEventArticle" runat="server" TextMode="MultiLine" Rows="4" Visible="false" /> <asp:Label ID="lblRecurringEventArticleCountMaxChar" runat="server" /></div>
                <div><asp:Label ID="lblAddEventContentInfo" runat="server" /></div>
                <asp:Panel ID="pnlRecurringEventDocumentUpload" runat="server">
                  <div>Add document: <asp:RadioButtonList ID="rblRecurringEventAddDocumentType" runat="server"><asp:ListItem Value="0" Text="Upload a document" Selected="true" /><asp:ListItem Value="1" Text="Add an existing document" /></asp:RadioButtonList></div>
                  <div id="divRecurringEventAddDocuments" runat="server">
                    <asp:Panel ID="pnlRecurringEventAddDocument" runat="server">
                      <div id="divRecurringEventAddDocumentFineUploader" runat="server">
                        <div><asp:Label ID="lblRecurringEventDocumentFineUploaderSelect" runat="server" Text="Select files" /> <asp:Label ID="lblRecurringEventDocumentFineUploaderStart" runat="server" Text="Start upload" /> <asp:Label ID="lblRecurringEventDocumentFineUploaderDrag" runat="server" Text="Drop files here" /></div>
                      </div>
                      <div id="divRecurringEventAddDocumentStandardUploader" runat="server">
                        <div><asp:Label ID="lblRecurringEventDocUploadmessage" runat="server" Visible="false" /></div>
                        <div>File: <asp:FileUpload ID="fuRecurringEventDocFileUpload" runat="server" /> <asp:LinkButton ID="btnRecurringEventDocUpload" runat="server" OnClick="btnRecurringEventDocUpload_Click" CausesValidation="false" Text="Upload" /></div>
                      </div>
                    </asp:Panel>
                    <asp:Panel ID="pnlRecurringEventAddExistingDocument" runat="server">
                      <div><asp:Label ID="lblRecurringEventAddDocumentInfo" runat="server" Visible="false" /></div>
                      <div>Search documents: <asp:TextBox ID="tbxRecurringEventDocumentText" runat="server" /></div>
                      <div>Document ID: <asp:TextBox ID="tbxRecurringEventExistingDocumentID" runat="server" /> <asp:RequiredFieldValidator ID="rfvRecurringEventExistingDocumentID" runat="server" ValidationGroup="RecurringEventDocument" ControlToValidate="tbxRecurringEventExistingDocumentID" ErrorMessage="Enter the document ID." /> <asp:CompareValidator ID="cvRecurringEventExistingDocumentID" runat="server" ValidationGroup="RecurringEventDocument" ControlToValidate="tbxRecurringEventExistingDocumentID" ErrorMessage="The document ID must be a whole number." Operator="DataTypeCheck" Type="Integer" /></div>
                      <div><asp:LinkButton ID="btnRecurringEventAddExistingDocument" runat="server" OnClick="lbRecurringEventAddExistingDocument_Click" ValidationGroup="RecurringEventDocument" Text="Add document" /></div>
                    </asp:Panel>
                  </div>
                  <div id="divRecurringEventYouCanNotAddMoreDocuments" runat="server">
                    <div><asp:Label ID="lblRecurringEventYouCanNotAddMoreDocuments" runat="server" /></div>
                  </div>
                  <div>
                    <asp:GridView ID="gvRecurringEventDocuments" runat="server" AutoGenerateColumns="false" DataKeyNames="DocumentID,RecurringEventID" AllowPaging="false" OnRowCommand="gvRecurringEventDocuments_RowCommand" OnRowEditing="gvRecurringEventDocuments_RowEditing" OnRowCancelingEdit="gvRecurringEventDocuments_RowCancelingEdit" OnRowUpdating="gvRecurringEventDocuments_RowUpdating" OnRowUpdated="gvRecurringEventDocuments_RowUpdated" OnRowDeleting="gvRecurringEventDocuments_RowDeleting" OnRowDataBound="gvRecurringEventDocuments_RowDataBound" OnPreRender="gvRecurringEventDocuments_PreRender" OnPageIndexChanging="gvRecurringEventDocuments_PageIndexChanging" OnPageIndexChanged="gvRecurringEventDocuments_PageIndexChanged">
                      <Columns>
                        <asp:TemplateField HeaderText="Position">
                          <ItemTemplate>
                            <asp:LinkButton ID="DOC_EDIT_lbMoveUp" runat="server" CommandName="DocumentUp" CommandArgument='<%# Container.DisplayIndex %>' CausesValidation="false" Text="Up" />
                            <asp:LinkButton ID="lbMoveDown" runat="server" CommandName="DocumentDown" CommandArgument='<%# Container.DisplayIndex %>' CausesValidation="false" Text="Down" />
                          </ItemTemplate>
                          <EditItemTemplate>
                            Position: <asp:TextBox ID="tbDocumentPosition" runat="server" Text='<%# Bind("Position") %>' />
                          </EditItemTemplate>
                        </asp:TemplateField>
                        <asp:TemplateField HeaderText="Title">
                          <ItemTemplate>
                            <div><%# GetDocumentFilename(Convert.ToString(Eval("FileName")), Convert.ToString(Eval("FileExtension"))) %></div>
                            <div><%# Eval("Title") %></div>
                            <div><%# Eval("Description") %></div>
                          </ItemTemplate>
                          <EditItemTemplate>
                            <div>Title: <asp:TextBox ID="tbDocumentTitle" runat="server" Text='<%# Bind("Title") %>' /></div>
                            <div>Description: <asp:TextBox ID="tbDocumentDescription" runat="server" Text='<%# Bind("Description") %>' TextMode="MultiLine" Rows="3" /></div>
                            <div>Replace the file: <asp:FileUpload ID="fuDocumentFile" runat="server" /></div>
                          </EditItemTemplate>
                        </asp:TemplateField>
                        <asp:TemplateField HeaderText="Options">
                          <ItemTemplate>
                            <div><%# TargetToString(Convert.ToByte(Eval("Target"))) %></div>
                            <div><%# Convert.ToBoolean(Eval("Visible")) ? "Visible" : "Hidden" %></div>
                          </ItemTemplate>
                          <EditItemTemplate>
                            <div>Open in: <asp:DropDownList ID="fvddlTarget" runat="server" SelectedValue='<%# Bind("Target") %>'><asp:ListItem Value="0" Text="Same window" /><asp:ListItem Value="1" Text="New window" /><asp:ListItem Value="2" Text="Popup" /></asp:DropDownList></div>
                            <div><asp:CheckBox ID="fvddlDocumentVisible" runat="server" Checked='<%# Convert.ToBoolean(Eval("Visible")) %>' Text="Visible" /></div>
                          </EditItemTemplate>
                        </asp:TemplateField>
                        <asp:TemplateField HeaderText="Languages">
                          <ItemTemplate><%# GetDocumentLocalization(Convert.ToString(Eval("SelectedLocales"))) %></ItemTemplate>
                          <EditItemTemplate><asp:ListBox ID="LbDocumentLocales" runat="server" SelectionMode="Multiple" /></EditItemTemplate>
                        </asp:TemplateField>
                        <asp:TemplateField HeaderText="Action">
                          <ItemTemplate>
                            <asp:LinkButton ID="lbEditRecurringDocument" runat="server" CommandName="Edit" CausesValidation="false" Text="Edit" />
                            <asp:LinkButton ID="lbDeleteRecurringDocument" runat="server" CommandName="DeleteItem" CommandArgument='<%# Container.DisplayIndex %>' CausesValidation="false" Text="Delete" />
                          </ItemTemplate>
                          <EditItemTemplate>
                            <asp:LinkButton ID="lbUpdateRecurringDocument" runat="server" CommandName="Update" CommandArgument='<%# Container.DisplayIndex %>' CausesValidation="false" Text="Save" />
                            <asp:LinkButton ID="lbCancelRecurringDocument" runat="server" CommandName="Cancel" CausesValidation="false" Text="Cancel" />
                          </EditItemTemplate>
                        </asp:TemplateField>
                      </Columns>
                    </asp:GridView>
                  </div>
                  <div><asp:Button ID="btnRecurringEventDocUploadRefresh" runat="server" OnClick="btnRecurringEventDocUploadRefresh_Click" CausesValidation="false" Text="Refresh documents" /></div>
                </asp:Panel>
                <div><asp:Button ID="btnSaveRecurringEventContent" runat="server" OnClick="btnSaveRecurringEventContent_Click" CausesValidation="false" Text="Save" /> <asp:Button ID="btnSaveAndCloseRecurringEventContent" runat="server" OnClick="btnSaveAndCloseRecurringEventContent_Click" CausesValidation="false" Text="Save and close" /> <asp:Button ID="btnCloseRecurringEventContent" runat="server" OnClick="btnCloseRecurringEventContent_Click" CausesValidation="false" Text="Close" /></div>
              </asp:Panel>
            </asp:Panel>
            <table id="tblEventRegistration" runat="server">
              <tr>
                <td>
                  <div><asp:CheckBox ID="cbRegistrationOnEvent" runat="server" AutoPostBack="true" OnCheckedChanged="cbRegistrationOnEvent_CheckedChanged" /> <asp:Label ID="lblRegistrationInfo" runat="server" Text="Enable registration for this event" /></div>
                </td>
              </tr>
            </table>
            <asp:Panel ID="pnlEventRegistration" runat="server" Visible="false">
              <h3>Registration</h3>
              <asp:Panel ID="pnlPostSettings" runat="server">
                <div><asp:CheckBox ID="cbSendInvitations" runat="server" Text="Send invitations" /></div>
                <div><asp:CheckBox ID="cbSendReminders" runat="server" Text="Send reminders" /></div>
              </asp:Panel>
              <div>Registration: <asp:RadioButtonList ID="rblEventRegistrationType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblEventRegistrationType_SelectedIndexChanged"><asp:ListItem Value="0" Text="Registration only" Selected="true" /><asp:ListItem Value="CreateTickets" Text="Create tickets" /></asp:RadioButtonList></div>
              <table>
                <tr id="rowEventMaxNumberOfTickets" runat="server" Visible="false">
                  <td>
                    <div>Number of seats: <asp:TextBox ID="tbxMaxNumberOfTickets" runat="server" /> <asp:Label ID="lblNumberofseatsunlimited" runat="server" Text="(0 = unlimited)" /> <asp:RequiredFieldValidator ID="rfvMaxNumberOfTickets" runat="server" ValidationGroup="Article" ControlToValidate="tbxMaxNumberOfTickets" ErrorMessage="The number of seats is required." /> <asp:CompareValidator ID="cvMaxNumberOfTickets" runat="server" ValidationGroup="Article" ControlToValidate="tbxMaxNumberOfTickets" ErrorMessage="The number of seats must be a whole number." Operator="DataTypeCheck" Type="Integer" /> <asp:RegularExpressionValidator ID="revMaxNumberOfTickets" runat="server" ValidationGroup="Article" ControlToValidate="tbxMaxNumberOfTickets" ErrorMessage="Enter a positive whole number." ValidationExpression="^\d+$" /></div>
                  </td>
                </tr>
              </table>
              <div>Registration opens: <asp:RadioButtonList ID="rblEnableRegistrationType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblEnableRegistrationType_SelectedIndexChanged"><asp:ListItem Value="0" Text="Now" Selected="true" /><asp:ListItem Value="1" Text="Days before the start date" /></asp:RadioButtonList></div>
              <asp:Panel ID="pnlEnableRegistrationType" runat="server" Visible="false">
                <div>Days before the start date: <asp:TextBox ID="tbxEnableDaysBeforeStartDate" runat="server" /> <asp:RequiredFieldValidator ID="rfvEnableDaysBeforeStartDate" runat="server" ValidationGroup="Article" ControlToValidate="tbxEnableDaysBeforeStartDate" ErrorMessage="The number of days is required." /> <asp:CompareValidator ID="cvEnableDaysBeforeStartDate" runat="server" ValidationGroup="Article" ControlToValidate="tbxEnableDaysBeforeStartDate" ErrorMessage="The number of days must be a whole number." Operator="DataTypeCheck" Type="Integer" /> <asp:RegularExpressionValidator ID="revEnableDaysBeforeStartDate" runat="server" ValidationGroup="Article" ControlToValidate="tbxEnableDaysBeforeStartDate" ErrorMessage="Enter a positive whole number." ValidationExpression="^\d+$" /></div>
              </asp:Panel>
              <div>Registration closes: <asp:RadioButtonList ID="rblDisableRegistrationType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblDisableRegistrationType_SelectedIndexChanged"><asp:ListItem Value="0" Text="At the start date" Selected="true" /><asp:ListItem Value="1" Text="Days before the start date" /></asp:RadioButtonList></div>
              <asp:Panel ID="pnlDisableRegistrationType" runat="server" Visible="false">
                <div>Days before the start date: <asp:TextBox ID="tbxDisableDaysBeforeStartDate" runat="server" /> <asp:RequiredFieldValidator ID="rfvDisableDaysBeforeStartDate" runat="server" ValidationGroup="Article" ControlToValidate="tbxDisableDaysBeforeStartDate" ErrorMessage="The number of days is required." /> <asp:CompareValidator ID="cvDisableDaysBeforeStartDate" runat="server" ValidationGroup="Article" ControlToValidate="tbxDisableDaysBeforeStartDate" ErrorMessage="The number of days must be a whole number." Operator="DataTypeCheck" Type="Integer" /> <asp:RegularExpressionValidator ID="revDisableDaysBeforeStartDate" runat="server" ValidationGroup="Article" ControlToValidate="tbxDisableDaysBeforeStartDate" ErrorMessage="Enter a positive whole number." ValidationExpression="^\d+$" /></div>
              </asp:Panel>
              <table>
                <tr id="rowTicketsUserCanRegister" runat="server" Visible="false">
                  <td>
                    <div>Tickets per user: <asp:RadioButtonList ID="rblTicketsUserCanRegister" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblTicketsUserCanRegister_SelectedIndexChanged"><asp:ListItem Value="0" Text="Any number" Selected="true" /><asp:ListItem Value="1" Text="Limited" /></asp:RadioButtonList></div>
                    <asp:Panel ID="pnlTicketsUserCanRegister" runat="server" Visible="false">
                      <div>Minimum tickets: <asp:TextBox ID="tbxEventRegisterMinTickets" runat="server" /> <asp:RequiredFieldValidator ID="rfvEventRegisterMinTickets" runat="server" ValidationGroup="Article" ControlToValidate="tbxEventRegisterMinTickets" ErrorMessage="The minimum number of tickets is required." /> <asp:CompareValidator ID="cvEventRegisterMinTickets" runat="server" ValidationGroup="Article" ControlToValidate="tbxEventRegisterMinTickets" ErrorMessage="The minimum number of tickets must be a whole number." Operator="DataTypeCheck" Type="Integer" /> <asp:RegularExpressionValidator ID="revEventRegisterMinTickets" runat="server" ValidationGroup="Article" ControlToValidate="tbxEventRegisterMinTickets" ErrorMessage="Enter a positive whole number." ValidationExpression="^\d+$" /></div>
                      <div>Maximum tickets: <asp:TextBox ID="tbxEventRegisterMaxTickets" runat="server" /> <asp:RequiredFieldValidator ID="rfEventRegisterMaxTickets" runat="server" ValidationGroup="Article" ControlToValidate="tbxEventRegisterMaxTickets" ErrorMessage="The maximum number of tickets is required." /> <asp:CompareValidator ID="cvEventRegisterMaxTickets" runat="server" ValidationGroup="Article" ControlToValidate="tbxEventRegisterMaxTickets" ErrorMessage="The maximum number of tickets must be a whole number." Operator="DataTypeCheck" Type="Integer" /> <asp:RegularExpressionValidator ID="revEventRegisterMaxTickets" runat="server" ValidationGroup="Article" ControlToValidate="tbxEventRegisterMaxTickets" ErrorMessage="Enter a positive whole number." ValidationExpression="^\d+$" /></div>
                    </asp:Panel>
                  </td>
                </tr>
                <tr id="rowRegistrationType" runat="server" Visible="false">
                  <td>
                    <div>Who can register: <asp:RadioButtonList ID="rblRegistrationType" runat="server"><asp:ListItem Value="0" Text="Registered users" /><asp:ListItem Value="1" Text="Everyone" Selected="true" /></asp:RadioButtonList></div>
                  </td>
                </tr>
              </table>
              <div>Registration role: <asp:RadioButtonList ID="rblEventRegistrationRole" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblEventRegistrationRole_SelectedIndexChanged"><asp:ListItem Value="0" Text="All users" Selected="true" /><asp:ListItem Value="Roles" Text="A role" /></asp:RadioButtonList></div>
              <asp:Panel ID="pnlEventRegistrationRole" runat="server" Visible="false">
                <div>Role: <asp:DropDownList ID="ddlEventRegistrationRoles" runat="server" /></div>
              </asp:Panel>
              <table>
                <tr id="rowRegistrationApproval" runat="server" Visible="false">
                  <td>
                    <div><asp:CheckBox ID="cbRegistrationApproval" runat="server" Text="Registrations need approval" /></div>
                  </td>
                </tr>
              </table>
              <div><asp:CheckBox ID="cbDisableFurtherRegistration" runat="server" Text="Disable further registration" /></div>
              <div><asp:CheckBox ID="cbEnableCancelRegistrations" runat="server" Text="Allow users to cancel their registration" /></div>
              <div>Show registered users to: <asp:RadioButtonList ID="rblShowRegistredUsersTo" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblShowRegistredUsersTo_SelectedIndexChanged"><asp:ListItem Value="0" Text="Everyone" Selected="true" /><asp:ListItem Value="1" Text="Administrators" /><asp:ListItem Value="2" Text="A role" /></asp:RadioButtonList></div>
              <div>Role: <asp:DropDownList ID="ddlShowRegistredUsersRole" runat="server" Visible="false" /></div>
              <table>
                <tr id="rowRegistrationCFtemplateID" runat="server" Visible="false">
                  <td>
                    <div>Registration form (custom fields): <asp:DropDownList ID="ddlRegistrationCFtemplateID" runat="server" /></div>
                  </td>
                </tr>
              </table>
              <asp:Panel ID="pnlEventPayment" runat="server" Visible="false">
                <h3>Payment</h3>
                <asp:HiddenField ID="hfCostPerAttendee" runat="server" /> <asp:HiddenField ID="hfAttendeesDiscount" runat="server" />
                <div><asp:UpdateProgress ID="uppEventPayment" runat="server" AssociatedUpdatePanelID="upEventPayment"><ProgressTemplate>Loading...</ProgressTemplate></asp:UpdateProgress></div>
                <asp:UpdatePanel ID="upEventPayment" runat="server" OnUnload="UpdatePanel_Unload">
                  <ContentTemplate>
                    <div>Payment: <asp:RadioButtonList ID="rblEventPayment" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblEventPayment_SelectedIndexChanged"><asp:ListItem Value="0" Text="Free" Selected="true" /><asp:ListItem Value="1" Text="Paid" /></asp:RadioButtonList></div>
                    <div id="pnlEventPaymentSettings" runat="server" Visible="false">
                      <div>Payment type: <asp:RadioButtonList ID="rblEventPaymentType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblEventPaymentType_SelectedIndexChanged"><asp:ListItem Value="0" Text="Fixed price" Selected="true" /><asp:ListItem Value="1" Text="Cost per attendee option" /><asp:ListItem Value="2" Text="Costs by date" /></asp:RadioButtonList></div>
                      <asp:Panel ID="pnlEventCostByBooking" runat="server">
                        <div><asp:Label ID="lblPortalCurrency" runat="server" /> Cost: <asp:TextBox ID="tbxEventCost" runat="server" /> <asp:RequiredFieldValidator ID="rfvEventCost" runat="server" ValidationGroup="Article" ControlToValidate="tbxEventCost" ErrorMessage="The cost is required." /> <asp:CompareValidator ID="cvEventCost" runat="server" ValidationGroup="Article" ControlToValidate="tbxEventCost" ErrorMessage="The cost must be a number." Operator="DataTypeCheck" Type="Double" /></div>
                      </asp:Panel>
                      <asp:Panel ID="pnlEventCostByAttendee" runat="server" Visible="false">
                        <table id="tblCostPerAttendee" runat="server">
                          <tr>
                            <td>
                              <div><input type="hidden" id="eds_costid" runat="server" /> Cost name: <input type="text" id="eds_CostRowName" runat="server" /> Value: <input type="text" id="eds_CostRowValue" runat="server" /> <asp:CompareValidator ID="cv_eds_CostRowValue" runat="server" ValidationGroup="Article" ControlToValidate="eds_CostRowValue" ErrorMessage="The value must be a number." Operator="DataTypeCheck" Type="Double" /></div>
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
                        <div>Amount: <asp:TextBox ID="tbxCheckDecimal" runat="server" /> <asp:CompareValidator ID="cvCheckDecimal" runat="server" ValidationGroup="Article" ControlToValidate="tbxCheckDecimal" ErrorMessage="Enter a number." Operator="DataTypeCheck" Type="Double" /></div>
                      </asp:Panel>
                      <asp:Panel ID="pnlEventCostByDateRestriction" runat="server" Visible="false">
                        <asp:HiddenField ID="hfDateCostMatrix" runat="server" /> <asp:HiddenField ID="hfDateCostMatrixViewSpecific" runat="server" />
                        <div>Price: <asp:TextBox ID="tbValidateDecimal" runat="server" /> <asp:CompareValidator ID="cvValidateDecimal" runat="server" ValidationGroup="Article" ControlToValidate="tbValidateDecimal" ErrorMessage="Enter a number." Operator="DataTypeCheck" Type="Double" /></div>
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
          <div><asp:Label ID="lblShowCustomFields" runat="server" Text="Show custom fields" /> <asp:CheckBox ID="cbShowCustomFields" runat="server" AutoPostBack="true" OnCheckedChanged="cbShowCustomFields_CheckedChanged" /></div>
        </div>
        <asp:Panel ID="pnlCustomFieldsDisplay" runat="server">
          <table id="tblCFGroupSelection" runat="server">
            <tr>
              <td>
                <div>Custom fields group: <asp:DropDownList ID="ddlCFgroup" runat="server" AutoPostBack="true" /></div>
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
        <asp:UpdatePanel ID="upAdvancedSettings" runat="server" OnUnload="UpdatePanel_Unload">
          <ContentTemplate>
            <asp:Panel ID="pnlAdvancedSettingsContent" runat="server">
              <div>Author: <asp:Label ID="tbArticleAuthorName" runat="server" /></div>
              <table id="tblChangeOwner" runat="server">
                <tr>
                  <td>
                    <div>Role: <asp:DropDownList ID="ddlRoles" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlRoles_SelectedIndexChanged" /></div>
                    <div>Author: <asp:DropDownList ID="ddlAuthors" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlAuthors_SelectedIndexChanged" /></div>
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
                      <div><asp:CheckBox ID="cbUseDefaultTemplate" runat="server" AutoPostBack="true" OnCheckedChanged="cbUseDefaultTemplate_CheckedChanged" Text="Use the default template" /></div>
                    </td>
                  </tr>
                </table>
                <asp:Panel ID="pnlSelectThemes" runat="server">
                  <div>Theme: <asp:DropDownList ID="ddlArticleDetailsTheme" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlArticleDetailsFolder_SelectedIndexChanged" /></div>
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
            <div>Publish date: <asp:TextBox ID="tbPublishDate" runat="server" /> <asp:RequiredFieldValidator ID="rfvArchiveDate" runat="server" ValidationGroup="Article" ControlToValidate="tbPublishDate" ErrorMessage="The publish date is required." /> <asp:CompareValidator ID="cvPublishDate" runat="server" ValidationGroup="Article" ControlToValidate="tbPublishDate" ErrorMessage="The publish date is not a valid date." Operator="DataTypeCheck" Type="Date" /> <asp:Label ID="lblPubDateError" runat="server" /></div>
            <div>Publish time: <asp:TextBox ID="tbPublishTime" runat="server" /> <asp:RegularExpressionValidator ID="revPublishTime" runat="server" ValidationGroup="Article" ControlToValidate="tbPublishTime" ErrorMessage="The publish time is not valid." ValidationExpression="^\s*(([01]?[0-9]|2[0-3]):[0-5][0-9]|(0?[1-9]|1[0-2]):[0-5][0-9]\s*([AaPp][Mm]))\s*$" /></div>
          </td>
        </tr>
        <tr id="rowExpireDate" runat="server">
          <td>
            <div>Expire date: <asp:TextBox ID="tbExpireDate" runat="server" /> <asp:RequiredFieldValidator ID="rfvExpireDate" runat="server" ValidationGroup="Article" ControlToValidate="tbExpireDate" ErrorMessage="The expire date is required." /> <asp:CompareValidator ID="cvExpireDate" runat="server" ValidationGroup="Article" ControlToValidate="tbExpireDate" ErrorMessage="The expire date is not a valid date." Operator="DataTypeCheck" Type="Date" /> <asp:Label ID="lblExpireDateError" runat="server" /></div>
            <div>Expire time: <asp:TextBox ID="tbExpireTime" runat="server" /> <asp:RegularExpressionValidator ID="revExpireTime" runat="server" ValidationGroup="Article" ControlToValidate="tbExpireTime" ErrorMessage="The expire time is not valid." ValidationExpression="^\s*(([01]?[0-9]|2[0-3]):[0-5][0-9]|(0?[1-9]|1[0-2]):[0-5][0-9]\s*([AaPp][Mm]))\s*$" /></div>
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
        <asp:UpdatePanel ID="upPerArticlePermissions" runat="server" OnUnload="UpdatePanel_Unload">
          <ContentTemplate>
            <div><asp:Label ID="lblAddPerArticlePermission" runat="server" Text="Add permissions for this article" /> <asp:CheckBox ID="cbAddPerArticlePermissions" runat="server" AutoPostBack="true" OnCheckedChanged="cbAddPerArticlePermissions_CheckedChanged" /></div>
            <asp:Panel ID="pnlAddPerArticlePermissions" runat="server" Visible="false">
              <div>
                <asp:GridView ID="gvPermissionDefault" runat="server" AutoGenerateColumns="false">
                  <Columns>
                    <asp:TemplateField HeaderText="Name">
                      <ItemTemplate><asp:HiddenField ID="hfDefaultRoleID" runat="server" Value='<%# Eval("RoleId") %>' /><asp:Label ID="lblDefaultRoleName" runat="server" Text='<%# Eval("Name") %>' /></ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="Show">
                      <ItemTemplate><asp:CheckBox ID="cbShowUser" runat="server" Checked='<%# Eval("Show") %>' Enabled="false" /></ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="Edit">
                      <ItemTemplate><asp:CheckBox ID="cbAddPermission" runat="server" Checked='<%# Eval("Edit") %>' Enabled="false" /></ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="EventRegistration">
                      <ItemTemplate><asp:CheckBox ID="cbEventRegistration" runat="server" Checked='<%# Eval("EventRegistration") %>' Enabled="false" /></ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="DocumentDownload">
                      <ItemTemplate><asp:CheckBox ID="cbDocumentDownloadPermission" runat="server" Checked='<%# Eval("DocumentDownload") %>' Enabled="false" /></ItemTemplate>
                    </asp:TemplateField>
                  </Columns>
                </asp:GridView>
              </div>
              <div>
                <asp:GridView ID="gvRolePremissions" runat="server" AutoGenerateColumns="false">
                  <Columns>
                    <asp:TemplateField HeaderText="Name">
                      <ItemTemplate><asp:HiddenField ID="hfRoleID" runat="server" Value='<%# Eval("RoleId") %>' /><asp:Label ID="lblRoleName" runat="server" Text='<%# Eval("Name") %>' /></ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="Show">
                      <ItemTemplate><asp:CheckBox ID="cbShowUser" runat="server" Checked='<%# Eval("Show") %>' /></ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="Edit">
                      <ItemTemplate><asp:CheckBox ID="cbAddPermission" runat="server" Checked='<%# Eval("Edit") %>' /></ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="EventRegistration">
                      <ItemTemplate><asp:CheckBox ID="cbEventRegistration" runat="server" Checked='<%# Eval("EventRegistration") %>' /></ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="DocumentDownload">
                      <ItemTemplate><asp:CheckBox ID="cbDocumentDownloadPermission" runat="server" Checked='<%# Eval("DocumentDownload") %>' /></ItemTemplate>
                    </asp:TemplateField>
                  </Columns>
                </asp:GridView>
              </div>
              <div><asp:Label ID="lblShowToUnauthorizedUser" runat="server" Text="Show to unauthorized users" /> <asp:CheckBox ID="cbShowToUnauthorizedUser" runat="server" /></div>
              <div><asp:CheckBox ID="cbEventRegistrationToUnauthorizedUser" runat="server" Text="Show event registration to unauthorized users" /></div>
              <div><asp:CheckBox ID="cbDocumentDownloadToUnauthorizedUser" runat="server" Text="Allow document download to unauthorized users" /></div>
              <div>
                <asp:GridView ID="gvUserPermissions" runat="server" AutoGenerateColumns="false" OnRowCommand="gvUserPermissions_RowCommand">
                  <Columns>
                    <asp:TemplateField HeaderText="Name">
                      <ItemTemplate><asp:HiddenField ID="hfUserID" runat="server" Value='<%# Eval("UserId") %>' /><asp:Label ID="lblUserName" runat="server" Text='<%# Eval("Name") %>' /></ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="Show">
                      <ItemTemplate><asp:CheckBox ID="cbShowUser" runat="server" Checked='<%# Eval("Show") %>' /></ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="Edit">
                      <ItemTemplate><asp:CheckBox ID="cbAddPermission" runat="server" Checked='<%# Eval("Edit") %>' /></ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="EventRegistration">
                      <ItemTemplate><asp:CheckBox ID="cbEventRegistration" runat="server" Checked='<%# Eval("EventRegistration") %>' /></ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="DocumentDownload">
                      <ItemTemplate><asp:CheckBox ID="cbDocumentDownloadPermission" runat="server" Checked='<%# Eval("DocumentDownload") %>' /></ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="Action">
                      <ItemTemplate><asp:LinkButton ID="lbRemoveUser" runat="server" CommandName="Remove" CommandArgument='<%# Eval("UserId") %>' CausesValidation="false" Text="Remove" /></ItemTemplate>
                    </asp:TemplateField>
                  </Columns>
                </asp:GridView>
              </div>
              <div><asp:Label ID="lblAdduserMessage" runat="server" /></div>
              <div><asp:Label ID="lblUsernameToAdd" runat="server" Text="Username:" /> <asp:TextBox ID="tbUserNameToAdd" runat="server" /> <asp:LinkButton ID="lbUsernameAdd" runat="server" OnClick="lbUsernameAdd_Click" CausesValidation="false" Text="Add user" /></div>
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
      <div><span id="lblApprove" runat="server"><%= ApproveText %> <small><%= ApproveHelpText %></small></span> <span id="lblApproveDirectPublish" runat="server">Approve and publish</span> <asp:CheckBox ID="cbApproveArticle" runat="server" /></div>
      <div><asp:CheckBox ID="cbRejectArticle" runat="server" /> <%= RejectText %> <small><%= RejectHelpText %></small></div>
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
          <div><asp:Label ID="lblSocialSecuritySelect" runat="server" Text="Visible to:" /> <asp:DropDownList ID="ddlSocialSecuritySelect" runat="server"><asp:ListItem Value="All Users with Edit Rights" Text="All users with edit rights" /><asp:ListItem Value="Article Author with Edit Rights" Text="The article author" /><asp:ListItem Value="Selected User" Text="Selected user" /><asp:ListItem Value="All Roles" Text="All roles" /></asp:DropDownList></div>
        </div>
        <div><asp:Label ID="lblSocialSecurityGroups" runat="server" Text="Groups:" /> <asp:ListBox ID="lbSocialSecurityGroups" runat="server" SelectionMode="Multiple" /></div>
        <div id="pnlPostToJournal" runat="server">
          <div><asp:CheckBox ID="cbPostToJournal" runat="server" /> <asp:Label ID="lblPostToJournal" runat="server" Text="Post to journal" /></div>
        </div>
      </div>
      <div><asp:LinkButton ID="btnAddNewArticle" runat="server" OnClick="AddNewArticle_Click" ValidationGroup="Article" Text="Add" Visible="false" /> <asp:LinkButton ID="btnAddAndClose" runat="server" OnClick="AddAndClose_Click" ValidationGroup="Article" Text="Add and close" Visible="false" /> <asp:LinkButton ID="btnAddAndView" runat="server" OnClick="AddAndView_Click" ValidationGroup="Article" Text="Add and view" Visible="false" /> <asp:LinkButton ID="btnUpdateArticle" runat="server" OnClick="UpdateArticle_Click" ValidationGroup="Article" Text="Update" Visible="false" /> <asp:LinkButton ID="btnUpdateClose" runat="server" OnClick="UpdateClose_Click" ValidationGroup="Article" Text="Update and close" Visible="false" /> <asp:LinkButton ID="btnUpdateAndView" runat="server" OnClick="UpdateAndView_Click" ValidationGroup="Article" Text="Update and view" Visible="false" /> <asp:LinkButton ID="btnCancel" runat="server" OnClick="Cancel_Click" CausesValidation="false" Text="Cancel" /></div>
      <div id="divDeleteArticle" runat="server">
        <div><asp:LinkButton ID="lbDeleteArticle" runat="server" OnClick="lbDeleteArticle_Click" CausesValidation="false" OnClientClick="return typeof alertConfirm != 'function' || alertConfirm();" Text="Delete article" /></div>
      </div>
      <div><asp:Label ID="lblMainEditMessage" runat="server" /></div>
    </asp:Panel>
    <div><asp:Literal ID="containerSocialSharingHistory" runat="server" /></div>
    <asp:Panel ID="pnlPreviousVersions" runat="server" Visible="false">
      <h3>History</h3>
      <div>
        <asp:Repeater ID="repPreviousVersions" runat="server" OnItemCommand="repPreviousVersions_ItemCommand">
          <ItemTemplate>
            <div>
              <%# Eval("DateArchived") %> - <%# System.Web.HttpUtility.HtmlEncode(Convert.ToString(Eval("Title"))) %>
              <asp:LinkButton ID="lbRestoreVersion" runat="server" CommandName="Restore" CommandArgument='<%# Eval("ArchiveID") %>' CausesValidation="false" Text="Restore" />
              <asp:LinkButton ID="lbDeleteVersion" runat="server" CommandName="Delete" CommandArgument='<%# Eval("ArchiveID") %>' CausesValidation="false" Text="Delete" />
            </div>
          </ItemTemplate>
        </asp:Repeater>
      </div>
    </asp:Panel>
    <asp:ObjectDataSource ID="odsArticleImages" runat="server" TypeName="EvriRen.Modules.LanraVexNews.DataAccess" SelectMethod="GetGalleryMedia" DeleteMethod="DeleteImage">
      <SelectParameters>
        <asp:Parameter Name="galleryID" Type="Int32" DefaultValue="-1" />
        <asp:Parameter Name="orderByDescription" Type="Boolean" DefaultValue="False" />
        <asp:Parameter Name="revisionHistoryEntryID" Type="Int32" DefaultValue="0" />
      </SelectParameters>
      <DeleteParameters>
        <asp:Parameter Name="pictureID" Type="Int32" />
      </DeleteParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsSharedImages" runat="server" TypeName="EvriRen.Modules.LanraVexNews.DataAccess" SelectMethod="GetSharedGalleryMedia">
      <SelectParameters>
        <asp:Parameter Name="portalID" Type="Int32" />
        <asp:Parameter Name="moduleID" Type="Int32" />
        <asp:Parameter Name="galleryID" Type="Int32" />
        <asp:Parameter Name="userID" Type="Int32" />
        <asp:Parameter Name="orderByDescription" Type="Boolean" DefaultValue="False" />
      </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsGetTagsByName" runat="server" TypeName="EvriRen.Modules.LanraVexNews.TagCloudDB" SelectMethod="GetCloudTagsSortByName">
      <SelectParameters>
        <asp:Parameter Name="portalId" Type="Int32" DefaultValue="0" />
        <asp:Parameter Name="fromRow" Type="Int32" DefaultValue="1" />
        <asp:Parameter Name="toRow" Type="Int32" DefaultValue="1000" />
      </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsGetTagsByModified" runat="server" TypeName="EvriRen.Modules.LanraVexNews.TagCloudDB" SelectMethod="GetCloudTagsSortByModified">
      <SelectParameters>
        <asp:Parameter Name="portalId" Type="Int32" DefaultValue="0" />
        <asp:Parameter Name="fromRow" Type="Int32" DefaultValue="1" />
        <asp:Parameter Name="toRow" Type="Int32" DefaultValue="1000" />
      </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsGetTagsByPopularity" runat="server" TypeName="EvriRen.Modules.LanraVexNews.TagCloudDB" SelectMethod="GetCloudTagsSortByPopular">
      <SelectParameters>
        <asp:Parameter Name="portalId" Type="Int32" DefaultValue="0" />
        <asp:Parameter Name="fromRow" Type="Int32" DefaultValue="1" />
        <asp:Parameter Name="toRow" Type="Int32" DefaultValue="1000" />
      </SelectParameters>
    </asp:ObjectDataSource>
  </asp:Panel>
</asp:Panel>
<asp:Panel ID="pnlErrorInfo" runat="server" Visible="false">
  <h3><%= Youdonothavepermision %></h3>
  <div><span id="lblErrorReasonMessage" runat="server" Visible="false"></span></div>
</asp:Panel>
<script type="text/javascript">
//<![CDATA[
<%= jsReplaceCharacters %>
var lvnAllowedExtensions = <%= System.Web.HttpUtility.JavaScriptStringEncode(allowexExtenzions, true) %>;
var lvnDateFormat = <%= System.Web.HttpUtility.JavaScriptStringEncode(dateFormat, true) %>;
var lvnTimePattern = <%= string.IsNullOrEmpty(time24h) ? "{}" : time24h %>;
var lvnAskForLocation = <%= System.Web.HttpUtility.JavaScriptStringEncode(askForLocation, true) %>;
var lvnHasGapiKey = <%= hasGapiKey == "true" ? "true" : "false" %>;
var lvnDateTimePickerSettings = <%= string.IsNullOrEmpty(MatrixDateTimePickerSettings) ? "{}" : MatrixDateTimePickerSettings %>;
var i18n = <%= I18n_dateRestriction %>;
<%= alertConfirm %>

// "Gallery settings" and "Image title and description" show and hide the panel that follows them
function lvnToggleNext(link) {
    var panel = link.parentNode.nextSibling;
    while (panel && panel.nodeType !== 1) {
        panel = panel.nextSibling;
    }
    if (panel) {
        panel.style.display = panel.style.display === 'none' ? '' : 'none';
    }
    return false;
}

// character limits of the plain text editors (the boxes call CheckMaxChar and LimitMaxChar)
var lvnMaxCharInit = <%= System.Web.HttpUtility.JavaScriptStringEncode(initTextEditorCountMaxChar, true) %>;
var lvnMaxCharFormat = lvnMaxCharInit.indexOf('SetCountMaxChar();') === 0 ? lvnMaxCharInit.substring(18).replace(/==';$/, '') : '';
function CheckMaxChar(box, max) {
    if (max > 0 && box.value.length > max) {
        box.value = box.value.substring(0, max);
    }
}
function LimitMaxChar(box, label, max) {
    CheckMaxChar(box, max);
    if (label && lvnMaxCharFormat) {
        label.innerHTML = lvnMaxCharFormat.replace('{0}', box.value.length).replace('{1}', Math.max(max - box.value.length, 0));
    }
}
function SetCountMaxChar() {
    var boxes = document.getElementsByTagName('textarea');
    for (var i = 0; i < boxes.length; i++) {
        if (typeof boxes[i].onkeydown === 'function') {
            boxes[i].onkeydown();
        }
    }
}
if (lvnMaxCharFormat) {
    SetCountMaxChar();
}

// document upload: new file or existing document
function DocumentUpload_Mode(list, addPanel, existingPanel) {
    if (!list) {
        return;
    }
    var inputs = list.getElementsByTagName('input'), value = '0';
    for (var i = 0; i < inputs.length; i++) {
        if (inputs[i].checked) {
            value = inputs[i].value;
        }
    }
    if (addPanel) {
        addPanel.style.display = value === '0' ? '' : 'none';
    }
    if (existingPanel) {
        existingPanel.style.display = value === '0' ? 'none' : '';
    }
}
if (window.jQuery) {
    <%= initDocumentUploadRblSelection %>
}

// documents' languages and roles lists
<%= includeDocumentLocalizationJS %>
<%= includeDocumentLanguageJS %>
<%= languageDropdownCheckboxGridViewJS %>

// custom fields: a parent list tells its children (G_C__F|value; in hfCFLastTriggerdByList) what it has selected
function cfSelectedValue(el) {
    if (el.tagName === 'SELECT') {
        return el.value;
    }
    var inputs = el.getElementsByTagName('input'), values = [];
    for (var i = 0; i < inputs.length; i++) {
        if (inputs[i].checked) {
            values.push(inputs[i].value);
        }
    }
    return values.join(',');
}
function cfParentChanged(el, fieldId) {
    var last = document.getElementById('<%= hfLastSelectedIndexChanged.ClientID %>');
    var triggers = document.getElementById('<%= hfCFLastTriggerdByList.ClientID %>');
    if (last) {
        last.value = fieldId;
    }
    if (triggers) {
        var suffix = '__' + fieldId, value = cfSelectedValue(el), records = triggers.value.split(';'), result = [], keys = <%= CustomFieldTriggerKeys %>;
        for (var i = 0; i < records.length; i++) {
            if (!records[i]) {
                continue;
            }
            var key = records[i].split('|')[0];
            result.push(key.length > suffix.length && key.substring(key.length - suffix.length) === suffix ? key + '|' + value : records[i]);
            keys = keys.filter(function (k) { return k !== key; });
        }
        // a dependent field its parent has not told yet gets its record
        for (var k = 0; k < keys.length; k++) {
            if (keys[k].substring(keys[k].length - suffix.length) === suffix) {
                result.push(keys[k] + '|' + value);
            }
        }
        triggers.value = result.length ? result.join(';') + ';' : '';
    }
    // the parent lists post back by themselves (AutoPostBack); any other element posts the page here
    var script = (el.getAttribute('onchange') || '') + (el.getAttribute('onclick') || '');
    var inputs = el.getElementsByTagName ? el.getElementsByTagName('input') : [];
    for (var j = 0; j < inputs.length; j++) {
        script += inputs[j].getAttribute('onclick') || '';
    }
    if (script.indexOf('__doPostBack') < 0 && typeof __doPostBack === 'function') {
        __doPostBack('', '');
    }
}
var lvnDependentCFRequests = [];
function ddlParentDependentCFrequest_Fired() {
    lvnDependentCFRequests = [];
}
function build_ddlParentDependentCFrequest(id) {
    lvnDependentCFRequests.push(id);
}
function ResetCountCheckboxes(moduleId, fieldType, triggeredBy, triggered, customFieldId, isChecked, box) {
    return true;
}
function cfUploadImages(button, customFieldId, showPanel, hidePanel) {
    if (showPanel) {
        showPanel.style.display = '';
    }
    if (hidePanel) {
        hidePanel.style.display = 'none';
    }
    return false;
}
//]]>
</script>
