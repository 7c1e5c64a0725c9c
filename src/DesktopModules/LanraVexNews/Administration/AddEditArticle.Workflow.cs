/*
 * Drives the workflow box and the revision of an edited article. The states are rendered as an
 * HTML ordered list with localized titles, the approve and reject texts come from the current
 * state, and the approval controls are enabled by permission. The article's per-user and per-role
 * permissions are loaded into their grids. The article's current gallery pictures, documents,
 * links and localizations are copied as JSON into the revision entry named by
 * RevisionHistoryEntryID.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using DotNetNuke.Services.Localization;
using EvriRen.Modules.LanraVexnews;
using EvriRen.Modules.LanraVexNews.ArticleRevisions;
using EvriRen.Modules.LanraVexNews.Documents;
using EvriRen.Modules.LanraVexNews.Workflows;

namespace EvriRen.Modules.LanraVexNews.Administration
{
    // the workflow box and the revision of a published article edited under a workflow with review
    public partial class AddEditArticle
    {
        #region Workflow

        // the workflow's states in the workflow box, the current one marked
        private void SetUpWorkflowBoxInfo(List<WorkflowStateViewMeta> states, WorkflowStateViewMeta currentState)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<ol class=\"workflowStates\">");
            // States whose SortOrder is below 0 are left out of the list.
            foreach (WorkflowStateViewMeta state in states.Where(s => s.SortOrder > -1))
            {
                // "current" wins over "done", so an approved current state is still marked
                // current, and other states get an empty class.
                string cssClass = state.StateId == currentState.StateId ? "current" : (state.StateStatus == ArticleWorkflowStateStatus.Approved ? "done" : "");
                // Titles are HTML-encoded before they go into the literal.
                sb.Append("<li class=\"" + cssClass + "\">" + HttpUtility.HtmlEncode(GetWorkflowStateTitle(state)) + "</li>");
            }
            sb.Append("</ol>");
            ltWorkflowStatesList.Text = sb.ToString();
        }

        private string GetWorkflowStateTitle(WorkflowStateViewMeta state)
        {
            // The spaces are removed from the title to form the key, so "In Review" looks up the
            // prefix plus "InReview" plus the suffix, and a missing entry falls back to the raw
            // title.
            string title = Localization.GetString(SharedConstants.WorkflowState + state.Title.Replace(DynamicSharedConstants.Space, "") + DynamicSharedConstants.ResourceKeySuffix, this.LocalResourceFile);
            return string.IsNullOrEmpty(title) ? state.Title : title;
        }

        // the labels and help of the approve and reject boxes say what they do in the state (the defaults stay where the state has none)
        private void SetWorkflowNoteField(WorkflowStateViewMeta state)
        {
            if (!string.IsNullOrEmpty(state.ApproveText))
                ApproveText = state.ApproveText;
            if (!string.IsNullOrEmpty(state.ApproveHelpText))
                ApproveHelpText = state.ApproveHelpText;
            if (!string.IsNullOrEmpty(state.RejectText))
                RejectText = state.RejectText;
            if (!string.IsNullOrEmpty(state.RejectHelpText))
                RejectHelpText = state.RejectHelpText;
        }

        // only the users who may finish the article's current state approve or reject it
        private void ApplyWorkflowApprovalPermission(Article article)
        {
            // With no workflow, no current state or a DirectPublish workflow, the controls keep
            // whatever state they had.
            if (!article.WorkflowId.HasValue || CurrentWorkflowState == null || WorkflowInfo.WorkflowType == Workflowtype.DirectPublish)
                return;
            // A superuser, a member of the portal's administrator role, a state open to every user
            // or the state's approve flag lets the user approve or reject.
            bool canFinishState = UserInfo.IsSuperUser || UserInfo.IsInRole(PortalSettings.AdministratorRoleName) || CurrentWorkflowState.AllUserEdit || CurrentWorkflowState.CanuserApprove;
            cbApproveArticle.Enabled = canFinishState;
            cbRejectArticle.Enabled = canFinishState;
            tbRejectMessage.Enabled = canFinishState;
        }

        private bool IsApprovedState(WorkflowStateViewMeta state)
        {
            return state.StateStatus == ArticleWorkflowStateStatus.Approved;
        }

        // the state a rejected article goes back to
        private bool IsRejectedState(WorkflowStateViewMeta state)
        {
            // A Draft state counts as a rejected one here.
            return state.WorkflowStateType == WorkflowStateType.RejectedArticle || state.WorkflowStateType == WorkflowStateType.Draft;
        }

        #endregion

        #region Permissions

        // an article with its own permissions opens with them in the grids, as the update stores them again
        private void BindArticlePermissions(Article article)
        {
            // The handler decides whether the permissions panel is visible, and when it is hidden
            // nothing is loaded.
            cbAddPerArticlePermissions_CheckedChanged(null, null);
            if (!pnlAddPerArticlePermissions.Visible)
                return;

            List<ArticleCustomPermissionByUser> users = DataAccess.GetArticleUserPermissions(article.ArticleID);
            // The row with UserId -1 holds the flags for unauthenticated users, which go to the
            // three checkboxes instead of the grid.
            ArticleCustomPermissionByUser unauthenticated = users.FirstOrDefault(u => u.UserId == -1);
            if (unauthenticated != null)
            {
                cbShowToUnauthorizedUser.Checked = unauthenticated.Show;
                cbEventRegistrationToUnauthorizedUser.Checked = unauthenticated.EventRegistration;
                cbDocumentDownloadToUnauthorizedUser.Checked = unauthenticated.DocumentDownload;
            }
            // The grid leaves out that row and the article's author.
            gvUserPermissions.DataSource = users.Where(u => u.UserId != -1 && u.UserId != article.UserID).ToList();
            gvUserPermissions.DataBind();

            List<ArticleCustomPermissionByRole> roles = DataAccess.GetArticleRolePermissions(article.ArticleID);
            foreach (GridViewRow row in gvRolePremissions.Rows)
            {
                // Role rows are matched by comparing the role id as text with the row's hfRoleID
                // field, and a role with no stored permissions keeps its checkboxes as bound.
                ArticleCustomPermissionByRole role = roles.FirstOrDefault(r => r.RoleId.ToString() == ((HiddenField)row.FindControl("hfRoleID")).Value);
                if (role == null)
                    continue;
                ((CheckBox)row.FindControl("cbShowUser")).Checked = role.Show;
                ((CheckBox)row.FindControl("cbAddPermission")).Checked = role.Edit;
                ((CheckBox)row.FindControl("cbEventRegistration")).Checked = role.EventRegistration;
                ((CheckBox)row.FindControl("cbDocumentDownloadPermission")).Checked = role.DocumentDownload;
            }
        }

        #endregion

        #region Revision

        // the revision starts from the article's gallery pictures
        private void InsertUpdateEditorAllGalleriesPictures_Revision()
        {
            List<GalleryMediaRevision> media = new List<GalleryMediaRevision>();
            // With no gallery, or an id of 0 or less, an empty list is still serialized and
            // written to the revision.
            if (Article_EDITING.ArticleGalleryID.HasValue && Article_EDITING.ArticleGalleryID.Value > 0)
            {
                foreach (DataRow row in DataAccess.GetImagesFromGallery(Article_EDITING.ArticleGalleryID.Value).Tables[0].Rows)
                {
                    media.Add(new GalleryMediaRevision
                    {
                        PictureID = System.Convert.ToInt32(row["PictureID"]),
                        Title = row["Title"].ToString(),
                        Description = row["Description"].ToString(),
                        Position = System.Convert.ToInt32(row["Position"]),
                        ShowMedia = System.Convert.ToBoolean(row["ShowMedia"])
                    });
                }
            }
            ArticleRevisionsDB.UpdateArticleRevisionGalleryImages(RevisionHistoryEntryID, JsonHelper.Serialize(media));
        }

        // the revision starts from the article's documents
        private void UpdateArticleDocumentDataRevision()
        {
            List<DocumentTempRevision> documents = DocumentController.GetArticleDocumentsForEdit(Article_EDITING.ArticleID)
                .Select(d => new DocumentTempRevision { DocumentTemp = d }).ToList();
            ArticleRevisionsDB.UpdateArticleRevisionDocumetsRevisions(RevisionHistoryEntryID, JsonHelper.Serialize(documents));
        }

        // the revision starts from the article's links
        private void UpdateArticleLinkDataRevision()
        {
            List<LinkTempRevision> links = NewsLinksDB.GetArticleLinksForEdit(Article_EDITING.ArticleID)
                .Select(l => new LinkTempRevision { LinkTemp = l, Position = l.Position }).ToList();
            ArticleRevisionsDB.UpdateArticleRevisionLinksRevisions(RevisionHistoryEntryID, JsonHelper.Serialize(links));
        }

        // the revision starts from the article's localizations
        private void UpdateArticleLocalizationRevision()
        {
            ArticleRevisionsDB.UpdateArticleRevisionLocalizations(RevisionHistoryEntryID, JsonHelper.Serialize(DataAccess.GetArticleLocalization(Article_EDITING.ArticleID)));
        }

        #endregion
    }
}
