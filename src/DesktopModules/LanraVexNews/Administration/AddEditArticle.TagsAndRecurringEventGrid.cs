/*
 * Handles the postbacks for an article editor's recurring-event section, its tag picker and its
 * event checkboxes. A row command on gvRecurringEvents stores the chosen recurring event's ID in
 * view state. The document upload, refresh and limit methods then read that ID to attach files to
 * that occurrence. They also show or hide the add controls against the permission's document
 * limit. Tag links fill a data list with a 50-tag range in one sort order and point a paging grid
 * at a matching object data source, whose page changes reload that data list.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EvriRen.Modules.LanraVexnews.Library;
using EvriRen.Modules.LanraVexNews;
using System.IO;

using System.Data.SqlClient;
using System.Linq;
using DotNetNuke.Services.Localization;
using EvriRen.Modules.LanraVexNews.CommonHelper;
using EvriRen.Modules.LanraVexNews.Events;
using EvriRen.Modules.LanraVexNews.Documents;
using EvriRen.Modules.LanraVexnews.FrameworkHelpers;

namespace EvriRen.Modules.LanraVexNews.Administration
{
    public partial class AddEditArticle : AdminModuleBase
    {
      /// <summary>
      /// Hides move-up and move-down links at the edges of the document list so a document can't be
      /// moved past the first or last position. With one page and one row, both links go; with one
      /// page and several rows, up goes on the first row and down on the last. On the first of
      /// several pages, up goes on the first row only if that page has more than one row. On the
      /// last of several pages, down goes on the last row, and middle pages keep every link.
      /// </summary>
      protected void gvRecurringEventDocuments_PreRender(object sender, System.EventArgs e)
      {
        if (gvRecurringEventDocuments.Rows.Count > 0)
        {
          if (gvRecurringEventDocuments.PageIndex == 0 && gvRecurringEventDocuments.PageCount != 1)
          {
            if (gvRecurringEventDocuments.Rows.Count != 1)
            {
              LinkButton lbMoveUp = (LinkButton)gvRecurringEventDocuments.Rows[0].FindControl("DOC_EDIT_lbMoveUp");
              if (lbMoveUp != null)
              {
                lbMoveUp.Visible = false;
                lbMoveUp.Dispose();
              }
            }
          }
          else if (gvRecurringEventDocuments.PageIndex == 0 && gvRecurringEventDocuments.PageCount == 1)
          {
            if (gvRecurringEventDocuments.Rows.Count == 1)
            {
              LinkButton lbMoveUp = (LinkButton)gvRecurringEventDocuments.Rows[0].FindControl("DOC_EDIT_lbMoveUp");
              if (lbMoveUp != null)
              {
                lbMoveUp.Visible = false;
                lbMoveUp.Dispose();
              }

              LinkButton lbMoveDown = (LinkButton)gvRecurringEventDocuments.Rows[0].FindControl("lbMoveDown");
              if (lbMoveDown != null)
              {
                lbMoveDown.Visible = false;
                lbMoveDown.Dispose();
              }
            }
            else
            {
              LinkButton lbMoveUp = (LinkButton)gvRecurringEventDocuments.Rows[0].FindControl("DOC_EDIT_lbMoveUp");
              if (lbMoveUp != null)
              {
                lbMoveUp.Visible = false;
                lbMoveUp.Dispose();
              }

              LinkButton lbMoveDown = (LinkButton)gvRecurringEventDocuments.Rows[gvRecurringEventDocuments.Rows.Count - 1].FindControl("lbMoveDown");
              if (lbMoveDown != null)
              {
                lbMoveDown.Visible = false;
                lbMoveDown.Dispose();
              }
            }
          }
          else if (gvRecurringEventDocuments.PageIndex == (gvRecurringEventDocuments.PageCount - 1))
          {
            LinkButton lbMoveDown = (LinkButton)gvRecurringEventDocuments.Rows[gvRecurringEventDocuments.Rows.Count - 1].FindControl("lbMoveDown");
            if (lbMoveDown != null)
            {
              lbMoveDown.Visible = false;
              lbMoveDown.Dispose();
            }
          }
        }
      }

      protected void gvRecurringEventDocuments_PageIndexChanged(object sender, System.EventArgs e)
      {

      }

      protected void gvRecurringEventDocuments_PageIndexChanging(object sender, System.Web.UI.WebControls.GridViewPageEventArgs e)
      {

      }

      /*doc*/
      protected void btnRecurringEventDocUploadRefresh_Click(object sender, System.EventArgs e)
      {
        // Rebinds the document grid for the recurring event stored in EditEventRecurringID and
        // reapplies the limit check. It does nothing outside edit mode.
        if (IsArticleEditMode == true)
        {
          gvRecurringEventDocuments.DataSource = Documents.DocumentDataDB.GetRecurringEventDocumentsForEdit(Article_EDITING.ArticleID, EditEventRecurringID);
          gvRecurringEventDocuments.DataBind();

          if (GetPermissions().DocumentLimit != null)
          {
            UpdateDocumentLimitState(EditEventRecurringID);
          }
        }
      }

      protected void btnRecurringEventDocUpload_Click(object sender, System.EventArgs e)
      {
        if (IsArticleEditMode == true)
        {
          // EditEventRecurringID is -1 until a DOCS or other row command stores a real ID, so
          // uploads are refused until a recurring event has been chosen.
          if (GetPermissions().DocumentUpload == true && EditEventRecurringID != -1)
          {
            // The message starts red and empty; only a full success later switches it to the green
            // class.
            lblRecurringEventDocUploadmessage.Text = "";
            lblRecurringEventDocUploadmessage.CssClass = "NormalRed";
            lblRecurringEventDocUploadmessage.Visible = true;

            bool colorMessageGreen = false;

            if (fuRecurringEventDocFileUpload.HasFile)
            {
              // Carriage returns are stripped from the client-supplied name before it is used for
              // the extension, the disk name and the title.
              var fileName = fuRecurringEventDocFileUpload.FileName.Replace("\r", "");
              var fileExtension = System.IO.Path.GetExtension(fileName).ToLower();

              // Image extensions are rejected here even when the host whitelist allows them; any
              // other extension must pass the whitelist.
              if (fileExtension != ".gif" && fileExtension != ".jpg" && fileExtension != ".png"
                && DotNetNuke.Entities.Host.Host.AllowedExtensionWhitelist.IsAllowedExtension(fileExtension))
              {

                // Disk folder is the portal's mapped home directory plus the original-photo folder
                // plus the article ID, the same path that FilePath below builds from the web home
                // directory.
                var uploadFolder = PortalSettings.HomeDirectoryMapPath + Utility.GetOriginalPhotoFolderPath() + Article_EDITING.ArticleID + @"/";

                if (Directory.Exists(uploadFolder) == false)
                {
                  Directory.CreateDirectory(uploadFolder);
                }
                string fileNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(fileName);

                int fileNumber = 0;
                var saveAsFileName = fileNameWithoutExtension + fileExtension;
                // Avoids overwriting by appending a counter to the base name. If report.pdf and
                // report0.pdf already exist, the loop tries report0.pdf, then report1.pdf, and
                // saves as report1.pdf.
                while (System.IO.File.Exists(uploadFolder + saveAsFileName) == true)
                {
                  saveAsFileName = fileNameWithoutExtension + fileNumber.ToString() + fileExtension;
                  fileNumber++;
                }


                try
                {
                  // Save errors are swallowed; whether the file exists on disk afterwards decides
                  // success or failure.
                  fuRecurringEventDocFileUpload.SaveAs((uploadFolder + saveAsFileName));
                }
                catch
                {

                }

                var savedFile = new FileInfo(uploadFolder + saveAsFileName);
                if (savedFile.Exists == true)
                {

                  // Registers the saved file as a document. Title keeps the HTML-encoded original
                  // name with its extension, while FileName holds the base name without the
                  // counter suffix.
                  var documentID = DocumentController.InsertDocument(
                  new ArticleDocument
                  {
                    PortalID = PortalId,
                    UserID = UserId,
                    FilePath = PortalSettings.HomeDirectory + Utility.GetOriginalPhotoFolderPath() + Article_EDITING.ArticleID.ToString() + "/" + saveAsFileName,
                    FileName = fileNameWithoutExtension,
                    FileExtension = fileExtension,
                    Title = HttpUtility.HtmlEncode(fileName),
                    Description = null,
                    FileSize = savedFile.Length,
                    AllLanguages = true,
                    Visible = true
                  });

                  // A document ID of 0 is treated as a failed insert. In that case the file just
                  // saved is deleted, with delete errors ignored.
                  if (documentID != 0)
                  {
                    // Links the document to this article's recurring event. Result codes: 0 means
                    // linked, 2 means the count limit was reached, 3 means the document is already
                    // attached, and any other value is a generic error.
                    var articleDocumentInsertResult = DocumentDataDB.InsertRecurringEventDocumentItem(Article_EDITING.ArticleID, EditEventRecurringID, documentID);
                    if (articleDocumentInsertResult == 0)
                    {
                      colorMessageGreen = true;
                      lblRecurringEventDocUploadmessage.Text = _("Article_SuccessfullyUpdated");
                    }
                    else if (articleDocumentInsertResult == 2)
                    {
                      lblRecurringEventDocUploadmessage.Text = _("Article_MaximumDocumentCount");
                    }
                    else if (articleDocumentInsertResult == 3)
                    {
                      lblRecurringEventDocUploadmessage.Text = _("Article_SelectedDocumentAlreadyExists");
                    }
                    else
                    {
                      colorMessageGreen = false;
                      lblRecurringEventDocUploadmessage.Text = _("Article_SomeError");
                    }
                  }
                  else
                  {
                    try
                    {
                      savedFile.Delete();

                    }
                    catch
                    {
                    }
                    lblRecurringEventDocUploadmessage.Text = _("Article_CanNotUploadToServer");
                  }

                }
                else
                {
                  lblRecurringEventDocUploadmessage.Text = _("Article_CanNotUploadToServer");
                }

              }
              else
              {
                lblRecurringEventDocUploadmessage.Text = _("Article_BadDocument");
              }
            }
            else
            {
              lblRecurringEventDocUploadmessage.Text = _("Article_SelectedFileDoesNotExists");
            }

            if (colorMessageGreen)
            {
              lblRecurringEventDocUploadmessage.CssClass = "NormalGreen";
            }
          }

          // Rebinds and rechecks the limit whatever the upload outcome, and even when the
          // permission or ID check skipped the upload.
          gvRecurringEventDocuments.DataSource = Documents.DocumentDataDB.GetRecurringEventDocumentsForEdit(Article_EDITING.ArticleID, EditEventRecurringID);
          gvRecurringEventDocuments.DataBind();

          if (GetPermissions().DocumentLimit != null)
          {
            UpdateDocumentLimitState(EditEventRecurringID);
          }

        }
      }

      /// <summary>
      /// Hides the add-document controls and shows the limit message once the recurring event's
      /// document count reaches the permission's limit. With a limit of 5 and 5 documents already
      /// attached, only the message is shown; at 4 documents the add controls stay visible.
      /// </summary>
      private void UpdateDocumentLimitState(int eventsRecurringID)
      {
        if (IsArticleEditMode == true)
        {
          var docCount = Documents.DocumentDataDB.GetRecurringEventDocumentsCount(Article_EDITING.ArticleID, eventsRecurringID);
          var documentLimit = GetPermissions().DocumentLimit;

          if (docCount >= documentLimit && documentLimit != null)
          {
            rblRecurringEventAddDocumentType.Visible = false;
            divRecurringEventAddDocuments.Visible = false;
            divRecurringEventYouCanNotAddMoreDocuments.Visible = true;

            lblRecurringEventYouCanNotAddMoreDocuments.Text = string.Format(_("Article_DocumentCount_REACHED"), GetPermissions().DocumentLimit);
          }
          else
          {
            rblRecurringEventAddDocumentType.Visible = true;
            divRecurringEventAddDocuments.Visible = true;
            divRecurringEventYouCanNotAddMoreDocuments.Visible = false;
          }
        }
      }

      /*tags*/

      protected void dlListOfExistingTags_ItemCommand(object source, DataListCommandEventArgs e)
      {
        // Appends the clicked tag to the comma-separated tag box. With "news" the result is "news,
        // sport"; with "news," it is "news, sport"; with an empty or blank box it is just "sport".
        if (e.CommandName == "TAG_ADD")
        {
          tbTags.Text = tbTags.Text.Trim();
          if (tbTags.Text == "")
          {
            tbTags.Text = e.CommandArgument.ToString();
          }
          else
          {
            if (tbTags.Text.EndsWith(","))
            {
              tbTags.Text += " " + e.CommandArgument.ToString();
            }
            else
            {
              tbTags.Text += ", " + e.CommandArgument.ToString();
            }
          }
        }
      }

      protected void lbLastAddedTags_Click(object sender, System.EventArgs e)
      {
        // Fills the visible tag list with the first batch sorted by last modification, then resets
        // the paging grid to page 0 with 50 per page on the matching data source.
        // gvTagsPaging_PageIndexChanged relies on that data source's ID containing "Modified".
        this.dlListOfExistingTags.DataSource = TagCloudDB.GetCloudTagsSortByModified(PortalId, 0, 50);
        this.dlListOfExistingTags.DataBind();

        this.gvTagsPaging.PageIndex = 0;
        this.gvTagsPaging.PageSize = 50;
        this.gvTagsPaging.DataSourceID = this.odsGetTagsByModified.ID;
        this.gvTagsPaging.DataBind();
      }

      protected void lbMostPopularTags_Click(object sender, System.EventArgs e)
      {
        // Same as the last-added view but sorted by popularity; the data source ID must contain
        // "Popular" for later page changes to keep this sort.
        this.dlListOfExistingTags.DataSource = TagCloudDB.GetCloudTagsSortByPopular(PortalId, 0, 50);
        this.dlListOfExistingTags.DataBind();

        this.gvTagsPaging.PageIndex = 0;
        this.gvTagsPaging.PageSize = 50;
        this.gvTagsPaging.DataSourceID = this.odsGetTagsByPopularity.ID;
        this.gvTagsPaging.DataBind();
      }

      protected void lbAllAddedTags_Click(object sender, System.EventArgs e)
      {
        this.dlListOfExistingTags.DataSource = TagCloudDB.GetCloudTagsSortByName(PortalId, 0, 50);
        this.dlListOfExistingTags.DataBind();

        // The name-sorted source receives the portal and the row range 1 to 1000 before binding.
        // The grid's PageSize is not reset here, so it keeps its last value.
        this.odsGetTagsByName.SelectParameters[0].DefaultValue = PortalId.ToString();
        this.odsGetTagsByName.SelectParameters[1].DefaultValue = "1";
        this.odsGetTagsByName.SelectParameters[2].DefaultValue = "1000";

        this.gvTagsPaging.PageIndex = 0;
        this.gvTagsPaging.DataSourceID = this.odsGetTagsByName.ID;
        this.gvTagsPaging.DataBind();
      }

      /// <summary>
      /// Reloads the tag list for the grid's current page in the sort chosen by the data source ID,
      /// using a 50-row window. Page 2 asks for rows 101 to 150. If no ID keyword matches, an empty
      /// DataSet is bound.
      /// </summary>
      protected void gvTagsPaging_PageIndexChanged(object sender, System.EventArgs e)
      {
        DataSet dsList = new DataSet();

        if (this.gvTagsPaging.DataSourceID.Contains("Name"))
        {
          dsList = TagCloudDB.GetCloudTagsSortByName(PortalId, (this.gvTagsPaging.PageIndex * 50) + 1, (this.gvTagsPaging.PageIndex * 50) + 50);
        }
        else if (this.gvTagsPaging.DataSourceID.Contains("Modified"))
        {
          dsList = TagCloudDB.GetCloudTagsSortByModified(PortalId, (this.gvTagsPaging.PageIndex * 50) + 1, (this.gvTagsPaging.PageIndex * 50) + 50);
        }
        else if (this.gvTagsPaging.DataSourceID.Contains("Popular"))
        {
          dsList = TagCloudDB.GetCloudTagsSortByPopular(PortalId, (this.gvTagsPaging.PageIndex * 50) + 1, (this.gvTagsPaging.PageIndex * 50) + 50);
        }

        this.dlListOfExistingTags.DataSource = dsList;
        this.dlListOfExistingTags.DataBind();

        dsList.Dispose();

      }

      /*events*/
      protected void cbIsArticleEvent_CheckedChanged(object sender, System.EventArgs e)
      {
        // Validators are switched together with the event panel so that hidden event fields do not
        // block page validation.
        if (this.cbIsArticleEvent.Checked == true)
        {
          this.pnlEventsData.Visible = true;
          this.rfvEventStartDate.Enabled = true;
          this.rfvEventEndDate.Enabled = true;
          this.revEventStartTime.Enabled = true;
          this.revEventEndTIme.Enabled = true;
          this.rfvEventStartTime.Enabled = true;
          this.rfvEventEnd.Enabled = true;
        }
        else
        {
          this.pnlEventsData.Visible = false;
          this.rfvEventStartDate.Enabled = false;
          this.rfvEventEndDate.Enabled = false;
          this.revEventStartTime.Enabled = false;
          this.revEventEndTIme.Enabled = false;
          this.rfvEventStartTime.Enabled = false;
          this.rfvEventEnd.Enabled = false;
        }
      }

      protected void cbRecurringEvent_CheckedChanged(object sender, System.EventArgs e)
      {
        pnlRecurringEvent.Visible = cbRecurringEvent.Checked;
        if (cbRecurringEvent.Checked == true)
        {
          // Called with null arguments to refresh the type-specific recurring controls as soon as
          // the panel appears, so that handler must not rely on its arguments.
          rblRecurringEventType_SelectedIndexChanged(null, null);
        }
      }

      /// <summary>
      /// Opens the recurring-events grid only when the saved article is an event, is recurring and
      /// allows edit-mode recurrence. In each other case only an explanatory message is set. When
      /// the grid opens, the recurrence settings and simple-event panels are disabled; unchecking
      /// re-enables them.
      /// </summary>
      protected void cbReccuringInEditMode_CheckedChanged(object sender, System.EventArgs e)
      {
        lblReccuringInEditModeInfo.Text = string.Empty;
        if (IsArticleEditMode == true)
        {
          if (cbReccuringInEditMode.Checked == true)
          {
            var articleEvent = EventsDataDB.GetEventEditInformation(this.Article_EDITING.ArticleID);
            if (articleEvent != null)
            {
              if (articleEvent.IsRecurring == true)
              {
                if (articleEvent.ReccuringInEditMode == true)
                {

                  gvRecurringEvents.DataSource = EventsDataDB.GetRecurringEventsByArticle(this.Article_EDITING.ArticleID);
                  gvRecurringEvents.DataBind();

                  pnlAddEditRecurringEvents.Visible = cbReccuringInEditMode.Checked;
                  pnlRecurringEditsSettings.Enabled = false;
                  pnlSimpleEvents.Enabled = false;
                }
                else
                {
                  lblReccuringInEditModeInfo.Text = _("Event_RecurringInEditModeNotAvailable");
                }
              }
              else
              {
                lblReccuringInEditModeInfo.Text = _("Event_NoRecurringEvents");
              }
            }
            else
            {
              lblReccuringInEditModeInfo.Text = _("Event_NotEvent");
            }
          }
          else
          {
            pnlAddEditRecurringEvents.Visible = cbReccuringInEditMode.Checked;
            pnlRecurringEditsSettings.Enabled = true;
            pnlSimpleEvents.Enabled = true;
          }
        }
        else
        {
          // An unsaved article has no ID to load events for, so only a message is shown.
          if (cbReccuringInEditMode.Checked == true)
          {
            lblReccuringInEditModeInfo.Text = _("Event_RecurringInEditModeItemNotSavedYet");
          }
          else
          {
            lblReccuringInEditModeInfo.Text = string.Empty;
          }
        }
      }

      #region Recurring events

      /// <summary>
      /// Called from binding expressions; the bound value is converted to DateTime, shifted from
      /// UTC to the portal time zone and returned as text.
      /// </summary>
      protected string ConvertDateTimeFromUTCToPortalTimeZone(object dateTime)
      {
        return DateTimeHelper.ConvertDateTimeFromUTC(Convert.ToDateTime(dateTime), PortalSettings, TimeZoneOffsetMinutes).ToString();
      }

      protected string GetRecurringEventLocalization(object SelectedLocales)
      {
        return SelectedLocales.ToString();
      }

      /// <summary>
      /// Every command first hides all the recurring-event subpanels and the grid, and then each
      /// case shows only what it needs. CommandArgument carries the recurring event's ID, and
      /// commands other than the four handled leave everything hidden.
      /// </summary>
      protected void gvRecurringEvents_RowCommand(object sender, GridViewCommandEventArgs e)
      {
        if (IsArticleEditMode == true)
        {
          tblRecurringDatesEdit.Visible = false;
          tblRecurringDateRestrictionPayment.Visible = false;
          pnlAddRecurringEvent.Visible = false;
          btnShowAddRecuringEvent.Visible = false;
          divEventRecurringOptionsPanel.Visible = false;
          gvRecurringEvents.Visible = false;
          litRecurringEventDateInfo.Text = string.Empty;
          switch (e.CommandName)
          {
            case "DELETE":
              // After deleting, the grid is reloaded from the database and is the only thing left
              // visible.
              NewsDataController.DeleteRecurringEvent(Article_EDITING.ArticleID, Convert.ToInt32(e.CommandArgument));
              gvRecurringEvents.DataSource = EventsDataDB.GetRecurringEventsByArticle(this.Article_EDITING.ArticleID);
              gvRecurringEvents.DataBind();
              gvRecurringEvents.Visible = true;
              break;
            case "DOCS":
              btnShowAddRecuringEvent.Visible = false;
              divEventRecurringOptionsPanel.Visible = false;

              // Stored in view state so that later upload, refresh and content-save postbacks
              // target this recurring event.
              this.EditEventRecurringID = Convert.ToInt32(e.CommandArgument);
              pnlRecurringContentEdit.Visible = true;

              ddlRecurringEventsLocales.Items.Clear();
              // The first entry is a none choice; then every portal locale except the default is
              // listed, and the default language's name goes to the label instead.
              ddlRecurringEventsLocales.Items.Add(new ListItem("Localisation_None", "Localisation_None"));
              foreach (var lang in GetLocales().Values)
              {
                if (PortalSettings.DefaultLanguage != lang.Code)
                {
                  ddlRecurringEventsLocales.Items.Add(new ListItem(lang.Text, lang.Code));
                }
                else
                {
                  lblRecurringDefaultPortalLangugageImage.Text = lang.Text;
                }

              }
              // Invoked directly with nulls to load the content for the dropdown's initial
              // selection.
              ddlRecurringEventsLocales_SelectedIndexChanged(null, null);

              gvRecurringEventDocuments.DataSource = DocumentDataDB.GetRecurringEventDocumentsForEdit(Article_EDITING.ArticleID, EditEventRecurringID);
              gvRecurringEventDocuments.DataBind();

              if (GetPermissions().DocumentLimit != null)
              {
                UpdateDocumentLimitState(EditEventRecurringID);
              }
              break;
            case "EDIT":
              pnlAddRecurringEvent.Visible = true;
              tblRecurringDatesEdit.Visible = true;
              // Command names route the shared save and update buttons to the plain recurring-date
              // path; the RESTRICTION case sets the payment variants instead.
              btnSaveRecuringEvent.CommandName = "SaveRecuringEvent";
              btnUpdateRecuringEvent.CommandName = "UpdateRecuringEvent";

              divEventRecurringOptionsPanel.Visible = false;
              this.EditEventRecurringID = Convert.ToInt32(e.CommandArgument);

              var recurringEventDates = EventsDataDB.GetEventsRecurringData(Article_EDITING.ArticleID, EditEventRecurringID);
              if (recurringEventDates != null)
              {
                // Stored dates are UTC and are shown in the portal time zone, split into separate
                // date and time boxes.
                var startDateTime = DateTimeHelper.ConvertDateTimeFromUTC(recurringEventDates.StartDateTime, this.PortalSettings, this.TimeZoneOffsetMinutes);
                tbxRecurringEventStartDate.Text = startDateTime.Date.ToShortDateString();
                tbxRecurringEventStartTime.Text = startDateTime.ToLocalTimeString();

                var endDateTime = DateTimeHelper.ConvertDateTimeFromUTC(recurringEventDates.EndDateTime, this.PortalSettings, this.TimeZoneOffsetMinutes);
                tbxRecurringEventEndDate.Text = endDateTime.Date.ToShortDateString();
                tbxRecurringEventEndTime.Text = endDateTime.ToLocalTimeString();


                // Replays the all-day handler so that the time fields reflect the all-day state
                // after they have just been filled.
                if (cbAllDayEvent.Checked == true)
                {
                  cbAllDayEvent_CheckedChanged(sender, e);
                }
              }

              btnSaveRecuringEvent.Visible = false;
              btnUpdateRecuringEvent.Visible = true;
              break;
            case "RESTRICTION":
              pnlAddRecurringEvent.Visible = true;
              tblRecurringDateRestrictionPayment.Visible = true;
              btnSaveRecuringEvent.CommandName = "SavePaymentRecuringEvent";
              btnUpdateRecuringEvent.CommandName = "UpdatePaymentRecuringEvent";

              //Date restriction payment registration            
              hfRecurringDateCostMatrix.Value = string.Empty;
              hfRecurringDateCostMatrixViewSpecific.Value = string.Empty;
              // Loaded only when absent, because IsEventRegistrationByDateRestrictionPayment reads
              // it just below and returns false while it is null.
              if (CurrentArticleEvent == null)
              {
                CurrentArticleEvent = EventsDataDB.GetArticleEventDataSettings(this.Article_EDITING.ArticleID);
              }

              this.EditEventRecurringID = Convert.ToInt32(e.CommandArgument);
              if (this.IsEventRegistrationByDateRestrictionPayment == true)
              {
                var recurringEventDatesRestrictionPayment = EventsDataDB.GetEventsRecurringData(Article_EDITING.ArticleID, EditEventRecurringID);
                if (recurringEventDatesRestrictionPayment != null)
                {
                  litRecurringEventDateInfo.Text =
                    "Formatted: " +
                    DateTimeHelper.ConvertDateTimeFromUTC(
                      recurringEventDatesRestrictionPayment.StartDateTime,
                      PortalSettings).ToString() +
                    " - " +
                    DateTimeHelper.ConvertDateTimeFromUTC(
                      recurringEventDatesRestrictionPayment.EndDateTime,
                      PortalSettings).ToString() + ".";

                  if (string.IsNullOrEmpty(recurringEventDatesRestrictionPayment.DateRestrictionPaymentJson) == false)
                  {
                    // Builds the cost matrix from the stored JSON and serializes MatrixMembers
                    // twice: once after culture conversion and once after view-specific
                    // conversion. The two hidden fields therefore hold the matrix as it stands
                    // after each step, so the call order matters.
                    var dateRestrictionPayment = new DateRestrictionPayment(
                      PortalSettings,
                      UserInfo,
                      GetNewsPortalConfig(),
                      recurringEventDatesRestrictionPayment.DateRestrictionPaymentJson,
                      GetPaymentResourceFile());
                    dateRestrictionPayment.ConvertToCurrentCulture();
                    hfRecurringDateCostMatrix.Value = DataContractHelper.Serialize(dateRestrictionPayment.MatrixMembers);
                    dateRestrictionPayment.ConvertToViewSpecificData();
                    hfRecurringDateCostMatrixViewSpecific.Value = DataContractHelper.Serialize(dateRestrictionPayment.MatrixMembers);
                  }
                }
              }
              divEventRecurringOptionsPanel.Visible = false;
              btnSaveRecuringEvent.Visible = false;
              btnUpdateRecuringEvent.Visible = true;
              break;
            default:
              break;
          }
        }
      }

      /// <summary>
      /// False when no article event is loaded; otherwise true only for date-restriction payment.
      /// </summary>
      protected bool IsEventRegistrationByDateRestrictionPayment
      {
        get
        {
          if (this.CurrentArticleEvent != null)
          {
            return this.CurrentArticleEvent.PaymentByType == PaymentByType.DateRestriction;
          }
          return false;
        }
      }

      /// <summary>
      /// Puts the chosen row into edit mode and rebinds from the database, since the grid is bound
      /// manually rather than through a data source control.
      /// </summary>
      protected void gvRecurringEvents_RowEditing(object sender, GridViewEditEventArgs e)
      {
        if (IsArticleEditMode == true)
        {
          gvRecurringEvents.CssClass = "Normal";
          gvRecurringEvents.EditIndex = e.NewEditIndex;
          gvRecurringEvents.DataSource = EventsDataDB.GetRecurringEventsByArticle(this.Article_EDITING.ArticleID);
          gvRecurringEvents.DataBind();
        }
      }

      /// <summary>
      /// Defaults to -1, written to view state on the first read, which means no recurring event is
      /// selected. It persists across postbacks of this page.
      /// </summary>
      protected int EditEventRecurringID
      {
        get
        {
          if (ViewState["EDIT_EVENT_RECURRING_ID"] == null)
            ViewState["EDIT_EVENT_RECURRING_ID"] = -1;
          return (int)ViewState["EDIT_EVENT_RECURRING_ID"];
        }
        set
        {
          ViewState["EDIT_EVENT_RECURRING_ID"] = value;
        }
      }

      protected void btnSaveRecurringEventContent_Click(object sender, System.EventArgs e)
      {
        // Saving is delegated to SaveRecurringEventContent, which is expected to use the recurring
        // event held in EditEventRecurringID.
        SaveRecurringEventContent();
      }
      #endregion
    }
}
