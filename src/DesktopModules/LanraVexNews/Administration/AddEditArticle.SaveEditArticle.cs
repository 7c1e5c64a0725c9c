using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using DotNetNuke.Entities.Users;
using DotNetNuke.Services.FileSystem;
using Newtonsoft.Json;
using EvriRen.Modules.LanraVexnews;
using EvriRen.Modules.LanraVexnews.Library;
using EvriRen.Modules.LanraVexNews.ArticleRevisions;
using EvriRen.Modules.LanraVexNews.Workflows;

namespace EvriRen.Modules.LanraVexNews.Administration
{

	public partial class AddEditArticle : AdminModuleBase
	{
		#region Event Handlers
		/// <summary>
		/// Returns an ArticleSaveResult that carries the loaded Article, added once it has been
		/// fetched, and a success flag. The flag is set only on the revision path and after the
		/// live row is written. The validation returns before the article is loaded call neither
		/// SetArticle nor SetSuccess. After the main write, most failures are logged instead of
		/// reported, so a true flag means the article row was stored, not that every related table
		/// was updated.
		/// </summary>
		private ArticleSaveResult SaveEditedArticle() {
			// This one result object is handed back on every path. Callers tell the outcomes apart
			// only by whether SetArticle and SetSuccess were called on it before the return.
			ArticleSaveResult editArticleTransferClass = new ArticleSaveResult();

			// Clears the error labels left over from an earlier postback, so only the problems
			// found in this submit are shown. Labels that are not cleared here, such as the event
			// date labels, keep their state from the last postback.
			lblPubDateError.Visible = false;
			lblExpireDateError.Visible = false;
			lblMainEditMessage.Text = string.Empty;
			// Category rules apply only when the editor works through normal module permissions.
			// With per-article edit permission, the tree is not checked here, and later only
			// AddArticleToCheckedCategories runs, without deleting the existing category links.
			if (!IsEditingByArticlePermission)
			{
				// With no node checked the article would belong to no category. The save stops
				// here, before any article row is created or changed.
				if (tvCatAndSubCat.CheckedNodes.Count == 0)
				{
					lblCategorySelectError.Visible = true;
					lblMainEditMessage.Text = lblCategorySelectError.Text = _("Please select at least one category per article. Otherwise, the article cannot be accessed by any website visitor. Scroll down to see the category selection.");
					lblMainEditMessage.CssClass = "NormalRed";
					return editArticleTransferClass;
				}
				else if (GetPermissions().CategoryLimit.HasValue && tvCatAndSubCat.CheckedNodes.Count > Math.Max(GetPermissions().CategoryLimit.Value, GetCheckedCategories().Count))
				{
					// The allowed count is the larger of CategoryLimit and the count returned by
					// GetCheckedCategories. For example, with a limit of 2 and
					// GetCheckedCategories returning 3 items, the ceiling is max(2,3)=3, so 3
					// checked nodes pass and 4 fail with a message naming 3.
					lblCategorySelectError.Visible = true;
					lblMainEditMessage.Text = lblCategorySelectError.Text = string.Format(_("Please select not more then {0} category per article. Scroll down to see the category selection."), Math.Max(GetPermissions().CategoryLimit.Value, GetCheckedCategories().Count));
					lblMainEditMessage.CssClass = "NormalRed";
					return editArticleTransferClass;
				}
			}

			// The tag limit is checked only when the user may edit tags and a TagLimit is
			// configured. An empty tag box always passes.
			if (GetPermissions().Tags)
			{
				if (GetPermissions().TagLimit != null)
				{
					if (!String.IsNullOrEmpty(tbTags.Text))
					{
						// The text is split on every character of DataAccess.TagDelimiter and
						// empty entries are dropped, so consecutive delimiters or a trailing
						// delimiter never add to the count. Duplicate words still count here,
						// because they are removed only later when the tags are saved.
						string[] wordArray = tbTags.Text.Trim().Split(DataAccess.TagDelimiter.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
						int TagsCount;
						// In edit mode, the number of tags already stored for the article can
						// raise the ceiling. For a new article, TagsCount is set to TagLimit, so
						// the max below is just the limit. For example, a limit of 5 with 7 stored
						// tags gives max(5,7)=7, so 8 words are refused.
						if (IsArticleEditMode)
						{
							TagsCount = DataAccess.GetArticleTagsCount(Article_EDITING.ArticleID);
						}
						else
						{
							TagsCount = GetPermissions().TagLimit.Value;
						}
						int tagsLimit = Math.Max(GetPermissions().TagLimit.Value, TagsCount);
						if (wordArray.Length > tagsLimit)
						{
							lblMainEditMessage.Text = string.Format(_("Please select not more then {0} tag(s) per article."), tagsLimit);
							lblMainEditMessage.CssClass = "NormalRed";
							return editArticleTransferClass;
						}
					}
				}
			}

			// Starting values: the current UTC time is shifted into the editor's time zone and its
			// DateTimeKind is cleared, and the expiry is set 1000 years later. When PublishExpire
			// applies, DateTime.TryParse overwrites publishDate with whatever it parses, and with
			// default(DateTime) on failure.
			DateTime publishDate = DateTime.SpecifyKind(CommonHelper.DateTimeHelper.ConvertDateTimeFromUTC(DateTime.UtcNow, PortalSettings, TimeZoneOffsetMinutes), DateTimeKind.Unspecified);
			DateTime expireDate = publishDate.AddYears(1000);

			if (GetPermissions().PublishExpire)
			{
				// A parsed date must lie inside the SqlDateTime range (SqlDateTime.MinValue is the
				// year 1753), so the database column can hold it. The time text is then merged
				// into the date by CheckAndAddTime, whose false return stops the save with a time
				// message.
				if (DateTime.TryParse(tbPublishDate.Text, out publishDate) && publishDate <= SqlDateTime.MaxValue && publishDate >= SqlDateTime.MinValue)
				{
					if (!CommonHelper.DateTimeHelper.CheckAndAddTime(ref publishDate, tbPublishTime.Text))
					{
						lblMainEditMessage.Text = _("Natsig, the publish time is incorrect.");
						lblMainEditMessage.CssClass = "NormalRed";
						return editArticleTransferClass;
					}
				}
				else
				{
					// A missing, unparsable or out-of-range publish date only shows
					// lblPubDateError. lblMainEditMessage stays empty, because it was cleared at
					// the start.
					lblPubDateError.Visible = true;
					return editArticleTransferClass;
				}
				// When ExpireDateLimit (in minutes) is set, any typed expiry is ignored. The
				// expiry becomes publish time plus the limit, and it is written back to both
				// expiry boxes so the page shows the value that will be saved. For example, a
				// limit of 1440 and a publish time of 09:00 on day D give an expiry of 09:00 on
				// day D+1.
				if (GetPermissions().ExpireDateLimit != null)
				{
					expireDate = publishDate.Add(TimeSpan.FromMinutes(GetPermissions().ExpireDateLimit.Value));
					tbExpireDate.Text = expireDate.Date.ToString(dateFormat);
					tbExpireTime.Text = CommonHelper.DateTimeHelper.ToLocalTimeString(expireDate);
				}
				else if (DateTime.TryParse(tbExpireDate.Text, out expireDate) && expireDate <= SqlDateTime.MaxValue && expireDate >= SqlDateTime.MinValue)
				{
					// The expiry date is checked the same way as the publish date: it must lie
					// inside the SqlDateTime range, and then its time text must pass
					// CheckAndAddTime.
					if (!CommonHelper.DateTimeHelper.CheckAndAddTime(ref expireDate, tbExpireTime.Text))
					{
						lblMainEditMessage.Text = _("Natsig, the expire time is incorrect.");
						lblMainEditMessage.CssClass = "NormalRed";
						return editArticleTransferClass;
					}
				}
				else
				{
					lblExpireDateError.Visible = true;
					return editArticleTransferClass;
				}
				// Only an expiry strictly before the publish time is refused. Equal values pass,
				// even though such an article would show for no time at all.
				if (publishDate > expireDate)
				{
					lblMainEditMessage.Text = _("Natsig, the article will not be visible because the expire date is before the publish date.<br><small>If the article is approved.</small>");
					lblMainEditMessage.CssClass = "NormalRed";
					return editArticleTransferClass;
				}
			}

			// The map token is checked only for syntax before anything is saved. The same
			// splitting is done later without checks, so this block is what keeps those later
			// index reads in range. An empty hidden field counts as valid and means no map.
			if (GetPermissions().GoogleMap)
			{
				//Check token
				bool isValidToken = true;
				try
				{
					if (!String.IsNullOrEmpty(hfGooglemapTokenGenerated.Value))
					{
						// The token is split on '|' and needs at least 8 parts. Parts 1 to 6 must
						// each split on ':' into at least two pieces, while parts 0 and 7 are not
						// checked. For example, a value with only 7 '|'-separated parts fails the
						// Length >= 8 test and shows the token message.
						string[] tokenPart = hfGooglemapTokenGenerated.Value.Trim().Split('|');
						if (tokenPart.Length >= 8)
						{
							string[] coordinateParts = tokenPart[1].Split(':');
							if (coordinateParts.Length >= 2)
							{
								string[] mapTypeParts = tokenPart[2].Split(':');
								if (mapTypeParts.Length >= 2)
								{
									string[] mapZoomParts = tokenPart[3].Split(':');
									if (mapZoomParts.Length >= 2)
									{
										string[] scrollwheelParts = tokenPart[4].Split(':');
										if (scrollwheelParts.Length >= 2)
										{
											string[] mapWidthParts = tokenPart[5].Split(':');
											if (mapWidthParts.Length >= 2)
											{
												string[] mapHeightParts = tokenPart[6].Split(':');
												if (mapHeightParts.Length < 2)
												{
													isValidToken = false;
												}
											}
											else
											{
												isValidToken = false;
											}
										}
										else
										{
											isValidToken = false;
										}
									}
									else
									{
										isValidToken = false;
									}
								}
								else
								{
									isValidToken = false;
								}
							}
							else
							{
								isValidToken = false;
							}
						}
						else
						{
							isValidToken = false;
						}
					}
				}
				catch
				{
					// Any exception while the token is split also marks it invalid, so a malformed
					// value produces the message instead of an unhandled error.
					isValidToken = false;
				}
				if (!isValidToken)
				{
					// This message is a literal string, unlike the others here that are passed
					// through _().
					lblMainEditMessage.CssClass = "NormalRed";
					lblMainEditMessage.Text = "Please provide a valid token!";
					return editArticleTransferClass;
				}
			}

			// Start and end are stored here only when the Events permission is on and the event
			// box is ticked. That is the same condition under which the post-save event step reads
			// them through GetStartDate and GetEndDate.
			EventDateRange eventDates = new EventDateRange();
			if (GetPermissions().Events && cbIsArticleEvent.Checked)
			{
				// Any exception raised by the checks below, for example Convert.ToByte on a
				// non-numeric recurrence type, is turned into the generic start/end date message
				// in the catch.
				try
				{
					DateTime startDate;
					// Start and end dates each need to parse and lie inside the SqlDateTime range.
					// Each failure shows its own label and stops the save.
					if (!(DateTime.TryParse(tbEventStartDate.Text, out startDate) && startDate <= SqlDateTime.MaxValue && startDate >= SqlDateTime.MinValue))
					{
						lblEvStartDateError.Visible = true;
						return editArticleTransferClass;
					}

					DateTime endDate;
					if (!(DateTime.TryParse(tbEventEndDate.Text, out endDate) && endDate <= SqlDateTime.MaxValue && endDate >= SqlDateTime.MinValue))
					{
						lblEvEndDateError.Visible = true;
						return editArticleTransferClass;
					}

					// For an all-day event, the start moves to 00:00 of its day and the end to
					// 23:59 of its day, and the time boxes are ignored. For example, a start and
					// end on the same day become 00:00 and 23:59, so the equality check below
					// cannot fire.
					if (cbAllDayEvent.Checked)
					{
						startDate = new DateTime(startDate.Year, startDate.Month, startDate.Day, 0, 0, 0);
						endDate = new DateTime(endDate.Year, endDate.Month, endDate.Day, 23, 59, 0);
					}
					else
					{
						// For timed events, each time box is merged into its date. A rejected time
						// stops the save with a message naming the start or the end.
						if (!CommonHelper.DateTimeHelper.CheckAndAddTime(ref startDate, tbEventStartTime.Text))
						{
							lblMainEditMessage.Text = _("Natsig, the event start time is incorrect.");
							lblMainEditMessage.CssClass = "NormalRed";
							return editArticleTransferClass;
						}
						if (!CommonHelper.DateTimeHelper.CheckAndAddTime(ref endDate, tbEventEndTime.Text))
						{
							lblMainEditMessage.Text = _("Natsig, the event end time is incorrect.");
							lblMainEditMessage.CssClass = "NormalRed";
							return editArticleTransferClass;
						}
					}

					// Identical start and end are refused. An end before the start uses the text
					// returned by _() for the validation key, and falls back to a fixed English
					// sentence when that lookup comes back null or empty.
					if (endDate == startDate)
					{
						lblEventDateError.Visible = true;
						lblEventDateError.Text = _("Start and end date can not be the same.");
						return editArticleTransferClass;
					}
					else if (endDate < startDate)
					{
						lblEventDateError.Visible = true;

						string customErrorMessage = (_("Custom validation end date cannot be smaller start date error."));

						if (String.IsNullOrEmpty(customErrorMessage))
						{
							lblEventDateError.Text = "The event start date must be before the event end date";
						}
						else
						{
							lblEventDateError.Text = customErrorMessage;
						}

						return editArticleTransferClass;
					}

					// The validated dates are stored only after every check above has passed, so
					// eventDates never holds an inconsistent range.
					eventDates.SetStartDate(startDate);
					eventDates.SetEndDate(endDate);

					// Recurrence checks. A weekly rule needs at least one weekday ticked, since
					// SelectedIndex -1 means none is selected. End type "2" needs an end-by date
					// that parses, lies in the SqlDateTime range and is strictly after the first
					// occurrence's start.
					if (cbRecurringEvent.Checked)
					{
						//weekly
						if (Convert.ToByte(rblRecurringEventType.SelectedValue) == (byte)EventRecurringType.Weekly && cblWeeklyRecurringEvent.SelectedIndex == -1)
						{
							lblEventDateError.Visible = true;
							lblEventDateError.Text = _("Please select at least one week day.");
							return editArticleTransferClass;
						}
						//end type
						if (rblRecurringEndType.SelectedValue == "2")
						{
							DateTime dteRecurringEndByDate = new DateTime();
							if (!(DateTime.TryParse(tbxRecurringEndByDate.Text, out dteRecurringEndByDate) && dteRecurringEndByDate <= SqlDateTime.MaxValue && dteRecurringEndByDate >= SqlDateTime.MinValue && dteRecurringEndByDate > startDate))
							{
								lblEventDateError.Visible = true;
								lblEventDateError.Text = _("Please provide a valid ending date for the recurring event. It must be larger than the date of the first occurring event.");
								return editArticleTransferClass;
							}
						}
					}
				}
				catch
				{
					lblEventDateError.Visible = true;
					lblEventDateError.Text = _("Please provide a valid start/end date for the event.");
					return editArticleTransferClass;
				}
			}

			// Custom field values are validated against the template group, the upload state and
			// the time zone. On failure, the validator's Info text becomes the main message.
			CustomFields.Validate cfValidate = new CustomFields.Validate(PortalSettings, GetPermissions(), GetModuleSettings(), phCustomFields, TemplateCustomFields, cbShowCustomFields.Checked, hfUploadFieldState.Value, GetTemplateGroupId(), TimeZoneOffsetMinutes, "Invalid value in custom field.");
			if (cfValidate.IsValid == false)
			{
				lblMainEditMessage.CssClass = "NormalRed";
				lblMainEditMessage.Text = cfValidate.Info;
				return editArticleTransferClass;
			}

			// The module settings are fetched once and reused for the editor type, the contact
			// email, the comments source and the social link settings below.
			SettingsController.NewsSettings newsSettings = GetModuleSettings();
			// The contact email is optional: a blank value passes, and only a non-blank value that
			// fails StringHelpers.IsValidEmail stops the save.
			if (newsSettings.ContactEmailByArticle && !String.IsNullOrEmpty(tbxContactEmail.Text.Trim()) && !StringHelpers.IsValidEmail(tbxContactEmail.Text.Trim()))
			{
				lblMainEditMessage.CssClass = "NormalRed";
				lblMainEditMessage.Text = _("You put wrong email in contact field!");
				return editArticleTransferClass;
			}

			// Because || short-circuits, CheckIfCostsCorrect runs only when
			// validateInputForRTEVersion returns true. The method sets no message of its own when
			// either check fails.
			if (!validateInputForRTEVersion() || !CheckIfCostsCorrect())
			{
				return editArticleTransferClass;
			}

			// Length limits apply only to the plain-text editor, and only when the limit is above
			// 0. Trimmed text is measured, so surrounding spaces do not count. The rich editor's
			// text is not checked here.
			if (newsSettings.TextEditorType == TextEditorType.PlainText)
			{
				if (newsSettings.TextEditorMaxChar > 0)
				{
					if (tbxSummary.Text.Trim().Length > newsSettings.TextEditorMaxChar)
					{
						lblMainEditMessage.Text = "Content text entered is too large, please make it smaller.";
						lblMainEditMessage.CssClass = "NormalRed";
						return editArticleTransferClass;
					}
				}

				if (newsSettings.TextEditorArticleMaxChar > 0)
				{
					if (tbxContent.Text.Trim().Length > newsSettings.TextEditorArticleMaxChar)
					{
						lblMainEditMessage.Text = "Main text entered is too large, please make it smaller.";
						lblMainEditMessage.CssClass = "NormalRed";
						return editArticleTransferClass;
					}
				}
			}

			// In edit mode the article is reloaded from the database instead of using
			// Article_EDITING, so fields the user cannot edit keep their stored values. A new
			// article is first inserted empty to get an ID, where a value below 1 means failure,
			// and is then loaded back. From this point a new article row exists, even if a later
			// step returns early.
			Article art;
			if (IsArticleEditMode)
			{
				art = NewsDataController.GetArticle(Article_EDITING.ArticleID, PortalId, PortalSettings, GetNewsPortalConfig().DaylightSavingTime);
			}
			else
			{
				int newArticleID = NewsDataDB.InsertUpdateArticle(new Article());
				if (newArticleID < 1)
				{
					lblMainEditMessage.Text = "An error has occurred while saving the article. Please try again later.";
					lblMainEditMessage.CssClass = "NormalRed";
					return editArticleTransferClass;
				}

				art = NewsDataController.GetArticle(newArticleID, PortalId, PortalSettings, GetNewsPortalConfig().DaylightSavingTime);
			}

			// The article is attached to the result before the null check, so a caller can receive
			// a result holding a null article together with the error message.
			editArticleTransferClass.SetArticle(art);

			if (art == null)
			{
				lblMainEditMessage.Text = _("An error has occurred while saving the article. Please try again later.");
				lblMainEditMessage.CssClass = "NormalRed";
				return editArticleTransferClass;
			}

			// Any exception not handled by an inner catch ends here. Its message is shown in
			// lblMainEditMessage and the result is marked unsuccessful.
			try
			{
				// An article with no workflow takes the module's configured WorkflowId.
				// WorkflowId.Value is read later for GetWorkflow and for the state queries, so it
				// must be set from here on.
				if (art.WorkflowId == null) {
					art.WorkflowId = newsSettings.WorkflowId;
				}

				int galId = 0;
				int? galIDAdd = null;
				bool galleryDoesNotExistInDb = false;

				// The integrated gallery list comes from ViewState "IncGalleryList", so galleries
				// picked in earlier postbacks are kept, and a missing entry becomes an empty list.
				// It is read only when one of the three gallery permissions is on. The later
				// gallery step reads it under the same permissions.
				if (GetPermissions().ArticleGallery || GetPermissions().ShowSharedGallery || GetPermissions().ShowCustomGallery)
				{
					IntegratedGalleries = ViewState["IncGalleryList"] as List<ArticleIntegratedGallery>;
					if (IntegratedGalleries == null) {
						IntegratedGalleries = new List<ArticleIntegratedGallery>();
					}

					// galIDAdd gets a positive ID parsed from hfGalID. galleryDoesNotExistInDb
					// turns true when that ID matches an entry in the integrated list. Matching
					// compares strings, so "007" parses to 7 but does not match a gallery whose ID
					// prints as "7".
					if (int.TryParse(hfGalID.Value, out galId) && galId > 0)
					{
						galIDAdd = galId;

						if (IntegratedGalleries.Count > 0)
						{
							foreach (ArticleIntegratedGallery gal in IntegratedGalleries)
							{
								if ((gal.GalleryID).ToString() == hfGalID.Value)
								{
									galleryDoesNotExistInDb = true;
								}
							}
						}
					}
				}

				// The author defaults to the stored one. Superusers, portal administrators and
				// users with DotNetNuke edit permission may pick another author in ddlAuthors,
				// where "-1", unparsable and non-positive values keep the stored author. authorId
				// is reused later for author profiles, author permissions and social posts.
				int? authorId = art.UserID;
				// Only a super user, an admin or a user with full permissions can change the author
				if (UserInfo.IsSuperUser || UserInfo.IsInRole(PortalSettings.AdministratorRoleName) || HasDnnEditPermissions) {

					if (ddlAuthors.SelectedValue != "-1") {
						int sSelecterAuthorId = 0;
						if (Int32.TryParse(ddlAuthors.SelectedValue, out sSelecterAuthorId) && sSelecterAuthorId > 0) {
							authorId = sSelecterAuthorId;
						}
					}
				}

				art.UserID = authorId;
				// The trimmed title is written back to the textbox, so the URL fallback below
				// copies the trimmed text. HTMLReplaceLessGreater is applied only to the value
				// stored on the article.
				tbArticleTitle.Text = tbArticleTitle.Text.Trim();
				art.Title = StringHelpers.HTMLReplaceLessGreater(tbArticleTitle.Text);

				if (GetPermissions().SubTitle) {
					art.SubTitle = StringHelpers.HTMLReplaceLessGreater(txtSubtitle.Text);
				}

				// The URL slug is rebuilt when SEO permission is on or the stored TitleLink is
				// blank. The steps are: strip invalid hex characters, trim spaces and then '?',
				// fall back to the title when empty, apply ReplaceChars, then apply the portal's
				// replacement pairs in the order the cache returns them. The result is shown back
				// in tbArticleURL.
				if (GetPermissions().SEO ||
					//For the case the SEO Friendly Urls option is switched to OFF after the Article is Edited.
					string.IsNullOrEmpty(art.TitleLink.Trim()))
				{
					tbArticleURL.Text = StringHelpers.CleanInvalidHexadecimalChars(tbArticleURL.Text);
					tbArticleURL.Text = tbArticleURL.Text.Trim().Trim('?');

					tbArticleURL.Text = tbArticleURL.Text == string.Empty ? tbArticleTitle.Text : tbArticleURL.Text;

					tbArticleURL.Text = StringHelpers.ReplaceChars(tbArticleURL.Text);

					foreach (KeyValuePair<string, string> replace in edsCacheManager.GetSEOReplaceCharacters(PortalId))
					{
						tbArticleURL.Text = tbArticleURL.Text.Replace(replace.Key, replace.Value);
					}

					art.TitleLink = tbArticleURL.Text;
					// If every character was removed by the replacements, the slug becomes the
					// literal "article", so the article never gets an empty link.
					if (String.IsNullOrEmpty(art.TitleLink))
					{
						art.TitleLink = "article";
					}
				}

				// The SEO fields are copied only with SEO permission. Without it, the values
				// loaded from the database stay, and only the title tag is trimmed.
				if (GetPermissions().SEO)
				{
					art.TitleTag = tbTitleTag.Text.Trim();
					art.MetaDecription = tbMetaDescription.Text;
					art.MetaKeywords = tbMetaKeywords.Text;
					art.OpenGraphMetaTags = tbOpenGraphMetaTags.Text;
					art.TwitterCardMetaTags = tbTwitterCardMetaTags.Text;
					art.StructuredDataJSON = tbStructuredDataJSON.Text;
				}

				// DetailType is copied when any of the five detail permissions is on.
				// DetailTypeData is then taken only from the control matching both the selected
				// type and its own permission, so a type chosen without its permission keeps the
				// stored data.
				if (GetPermissions().Text ||
					GetPermissions().Page ||
					GetPermissions().File ||
					GetPermissions().Link ||
					GetPermissions().None)
				{
					art.DetailType = rblDetailType.SelectedValue;
				}

				if (GetPermissions().Page && rblDetailType.SelectedValue == "Page")
				{
					art.DetailTypeData = ddlDetailTypePage.SelectedValue;
				}
				else if (GetPermissions().File && rblDetailType.SelectedValue == "File")
				{
					int fileId;
					// A file link must look like "FileID=<n>", where Substring(7) skips the
					// seven-character prefix. For example, "FileID=42" loads file 42 and stores
					// HomeDirectory + folder + file name. Any other format, or an unknown file,
					// stores an empty string.
					IFileInfo f = ctlURL.Url.StartsWith("FileID=") && Int32.TryParse(ctlURL.Url.Substring(7), out fileId) ? FileManager.Instance.GetFile(fileId) : null;
					art.DetailTypeData = f == null ? string.Empty : PortalSettings.HomeDirectory + f.Folder + f.FileName;
				}
				else if (GetPermissions().Link && rblDetailType.SelectedValue == "Link")
				{
					art.DetailTypeData = ctlURL.Url;
				}

				// For RSS-imported articles in edit mode with the Link type, the editor controls
				// are refilled from the stored text before the Text mapping below reads them, so
				// the stored text wins over what was posted. For other types, a non-empty URL
				// control replaces DetailTypeData, and an empty one restores the stored value.
				if (IsArticleEditMode && Article_EDITING.ArticleFromRSS)
				{
					if (rblDetailType.SelectedValue == "Link")
					{
						if (newsSettings.TextEditorType == TextEditorType.Advanced)
						{
							txtContent.Text = Article_EDITING.ArticleText;
						}
						else
						{
							tbxContent.Text = HttpUtility.HtmlDecode(Article_EDITING.ArticleText);
						}
					}
					else
					if (ctlURL.Url != "")
					{
						art.DetailTypeData = ctlURL.Url;
					}
					else
					{
						art.DetailTypeData = Article_EDITING.DetailTypeData;
					}
				}

				// With the advanced editor the summary is stored as trimmed HTML. With plain text,
				// the input is HTML-encoded first and then its newlines become paragraphs, so
				// markup typed into the plain box is stored as visible text.
				if (GetPermissions().Summary) {
					if (newsSettings.TextEditorType == TextEditorType.Advanced)
					{
						art.Summary = txtSummary.Text.Trim();
					}
					else
					{
						art.Summary = StringHelpers.ReplaceNewLineWithParagraph(HttpUtility.HtmlEncode(tbxSummary.Text));
					}
				}

				// The main text follows the same two editor paths as the summary and is copied
				// only with the Text permission.
				if (GetPermissions().Text)
				{
					if (newsSettings.TextEditorType == TextEditorType.Advanced)
					{
						art.ArticleText = txtContent.Text.Trim();
					}
					else
					{
						art.ArticleText = StringHelpers.ReplaceNewLineWithParagraph(HttpUtility.HtmlEncode(tbxContent.Text));
					}
				}

				// With PublishExpire, the typed local dates are converted to UTC. Without it, the
				// dates loaded at the start go through the same ConvertDateTimeToUTC call before
				// the article is saved.
				if (GetPermissions().PublishExpire)
				{
					art.PublishDate = CommonHelper.DateTimeHelper.ConvertDateTimeToUTC(publishDate, PortalSettings, TimeZoneOffsetMinutes);
					art.ExpireDate = CommonHelper.DateTimeHelper.ConvertDateTimeToUTC(expireDate, PortalSettings, TimeZoneOffsetMinutes);
				}
				else
				{
					art.PublishDate = CommonHelper.DateTimeHelper.ConvertDateTimeToUTC(art.PublishDate, PortalSettings, TimeZoneOffsetMinutes);
					art.ExpireDate = CommonHelper.DateTimeHelper.ConvertDateTimeToUTC(art.ExpireDate, PortalSettings, TimeZoneOffsetMinutes);
				}

				// LastModified is always UTC and is set on every save, even when no field changed.
				art.LastModified = DateTime.UtcNow;

				// For Basic and Simple workflows, the approve box sets both Approved and Active.
				// Other workflow types start unapproved and keep Active as loaded. The
				// approve/reject handling further down can then change both flags.
				Workflow workflow = WorkflowsController.GetWorkflow(art.WorkflowId.Value);
				if (workflow.WorkflowType == Workflowtype.Basic) {
					art.Approved = cbApproveArticle.Checked;
					art.Active = cbApproveArticle.Checked;
				}
				else if (workflow.WorkflowType == Workflowtype.Simple) {
					art.Approved = cbApproveArticle.Checked;
					art.Active = cbApproveArticle.Checked;
				}
				else {
					art.Approved = false;
				}

				// Featured and AllowComments are copied only with their own permissions, otherwise
				// the loaded values stay.
				if (GetPermissions().Featured)
				{
					art.Featured = cbFeaturedArticle.Checked;
				}

				if (GetPermissions().AllowComments)
				{
					art.AllowComments = cbAllowComments.Checked;
				}

				if (GetPermissions().ChangeTemplate)
				{
					// Using the default template stores "0" for the template, theme, comments
					// theme and display style, and empty strings for the three sub-templates.
					if (cbUseDefaultTemplate.Checked)
					{
						art.DetailsTemplate = "0";
						art.DetailsTheme = "0";
						art.CommentsTheme = "0";
						art.DisplayStyle = "0";
						art.DetailsDocumentsTemplate = string.Empty;
						art.DetailsLinksTemplate = string.Empty;
						art.DetailsRelatedArticlesTemplate = string.Empty;
					}
					else
					{
						art.DetailsTemplate = ddlArticleDetailsTheme.SelectedValue;
						art.DetailsTheme = ddlArticleDetailsTemplate.SelectedItem.Text;
						art.CommentsTheme = ddlCommentsTemplate.SelectedItem.Text;
						art.DisplayStyle = ddlDisplayStyle.SelectedValue;
						art.DetailsDocumentsTemplate = ddlDetailsDocumentsTemplate.SelectedValue;
						art.DetailsLinksTemplate = ddlDetailsLinksTemplate.SelectedValue;
						art.DetailsRelatedArticlesTemplate = ddlDetailsRelatedArticlesTemplate.SelectedValue;
					}
				}

				// The main media values start from Article_EDITING, so they stay unchanged when
				// none of the gallery permissions is on.
				string DetailMediaType = Article_EDITING.DetailMediaType;
				string DetailMediaData = Article_EDITING.DetailMediaData;

				if (GetPermissions().ArticleGallery || GetPermissions().ShowSharedGallery || GetPermissions().ShowCustomGallery)
				{
					if (rblSelectMainImageEmbedTypeDiv.Visible)
					{
						// When ViewState holds DefaultGalleryImageUrl, the picture comes from the
						// details picture field, where "-1" means none. Otherwise it comes from
						// the main picture field. An unparsable value leaves pictureID at 0, which
						// means no gallery picture.
						int pictureID = 0;
						if (!string.IsNullOrEmpty(ViewState["DefaultGalleryImageUrl"] as string)) {
							if (hfDetailsArticlePictureID.Value != "-1") {
								int.TryParse(hfDetailsArticlePictureID.Value, out pictureID);
							}
						}
						else {
							int.TryParse(hfMainArticlePictureID.Value, out pictureID);
						}

						if (pictureID > 0)
						{
							// The media type and data come from the gallery record. Images and
							// flash use the file name. For YouTube, FileName holds embed markup,
							// and the URL is the text starting 5 characters after "src=" (the four
							// letters plus the opening quote) up to the next quote.
							GalleryMedia gm = GalleryDataAccess.LoadSingleMediaWithInfo(pictureID, string.Empty);
							if(gm.MediaType == "image")
							{
								DetailMediaType = "image";
								DetailMediaData = gm.FileName;
							}
							else if (gm.MediaType == "flash")
							{
								DetailMediaType = "flash";
								DetailMediaData = gm.FileName;
							}
							else if(gm.Info == "youtube")
							{
								string video = gm.FileName;
								DetailMediaType = "youtube";
								video = video.Substring((video.IndexOf("src=") + 5));
								DetailMediaData = video.Substring(0, video.IndexOf("\""));
								// A "?rel=" parameter becomes "?re;". For example, a src value of
								// "X?rel=0" is stored as "X?re;0".
								if (DetailMediaData.Contains("?rel="))
								{
									DetailMediaData = DetailMediaData.Replace("?rel=", "?re;");
								}
							}
							else if (gm.Info == "vimeo")
							{
								// Vimeo and Dailymotion use ShortEmbedUrl and keep the text after
								// "video/", whose six characters are skipped. For example,
								// ".../video/123" gives "123".
								string video = gm.ShortEmbedUrl;
								DetailMediaType = "vimeo";
								DetailMediaData = video.Substring(video.IndexOf("video/") + 6);
							}
							else if (gm.Info.Contains("dailymotion"))
							{
								string video = gm.ShortEmbedUrl;
								DetailMediaType = "dailymotion";
								DetailMediaData = video.Substring(video.IndexOf("video/") + 6);
							}

							// A trailing "?controls=" or "?wmode=" query is cut off, and
							// "?controls=" is checked first. For example, "abc?wmode=opaque" gives
							// "abc".
							if (DetailMediaData.Contains("?controls=")) {
								DetailMediaData = DetailMediaData.Substring(0, DetailMediaData.IndexOf("?controls="));
							}
							else if (DetailMediaData.Contains("?wmode=")) {
								DetailMediaData = DetailMediaData.Substring(0, DetailMediaData.IndexOf("?wmode="));
							}

							// A flash embed remaps the media type: an image becomes "flashimage",
							// flash stays "flash", and anything else becomes "flashvideo".
							if (rblSelectMainImageEmbedType.SelectedValue == "flash")
							{
								if (gm.MediaType == "image")
								{
									DetailMediaType = "flashimage";
								}
								else if (gm.MediaType == "flash")
								{
									DetailMediaType = "flash";
								}
								else
								{
									DetailMediaType = "flashvideo";
								}
							}
						}
						else if (rblSelectMainImageEmbedType.SelectedValue == "flash")
						{
							DetailMediaType = "flashvideo";
						}
						else if (rblSelectMainImageEmbedType.SelectedValue == "image")
						{
							// With no gallery picture and the image embed selected, the type is
							// inferred from the existing data. The host names are checked
							// case-insensitively in this order: vimeo.com, youtube.com or
							// youtube-nocookie.com, dailymotion.com, then a ".flv" ending, and
							// otherwise "image".
							if (DetailMediaData.ToLowerInvariant().Contains("vimeo.com"))
							{
								DetailMediaType = "vimeo";
							}
							else if (DetailMediaData.ToLowerInvariant().Contains("youtube.com") || DetailMediaData.ToLowerInvariant().Contains("youtube-nocookie.com"))
							{
								DetailMediaType = "youtube";
							}
							else if (DetailMediaData.ToLowerInvariant().Contains("dailymotion.com"))
							{
								DetailMediaType = "dailymotion";
							}
							else if (DetailMediaData.ToLowerInvariant().EndsWith(".flv"))
							{
								DetailMediaType = "flash";
							}
							else
							{
								DetailMediaType = "image";
							}
						}
					}
					else
					{
						// With the embed selector hidden, the main media resets to an empty image.
						DetailMediaType = "image";
						DetailMediaData = "";
					}

					// A main image URL kept in ViewState becomes ArticleImage in the "Images"
					// folder, and the details image comes from DefaultGalleryImageUrl or is empty.
					// When there is none and GetShowMainImageLocalization() is false, all main
					// image fields are cleared and both show boxes are unticked. That must happen
					// before the lines below copy the box values onto the article.
					if (!string.IsNullOrEmpty(ViewState["DefaultArticleImageUrl"] as string))
					{
						art.ArticleImage = ViewState["DefaultArticleImageUrl"] as string;
						art.MainImageTitle = StringHelpers.DecodeAndCleanHtml(tbMainImageTitle.Text);
						art.MainImageDescription = StringHelpers.DecodeAndCleanHtml(tbMainImageDescription.Text);
						art.ArticleImageFolder = "Images";
						art.ArticleImageSet = true;
						if (!string.IsNullOrEmpty(ViewState["DefaultGalleryImageUrl"] as string))
						{
							art.DetailsArticleImage = ViewState["DefaultGalleryImageUrl"] as string;
						}
						else
						{
							art.DetailsArticleImage = string.Empty;
						}
					}
					else if (!GetShowMainImageLocalization())
					{
						cbShowMainArticleImage.Checked = false;
						cbShowMainArticleImageList.Checked = false;
						art.MainImageTitle = string.Empty;
						art.MainImageDescription = string.Empty;
						art.ArticleImage = string.Empty;
						art.ArticleImageFolder = "";
						art.ArticleImageSet = false;
						DetailMediaType = "";
						DetailMediaData = "";
						art.ArticleImage = string.Empty;
						art.DetailsArticleImage = string.Empty;
					}

					art.ShowMainImage = cbShowMainArticleImage.Checked;
					art.ShowMainImageFront = cbShowMainArticleImageList.Checked;
					art.GalleryPosition = ddlGalleryPosition.SelectedValue;
					art.GalleryDisplayType = ddlGalleryDisplayType.SelectedValue;
					// ShowGallery takes the match flag computed from hfGalID and the integrated
					// list, and ArticleGalleryID takes the parsed gallery ID, or null when none
					// was posted.
					art.ShowGallery = galleryDoesNotExistInDb;
					art.ArticleGalleryID = galIDAdd;
				}

				if (GetPermissions().CustomFields)
				{
					// For CFUserSelectionType 2, the template group is always used. For 0 or 1, it
					// is used only when cbShowCustomFields is ticked, and otherwise cleared. A
					// template group ID of 0 stores null, and any other selection type leaves
					// CFGroupeID as loaded.
					if (newsSettings.CFUserSelectionType == 2)
					{
						art.CFGroupeID = (GetTemplateGroupId() != 0 ? GetTemplateGroupId() : (int?)null);
					}
					else if (newsSettings.CFUserSelectionType == 0 || newsSettings.CFUserSelectionType == 1)
					{
						if (cbShowCustomFields.Checked) {
							art.CFGroupeID = (GetTemplateGroupId() != 0 ? GetTemplateGroupId() : (int?)null);
						}
						else {
							art.CFGroupeID = (int?)null;
						}
					}
				}

				// The "None" detail type always opens in "_self" and drops its detail data, except
				// for RSS articles, which keep it. Other types take the target from
				// ddlDetailTarget.
				if (art.DetailType == "None")
				{
					art.DetailTarget = "_self";
					if (!art.ArticleFromRSS)
					{
						art.DetailTypeData = string.Empty;
					}
				}
				else
				{
					art.DetailTarget = ddlDetailTarget.SelectedValue;
				}

				//Update the art values of CleanArticleData, HasPermissions, EventArticle
				art.CleanArticleData = art.GetCleanArticleData(GetPermissions(), art.Summary, art.ArticleText);

				// In edit mode with KeepArticlePermissions, the stored HasPermissions flag is
				// kept. Otherwise the checkbox decides, and a new article gets the same result
				// through the ternary.
				if (GetPermissions().AddPerArticle)
				{
					if (IsArticleEditMode)
					{
						art.HasPermissions = KeepArticlePermissions ? Article_EDITING.HasPermissions : cbAddPerArticlePermissions.Checked;
					}
					else
					{
						art.HasPermissions = (GetPermissions().AddPerArticle && cbAddPerArticlePermissions.Checked) ? true : false;
					}
				}

				if(GetPermissions().Events)
				{
					art.EventArticle = cbIsArticleEvent.Checked;
				}

				art.DetailMediaType = DetailMediaType;
				art.DetailMediaData = DetailMediaData;
				art.AuthorAliasName = tbAuthorAliasName.Text;

				if (newsSettings.ContactEmailByArticle) {
					art.ContactEmail = tbxContactEmail.Text.Trim();
				}

				// For portals whose default language is de-de, the texts are encoded to UTF-8 and
				// decoded again. For a normal .NET string this gives back the same characters, and
				// any unpaired surrogate half becomes U+FFFD.
				if (PortalSettings.DefaultLanguage.ToLowerInvariant() == "de-de")
				{
					art.Title = System.Text.Encoding.UTF8.GetString(System.Text.Encoding.UTF8.GetBytes(art.Title));
					art.SubTitle = art.SubTitle == null ? null : System.Text.Encoding.UTF8.GetString(System.Text.Encoding.UTF8.GetBytes(art.SubTitle));
					art.Summary = art.Summary == null ? null : System.Text.Encoding.UTF8.GetString(System.Text.Encoding.UTF8.GetBytes(art.Summary));
					art.ArticleText = art.ArticleText == null ? null : System.Text.Encoding.UTF8.GetString(System.Text.Encoding.UTF8.GetBytes(art.ArticleText));
				}

				// On the revision path, the edited article is written as a revision under
				// RevisionHistoryEntryID, and the article's publish state is flagged with
				// EditArticlePublishState. Related data is stored as JSON in revision tables.
				// Success is set here, before the workflow step decides whether the live row is
				// also updated.
				if (IS_ARTICLE_REVISION)
				{
					art.ShowGallery = galleryDoesNotExistInDb;
					art.ArticleGalleryID = galIDAdd;

					art.RevisionHistoryEntryID = RevisionHistoryEntryID;
					// The stored revision is loaded so that its HideDefaultLocale and, for users
					// who cannot pick an author, its author are kept on the new revision.
					Article oldArt = ArticleRevisionsController.GetArticleRevision(Article_EDITING.ArticleID, Article_EDITING.RevisionHistoryEntryID, PortalSettings);

					art.HideDefaultLocale = oldArt.HideDefaultLocale;

					// revisionAuthorId starts from art.UserID, which already holds any author
					// picked in ddlAuthors. When the user cannot pick, or no author was picked, it
					// falls back to the stored revision's author. The parsed dropdown value is
					// written to authorId, not to revisionAuthorId.
					int? revisionAuthorId = art.UserID;
					if ((UserInfo.IsSuperUser || UserInfo.IsInRole(PortalSettings.AdministratorRoleName) || HasDnnEditPermissions) && ddlAuthors.SelectedValue != "-1") {
						int sSelecterAuthorId = 0;
						if (Int32.TryParse(ddlAuthors.SelectedValue, out sSelecterAuthorId) && sSelecterAuthorId > 0) {
							authorId = sSelecterAuthorId;
						}
					}
					else {
						revisionAuthorId = oldArt.UserID;
					}

					art.UserID = revisionAuthorId;

					ArticleRevisionsController.InsertUpdateArticleRevision(art, null);
					DataAccess.EditArticlePublishState(art.ArticleID, true);

					editArticleTransferClass.SetSuccess(true);

					// Google Map
					if (GetPermissions().GoogleMap)
					{
						if (!String.IsNullOrEmpty(hfGooglemapTokenGenerated.Value))
						{
							// The last character is cut before splitting. For example, a value
							// ending in '|' with 8 fields splits into 8 parts here, while the
							// validation above saw 9, the last one empty.
							string gMapTransferedFullToken = hfGooglemapTokenGenerated.Value.Substring(0, hfGooglemapTokenGenerated.Value.Length - 1); //Remove the last |
							string[] tokenPart = gMapTransferedFullToken.Trim().Split('|');

							// Each part from 1 to 6 is "name:value", and the value after the colon
							// is used. Part 1's first and second pieces become Longitude and
							// Latitute, and part 7 is the point data. Width, height and zoom go
							// through Convert.ToInt32, which throws on non-numeric text, and that
							// exception reaches the outer catch.
							if (tokenPart.Length >= 8)
							{
								//Token
								string[] coordinateParts = tokenPart[1].Split(':');
								string Longitude = coordinateParts[0];
								string Latitute = coordinateParts[1];

								string[] mapTypeParts = tokenPart[2].Split(':');
								string MapType = mapTypeParts[1];

								string[] mapZoomParts = tokenPart[3].Split(':');
								string MapZoom = mapZoomParts[1];

								string[] scrollwheelParts = tokenPart[4].Split(':');
								string Scrollwheel = scrollwheelParts[1];

								string[] mapWidthParts = tokenPart[5].Split(':');
								string MapWidth = mapWidthParts[1];

								string[] mapHeightParts = tokenPart[6].Split(':');
								string MapHeight = mapHeightParts[1];

								string PointData = tokenPart[7];

								//Update revision
								string jsonForGoogleMapsData = ArticleRevisionsController.SelectArticleMapsRevisions(RevisionHistoryEntryID);
								ArticleRevisions.GoogleMapsDataRevision dataResult = JsonHelper.Deserialize<ArticleRevisions.GoogleMapsDataRevision>(jsonForGoogleMapsData);

								// When a map revision already exists it is updated in place.
								// Otherwise a new record is created with GoogleMapID 0, not global
								// and no position.
								if (dataResult != null)
								{
									dataResult.FullToken = hfGooglemapTokenGenerated.Value;
									dataResult.Latitude = Latitute;
									dataResult.Longitude = Longitude;
									dataResult.MapHeight = Convert.ToInt32(MapHeight);
									dataResult.MapType = MapType;
									dataResult.MapWidth = Convert.ToInt32(MapWidth);
									dataResult.MapZoom = Convert.ToInt32(MapZoom);
									dataResult.PointData = PointData;
									dataResult.Scrollwheel = Scrollwheel;
								}
								else
								{
									ArticleRevisions.GoogleMapsDataRevision gMapRevisionData = new ArticleRevisions.GoogleMapsDataRevision();
									gMapRevisionData.DateAdded = DateTime.UtcNow;
									gMapRevisionData.FullToken = hfGooglemapTokenGenerated.Value;
									gMapRevisionData.Global = false;
									gMapRevisionData.GoogleMapID = 0;
									gMapRevisionData.Latitude = Latitute;
									gMapRevisionData.Longitude = Longitude;
									gMapRevisionData.MapHeight = Convert.ToInt32(MapHeight);
									gMapRevisionData.MapType = MapType;
									gMapRevisionData.MapWidth = Convert.ToInt32(MapWidth);
									gMapRevisionData.MapZoom = Convert.ToInt32(MapZoom);
									gMapRevisionData.PointData = PointData;
									gMapRevisionData.PortalID = PortalId;
									gMapRevisionData.Position = null;
									gMapRevisionData.Scrollwheel = Scrollwheel;
									gMapRevisionData.UserID = UserId;
									dataResult = gMapRevisionData;
								}
								ArticleRevisionsController.UpdateArticleRevisionMapsRevisions(RevisionHistoryEntryID, JsonHelper.Serialize(dataResult));
							}
						}
						else
						{
							// With the map field empty, the map revision is overwritten with an
							// empty string.
							ArticleRevisionsController.UpdateArticleRevisionMapsRevisions(RevisionHistoryEntryID, "");
						}
					}

					//Tags
					try
					{
						if (GetPermissions().Tags)
						{
							Func<Tag, bool> condition = null;
							// Revision tags are trimmed, cleaned and de-duplicated ignoring case,
							// and each gets TagId 0. For example, "News" followed by "news" keeps
							// a single "News". Unlike the live save further down, which compares
							// with case.
							string[] tagWords = tbTags.Text.Split(DataAccess.TagDelimiter.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
							List<Tag> tagList = new List<Tag>();

							string trimedword = string.Empty;
							foreach (string item in tagWords)
							{
								trimedword = StringHelpers.CleanInvalidHexadecimalChars(item.Trim());

								if (trimedword.Length > 0)
								{
									// The delegate is built once and cached in condition, but it
									// captures the variable trimedword, which is declared outside
									// the loop. So each later call compares against the word of
									// the current iteration, not the first one.
									if (!tagList.Any(condition ?? (condition = x => x.Name.Equals(trimedword, StringComparison.InvariantCultureIgnoreCase))))
									{
										tagList.Add(new Tag()
										{
											Name = trimedword,
											TagId = 0
										});
									}
								}
							}

							ArticleRevisionsController.UpdateArticleRevisionTagsRevision(RevisionHistoryEntryID, JsonHelper.Serialize(tagList));
						}
					}
					catch (Exception ex)
					{
						// A failure in the tag revision is logged and does not stop the category,
						// event, gallery and custom field revisions below.
						LogError(ex, "Tag update went wrong, but the rest of the article is going ok.");
					}

					//Categories
					List<string> categoryIDsList = new List<string>();
					// The IDs of the checked category nodes are collected by walking every root
					// node and serialized as a list of strings.
					foreach (TreeNode node in tvCatAndSubCat.Nodes)
					{
						CollectCheckedNodes(node, ref categoryIDsList);
					}
					ArticleRevisionsController.UpdateArticleCategoriesRevision(RevisionHistoryEntryID, JsonHelper.Serialize(categoryIDsList));

					//Event
					if (!DO_NOT_SAVE_EVENT)
					{
						// The event revision holds only the flags and the dates. The recurrence
						// details are not filled in, and they keep RecurringEndType 0 and one
						// upcoming occurrence.
						CurrentArticleEvent = new Events.ArticleEvent();
						CurrentArticleEvent.ArticleID = art.ArticleID;
						CurrentArticleEvent.WhloeDay = cbAllDayEvent.Checked;
						CurrentArticleEvent.ShowEndDate = cbShowEndDate.Checked;
						CurrentArticleEvent.Recurring = cbRecurringEvent.Checked;
						CurrentArticleEvent.RecurringEndType = 0;
						CurrentArticleEvent.UpcomingOccurrences = 1;
						CurrentArticleEvent.StartDate = eventDates.GetStartDate();
						CurrentArticleEvent.EndDate = eventDates.GetEndDate();

						//Calculate offset
						if (CurrentArticleEvent.StartDate.Day != eventDates.GetStartDate().Day)
						{
							if (CurrentArticleEvent.StartDate.Date < eventDates.GetStartDate().Date)
							{
								CurrentArticleEvent.StartDateOffsetByDay = false;
							}
							else if (CurrentArticleEvent.StartDate.Date > eventDates.GetStartDate().Date)
							{
								CurrentArticleEvent.StartDateOffsetByDay = true;
							}
						}

						// EndDateOffsetByDay is set only when the end falls on a different day
						// number than the start. For example, a start on day 3 and an end on day 5
						// give true. An end on an earlier day number, as when the event crosses
						// into a new month, gives false.
						if (CurrentArticleEvent.EndDate.Day != eventDates.GetStartDate().Day)
						{
							if (CurrentArticleEvent.EndDate.Date < eventDates.GetStartDate().Date)
							{
								CurrentArticleEvent.EndDateOffsetByDay = false;
							}
							else if (CurrentArticleEvent.EndDate.Date > eventDates.GetStartDate().Date)
							{
								CurrentArticleEvent.EndDateOffsetByDay = true;
							}
						}

						// The revision event is stored in UTC, while the live event save further
						// down passes local dates with the time-zone offset to
						// InsertUpdateEventToArticle.
						CurrentArticleEvent.StartDate = CommonHelper.DateTimeHelper.ConvertDateTimeToUTC(CurrentArticleEvent.StartDate, PortalSettings, TimeZoneOffsetMinutes);
						CurrentArticleEvent.EndDate = CommonHelper.DateTimeHelper.ConvertDateTimeToUTC(CurrentArticleEvent.EndDate, PortalSettings, TimeZoneOffsetMinutes);

						ArticleRevisionsController.UpdateArticleRevisionEventRevisions(RevisionHistoryEntryID, JsonHelper.Serialize(CurrentArticleEvent));
					}

					ArticleRevisionsController.UpdateArticleRevisionIntegratedGalleries(RevisionHistoryEntryID, JsonHelper.Serialize(IntegratedGalleries));

					// Custom field revisions are saved only when the article has a group and the
					// template group is not 0. SaveCustomFieldValues gets RevisionHistoryEntryID
					// and false here, and 0 with revisionDataRestored in the live save.
					if (art.CFGroupeID.HasValue && GetTemplateGroupId() != 0)
					{
						ArticleRevisionsController.UpdateArticleCFGroupeIDRevision(RevisionHistoryEntryID, art.CFGroupeID.Value);
						SaveCustomFieldValues(TemplateCustomFields, art.ArticleID, art.CFGroupeID.Value, RevisionHistoryEntryID, false);
					}

				}

				// canContinue false stops processing after notifications, leaving the live article
				// row untouched. wfBeforeSubmit is the workflow state passed to the notifications.
				// canContinue is set false only on revision saves, so that early return always
				// follows SetSuccess(true).
				WorkflowStateViewMeta wfBeforeSubmit = null;
				bool canContinue = true;
				bool revisionDataRestored = false;
				List<WorkflowStateViewMeta> wfs = null;
				// The forum topic is created before the workflow step, and art is passed by ref,
				// so the call may update or replace the article object used from here on.
				if (cbAddTopicForComments.Checked){
					CreateSimpleForumTopic(ref art);
				}


				if (cbApproveArticle.Checked) {
					// When approving, the user's current state record is marked Approved and the
					// edit is logged, but only when a current state with a positive Id exists.
					if (CurrentWorkflowState != null && CurrentWorkflowState.Id > 0) {

						WorkflowArticleState approvedState = new WorkflowArticleState() {
							ArticleId = Article_EDITING.ArticleID,
							Status = ArticleWorkflowStateStatus.Approved,
							FinishedByUserId = UserId,
							StateId = CurrentWorkflowState.StateId
						};
						WorkflowsController.InsertUpdateArticleWorkflowState(approvedState);
						WorkflowsController.InsertArticleWorkflowStateUserEdit(CurrentWorkflowState.Id, UserId, ArticleWorkflowStateEditedStatus.Approved);
					}

					//Moving to the next stage
					wfs = WorkflowsController.GetArticleWorkflowStates(Article_EDITING.WorkflowId.Value, Article_EDITING.ArticleID, UserId).Where(state => state.StateStatus == ArticleWorkflowStateStatus.Pending).ToList();
					// The next state is the first pending one for this article. If none is
					// pending, the first workflow state whose SortOrder is at least 0 and below
					// SmallestSortOrder+3 is used. For example, with a smallest order of 0, the
					// orders 0, 1 and 2 qualify.
					if (wfs.Count == 0)
					{
						wfs.Add(
							WorkflowsController.GetAllWorkflowStates(art.WorkflowId.Value).Where(state => state.SortOrder > -1 && state.SortOrder < (state.SmallestSortOrder + 3)).FirstOrDefault()
						);
					}
					// The chosen state is recorded as Pending for this article.
					WorkflowArticleState initState = new WorkflowArticleState() {
						ArticleId = Article_EDITING.ArticleID,
						Status = ArticleWorkflowStateStatus.Pending,
						FinishedByUserId = UserId,
						StateId = wfs[0].StateId
					};
					WorkflowsController.InsertUpdateArticleWorkflowState(initState);
					wfBeforeSubmit = wfs[0];
					// A revision whose next state is not ArticleAdded stops here without touching
					// the live row. Otherwise the article becomes active, and it is approved only
					// when the next state is ArticleAdded.
					if (wfs[0].WorkflowStateType != WorkflowStateType.ArticleAdded && IS_ARTICLE_REVISION)
					{
						canContinue = false;
					}
					else
					{
						if (wfs[0].WorkflowStateType == WorkflowStateType.ArticleAdded)
						{
							art.Approved = true;
						}
						art.Active = true;
					}
				}
				else if (cbRejectArticle.Checked)
				{
					// When rejecting, the current state record is marked Rejected and the user
					// edit is logged, mirroring the approve branch.
					if (CurrentWorkflowState != null && CurrentWorkflowState.Id > 0)
					{
						WorkflowArticleState approvedState = new WorkflowArticleState()
						{
							ArticleId = Article_EDITING.ArticleID,
							Status = ArticleWorkflowStateStatus.Rejected,
							FinishedByUserId = UserId,
							StateId = CurrentWorkflowState.StateId
						};
						WorkflowsController.InsertUpdateArticleWorkflowState(approvedState);
						WorkflowsController.InsertArticleWorkflowStateUserEdit(CurrentWorkflowState.Id, UserId, ArticleWorkflowStateEditedStatus.Rejected);
					}

					//Moving to the previous stage

					wfs  = WorkflowsController.GetArticleWorkflowStates(Article_EDITING.WorkflowId.Value, Article_EDITING.ArticleID, UserId).Where(wf=>wf.StateStatus == ArticleWorkflowStateStatus.Approved).ToList();
					// The last approved state is remembered for the notification. With fewer than
					// two approved states the article is deactivated and its author is notified.
					// Because of the outer Count > 0 check, that means exactly one approved state.
					if (wfs.Count > 0)
					{
						wfBeforeSubmit = wfs[wfs.Count-1];
						if (wfs.Count < 2) {
							art.Active = false;
						}
						if(IS_ARTICLE_REVISION) {
							canContinue = false;
						}
						if (wfs.Count < 2) {
							var notification = new DotNetNuke.Services.Social.Notifications.Notification();
							// set the type
							notification.NotificationTypeID = 5;
							notification.IncludeDismissAction = true;
							// The subject is the resource text "RejectNotificationSubject" with
							// [Title] replaced by the article title. When a reason was typed, the
							// body adds the "RejectMessage" text and the HTML-encoded reason, each
							// after a line break.
							notification.Subject = DotNetNuke.Services.Localization.Localization.GetString("RejectNotificationSubject", GetNotificationResourceFile()).Replace("[Title]", art.Title);
							if (tbRejectMessage.Text.Length > 0)
							{
								notification.Body = (DotNetNuke.Services.Localization.Localization.GetString("RejectNotificationSubject", GetNotificationResourceFile()).Replace("[Title]", art.Title) + "<br/>" + DotNetNuke.Services.Localization.Localization.GetString("RejectMessage", GetNotificationResourceFile()) + "<br/>" + HttpUtility.HtmlEncode(tbRejectMessage.Text));
							}else
							{
								notification.Body = DotNetNuke.Services.Localization.Localization.GetString("RejectNotificationSubject", GetNotificationResourceFile()).Replace("[Title]", art.Title);
							}
							notification.SenderUserID = UserId;
							notification.Context = "articleid:" + art.ArticleID;
							notification.From = UserInfo.DisplayName;
							UserController userCtrl = new UserController();
							// The in-site notification goes only to the article's author, and only
							// when that user is found in the portal.
							UserInfo authUser = userCtrl.GetUser(PortalId, art.UserID.Value);
							if (authUser != null)
							{
								DotNetNuke.Services.Social.Notifications.NotificationsController.Instance.SendNotification(notification, PortalId, null, new List<UserInfo> { authUser });
							}

							// The email is sent only when the portal's notification provider is
							// Smtp or Both, reusing the subject and body built above.
							if (GetNewsPortalConfig().NotificationProvider == NotificationProvider.Smtp || GetNewsPortalConfig().NotificationProvider == NotificationProvider.Both)
							{
								Notifications.SmtpSystemNotifications smtpSystemNotifications = new Notifications.SmtpSystemNotifications(PortalSettings, GetNewsPortalConfig(), GetModuleSettings(), art, Notifications.NotificationType.Reject, OpenInModuleId, OpenInTabId, notification.Subject, notification.Body, true, null);
								smtpSystemNotifications.SendMail();
							}
						}
					}

					// After the filter, if no approved state remains, the first workflow state
					// matching IsRejectedState is used instead.
					wfs = wfs.Where(IsApprovedState).ToList();
					if (wfs.Count == 0)
					{
						wfs.Add(WorkflowsController.GetAllWorkflowStates(art.WorkflowId.Value).FirstOrDefault(IsRejectedState));
					}
				}
				else
				{
					// With neither approve nor reject ticked, the current state only logs a
					// NotApproved edit.
					if (CurrentWorkflowState != null && CurrentWorkflowState.Id > 0)
					{
						WorkflowsController.InsertArticleWorkflowStateUserEdit(CurrentWorkflowState.Id, UserId, ArticleWorkflowStateEditedStatus.NotApproved);
					}

					if (IS_ARTICLE_REVISION) {
						// A revision that is neither approved nor rejected never reaches the live
						// row. If the article has no approved state at all, the first state in the
						// list is reset to Pending.
						canContinue = false;

						//If there are no approved states, set the first state as pending
						List<WorkflowStateViewMeta> allStates = WorkflowsController.GetArticleWorkflowStates(Article_EDITING.WorkflowId.Value, Article_EDITING.ArticleID, UserId);
						var approvedStates = allStates.Where(wf => wf.StateStatus == ArticleWorkflowStateStatus.Approved).ToList();
						if (approvedStates != null && approvedStates.Count == 0) {
							WorkflowArticleState pending = new WorkflowArticleState() {
								ArticleId = Article_EDITING.ArticleID,
								Status = ArticleWorkflowStateStatus.Pending,
								FinishedByUserId = UserId,
								StateId = allStates[0].StateId
							};
							WorkflowsController.InsertUpdateArticleWorkflowState(pending);
						}

					}
				}
				if (!canContinue)
				{
					#region Social Notification
					// Stopping early still posts social notifications when states were found. Here
					// published is false and there is no workflow or archive flag, unlike the full
					// post-save call.
					if (wfs != null && wfs.Count > 0)
					{
						try
						{
							Notifications.EdsNotifications.PostNotifications(this.Page, PortalSettings, UserInfo, GetNewsPortalConfig(), GetModuleSettings(), art, GetNotificationResourceFile(), IsArticleEditMode, _UseFriendlyUrls, OpenInTabId, OpenInModuleId, SocialQuery, wfBeforeSubmit, GetPermissions(), false, cbRejectArticle.Checked ? DotNetNuke.Services.Localization.Localization.GetString("RejectMessage", GetNotificationResourceFile()) + "<br/>" + HttpUtility.HtmlEncode(tbRejectMessage.Text) : "", null, false);
						}
						catch (Exception ex)
						{
							LogError(ex, "Social Notifications went wrong, but the rest of the article is going ok.");
						}
					}
					#endregion

					return editArticleTransferClass;
				}

				if (IsArticleEditMode)
				{
					// An article that already has an author is archived before being overwritten,
					// and GetNewsPortalConfig().numOfArticleHistory is passed to the archive call.
					if (Article_EDITING.UserID != null)
					{
						DataAccess.LanraVexnewsArticleArchive(Article_EDITING.ArticleID, GetNewsPortalConfig().numOfArticleHistory);
					}
				}

				// Revision data is copied into the live tables: gallery media, images, documents,
				// links, localizations, the hide-locale flag and custom fields.
				// revisionDataRestored is set partway through and later tells
				// SaveCustomFieldValues that the values came from a revision.
				if (IS_ARTICLE_REVISION || SAVE_REVISION_DATA)
				{
					//Gallery media
					string galleryMediaRevisionJson = ArticleRevisionsDB.SelectGalleryImageRevisions(RevisionHistoryEntryID);
					List<ArticleRevisions.GalleryMediaRevision> galleryMediaRevision = new List<ArticleRevisions.GalleryMediaRevision>();
					if (!String.IsNullOrEmpty(galleryMediaRevisionJson))
					{
						galleryMediaRevision = JsonConvert.DeserializeObject<List<ArticleRevisions.GalleryMediaRevision>>(galleryMediaRevisionJson);
					}

					// Gallery media flagged Deleted lose their files and rows. Every other item
					// has its title, description, position and visibility written back.
					if (galleryMediaRevision != null && galleryMediaRevision.Count > 0)
					{
						foreach (ArticleRevisions.GalleryMediaRevision item in galleryMediaRevision)
						{
							if (item.Deleted)
							{
								DeleteMediaFiles(item.PictureID);
								DataAccess.DeleteImage(item.PictureID);
							}
							else
							{
								DataAccess.UpdateGalleryImage(item.PictureID, item.Title, item.Description, item.Position, item.ShowMedia);
							}
						}
					}

					// An image kept in the revision subfolder "<articleId>/<revisionId>/"
					// overwrites the copy in the article folder "<articleId>/", and the folder is
					// created if missing. A thumbnail is then made with 150x150 into the thumbnail
					// folder. The details image is handled only when a main image exists, and its
					// resized copy goes into the image folder.
					if (!String.IsNullOrEmpty(art.ArticleImage))
					{
						string revisionImagePath = Server.MapPath(PortalSettings.HomeDirectory + Resources.PictureLibarayFolder + art.ArticleID + "/" + RevisionHistoryEntryID + "/" + art.ArticleImage);
						if (File.Exists(revisionImagePath))
						{
							if (!Directory.Exists(PortalSettings.HomeDirectoryMapPath + Resources.PictureLibarayFolder + art.ArticleID + "/"))
							{
								Directory.CreateDirectory(PortalSettings.HomeDirectoryMapPath + Resources.PictureLibarayFolder + art.ArticleID + "/");
							}

							string updatedImageName = art.ArticleImage;
							File.Copy(revisionImagePath, PortalSettings.HomeDirectoryMapPath + Resources.PictureLibarayFolder + art.ArticleID + "/" + updatedImageName, true);
							NewsData.ProportionalyResizeImage(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, updatedImageName, 150, 150, Resources.PictureLibarayFolder + Article_EDITING.ArticleID + "/", 10, 97, Resources.ThumbnailLibraryFolder, false, 95);
							art.ArticleImage = updatedImageName;
						}

						if (!String.IsNullOrEmpty(art.DetailsArticleImage))
						{
							string revisionDetailsImagePath = Server.MapPath(PortalSettings.HomeDirectory + Resources.PictureLibarayFolder + art.ArticleID + "/" + RevisionHistoryEntryID + "/" + art.DetailsArticleImage);
							if (File.Exists(revisionDetailsImagePath))
							{
								if (!Directory.Exists(PortalSettings.HomeDirectoryMapPath + Resources.PictureLibarayFolder + art.ArticleID + "/"))
								{
									Directory.CreateDirectory(PortalSettings.HomeDirectoryMapPath + Resources.PictureLibarayFolder + art.ArticleID + "/");
								}

								string updatedImageName = art.DetailsArticleImage;
								File.Copy(revisionDetailsImagePath, PortalSettings.HomeDirectoryMapPath + Resources.PictureLibarayFolder + art.ArticleID + "/" + updatedImageName, true);
								NewsData.ProportionalyResizeImage(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, updatedImageName, 150, 150, Resources.PictureLibarayFolder + Article_EDITING.ArticleID + "/", 10, 97, Resources.ImageLibraryFolder, false, 95);
								art.DetailsArticleImage = updatedImageName;
							}
						}
					}

					//Documents
					string documentsRevisionJson = ArticleRevisionsController.SelectDocumetsRevisions(RevisionHistoryEntryID);
					// For documents flagged Deleted, the row is deleted, and the physical file is
					// also removed when DeleteArticleDocument returns false.
					List<Documents.DocumentTempRevision> documentRevisions = JsonHelper.Deserialize<List<Documents.DocumentTempRevision>>(documentsRevisionJson);

					foreach (Documents.DocumentTempRevision itemRev in documentRevisions)
					{
						if (itemRev.Deleted)
						{
							Documents.ArticleDocumentShortData DocumentShortData = Documents.DocumentController.GetDocumentShortDataByDocumentID(Convert.ToInt32(itemRev.DocumentTemp.DocEntryID), UserId);
							if (!Documents.DocumentDataDB.DeleteArticleDocument(Convert.ToInt32(itemRev.DocumentTemp.DocEntryID), Article_EDITING.ArticleID))
							{
								FileHelper.DeleteFile(Server.MapPath(DocumentShortData.FilePath));
							}
						}
						else
						{
							Documents.ArticleDocument Document = Documents.DocumentDataDB.GetDocument(Article_EDITING.ArticleID, Convert.ToInt32(itemRev.DocumentTemp.DocEntryID));

							// A document taken from another article is attached with
							// InsertArticleDocumentItem. Results 1, 2 and 3 skip the remaining
							// updates for that item, and any other result continues with the
							// updates below.
							if (itemRev.FromExistingArticle > 0)
							{
								Document = Documents.DocumentDataDB.GetDocument(itemRev.FromExistingArticle, Convert.ToInt32(itemRev.DocumentTemp.DocEntryID));
								int resultDocument = Documents.DocumentController.InsertArticleDocumentItem(Article_EDITING.ArticleID, Convert.ToInt32(itemRev.DocumentTemp.DocEntryID));
								switch (resultDocument)
								{
									case 1:
										continue;

									case 2:
										continue;

									case 3:
										continue;
								}
							}

							// A replaced file's live path is its revision path with
							// "/<revisionId>" removed. For example, with revision 77,
							// "/Docs/12/77/a.pdf" finds "/77/" and removes three characters,
							// giving "/Docs/12/a.pdf". The old live file is deleted and the new
							// one moved into place.
							if (itemRev.Replaced && File.Exists(Server.MapPath(itemRev.DocumentTemp.FilePath)))
							{
								string textToRemoveFirst = ("/" + RevisionHistoryEntryID + "/");
								string PathWithRightIndex = itemRev.DocumentTemp.FilePath.Remove(itemRev.DocumentTemp.FilePath.LastIndexOf(textToRemoveFirst), textToRemoveFirst.Length - 1);

								File.Delete(Server.MapPath(PathWithRightIndex));
								File.Move(Server.MapPath(itemRev.DocumentTemp.FilePath), Server.MapPath(PathWithRightIndex));
								Document.FilePath = PathWithRightIndex;
								Document.FileName = itemRev.DocumentTemp.FileName;
								Document.FileExtension = itemRev.DocumentTemp.FileExtension;
								Document.DateUploaded = itemRev.DocumentTemp.DateUploaded;
								Document.FileSize = itemRev.DocumentTemp.FileSize;
							}

							//Update Locale If changed.
							if (itemRev.DocumentTemp.SelectedLocales == "*")
							{
								// "*" means every language, and the specific locales are cleared.
								// Otherwise each listed locale is inserted. The flag stays true
								// only when the list was empty, so an empty selection also ends
								// with AllLanguages true.
								Document.AllLanguages = true;
								Documents.DocumentController.DeleteDocumentLocales(Document.DocumentID);
							}
							else
							{
								Documents.DocumentController.DeleteDocumentLocales(Document.DocumentID);
								string[] lcstForDelete = itemRev.DocumentTemp.SelectedLocales.Split(DataAccess.TagDelimiter.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
								bool atLeastOneLocaIsValid = true;
								Document.AllLanguages = false;
								foreach (string item in lcstForDelete)
								{
									atLeastOneLocaIsValid = false;
									Documents.DocumentController.InsertDocumentLocale(new Documents.DocumentLocale()
									{
										DocumentID = Document.DocumentID,
										LocaleCode = item.Trim(),
									});
								}
								if (atLeastOneLocaIsValid)
								{
									Document.AllLanguages = true;
								}
							}

							//Update Restricted View if changed.
							Document.HasRolePermissions = false;
							// Role permissions are rebuilt from scratch. Numeric values are role
							// IDs, and "regusersOnly" is stored with a null role. If no entry
							// matched either form, HasRolePermissions falls back to false.
							Documents.DocumentController.DeleteDocumentRolePermissions(Document.DocumentID);
							if (itemRev.DocumentTemp.HasRolePermissions)
							{
								Document.HasRolePermissions = true;
								bool atLeastOneRoleIsValid = true;
								string[] rlsForDelete = itemRev.DocumentTemp.SelectedRolePermissions.Split(DataAccess.TagDelimiter.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
								foreach (string item in rlsForDelete)
								{
									int roleId;
									if (Int32.TryParse(item, out roleId))
									{
										atLeastOneRoleIsValid = false;
										Documents.DocumentController.InsertDocumentRolePermission(Document.DocumentID, roleId);
									}
									else if (item == "regusersOnly")
									{
										atLeastOneRoleIsValid = false;
										Documents.DocumentController.InsertDocumentRolePermission(Document.DocumentID, null);
									}
								}
								if (atLeastOneRoleIsValid)
								{
									Document.HasRolePermissions = false;
								}
							}

							//Update other fields
							Document.Visible = itemRev.DocumentTemp.Visible;
							Document.Title = itemRev.DocumentTemp.Title;
							Document.Description = itemRev.DocumentTemp.Description;
							Document.Target = (LinkTarget)itemRev.DocumentTemp.Target;

							// The ID returned by the update is used to move the document to the
							// revision's position among the article's documents.
							int DocumentId = Documents.DocumentController.UpdateArticleDocument(Document);
							Documents.DocumentDataDB.SetCustomPositionAndReOrder(Article_EDITING.ArticleID, DocumentId, itemRev.DocumentTemp.Position);
						}
					}

					// The revision's document folder is removed recursively only after the
					// replaced files have been moved out of it.
					DirectoryHelper.Delete(PortalSettings.HomeDirectoryMapPath + "News/" + art.ArticleID + "/" + RevisionHistoryEntryID + "/", true);

					//Links
					string linksRevisionJson = ArticleRevisionsController.SelectLinksRevisions(RevisionHistoryEntryID);
					List<LinkTempRevision> linkRevisions = JsonHelper.Deserialize<List<LinkTempRevision>>(linksRevisionJson);

					// Links are handled like documents: flagged ones are deleted, and the others
					// get their text, target, visibility and locales. The address fields are
					// updated only for the URL, Page and Article types, and other types keep
					// theirs.
					foreach (LinkTempRevision itemLnkRev in linkRevisions)
					{
						if (itemLnkRev.Deleted)
						{
							NewsLinksDB.DeleteLink(Convert.ToInt32(itemLnkRev.LinkTemp.LinkID), Article_EDITING.ArticleID);
						}
						else
						{
							Link currentLink = NewsLinksDB.GetArticleLink(Convert.ToInt32(itemLnkRev.LinkTemp.LinkID), Article_EDITING.ArticleID);
							currentLink.Title = itemLnkRev.LinkTemp.Title;
							currentLink.Description = itemLnkRev.LinkTemp.Description;
							currentLink.Target = (LinkTarget)itemLnkRev.LinkTemp.Target;
							currentLink.Visible = itemLnkRev.LinkTemp.Visible;
							//Update Link Locales
							NewsLinksDB.DeleteLinkLocales(currentLink.LinkID);
							if (itemLnkRev.LinkTemp.SelectedLocales == "*")
							{
								currentLink.AllLanguages = true;
							}
							else
							{
								string[] lcstForDelete = itemLnkRev.LinkTemp.SelectedLocales.Split(DataAccess.TagDelimiter.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
								// As with documents, AllLanguages ends true when the locale list
								// is empty, and false when at least one locale was inserted.
								bool atLeastOneLocaIsValid = true;
								currentLink.AllLanguages = false;
								foreach (string item in lcstForDelete)
								{
									atLeastOneLocaIsValid = false;
									NewsLinksDB.InsertLinkLocale(new LinkLocale()
									{
										LinkID = currentLink.LinkID,
										LocaleCode = item.Trim(),
									});
								}
								if (atLeastOneLocaIsValid)
								{
									currentLink.AllLanguages = true;
								}
							}
							switch (currentLink.Type)
							{
								case LinkType.URL:
									currentLink.URL = itemLnkRev.LinkTemp.URL;
									currentLink.Protocol = itemLnkRev.LinkTemp.Protocol;
									break;
								case LinkType.Page:
									currentLink.TabID = itemLnkRev.LinkTemp.TabID;
									break;
								case LinkType.Article:
									currentLink.ArticleID = itemLnkRev.LinkTemp.ArticleID;
									break;
							}
							NewsLinksDB.UpdateLink(currentLink);
						}
					}

					//Localization
					string localizationRevisionsJson = ArticleRevisionsController.SelectLocalizationRevisions(RevisionHistoryEntryID);
					List<ArticleLocalization> lArticleResults = JsonHelper.Deserialize<List<ArticleLocalization>>(localizationRevisionsJson);
					// Localizations flagged IsDeleted are removed together with their custom
					// fields, and the others are inserted or updated.
					if (lArticleResults != null && lArticleResults.Count > 0)
					{
						foreach (ArticleLocalization item in lArticleResults)
						{
							if (item.IsDeleted)
							{
								DeleteLocalizationAndCustomFields(item.LocaleCode);
							}
							else
							{
								NewsDataDB.InsertUpdateArticleLocalization(item);
							}
						}
					}
					// The revision article is loaded again so its HideDefaultLocale goes to the
					// live row, and its author is used below when the user cannot pick one.
					Article resultArticle = ArticleRevisionsController.GetArticleRevision(Article_EDITING.ArticleID, Article_EDITING.RevisionHistoryEntryID, PortalSettings);
					NewsDataDB.UpdateArticleHideDefaultLocaleOption(Article_EDITING.ArticleID, resultArticle.HideDefaultLocale);
					revisionDataRestored = true;

					//Custom Fields
					string cf_values = ArticleRevisionsController.SelectCustomFieldsRevisions(RevisionHistoryEntryID);

					CustomFieldsRevisionData CustomFieldsRevisionDataResult = null;

					if (!String.IsNullOrEmpty(cf_values))
					{
						CustomFieldsRevisionDataResult = JsonHelper.Deserialize<CustomFieldsRevisionData>(cf_values);
					}

					if (CustomFieldsRevisionDataResult != null && CustomFieldsRevisionDataResult.CustomFieldRevisionValueList != null && CustomFieldsRevisionDataResult.CustomFieldRevisionValueList.Count > 0)
					{
						// Uploaded custom field files are kept under "Images/<articleId>/" in the
						// home directory. The stored text value is used as the file name to delete
						// before the new value is written.
						string pathToDelete = PortalSettings.HomeDirectory + "Images/" + Article_EDITING.ArticleID + "/";
						foreach (var cfRevision in CustomFieldsRevisionDataResult.CustomFieldRevisionValueList)
						{
							// When the list holds several entries for the same field and locale,
							// the first one supplies the value. The old value is looked up by
							// field and article only, without the locale.
							CustomFieldRevisionValue cfRevisionResult = CustomFieldsRevisionDataResult.CustomFieldRevisionValueList.Where(cfr => cfr.CustomFieldId == cfRevision.CustomFieldId && cfr.LocaleCode == cfRevision.LocaleCode).FirstOrDefault();
							if (cfRevisionResult != null)
							{
								//If Files Exist in main directory delete them
								string oldValue = CustomFields.CustomFieldsDB.GetCustomFieldTextValue(cfRevision.CustomFieldId, Article_EDITING.ArticleID);
								if (!String.IsNullOrEmpty(oldValue))
								{
									FileHelper.DeleteFile(Server.MapPath(pathToDelete + oldValue));
								}

								CustomFields.CustomFieldsDB.InsertUpdateCustomFieldText(cfRevision.CustomFieldId, Article_EDITING.ArticleID, cfRevisionResult.Value);
							}
							else
							{
								CustomFields.CustomFieldsDB.InsertUpdateCustomFieldText(cfRevision.CustomFieldId, Article_EDITING.ArticleID, string.Empty);
							}
						}
					}
					// The restored author follows the same rule as the revision author: the picked
					// author when the user may pick, otherwise the author of the stored revision.
					int? restoredAuthorId = art.UserID;

					if ((UserInfo.IsSuperUser || UserInfo.IsInRole(PortalSettings.AdministratorRoleName) || HasDnnEditPermissions) && ddlAuthors.SelectedValue != "-1") {
						int sSelecterAuthorId = 0;
						if (Int32.TryParse(ddlAuthors.SelectedValue, out sSelecterAuthorId) && sSelecterAuthorId > 0) {
							authorId = sSelecterAuthorId;
						}
					}
					else {
						restoredAuthorId = resultArticle.UserID;
					}

					art.UserID = restoredAuthorId;
				}

				//Change locales for selected locale for the edit mode
				if (IsArticleEditMode && Article_EDITING.ArticleDetailType != art.ArticleDetailType)
				{
					// A change of detail type is copied into every localization. Switching to link
					// or page updates only the type and data, and only when coming from another
					// kind. Switching to text, file or nothing also copies the main article text.
					List<ArticleLocalization> lArticleResults = DataAccess.GetArticleLocalization(Article_EDITING.ArticleID);
					if (lArticleResults.Count > 0)
					{
						switch (art.ArticleDetailType)
						{
							case ArticleDetailType.link:
							case ArticleDetailType.page:
								if (Article_EDITING.ArticleDetailType != ArticleDetailType.page && Article_EDITING.ArticleDetailType != ArticleDetailType.link)
								{
									foreach (ArticleLocalization item in lArticleResults)
									{
										item.DetailType = art.DetailType;
										item.DetailTypeData = art.DetailTypeData;
										NewsDataDB.InsertUpdateArticleLocalization(item);
									}
								}
								break;

							case ArticleDetailType.text:

								foreach (ArticleLocalization item in lArticleResults)
								{
									item.Article = art.ArticleText;
									item.DetailType = art.DetailType;
									item.DetailTypeData = art.DetailTypeData;
									NewsDataDB.InsertUpdateArticleLocalization(item);
								}
								break;

							case ArticleDetailType.file:
								foreach (ArticleLocalization item in lArticleResults)
								{
									item.Article = art.ArticleText;
									item.DetailType = art.DetailType;
									item.DetailTypeData = art.DetailTypeData;
									NewsDataDB.InsertUpdateArticleLocalization(item);
								}
								break;

							case ArticleDetailType.nothing:
								foreach (ArticleLocalization item in lArticleResults)
								{
									item.Article = art.ArticleText;
									item.DetailType = art.DetailType;
									item.DetailTypeData = art.DetailTypeData;
									NewsDataDB.InsertUpdateArticleLocalization(item);
								}
								break;
						}
					}
				}

				// This only ever sets Published to true. An article that is not both approved and
				// active keeps the Published value it was loaded with.
				if (art.Approved && art.Active)
				{
					art.Published = true;
				}

				// These two snapshots are taken before the write and passed to the notifications,
				// so they describe the article's state before this save. The archive flag is true
				// when the archive query returns at least one row.
				bool publishedState = art.Published;
				bool articleAlreadyInArchive = false;
				DataSet ds = DataAccess.GetArchiveArticles(Article_EDITING.ArticleID, "1");
				if (ds != null && ds.Tables != null && ds.Tables.Count > 0 && ds.Tables[0].Rows != null && ds.Tables[0].Rows.Count > 0)
				{
					articleAlreadyInArchive = true;
				}

				// The live row must not point at a revision entry, so the ID is reset to 0 before
				// the write.
				art.RevisionHistoryEntryID = 0;

				// A result above 0 counts as success. The same number is later passed where an
				// article ID is expected: role permissions, the custom field upload path and the
				// AMP update.
				int result = NewsDataDB.ArticleInsertUpdate(art, GetPermissions());

				if (result > 0)
				{
					// Once the live row is written, the article's revisions are deleted, so the
					// revision data restored above is no longer kept.
					ArticleRevisionsController.DeleteArticleRevisions(art.ArticleID);

					List<WorkflowStateViewMeta> workflowStates = WorkflowsController.GetAllWorkflowStates(art.WorkflowId.Value);

					// A Basic workflow logs one Approved entry against the first workflow state
					// and clears the article's states. Other workflows log and clear their states
					// only when the article is approved and active.
					if (workflow.WorkflowType == Workflowtype.Basic) {
						WorkflowArticleStateLog log = new WorkflowArticleStateLog() {
							ArticleId = art.ArticleID,
							EditStatus = ArticleWorkflowStateEditedStatus.Approved,
							UserId = UserId,
							DateFinished = DateTime.UtcNow,
							StateId = workflowStates[0].StateId
						};
						WorkflowsController.InsertArticleWorkflowStateLog(log);
						WorkflowsController.DeleteAllArticleWorkflowStates(art.ArticleID);
					}

					else if (art.Approved && art.Active) {
						WorkflowsController.CopyFromArticleWorkflowStateToLog(art.ArticleID);
						WorkflowsController.DeleteAllArticleWorkflowStates(art.ArticleID);
					}

					// The revision picture folder is removed after the live write, whether or not
					// revision data was restored.
					DirectoryHelper.Delete(Server.MapPath(PortalSettings.HomeDirectory + Resources.PictureLibarayFolder + art.ArticleID + "/" + RevisionHistoryEntryID + "/"), true);

					try
					{
						try
						{
							// In normal mode, every category link is deleted and the checked
							// categories become the pending list.
							// AddCheckedCategoriesAndClearPending then walks the tree, and any IDs
							// still pending afterwards are added directly.
							if (!IsEditingByArticlePermission)
							{
								DataAccess.DeleteArticleCategories(art.ArticleID);
								GetPendingCategories().Clear();
								SetPendingCategories(GetCheckedCategories());
								foreach (TreeNode node in tvCatAndSubCat.Nodes)
								{
									AddCheckedCategoriesAndClearPending(node, art.ArticleID);
								}

								if (GetPendingCategories().Count > 0)
								{
									foreach (string selectedCategory in GetPendingCategories())
									{
										DataAccess.AddArticleToCategory(art.ArticleID, Convert.ToInt32(selectedCategory));
									}
								}
							}
							else if (HasEditableCategories)
							{
								// With per-article edit permission, only checked categories the
								// user may edit are added, and nothing is deleted first.
								foreach (TreeNode node in tvCatAndSubCat.Nodes)
								{
									AddArticleToCheckedCategories(node, art.ArticleID);
								}
							}
						}
						catch (Exception ex)
						{
							LogError(ex, "A problem occurred while updating categories, but the rest went ok.");
						}

						try
						{
							if (GetPermissions().ArticleGallery || GetPermissions().ShowSharedGallery || GetPermissions().ShowCustomGallery)
							{
								#region for shared galleria`s
								// Gallery visibility rows are replaced. An anonymous user (UserId
								// -1) always gets "everyone". Otherwise the rows follow the chosen
								// option, each combined with "user<id>" or other per-user keys. An
								// unknown option writes no row, unlike the article's own security
								// further down.
								if (galIDAdd.HasValue && IsGalleryIntegrationEnabled)
								{ // if it has shared galleria then delete shared galleria security and new one into table
									DataAccess.DeleteGallerySecurity(galIDAdd.Value);

									if (this.UserId == -1)
									{
										DataAccess.InsertGallerySecurity(galIDAdd.Value, "everyone");
									}
									else
									{
										if (ddlSocialSecuritySelect.SelectedValue == "everyone")
										{
											DataAccess.InsertGallerySecurity(galIDAdd.Value, "everyone");
										}
										else if (ddlSocialSecuritySelect.SelectedValue == "friendsandme")
										{
											DataAccess.InsertGallerySecurity(galIDAdd.Value, "friendsandme");
											DataAccess.InsertGallerySecurity(galIDAdd.Value, "user" + this.UserId);
										}
										else if (ddlSocialSecuritySelect.SelectedValue == "friendsonly")
										{
											DataAccess.InsertGallerySecurity(galIDAdd.Value, "user" + this.UserId);
											DataAccess.InsertGallerySecurity(galIDAdd.Value, "allfriends" + this.UserId);
											DataAccess.InsertGallerySecurity(galIDAdd.Value, "friendsonly" + this.UserId);
										}
										else if (ddlSocialSecuritySelect.SelectedValue == "onlyme")
										{
											DataAccess.InsertGallerySecurity(galIDAdd.Value, "user" + this.UserId);
											DataAccess.InsertGallerySecurity(galIDAdd.Value, "onlyme");
										}

										// The gallery's social group rows are replaced with the
										// groups selected in the list box, and unparsable values
										// are skipped.
										DataAccess.DeleteGallerySocialGroupSecurity(galIDAdd.Value);

										int selItemId = 0;
										foreach (ListItem item in lbSocialSecurityGroups.Items)
										{
											if (item.Selected == true)
											{
												if (Int32.TryParse(item.Value, out selItemId))
												{
													DataAccess.InsertGallerySocialGroupSecurity(galIDAdd.Value, selItemId);
												}
											}
										}
									}
								}
								#endregion

								#region Cleanup Tasks for all galleria
								try
								{
									// Cached "_ThbMain" files in the module's image folder are
									// removed so they can be made again. A missing folder is
									// created, and any error here is ignored.
									DirectoryInfo moduleImageFolder = new DirectoryInfo(PortalSettings.HomeDirectoryMapPath + "Images/" + art.ArticleID + "/" + ModuleId);

									if (moduleImageFolder.Exists)
									{
										foreach (System.IO.FileInfo item in moduleImageFolder.GetFiles("*_ThbMain.*"))
										{
											FileHelper.DeleteFile(item.FullName);
										}
									}
									else
									{
										moduleImageFolder.Create();
									}
								}
								catch { }

								// The article's gallery links are removed first and added again by
								// the case matching the display type. Each case stores per-article
								// settings with ModuleID null.
								NewsGalleryContentController.DeleteArticleGalleries(art.ArticleID);
								if (IntegratedGalleries.Count > 0)
								{
									switch (ddlGalleryDisplayType.SelectedValue)
									{
										#region Gravity Galleria

										case "Gravity Gallery":
											GravityGallerySettings gSettings = new GravityGallerySettings();
											gSettings.PortalID = PortalId;
											gSettings.ModuleID = null;
											gSettings.ArticleID = art.ArticleID;

											// TryParse sets 0 on failure, but the assignments run
											// only on success, so unparsable boxes keep the values
											// from new GravityGallerySettings. Enum.Parse throws
											// on unknown values, and this case has no inner try,
											// so the gallery catch logs it.
											int gravityTempId = 100;
											if (int.TryParse(tbGravityGalleryThumbnailWidth.Text, out gravityTempId))
											{
												gSettings.ThumbnailWidth = gravityTempId;
											}

											if (int.TryParse(tbGravityGalleryThumbnailHeight.Text, out gravityTempId))
												gSettings.ThumbnailHeight = gravityTempId;

											if (int.TryParse(tbGravityGalleryItemsPerPage.Text, out gravityTempId))
												gSettings.ItemsPerPage = gravityTempId;

											if (int.TryParse(tbGravityGalleryJpegQuality.Text, out gravityTempId))
												gSettings.JpegQuality = gravityTempId;

											gSettings.Template = ddlGravityGallerySelectTemplate.SelectedValue;
											gSettings.GalleryLightbox = (GalleryLightboxType)Enum.Parse(typeof(GalleryLightboxType), rblGalleryLightbox.SelectedValue);
											gSettings.ThumbnailResizeMethod = (ResizeMethod)Enum.Parse(typeof(ResizeMethod), rblGravityGalleryResizeMethod.SelectedValue);
											gSettings.EnablePagination = cbGravityGalleryEnablePagination.Checked;
											gSettings.DisplayTitle = cbGravityGalleryDisplayTitle.Checked;
											gSettings.DisplayDescription = cbGravityGalleryDisplayDescription.Checked;
											gSettings.DisplayTitleInLightbox = cbGravityGalleryDisplayTitleInLightbox.Checked;
											gSettings.DisplayDescriptionInLightbox = cbGravityGalleryDisplayDescriptionInLightbox.Checked;

											if (cbShowLinkToGravityGallery.Checked)
											{
												gSettings.ShowLinkToGravityGallery = true;
												if (ddlGravityGalleryInstances.SelectedValue != "-1")
												{
													int gravityModuleId = 0;
													// The instance value is split on
													// Constants.STR_UnderScore. The first piece is the
													// tab ID and the second the module ID, and both must
													// parse before either is stored.
													string[] selectGravityGallery = ddlGravityGalleryInstances.SelectedValue.Split(Constants.STR_UnderScore.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
													if (int.TryParse(selectGravityGallery[0], out gravityTempId) && int.TryParse(selectGravityGallery[1], out gravityModuleId))
													{
														gSettings.GravityModuleTabId = gravityTempId;
														gSettings.GravityModuleModuleId = gravityModuleId;
													}
												}
											}
											else
											{
												gSettings.ShowLinkToGravityGallery = false;
											}

											GravityGalleryController.InsertUpdateSettings(gSettings);

											foreach (ArticleIntegratedGallery gallery in IntegratedGalleries)
											{
												if (int.TryParse(gallery.GalleryID.ToString(), out gravityTempId) && gravityTempId > 0)
												{
													NewsGalleryContentController.AddGalleryToArticle(art.ArticleID, gravityTempId);
												}
											}
											break;
										#endregion

										#region Chameleon Galleria

										// The Chameleon settings are computed and saved, then read
										// back, so the panel sizes used for resizing are the saved
										// ones. The last argument to GetSettings is true when more
										// than one gallery is integrated.
										case "Chameleon Slider":
											try
											{
												ChameleonController cController = new ChameleonController();
												ChameleonController.ChameleonSettings cSettings = new ChameleonController.ChameleonSettings();
												cSettings.PortalID = PortalId;
												cSettings.ModuleID = null;
												cSettings.ArticleID = art.ArticleID;

												int tempId = 0;
												if (int.TryParse(tbxGalleryWidth.Text, out tempId))
												{
													cSettings.MainImageWidth = tempId;
												}

												if (int.TryParse(tbxGalleryHeight.Text, out tempId))
												{
													cSettings.MainImageHeight = tempId;
												}

												cSettings.HeightReference = (ChameleonController.HeightReference)Enum.Parse(typeof(ChameleonController.HeightReference), ddlChameleonGalleryHeightType.SelectedValue);
												cSettings.Theme = ddlChameleonGalleryThemeSelect.SelectedValue;
												cSettings.ThemeStyle = ddlChameleonGalleryThemeSelectStyling.SelectedValue;
												cSettings.Template = ddlChameleonLayout.SelectedValue;

												if (int.TryParse(tbxChameleonResponsiveMainImageWidth.Text, out tempId))
												{
													cSettings.ResponsiveMainImageWidth = tempId;
												}

												if (int.TryParse(tbxChameleonResponsiveMainImageHeight.Text, out tempId))
												{
													cSettings.ResponsiveMainImageHeight = tempId;
												}

												if (int.TryParse(tbChameleonJpegQuality.Text, out tempId))
													cSettings.JpegQuality = tempId;

												cSettings.MainImageResizeMode = (ChameleonController.MainImageResizeModeMethods)Enum.Parse(typeof(ChameleonController.MainImageResizeModeMethods), rblChameleonResizeMethod.SelectedValue);
												cSettings.GalleryLightbox = (GalleryLightboxType)Enum.Parse(typeof(GalleryLightboxType), rblGalleryLightbox.SelectedValue);

												if (cbChameleonOpenDetailsInGravityGallery.Checked)
												{
													cSettings.ShowLinkToGravityGallery = true;
													if (ddlChameleonGravityGalleryInstances.SelectedValue != "-1")
													{
														int gravityModuleId = 0;
														string[] selectGravityGallery = ddlChameleonGravityGalleryInstances.SelectedValue.Split(Constants.STR_UnderScore.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
														if (int.TryParse(selectGravityGallery[0], out tempId) && int.TryParse(selectGravityGallery[1], out gravityModuleId))
														{
															cSettings.GravityModuleTabId = tempId;
															cSettings.GravityModuleModuleId = gravityModuleId;
														}
													}
												}
												else
												{
													cSettings.ShowLinkToGravityGallery = false;
												}

												cController.CalculateAndSaveSettings(cSettings);

												if (IntegratedGalleries.Count > 0) {
													if (IntegratedGalleries.Count == 1) {
														cSettings = cController.GetSettings(PortalId, null, art.ArticleID, false);
													}
													else {
														cSettings = cController.GetSettings(PortalId, null, art.ArticleID, true);
													}
												}
												foreach (ArticleIntegratedGallery gallery in IntegratedGalleries)
												{
													if (int.TryParse(gallery.GalleryID.ToString(), out tempId) && tempId > 0)
													{
														DataSet galleryImages = DataAccess.GetImagesFromGallery(tempId);
														NewsGalleryContentController.AddGalleryToArticle(art.ArticleID, tempId);
														// Each image gets a panel copy ("_ImgPNL"), a
														// thumbnail ("_ThbGI") at the configured size and
														// another "_ThbGI" at 100x100. Images are read from
														// FileName and other media from ThumbPath. Failures
														// are ignored for each image and for the whole case.
														foreach (DataRow item in galleryImages.Tables[0].Rows)
														{
															try
															{
																if (item["Mediatype"].ToString() == "image")
																{
																	NewsData.SmartResizeAndCropArticleWithSizeName(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, Server.MapPath(item["FileName"].ToString()), cSettings.ImapgePanelWidth, cSettings.ImapgePanelHeight, art.ArticleID, ModuleId, cSettings.JpegQuality, "_ImgPNL", newsSettings.CropResizeMode, false, 95);
																	NewsData.SmartResizeAndCropArticleWithSizeName(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, Server.MapPath(item["FileName"].ToString()), cSettings.SSThumbImageWidth, cSettings.SSThumbImageHeight, art.ArticleID, ModuleId, cSettings.JpegQuality, "_ThbGI", newsSettings.CropResizeMode, false, 95);
																	NewsData.SmartResizeAndCropArticleWithSizeName(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, Server.MapPath(item["FileName"].ToString()), 100, 100, art.ArticleID, ModuleId, cSettings.JpegQuality, "_ThbGI", newsSettings.CropResizeMode, false, 95);
																}
																else
																{
																	NewsData.SmartResizeAndCropArticleWithSizeName(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, Server.MapPath(item["ThumbPath"].ToString()), cSettings.ImapgePanelWidth, cSettings.ImapgePanelHeight, art.ArticleID, ModuleId, cSettings.JpegQuality, "_ImgPNL", newsSettings.CropResizeMode, false, 95);
																	NewsData.SmartResizeAndCropArticleWithSizeName(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, Server.MapPath(item["ThumbPath"].ToString()), cSettings.SSThumbImageWidth, cSettings.SSThumbImageHeight, art.ArticleID, ModuleId, cSettings.JpegQuality, "_ThbGI", newsSettings.CropResizeMode, false, 95);
																	NewsData.SmartResizeAndCropArticleWithSizeName(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, Server.MapPath(item["ThumbPath"].ToString()), 100, 100, art.ArticleID, ModuleId, cSettings.JpegQuality, "_ThbGI", newsSettings.CropResizeMode, false, 95);
																}
															}
															catch
															{
															}
														}
														galleryImages.Dispose();
													}
												}
											}
											catch
											{

											}
											break;
										#endregion

										#region LightBox Galleria

										case "Lightbox Gallery":
											try
											{
												LightboxController lController = new LightboxController();
												LightboxController.LightboxSettings lSettings = new LightboxController.LightboxSettings();
												lSettings.PortalID = PortalId;
												lSettings.ModuleID = null;
												lSettings.ArticleID = art.ArticleID;

												int tempId = 100;
												if (int.TryParse(tbGIThumbnailWidth.Text, out tempId))
												{
													lSettings.ThumbWidth = tempId;
												}

												if (int.TryParse(tbGIThumbnailHeight.Text, out tempId))
													lSettings.ThumbHeight = tempId;

												if (int.TryParse(tbGIJpegQuality.Text, out tempId))
													lSettings.JpegQuality = tempId;

												if (int.TryParse(tbNumberOfColumns.Text, out tempId))
													lSettings.NumOfColumns = tempId;

												if (int.TryParse(tbGIItemsPerPage.Text, out tempId))
													lSettings.ItemsPerPage = tempId;

												// The lightbox case uses "minimal" as the theme when
												// none is selected. The layout is responsive unless
												// "FixedWidth" is chosen.
												if (ddlGalleryTheme.SelectedValue == null || ddlGalleryTheme.SelectedValue == "")
													lSettings.GalleryTheme = "minimal";
												else
													lSettings.GalleryTheme = ddlGalleryTheme.SelectedValue;

												lSettings.ShowTitle = cbGIDisplayItemTitle.Checked;
												lSettings.ShowDescription = cbGIDisplayItemDescription.Checked;
												lSettings.ShowLightBoxTitle = cbGIDisplayItemTitleLightBox.Checked;
												lSettings.ShowLightBoxDescription = cbGIDisplayItemDescriptionLightBox.Checked;

												lSettings.Responsive = rblFixedResponsiveLayoutTypeSelect.SelectedValue == "FixedWidth" ? false : true;

												lSettings.ThumbnailResizeMethod = (LightboxResizeMethods)Enum.Parse(typeof(LightboxResizeMethods), rblLightboxGalleryResizeMethod.SelectedValue);
												lSettings.GalleryLightbox = (GalleryLightboxType)Enum.Parse(typeof(GalleryLightboxType), rblGalleryLightbox.SelectedValue);

												lController.InsertUpdateSettings(lSettings);
												foreach (ArticleIntegratedGallery gallery in IntegratedGalleries)
												{
													if (int.TryParse(gallery.GalleryID.ToString(), out tempId) && tempId > 0)
													{
														DataSet galleryImages = DataAccess.GetImagesFromGallery(tempId);
														NewsGalleryContentController.AddGalleryToArticle(art.ArticleID, tempId);
														foreach (DataRow item in galleryImages.Tables[0].Rows)
														{
															try
															{
																if (item["Mediatype"].ToString() == "image")
																{
																	NewsData.SmartResizeAndCropArticleWithSizeName(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, Server.MapPath(item["FileName"].ToString()), lSettings.ThumbWidth, lSettings.ThumbHeight, art.ArticleID, ModuleId, lSettings.JpegQuality, "_ThbGI", newsSettings.CropResizeMode, false, 95);
																	NewsData.SmartResizeAndCropArticleWithSizeName(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, Server.MapPath(item["FileName"].ToString()), 100, 100, art.ArticleID, ModuleId, lSettings.JpegQuality, "_ThbGI", newsSettings.CropResizeMode, false, 95);
																}
																else
																{
																	NewsData.SmartResizeAndCropArticleWithSizeName(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, Server.MapPath(item["ThumbPath"].ToString()), lSettings.ThumbWidth, lSettings.ThumbHeight, art.ArticleID, ModuleId, lSettings.JpegQuality, "_ThbGI", newsSettings.CropResizeMode, false, 95);
																	NewsData.SmartResizeAndCropArticleWithSizeName(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, Server.MapPath(item["ThumbPath"].ToString()), 100, 100, art.ArticleID, ModuleId, lSettings.JpegQuality, "_ThbGI", newsSettings.CropResizeMode, false, 95);
																}
															}
															catch
															{
															}
														}
														galleryImages.Dispose();
													}
												}
											}
											catch
											{

											}
											break;
										#endregion

										#region Audio Galleria

										// The audio and video cases only save their settings and
										// link the galleries, without resizing any images.
										case "LanraVex AudioGallery":
											try
											{
												AudioGalleryController aController = new AudioGalleryController();
												AudioGalleryController.AudioGallerySettings aSettings = new AudioGalleryController.AudioGallerySettings();
												aSettings.PortalID = PortalId;
												aSettings.ModuleID = null;
												aSettings.ArticleID = art.ArticleID;

												int tempId = 100;
												if (int.TryParse(tbGIThumbnailWidth.Text, out tempId))
												{
													aSettings.ThumbWidth = tempId;
												}

												if (int.TryParse(tbGIThumbnailHeight.Text, out tempId))
													aSettings.ThumbHeight = tempId;

												if (int.TryParse(tbNumberOfColumns.Text, out tempId))
													aSettings.NumOfColumns = tempId;

												if (int.TryParse(tbGIItemsPerPage.Text, out tempId))
													aSettings.ItemsPerPage = tempId;

												if (ddlGalleryTheme.SelectedValue == null || ddlGalleryTheme.SelectedValue == "")
													aSettings.GalleryTheme = "minimal";
												else
													aSettings.GalleryTheme = ddlGalleryTheme.SelectedValue;

												aSettings.ShowTitle = cbGIDisplayItemTitle.Checked;
												aSettings.ShowDescription = cbGIDisplayItemDescription.Checked;

												aController.InsertUpdateSettings(aSettings);
												foreach (ArticleIntegratedGallery gallery in IntegratedGalleries)
												{
													if (int.TryParse(gallery.GalleryID.ToString(), out tempId) && tempId > 0)
													{
														NewsGalleryContentController.AddGalleryToArticle(art.ArticleID, tempId);
													}
												}
											}
											catch
											{
											}
											break;
										#endregion

										#region Video Galleria

										case "LanraVex VideoGallery":
											try
											{
												VideoGalleryController vController = new VideoGalleryController();
												VideoGalleryController.VideoGallerySettings vSettings = new VideoGalleryController.VideoGallerySettings();
												vSettings.PortalID = PortalId;
												vSettings.ModuleID = null;
												vSettings.ArticleID = art.ArticleID;

												int tempId = 100;
												if (int.TryParse(tbGIThumbnailWidth.Text, out tempId))
												{
													vSettings.ThumbWidth = tempId;
												}

												if (int.TryParse(tbGIThumbnailHeight.Text, out tempId))
													vSettings.ThumbHeight = tempId;

												if (int.TryParse(tbNumberOfColumns.Text, out tempId))
													vSettings.NumOfColumns = tempId;

												if (int.TryParse(tbGIItemsPerPage.Text, out tempId))
													vSettings.ItemsPerPage = tempId;

												if (ddlGalleryTheme.SelectedValue == null || ddlGalleryTheme.SelectedValue == "")
													vSettings.GalleryTheme = "minimal";
												else
													vSettings.GalleryTheme = ddlGalleryTheme.SelectedValue;

												vSettings.ShowTitle = cbGIDisplayItemTitle.Checked;
												vSettings.ShowDescription = cbGIDisplayItemDescription.Checked;

												vController.InsertUpdateSettings(vSettings);
												foreach (ArticleIntegratedGallery gallery in IntegratedGalleries)
												{
													if (int.TryParse(gallery.GalleryID.ToString(), out tempId) && tempId > 0)
													{
														NewsGalleryContentController.AddGalleryToArticle(art.ArticleID, tempId);
													}
												}

											}
											catch
											{
											}
											break;
										#endregion
									}
								}
								#endregion

								// Thumbnails are created for gallery tokens found in the main
								// text, the summary and, when localization is on, every localized
								// text.
								NewsGalleryData.CreateImageThumbsForGalleryToken(PortalSettings, GetModuleSettings(), art.ArticleText, art.ArticleID);
								NewsGalleryData.CreateImageThumbsForGalleryToken(PortalSettings, GetModuleSettings(), art.Summary, art.ArticleID);

								if (LocalizationEnabled)
								{
									foreach (string item in DataAccess.GetLocalizedArticleTextWithGalleryToken(art.ArticleID))
									{
										NewsGalleryData.CreateImageThumbsForGalleryToken(PortalSettings, GetModuleSettings(), item, art.ArticleID);
									}
								}

								// The rotator is updated only when the client marked the image as
								// changed with "1".
								if (hfImageChanged.Value == "1")
								{
									DataAccess.UpdateRotatorIntegration(art.ArticleID);
								}

								// Leftover "_ThbMain" files in the article image folder are
								// deleted unless their name, taken after the last '/', matches the
								// stored main or details image or the last segment of either image
								// control's URL.
								if (Directory.Exists(PortalSettings.HomeDirectoryMapPath + "Images/" + art.ArticleID + "/"))
								{
									String[] pictureDirectoryFiles = Directory.GetFiles(PortalSettings.HomeDirectoryMapPath + "Images/" + art.ArticleID + "/", "*_ThbMain.*");
									if (pictureDirectoryFiles.Length > 0)
									{
										String MainArticleImageName = String.Empty;
										String DetailsArticleImageName = String.Empty;

										if (!String.IsNullOrEmpty(imgArticleImage.ImageUrl) && imgArticleImage.ImageUrl.Contains("/"))
										{
											MainArticleImageName = imgArticleImage.ImageUrl.Substring((imgArticleImage.ImageUrl.LastIndexOf("/") + 1));
										}

										if (!String.IsNullOrEmpty(imgDetailsArticleImage.ImageUrl) && imgDetailsArticleImage.ImageUrl.Contains("/"))
										{
											DetailsArticleImageName = imgDetailsArticleImage.ImageUrl.Substring((imgDetailsArticleImage.ImageUrl.LastIndexOf("/") + 1));
										}

										foreach (string changed_file in pictureDirectoryFiles)
										{
											try
											{
												if (File.Exists(changed_file))
												{
													string storedName = changed_file.Substring(changed_file.LastIndexOf("/") + 1);
													if ((storedName != art.ArticleImage) && (storedName != MainArticleImageName) && (storedName != art.DetailsArticleImage) && (storedName != DetailsArticleImageName))
													{
														FileHelper.DeleteFile(changed_file);
													}
												}
											}
											catch (Exception ex)
											{
												LogError(ex, "An error has occured while deleting the unused images, but the rest of the article is going ok.");
											}
										}
									}
								}
							}
						}
						catch (Exception ex)
						{
							LogError(ex, "Saving the gallery went wrong, but the rest of the article is going ok.");
						}

						//Save events
						try
						{
							if (GetPermissions().Events)
							{
								if (cbIsArticleEvent.Checked)
								{
									Events.EventEditInformation eventEditInformation = EvriRen.Modules.LanraVexNews.Events.EventsDataDB.GetEventEditInformation(art.ArticleID);
									// The event is rewritten in every case except one: stored edit
									// info exists, both recurring boxes are ticked, the stored
									// ReccuringInEditMode and IsRecurring are true, and registered
									// users exist. So such a recurring event with registrations
									// keeps its stored schedule.
									if (eventEditInformation == null || cbRecurringEvent.Checked == false || cbReccuringInEditMode.Checked == false || ((eventEditInformation.ReccuringInEditMode == false && cbRecurringEvent.Checked == true && cbReccuringInEditMode.Checked == true) || eventEditInformation.IsRecurring == false || eventEditInformation.HasRegistratedUsers == false))
									{
										CurrentArticleEvent = new Events.ArticleEvent();
										CurrentArticleEvent.ArticleID = art.ArticleID;
										CurrentArticleEvent.WhloeDay = cbAllDayEvent.Checked;
										CurrentArticleEvent.ShowEndDate = cbShowEndDate.Checked;
										CurrentArticleEvent.Recurring = cbRecurringEvent.Checked;
										CurrentArticleEvent.RecurringEndType = 0;
										CurrentArticleEvent.UpcomingOccurrences = 1;

										if (CurrentArticleEvent.Recurring)
										{
											int auxTempValue = 0;
											switch ((EventRecurringType)(Convert.ToByte(rblRecurringEventType.SelectedValue)))
											{
												case EventRecurringType.Daily:
													CurrentArticleEvent.RecurringType = EventRecurringType.Daily;
													// For daily recurrence, an unparsable day interval
													// defaults to 2.
													if (int.TryParse(tbxDailyRecurringEventDays.Text, out auxTempValue))
													{
														CurrentArticleEvent.RecurringDay = auxTempValue;
													}
													else
													{
														CurrentArticleEvent.RecurringDay = 2;
													}

													break;

												case EventRecurringType.Weekly:
													CurrentArticleEvent.RecurringType = EventRecurringType.Weekly;
													if (int.TryParse(tbxWeeklyRecurringEventWeeks.Text, out auxTempValue))
													{
														CurrentArticleEvent.RecurringWeek = auxTempValue;
													}
													else
													{
														CurrentArticleEvent.RecurringWeek = 1;
													}

													// Ticked weekdays are de-duplicated and joined with
													// DataAccess.TagDelimiter, then the final character
													// is removed. For example, with a one-character
													// delimiter, values a and b give "a<d>b". With no
													// day ticked, the stored value is "2".
													List<string> selectedDays = new List<string>();
													foreach (ListItem item in cblWeeklyRecurringEvent.Items)
													{
														if (item.Selected == true)
														{
															if (!selectedDays.Contains(item.Value))
															{
																selectedDays.Add(item.Value);
															}
														}
													}

													foreach (string item in selectedDays)
													{
														CurrentArticleEvent.RecurringWeekDays += item + DataAccess.TagDelimiter;
													}

													if (CurrentArticleEvent.RecurringWeekDays.Length > 0)
													{
														CurrentArticleEvent.RecurringWeekDays = CurrentArticleEvent.RecurringWeekDays.Remove(CurrentArticleEvent.RecurringWeekDays.Length - 1, 1);
													}
													else
													{
														CurrentArticleEvent.RecurringWeekDays = "2";
													}

													break;

												case EventRecurringType.Monthly:
													CurrentArticleEvent.RecurringType = EventRecurringType.Monthly;
													if (rblMonthlyRecurringEventType.SelectedValue == "0")
													{
														CurrentArticleEvent.RecurringMonthType = (byte)EvriRen.Modules.LanraVexNews.Events.MonthRecurringType.MonthlyType1;

														// A monthly rule of type 0 takes an ordinal from 1
														// to 5 and a weekday from 1 to 7, falling back to 1
														// when out of range. The month interval is cast to
														// byte without a range check, so in an unchecked
														// context 300 becomes 44.
														if (int.TryParse(ddlRepeatedOnEvery.SelectedValue, out auxTempValue) && auxTempValue > 0 && auxTempValue < 6)
														{
															CurrentArticleEvent.RecurringMonthDay = (byte)auxTempValue;
														}
														else
														{
															CurrentArticleEvent.RecurringMonthDay = 1;
														}
														if (int.TryParse(ddlRepeatedOnDay.SelectedValue, out auxTempValue) && auxTempValue > 0 && auxTempValue < 8)
														{
															CurrentArticleEvent.RecurringMonthDayOfWeek = (byte)auxTempValue;
														}
														else
														{
															CurrentArticleEvent.RecurringMonthDayOfWeek = 1;
														}
														if (int.TryParse(tbxOfEveryMonth.Text, out auxTempValue))
														{
															CurrentArticleEvent.RecurringMonth = (byte)auxTempValue;
														}
														else
														{
															CurrentArticleEvent.RecurringMonth = 1;
														}
													}
													else
													{
														CurrentArticleEvent.RecurringMonthType = (byte)EvriRen.Modules.LanraVexNews.Events.MonthRecurringType.MonthyType2;

														// Monthly type 2 takes a day of month from 1 to 31
														// and defaults to 1. Its interval uses the same
														// unchecked byte cast.
														if (int.TryParse(tbxRepeatedOnDay.Text, out auxTempValue) && auxTempValue > 0 && auxTempValue < 32)
														{
															CurrentArticleEvent.RecurringMonthDay = (byte)auxTempValue;
														}
														else
														{
															CurrentArticleEvent.RecurringMonthDay = 1;
														}
														if (int.TryParse(tbxOfEveryMonth.Text, out auxTempValue))
														{
															CurrentArticleEvent.RecurringMonth = (byte)auxTempValue;
														}
														else
														{
															CurrentArticleEvent.RecurringMonth = 1;
														}
													}
													break;

												case EventRecurringType.Yearly:
													CurrentArticleEvent.RecurringType = EventRecurringType.Yearly;
													// Yearly type 0 stores a month from 1 to 12 and a
													// day. Type 2 stores a month, a weekday from 1 to 7
													// and an ordinal from 1 to 5, which goes into
													// RecurringYearMonthDay. RecurringYear is always 1.
													if (rblYearlyRecurringEventType.SelectedValue == "0")
													{
														CurrentArticleEvent.RecurringYearType = (byte)EvriRen.Modules.LanraVexNews.Events.YearRecurringType.YearlyType1;
														if (int.TryParse(ddlSimpleMonthOfYear.SelectedValue, out auxTempValue) && auxTempValue > 0 && auxTempValue < 13)
														{
															CurrentArticleEvent.RecurringYearMonth = (byte)auxTempValue;
														}
														else
														{
															CurrentArticleEvent.RecurringYearMonth = 1;
														}
														if (int.TryParse(tbxYearlyDayOfMonth.Text, out auxTempValue))
														{
															CurrentArticleEvent.RecurringYearMonthDay = (byte)auxTempValue;
														}
														else
														{
															CurrentArticleEvent.RecurringYearMonthDay = 1;
														}
													}
													else
													{
														CurrentArticleEvent.RecurringYearType = (byte)EvriRen.Modules.LanraVexNews.Events.YearRecurringType.YearlyType2;
														if (int.TryParse(ddlComplexMonthOfYear.SelectedValue, out auxTempValue) && auxTempValue > 0 && auxTempValue < 13)
														{
															CurrentArticleEvent.RecurringYearMonth = (byte)auxTempValue;
														}
														else
														{
															CurrentArticleEvent.RecurringYearMonth = 1;
														}
														if (int.TryParse(ddlYearlyRepeatedOnDay.SelectedValue, out auxTempValue) && auxTempValue > 0 && auxTempValue < 8)
														{
															CurrentArticleEvent.RecurringYearDayOfWeek = (byte)auxTempValue;
														}
														else
														{
															CurrentArticleEvent.RecurringYearDayOfWeek = 1;
														}
														if (int.TryParse(ddlYearlyRepeatedOnEvery.Text, out auxTempValue) && auxTempValue > 0 && auxTempValue < 6)
														{
															CurrentArticleEvent.RecurringYearMonthDay = (byte)auxTempValue;
														}
														else
														{
															CurrentArticleEvent.RecurringYearMonthDay = 1;
														}
													}
													CurrentArticleEvent.RecurringYear = 1;
													break;

												// An unrecognized recurrence type turns recurrence
												// off instead of saving a partial rule.
												default:
													CurrentArticleEvent.Recurring = false;
													break;
											}
											CurrentArticleEvent.ReccuringInEditMode = cbReccuringInEditMode.Checked;

											if (int.TryParse(tbxUpcomingOccurrences.Text, out auxTempValue))
											{
												CurrentArticleEvent.UpcomingOccurrences = auxTempValue;
											}
											else
											{
												CurrentArticleEvent.UpcomingOccurrences = 1;
											}

											// End type "1" stops after a count of occurrences,
											// defaulting to 2 when the count is unparsable or not
											// positive. End type "2" stops at a date converted to
											// UTC, defaulting to one year after the start.
											if (rblRecurringEndType.SelectedValue == "1")
											{
												CurrentArticleEvent.RecurringEndType = (byte)EvriRen.Modules.LanraVexNews.Events.EventRecurringEndType.OccurreneceCount;
												if (int.TryParse(tbxEndsAfterOcurrences.Text, out auxTempValue) && auxTempValue > 0)
												{
													CurrentArticleEvent.EndsAfterOccurrences = auxTempValue;
												}
												else
												{
													CurrentArticleEvent.EndsAfterOccurrences = 2;
												}
											}
											else if (rblRecurringEndType.SelectedValue == "2")
											{
												CurrentArticleEvent.RecurringEndType = (byte)EvriRen.Modules.LanraVexNews.Events.EventRecurringEndType.TillDate;
												DateTime dteRecurringEndByDate;
												if (DateTime.TryParse(tbxRecurringEndByDate.Text, out dteRecurringEndByDate))
												{
													CurrentArticleEvent.RecurringEndByDate = CommonHelper.DateTimeHelper.ConvertDateTimeToUTC(dteRecurringEndByDate, PortalSettings, TimeZoneOffsetMinutes);
												}
												else
												{
													CurrentArticleEvent.RecurringEndByDate = CommonHelper.DateTimeHelper.ConvertDateTimeToUTC(eventDates.GetStartDate(), PortalSettings, TimeZoneOffsetMinutes).AddYears(1);
												}
											}
										}

										CurrentArticleEvent.StartDate = eventDates.GetStartDate();
										CurrentArticleEvent.EndDate = eventDates.GetEndDate();

										//Calculate offset
										if (CurrentArticleEvent.StartDate.Day != eventDates.GetStartDate().Day)
										{
											if (CurrentArticleEvent.StartDate.Date < eventDates.GetStartDate().Date)
											{
												CurrentArticleEvent.StartDateOffsetByDay = false;
											}
											else if (CurrentArticleEvent.StartDate.Date > eventDates.GetStartDate().Date)
											{
												CurrentArticleEvent.StartDateOffsetByDay = true;
											}
										}

										// Unlike the revision path, these dates stay local.
										// InsertUpdateEventToArticle receives PortalSettings and
										// the time-zone offset instead.
										if (CurrentArticleEvent.EndDate.Day != eventDates.GetStartDate().Day)
										{
											if (CurrentArticleEvent.EndDate.Date < eventDates.GetStartDate().Date)
											{
												CurrentArticleEvent.EndDateOffsetByDay = false;
											}
											else if (CurrentArticleEvent.EndDate.Date > eventDates.GetStartDate().Date)
											{
												CurrentArticleEvent.EndDateOffsetByDay = true;
											}
										}

										EvriRen.Modules.LanraVexNews.Events.EventsDataDB.InsertUpdateEventToArticle(CurrentArticleEvent, PortalSettings, TimeZoneOffsetMinutes);
									}

									// A false return returns from the whole method at once,
									// skipping author, permission, custom field, map, tag, social
									// and cache steps, and SetSuccess is never called, even though
									// the article row is already saved.
									if (!SaveEventRegistration(art.ArticleID))
									{
										return editArticleTransferClass;
									}
									SaveEventPostSettings(art.ArticleID);
								}
								else
								{
									// Unticking the event box deletes the article's event, but
									// only when the Events permission is on.
									EvriRen.Modules.LanraVexNews.Events.EventsDataDB.DeleteArticleEvent(art.ArticleID);
								}
							}
						}
						catch (Exception ex)
						{
							LogError(ex, "Saving the event went wrong, but the rest of the article is going ok.");
						}

						//End Save events

						// Save Social
						try
						{
							// The chosen author's article count is refreshed, or a blank profile
							// is created when none exists. If art.UserID differs from authorId,
							// for example after a revision restore, that user's count is refreshed
							// too.
							if (authorId.HasValue) {
								if (Authors.AuthorProfileController.AuthorProfileExists(authorId.Value, PortalId)) {
									DataAccess.UpdateAuthorArticleCount(authorId.Value, PortalId);
								}
								else {
									DataAccess.AddNewAuthorProfile(PortalId, authorId.Value, "", "", "", "", "", "", "", 1, 0, "");
								}
							}

							if (art.UserID.HasValue && (art.UserID != authorId)) {
								DataAccess.UpdateAuthorArticleCount(art.UserID.Value, PortalId);
							}
						}
						catch (Exception ex) {
							LogError(ex, "Updating the author profile went wrong, but the rest of the article is going ok.");
						}

						// Save Permissions
						try
						{
							if (GetPermissions().AddPerArticle && !KeepArticlePermissions)
							{
								// Article permissions are replaced as a whole. The author gets all
								// four flags, and anonymous visitors get an entry only when the
								// show box is ticked. Grid rows are added when the show or add box
								// is ticked, and add implies view.
								if (cbAddPerArticlePermissions.Checked && art.ArticleID != 0 && art.ArticleID != -1)
								{
									DataAccess.RemoveAllRoleFromArticle(art.ArticleID);
									DataAccess.RemoveAllUserFromArticle(art.ArticleID);
									try
									{
										// Author CUD Permissions
										DataAccess.AddUserToArticle(art.ArticleID, authorId, true, true, true, true);
										// Unauthorized Users
										if (cbShowToUnauthorizedUser.Checked)
										{
											DataAccess.AddUserToArticle(art.ArticleID, null, cbShowToUnauthorizedUser.Checked, false, cbEventRegistrationToUnauthorizedUser.Checked, cbDocumentDownloadToUnauthorizedUser.Checked);
										}
										// Users
										int userId = 0;
										foreach (GridViewRow item in gvUserPermissions.Rows)
										{
											HiddenField hfUserId = (HiddenField)item.FindControl("hfUserId");
											if (int.TryParse(hfUserId.Value, out userId))
											{
												try
												{
													if (((CheckBox)item.FindControl("cbShowUser")).Checked || ((CheckBox)item.FindControl("cbAddPermission")).Checked)
													{
														DataAccess.AddUserToArticle(art.ArticleID, userId, ((CheckBox)item.FindControl("cbAddPermission")).Checked || ((CheckBox)item.FindControl("cbShowUser")).Checked, ((CheckBox)item.FindControl("cbAddPermission")).Checked, ((CheckBox)item.FindControl("cbEventRegistration")).Checked, ((CheckBox)item.FindControl("cbDocumentDownloadPermission")).Checked);
													}
												}
												catch
												{
												}
											}
										}
										//Roles
										foreach (GridViewRow item in gvRolePremissions.Rows)
										{
											HiddenField hfRoleId = (HiddenField)item.FindControl("hfRoleId");
											if (int.TryParse(hfRoleId.Value, out userId))
											{
												try
												{
													if (((CheckBox)item.FindControl("cbShowUser")).Checked || ((CheckBox)item.FindControl("cbAddPermission")).Checked)
													{
														// Role rows are keyed by the write result instead of
														// art.ArticleID, and they reuse userId as the parsed
														// role ID.
														DataAccess.AddRoleToArticle(result, userId, ((CheckBox)item.FindControl("cbAddPermission")).Checked || ((CheckBox)item.FindControl("cbShowUser")).Checked, ((CheckBox)item.FindControl("cbAddPermission")).Checked, ((CheckBox)item.FindControl("cbEventRegistration")).Checked, ((CheckBox)item.FindControl("cbDocumentDownloadPermission")).Checked);
													}
												}
												catch
												{
												}
											}
										}
									}
									catch (Exception ex)
									{
										LogError(ex, "Adding the article permissions went wrong, but the rest of the article is going ok.");
									}
								}
								else if (Article_EDITING.HasPermissions && !cbAddPerArticlePermissions.Checked)
								{
									// Unticking per-article permissions on an article that had
									// them removes every user and role entry.
									DataAccess.RemoveAllRoleFromArticle(art.ArticleID);
									DataAccess.RemoveAllUserFromArticle(art.ArticleID);
								}
							}
						}
						catch (Exception ex)
						{
							LogError(ex, "Saving the article permissions went wrong, but the rest of the article is going ok.");
						}
						// Save Custom Fields
						try
						{
							if (GetPermissions().CustomFields)
							{
								// With no group, or a group changed in edit mode, all stored
								// custom field values are deleted, together with the uploaded
								// files under "Images/<result>/".
								if (!art.CFGroupeID.HasValue || (IsArticleEditMode && Article_EDITING.CFGroupeID != art.CFGroupeID))
								{
									List<string> cfUploadFilePaths = CustomFields.CustomFieldsDB.GetCFFileUploadFileNamesByArticleID(art.ArticleID);
									if (cfUploadFilePaths.Count > 0)
									{
										string pathToDelete = PortalSettings.HomeDirectory + "Images/" + result + "/";
										foreach (string path in cfUploadFilePaths)
										{
											FileHelper.DeleteFile(Server.MapPath(pathToDelete + path));
										}
									}
									CustomFields.CustomFieldsDB.DeleteCustomFieldArticleValue(art.ArticleID);
									CustomFields.CustomFieldsDB.DeleteCustomFieldDdlSelectedVal(art.ArticleID);
									CustomFields.CustomFieldsDB.DeleteCustomFieldArticleValueLoc(art.ArticleID);
								}
								if (art.CFGroupeID.HasValue && GetTemplateGroupId() != 0)
								{
									SaveCustomFieldValues(TemplateCustomFields, art.ArticleID, art.CFGroupeID.Value, 0, revisionDataRestored);
								}
							}
						}
						catch (Exception ex)
						{
							LogError(ex, "Saving the custom fields went wrong, but the rest of the article is going ok.");
						}

						//Save Google Map
						try
						{
							if (GetPermissions().GoogleMap)
							{
								string currentSelectedGoogleMapToken = DataAccess.SelectArticleGoogleMapFullToken(art.ArticleID);

								bool insert = false;
								bool updatedInRevision = false;

								// A stored map with an empty field is deleted. A changed token is
								// rewritten. A new token with no stored map is inserted. An
								// identical token writes nothing.
								if (!String.IsNullOrEmpty(currentSelectedGoogleMapToken))
								{
									if (!String.IsNullOrEmpty(hfGooglemapTokenGenerated.Value))
									{
										if (currentSelectedGoogleMapToken.Trim() != hfGooglemapTokenGenerated.Value.Trim())
										{
											updatedInRevision = true;
										}
									}
									else
									{
										DataAccess.DeleteArticleGoogleMap(art.ArticleID);
									}
								}
								else
								{
									if (!String.IsNullOrEmpty(hfGooglemapTokenGenerated.Value))
									{
										insert = true;
									}
								}

								if (insert || updatedInRevision)
								{
									#region Save Google Map
									// The token is parsed as in the revision path: the trailing
									// character is cut, then '|' parts and ':' values are read.
									string gMapTransferedFullToken = hfGooglemapTokenGenerated.Value.Substring(0, hfGooglemapTokenGenerated.Value.Length - 1); //Remove the last |
									string[] tokenPart = gMapTransferedFullToken.Trim().Split('|');

									if (tokenPart.Length >= 8)
									{
										//Token
										string[] coordinateParts = tokenPart[1].Split(':');
										string Longitude = coordinateParts[0];
										string Latitute = coordinateParts[1];

										string[] mapTypeParts = tokenPart[2].Split(':');
										string MapType = mapTypeParts[1];

										string[] mapZoomParts = tokenPart[3].Split(':');
										string MapZoom = mapZoomParts[1];

										string[] scrollwheelParts = tokenPart[4].Split(':');
										string Scrollwheel = scrollwheelParts[1];

										string[] mapWidthParts = tokenPart[5].Split(':');
										string MapWidth = mapWidthParts[1];

										string[] mapHeightParts = tokenPart[6].Split(':');
										string MapHeight = mapHeightParts[1];

										string PointData = tokenPart[7];

										DataAccess.InsertUpdateGoogleMapData(PortalId, UserId, art.ArticleID, 0, Longitude, Latitute, MapType, Convert.ToInt32(MapZoom), Scrollwheel, Convert.ToInt32(MapWidth), Convert.ToInt32(MapHeight), PointData, hfGooglemapTokenGenerated.Value);
									}
									#endregion
								}
							}
						}
						catch (Exception ex)
						{
							LogError(ex, "Saving Google map went wrong, but the rest of the article is going ok.");
						}

						//Save Tags
						bool areTagsChanged = false;
						try
						{
							if (GetPermissions().Tags)
							{
								// The typed tags are trimmed, cleaned and de-duplicated with case,
								// so "News" and "news" both stay, unlike the revision tags.
								string[] newTagList = tbTags.Text.Split(DataAccess.TagDelimiter.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
								List<string> tagsToAdd = new List<string>();

								string trimedword = string.Empty;
								foreach (string item in newTagList)
								{
									trimedword = StringHelpers.CleanInvalidHexadecimalChars(item.Trim());

									if (trimedword.Length > 0 && !tagsToAdd.Contains(trimedword))
									{
										tagsToAdd.Add(trimedword);
									}
								}

								// Names present both in the stored tags and in the typed tags are
								// dropped from both lists. The i-- and tagCount-- keep the loop in
								// step after RemoveAt. For example, stored [a,b] and typed "b,c"
								// leave a to unlink and c to add.
								if (art.TagList.Any())
								{
									int tagCount = art.TagList.Count;
									for (int i = 0; i < tagCount; i++)
									{
										if (tagsToAdd.Contains(art.TagList[i].Name))
										{
											tagsToAdd.Remove(art.TagList[i].Name);
											art.TagList.RemoveAt(i);
											i--;
											tagCount--;
										}
									}

									//Delete old items and tags
									tagCount = art.TagList.Count;
									// Stored tags no longer typed are unlinked from the article,
									// and a tag is deleted entirely when no other item still uses
									// it.
									if (tagCount > 0)
									{
										areTagsChanged = true;
										foreach (Tag item in art.TagList)
										{
											DataAccess.DeleteTagsItemsByArticleIDAndTagID(art.ArticleID, item.TagId);
										}
										foreach (Tag item in art.TagList)
										{
											if (!DataAccess.ExistsTagInItemsTable(item.TagId))
											{
												DataAccess.DeleteNewTag(item.TagId);
											}
										}
									}
								}

								//Add new items and tags
								if (tagsToAdd.Count > 0)
								{
									// Each remaining name is added through AddNewTag, and an ID of
									// 0 is not linked to the article. areTagsChanged later forces
									// a search index reset.
									areTagsChanged = true;
									foreach (string item in tagsToAdd)
									{
										int tagsId = DataAccess.AddNewTag(PortalId, item);
										if (tagsId != 0)
										{
											DataAccess.AddLanraVexNewsTagsItems(art.ArticleID, tagsId);
										}
									}
								}
							}
						}
						catch (Exception ex)
						{
							LogError(ex, "Tag update went wrong, but the rest of the article is going ok.");
						}

						try
						{
							// The social group rows are always removed, but re-added only for a
							// logged-in user with a non-null, non-zero author. The article's
							// social security rows are replaced only inside that same block.
							DataAccess.RemoveAllnewsSocialGroupsByArticleID(art.ArticleID);
							if (UserId != -1 && authorId.HasValue)
							{
								if (authorId != 0) //Articles created by anonymous users by session gallery should be visible for all
								{
									int selItemId = 0;
									foreach (ListItem groupItem in lbSocialSecurityGroups.Items)
									{
										if (groupItem.Selected == true)
										{
											if (Int32.TryParse(groupItem.Value, out selItemId))
											{
												DataAccess.InsertNewsSocialGroupItem(selItemId, art.ArticleID);
											}
										}
									}

									DataAccess.RemoveAllNewsSocialSecurity(art.ArticleID);
									// Visibility keys mirror the gallery security above, but an
									// unknown option falls back to "everyone".
									if (ddlSocialSecuritySelect.SelectedValue == "everyone")
									{
										DataAccess.InsertNewsSocialSecurity(art.ArticleID, "everyone");
									}
									else if (ddlSocialSecuritySelect.SelectedValue == "friendsandme")
									{
										DataAccess.InsertNewsSocialSecurity(art.ArticleID, "friendsandme");
										DataAccess.InsertNewsSocialSecurity(art.ArticleID, "user" + this.UserId);
									}
									else if (ddlSocialSecuritySelect.SelectedValue == "friendsonly")
									{
										DataAccess.InsertNewsSocialSecurity(art.ArticleID, "user" + this.UserId);
										DataAccess.InsertNewsSocialSecurity(art.ArticleID, "allfriends" + this.UserId);
										DataAccess.InsertNewsSocialSecurity(art.ArticleID, "friendsonly" + this.UserId);
									}
									else if (ddlSocialSecuritySelect.SelectedValue == "onlyme")
									{
										DataAccess.InsertNewsSocialSecurity(art.ArticleID, "user" + this.UserId);
										DataAccess.InsertNewsSocialSecurity(art.ArticleID, "onlyme");
									}
									else
									{ // default is everyone
										DataAccess.InsertNewsSocialSecurity(art.ArticleID, "everyone");
									}
								}
							}
						}
						catch (Exception ex)
						{
							LogError(ex, "Social Security and Social Notifications went wrong.");
						}
						#region Post to social networks
						try
						{
							// Pending scheduled posts are cleared on every save. New posts are
							// made only when the Published flag is set, the author is set and not
							// -1, the user is logged in and at least one network is ticked.
							if (GetPermissions().PostToSocialNetwork)
							{

								//remove temporary posts on article edit
								DataAccess.RemoveSocialNetworkPostTemp(art.ArticleID);
								if (authorId.HasValue && (authorId != -1))
								{
									if (UserId != -1 && art.Published == true)
									{
										if (cbPostToTwitter.Checked || cbPostToFacebook.Checked || cbPostToLinkedIn.Checked || cbPostToJournal.Checked)
										{
											int socialAuthorId = authorId.Value;
											string socialAuthorSearchText = string.Empty;
											int socialId = 0;
											int socialGroupId = 0;
											// A social ID in the query string makes the link text
											// use the author ID, and socialId becomes the author
											// ID, not the query value. Only when no parsable
											// social ID is present does a social group ID set the
											// text and socialGroupId.
											if (Request.QueryString[Constants.URLParam_SocialId] != null || Request.QueryString[Constants.URLParam_SocialGroupId] != null)
											{
												int tempValue = 0;

												if (Request.QueryString[Constants.URLParam_SocialId] != null && int.TryParse(Request.QueryString[Constants.URLParam_SocialId], out tempValue))
												{
													socialAuthorSearchText = Constants.URLParam_SocialId + authorId.Value;
													socialId = socialAuthorId;
												}
												else if (Request.QueryString[Constants.URLParam_SocialGroupId] != null && int.TryParse(Request.QueryString[Constants.URLParam_SocialGroupId], out tempValue))
												{
													socialAuthorSearchText = Constants.URLParam_SocialGroupId + tempValue;
													socialGroupId = tempValue;
												}
											}
											// PublishDate was converted to UTC above, so it is
											// compared with UtcNow. A future date queues temporary
											// posts for the scheduled task, and the schedule item
											// is created only when none exists yet.
											if (art.PublishDate > DateTime.UtcNow)
											{
												// create the schedule and save it if it doesn't already exist
												if (art.PublishDate > DateTime.UtcNow && SchedulerHelper.GetSchedulerId("LanraVexnews Scheduled Event") == 0)
												{
													DotNetNuke.Services.Scheduling.ScheduleItem job = SchedulerHelper.CreateScheduleItem("LanraVexnews Scheduled Event", "EvriRen.Modules.LanraVexNews.ScheduledTasks.SocialPreEventTask", 60, 20);

													DotNetNuke.Services.Scheduling.SchedulingProvider.Instance().AddSchedule(job);
												}
												if (cbPostToLinkedIn.Checked)
												{
													DataAccess.InsertSocialNetworkPostTemp(ModuleId, art.ArticleID, (int)SocialNetworkType.LinkedIn, socialGroupId, socialId);
												}
												if (cbPostToTwitter.Checked)
												{
													DataAccess.InsertSocialNetworkPostTemp(ModuleId, art.ArticleID, (int)SocialNetworkType.Twitter, socialGroupId, socialId);
												}
												if (cbPostToFacebook.Checked)
												{
													DataAccess.InsertSocialNetworkPostTemp(ModuleId, art.ArticleID, (int)SocialNetworkType.Facebook, socialGroupId, socialId);
												}
												if (cbPostToJournal.Checked)
												{
													if (CheckUserIsInJournalViewRole())
													{
														// After a selected item, journalGroupId holds its
														// parsed value plus one, or 1 when parsing fails. So
														// it stays 0 after the loop only when nothing was
														// selected or the last selected value was -1, and
														// then one general journal entry is queued.
														int journalGroupId = 0;
														foreach (ListItem groupItem in lbSocialSecurityGroups.Items)
														{
															if (groupItem.Selected == true)
															{
																if (Int32.TryParse(groupItem.Value, out journalGroupId))
																{
																	DataAccess.InsertSocialNetworkPostTemp(ModuleId, art.ArticleID, (int)SocialNetworkType.Journal, journalGroupId, socialAuthorId);
																}
																journalGroupId++;
															}
														}
														if (journalGroupId == 0)
														{
															DataAccess.InsertSocialNetworkPostTemp(ModuleId, art.ArticleID, (int)SocialNetworkType.Journal, 0, socialAuthorId);
														}
													}
													// The journal box is cleared after handling, so the
													// page's next postback starts with it unticked.
													cbPostToJournal.Checked = false;
												}
											}
											else
											{
												//Post on social networks
												string imagePath = "";
												if (!String.IsNullOrEmpty(art.ArticleImage))
												{
													// The image URL is made absolute from the request
													// host, using https only for secure requests, so
													// external networks can fetch it.
													if (Request.IsSecureConnection)
													{
														imagePath = String.Format("https://{0}{1}", Request.Url.Host, Page.ResolveUrl(PortalSettings.HomeDirectory + "/Images/" + art.ArticleID + "/" + art.ArticleImage));
													}
													else
													{
														imagePath = String.Format("http://{0}{1}", Request.Url.Host, Page.ResolveUrl(PortalSettings.HomeDirectory + "/Images/" + art.ArticleID + "/" + art.ArticleImage));
													}
												}

												if (cbPostToTwitter.Checked)
												{
													ApiIntegration.TwitterApi.PostOnTwitter(PortalSettings, GetNewsPortalConfig(), GetModuleSettings(), art, LanraVexNewsLinkManager.CreateSocialArticleLink(PortalSettings, art, socialGroupId, SocialNetworkType.Twitter, socialAuthorSearchText, ModuleId, TabId, PortalId, newsSettings.ModuleToOpenFacebookDetails, newsSettings.ModuleToOpenTwitterDetails, newsSettings.ModuleToOpenLinkedInDetails, newsSettings.ModuleToOpenGroupActivity, newsSettings.ModuleToOpenUserActivity, newsSettings.OpenInTab), imagePath);
												}
												if (cbPostToFacebook.Checked)
												{
													ApiIntegration.FacebookApi.PostOnFacebook(GetModuleSettings(), art, LanraVexNewsLinkManager.CreateSocialArticleLink(PortalSettings, art, socialGroupId, SocialNetworkType.Facebook, socialAuthorSearchText, ModuleId, TabId, PortalId, newsSettings.ModuleToOpenFacebookDetails, newsSettings.ModuleToOpenTwitterDetails, newsSettings.ModuleToOpenLinkedInDetails, newsSettings.ModuleToOpenGroupActivity, newsSettings.ModuleToOpenUserActivity, newsSettings.OpenInTab), imagePath);
												}
												if (cbPostToLinkedIn.Checked)
												{
													ApiIntegration.LinkedIn.ShareOnLinkeIn(GetModuleSettings(), GetNewsPortalConfig(), art, LanraVexNewsLinkManager.CreateSocialArticleLink(PortalSettings, art, socialGroupId, SocialNetworkType.LinkedIn, socialAuthorSearchText, ModuleId, TabId, PortalId, newsSettings.ModuleToOpenFacebookDetails, newsSettings.ModuleToOpenTwitterDetails, newsSettings.ModuleToOpenLinkedInDetails, newsSettings.ModuleToOpenGroupActivity, newsSettings.ModuleToOpenUserActivity, newsSettings.OpenInTab), imagePath);
												}
												if (cbPostToJournal.Checked)
												{
													if (CheckUserIsInJournalViewRole())
													{
														int journalGroupId = 0;
														foreach (ListItem groupItem in lbSocialSecurityGroups.Items)
														{
															if (groupItem.Selected == true)
															{
																if (Int32.TryParse(groupItem.Value, out journalGroupId))
																{
																	EDSJournalController.PostToJournal(PortalSettings, GetModuleSettings(), PortalId, TabId, DateTime.UtcNow, LanraVexNewsLinkManager.CreateSocialArticleLink(PortalSettings, art, journalGroupId, SocialNetworkType.JournalGroup, "", ModuleId, TabId, PortalId, newsSettings.ModuleToOpenFacebookDetails, newsSettings.ModuleToOpenTwitterDetails, newsSettings.ModuleToOpenLinkedInDetails, newsSettings.ModuleToOpenGroupActivity, newsSettings.ModuleToOpenUserActivity, newsSettings.OpenInTab), journalGroupId, art, UserInfo);
																}
																journalGroupId++;
															}
														}
														if (journalGroupId == 0)
														{
															EDSJournalController.PostToJournal(PortalSettings, GetModuleSettings(), PortalId, TabId, DateTime.UtcNow, LanraVexNewsLinkManager.CreateSocialArticleLink(PortalSettings, art, 0, SocialNetworkType.Journal, "", ModuleId, TabId, PortalId, newsSettings.ModuleToOpenFacebookDetails, newsSettings.ModuleToOpenTwitterDetails, newsSettings.ModuleToOpenLinkedInDetails, newsSettings.ModuleToOpenGroupActivity, newsSettings.ModuleToOpenUserActivity, newsSettings.OpenInTab), 0, art, UserInfo);
														}
													}
													cbPostToJournal.Checked = false;
												}
											}

										}
									}
								}

							}
						}
						catch (Exception ex)
						{
							LogError(ex, "Social actions went wrong, but the rest of the article is going ok.");
						}
						#endregion
						#region Social Notification

						try
						{
							// This call gets the pre-save published snapshot, the workflow and the
							// archive flag, and the reject text when rejecting. A failure is
							// logged without undoing the save.
							Notifications.EdsNotifications.PostNotifications(this.Page, PortalSettings, UserInfo, GetNewsPortalConfig(), GetModuleSettings(), art, GetNotificationResourceFile(), IsArticleEditMode, _UseFriendlyUrls, OpenInTabId, OpenInModuleId, SocialQuery, wfBeforeSubmit, GetPermissions(), publishedState, cbRejectArticle.Checked ? DotNetNuke.Services.Localization.Localization.GetString("RejectMessage", GetNotificationResourceFile()) + "<br/>" + HttpUtility.HtmlEncode(tbRejectMessage.Text) : "", workflow, articleAlreadyInArchive);
						}
						catch (Exception ex)
						{
							LogError(ex, "Social Notifications went wrong, but the rest of the article is going ok.");
						}
						#endregion

						if (IsArticleEditMode)
						{
							// In edit mode, any change to tags, title, subtitle, summary or text
							// drops the search index entry. Otherwise it is dropped only for
							// recurring events or a changed custom field group. New articles skip
							// this step.
							if (!areTagsChanged && (art.Title == Article_EDITING.Title) && (art.SubTitle == Article_EDITING.SubTitle) && (art.Summary == Article_EDITING.Summary) && (art.ArticleText == Article_EDITING.ArticleText))
							{
								if ((cbIsArticleEvent.Checked && cbRecurringEvent.Checked) || (art.CFGroupeID != Article_EDITING.CFGroupeID))
								{
									DataAccess.DeleteIndexedArticle(art.ArticleID);
								}
							}
							else
							{
								DataAccess.DeleteIndexedArticle(art.ArticleID);
							}
						}

						// When the portal's AMP option is on, the AMP copy is updated using the
						// write result as the article ID.
						if (GoogleAMP.GoogleAMPController.GetCreateAMPArticlesOption(PortalId))
						{
							GoogleAMP.GoogleAMPController.InsertUpdatedArticle(result);
						}

						// An approved and published article gets a forum topic, and an existing
						// topic is updated when comments are on in both the article and the module
						// and their source is "SimpleForum".
						if (art.Approved && art.Published)
						{
							CreateSimpleForumTopic(ref art);
						}

						if (art.SimpleForumTopicId != null && art.AllowComments && newsSettings.AllowComments && newsSettings.CommentsSource == "SimpleForum")
						{
							SimpleForumIntegration.SimpleForumController.UpdateForumTopic(PortalSettings, art, art.SimpleForumTopicId.Value);
						}

						// The handler is called with null arguments so the recurring-edit controls
						// are refreshed after the save.
						cbReccuringInEditMode_CheckedChanged(null, null);
						lblMainEditMessage.Text = _("Natsig, the saving process on this article is now done.");
						lblMainEditMessage.CssClass = "NormalGreen";
					}
					catch (Exception ex)
					{
						// A failure in the post-save steps is logged, but the cache is still
						// cleared and the save still reports success.
						LogError(ex, "An error has occurred while saving the article data, but the article itself is saved.");
					}
					// The news and rotator caches are cleared for the whole portal, so visitors
					// see the saved article.
					edsCacheManager.ClearNewsAndRotatorCacheByPortal(PortalId);
					editArticleTransferClass.SetSuccess(true);
					return editArticleTransferClass;
				}

				// This runs only when the write returned 0 or less.
				lblMainEditMessage.Text = "An error has occurred while submitting your article. Please try again later.";
				lblMainEditMessage.CssClass = "NormalRed";
				editArticleTransferClass.SetSuccess(false);
			}
			catch (Exception ex)
			{
				// Any unhandled exception's message is shown as is and marks the result
				// unsuccessful.
				lblMainEditMessage.Text = ex.Message;
				lblMainEditMessage.CssClass = "NormalRed";
				editArticleTransferClass.SetSuccess(false);
			}
			return editArticleTransferClass;
		}
		#endregion

		/// <summary>
		/// Writes the event registration and payment settings for an article, and returns false
		/// only when parsing the payment options or the attendee discounts throws. The caller stops
		/// the whole save on false. The method replaces CurrentArticleEvent with a fresh object
		/// instead of reusing the one built in the event step.
		/// </summary>
		private bool SaveEventRegistration(int articleId)
		{
			if (GetPermissions().EnabledEventRegistration)
			{
				// Unticking registration deletes both the registered user items and the
				// registration data.
				if (!cbRegistrationOnEvent.Checked)
				{
					EvriRen.Modules.LanraVexNews.Events.EventsDataDB.DeleteArticleEventRegistrationUserItems(articleId);

					EvriRen.Modules.LanraVexNews.Events.EventsDataDB.DeleteArticleEventRegistrationData(articleId);
				}
				else
				{
					CurrentArticleEvent = new Events.ArticleEvent();
					CurrentArticleEvent.ArticleID = articleId;
					// The registration settings are written first. PaymentEnabled and
					// AttendeesDiscount are reset afterwards, so the reset affects only the later
					// payment write.
					ApplyEventRegistrationSettings(CurrentArticleEvent);
					EvriRen.Modules.LanraVexNews.Events.EventsDataDB.UpdateEventRegistrationData(CurrentArticleEvent);
					CurrentArticleEvent.PaymentEnabled = false;
					CurrentArticleEvent.AttendeesDiscount = null;

					if (GetNewsPortalConfig().PaymentEnabled)
					{
						if (rblEventPayment.SelectedValue == "1")
						{
							CurrentArticleEvent.PaymentEnabled = true;

							if (rblEventPaymentType.SelectedValue == "0")
							{
								CurrentArticleEvent.PaymentByType = PaymentByType.FixedPrice;
								Decimal fixedPrice;
								// The price is parsed in the current culture, and a failed parse
								// leaves 0. It is rounded half away from zero, so 12.345 becomes
								// 12.35.
								Decimal.TryParse(tbxEventCost.Text.Trim(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentCulture, out fixedPrice);
								CurrentArticleEvent.FixedPrice = Math.Round(fixedPrice, 2, MidpointRounding.AwayFromZero);
							}
							else if (rblEventPaymentType.SelectedValue == "1")
							{
								CurrentArticleEvent.PaymentByType = PaymentByType.ByAttendeesOption;
								if (!String.IsNullOrEmpty(hfCostPerAttendee.Value))
								{
									try
									{
										decimal checkDecimalValue;
										List<Events.EventPaymentCost> savedOptions = EvriRen.Modules.LanraVexNews.Events.EventsDataDB.GetEventPaymentCosts(articleId);
										List<int> currentOptionsIds = new List<int>();
										// The options arrive as XML rows carrying an OptionId
										// attribute and cost and option elements, and rows with an
										// empty cost or option are skipped. A missing attribute or
										// element throws and returns false with a message.
										System.Xml.Linq.XElement attendeePaymentOptions = System.Xml.Linq.XElement.Parse(hfCostPerAttendee.Value);
										var rowElements = attendeePaymentOptions.Elements("row").Where(r => !String.IsNullOrEmpty(r.Element("cost").Value.Trim()) && !String.IsNullOrEmpty(r.Element("option").Value.Trim()));
										if (rowElements.Count() > 0)
										{
											Events.EventPaymentCost value = new Events.EventPaymentCost();
											byte position = 1;
											foreach (var row in rowElements)
											{
												// An unparsable cost gives 0, which still passes the
												// >= 0 test. Options get positions 1, 2, 3 in posted
												// order, and an unparsable OptionId saves the row
												// with Id -1. The same value object is reused for
												// every row.
												Decimal.TryParse(row.Element("cost").Value.Trim(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentCulture, out checkDecimalValue);
												if (checkDecimalValue >= 0)
												{
													int tempValue = 0;
													if (int.TryParse(row.Attribute("OptionId").Value, out tempValue))
													{
														value.Id = tempValue;
														currentOptionsIds.Add(tempValue);
													}
													else
													{
														value.Id = -1;
													}
													value.Value = Math.Round(checkDecimalValue, 2, MidpointRounding.AwayFromZero);
													value.Name = row.Element("option").Value.Trim();
													value.Position = position;
													tempValue = EvriRen.Modules.LanraVexNews.Events.EventsDataDB.InsertUpdateEventPaymentCost(articleId, value);
													position++;
												}
											}
											// Saved options whose IDs were not posted are deleted.
											// This runs only when at least one row survives the
											// filter, so posting only empty rows deletes nothing.
											foreach (Events.EventPaymentCost item in savedOptions)
											{
												if (!currentOptionsIds.Contains(item.Id))
												{
													EvriRen.Modules.LanraVexNews.Events.EventsDataDB.DeleteEventPaymentCosts(item.Id, articleId);
												}
											}
										}
									}
									catch
									{
										lblMainEditMessage.Text = _("Error occurred while saving payment options, please check the values provided again.");
										lblMainEditMessage.CssClass = "NormalRed";
										return false;
									}
								}
								if (!String.IsNullOrEmpty(hfAttendeesDiscount.Value))
								{
									try
									{
										decimal checkDecimalValue;
										System.Xml.Linq.XElement attendeeDiscounts = System.Xml.Linq.XElement.Parse(hfAttendeesDiscount.Value);
										// Discount rows need a cost attribute. Only costs above 0
										// are kept, rounded to two places and written in the
										// invariant culture. Type "1" is stored as "cost" and
										// anything else as "percent". For example, "10,5" in a
										// comma-decimal culture becomes "10.5".
										var rowElements = attendeeDiscounts.Elements("row").Where(r => !String.IsNullOrEmpty(r.Attribute("cost").Value.Trim()));
										if (rowElements.Count() > 0)
										{
											System.Xml.Linq.XElement value = new System.Xml.Linq.XElement("attendees");
											foreach (var row in rowElements)
											{
												Decimal.TryParse(row.Attribute("cost").Value.Trim(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentCulture, out checkDecimalValue);
												if (checkDecimalValue > 0)
												{
													checkDecimalValue = Math.Round(checkDecimalValue, 2, MidpointRounding.AwayFromZero);
													value.Add(new System.Xml.Linq.XElement("row", new System.Xml.Linq.XAttribute("value", row.Attribute("value").Value.Trim()), new System.Xml.Linq.XAttribute("cost", checkDecimalValue.ToString(System.Globalization.CultureInfo.InvariantCulture)), new System.Xml.Linq.XAttribute("type", (row.Attribute("type").Value == "1" ? "cost" : "percent"))));
												}
											}
											CurrentArticleEvent.AttendeesDiscount = value;
										}
									}
									catch
									{
										lblMainEditMessage.Text = _("Error occurred while saving attendees discounts, please check the values provided again.");
										lblMainEditMessage.CssClass = "NormalRed";
										return false;
									}
								}
							}
							else if (rblEventPaymentType.SelectedValue == "2")
							{
								CurrentArticleEvent.PaymentByType = PaymentByType.ByHumanDateRestriction;
								// An empty date/cost matrix stores an empty string. Otherwise it
								// is converted to the invariant culture and serialized before
								// saving.
								if (String.IsNullOrEmpty(hfDateCostMatrix.Value))
								{
									CurrentArticleEvent.DateRestrictionPayment = String.Empty;
								}
								else
								{
									Events.DateRestrictionPayment dateRestrictionPayment = new Events.DateRestrictionPayment(PortalSettings, UserInfo, GetNewsPortalConfig(), hfDateCostMatrix.Value, GetPaymentResourceFile());
									dateRestrictionPayment.ConvertToInvariant();
									CurrentArticleEvent.DateRestrictionPayment = EvriRen.Modules.LanraVexnews.FrameworkHelpers.DataContractHelper.Serialize<Events.MatrixMembers>(dateRestrictionPayment.MatrixMembers);
								}
							}
						}
						// Payment data is written only when the portal has payments enabled.
						EvriRen.Modules.LanraVexNews.Events.EventsDataDB.UpdateEventPaymentData(CurrentArticleEvent);
					}
				}
			}
			return true;
		}
	}
}
