/*
 * Reads the module's workflows and their states through DataAccess, and writes where each article
 * stands in them. GetAllWorkflowStates builds the ordered state list with each state's role names,
 * and GetArticleWorkflowStates lays the article's state rows and per-user edits over that list,
 * looking users up through DNN's UserController. InsertUpdateArticleWorkflowState returns the row
 * id that InsertArticleWorkflowStateUserEdit needs as its key. When an article leaves its
 * workflow, CopyFromArticleWorkflowStateToLog has to run before DeleteAllArticleWorkflowStates,
 * because the copy reads the edit rows that the delete removes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DotNetNuke.Entities.Users;

namespace EvriRen.Modules.LanraVexNews.Workflows
{
    // the module's workflows, their states and the articles going through them
    public static class WorkflowsController
    {
        public static Workflow GetWorkflow(int workflowId)
        {
            // The WorkflowViewMeta is returned as the Workflow, so this is null too when no
            // workflow has the id.
            return GetWorkflowViewMeta(workflowId);
        }

        public static WorkflowViewMeta GetWorkflowViewMeta(int workflowId)
        {
            // NumberOfStates counts only states with SortOrder above -1, which leaves out the
            // special states. For example, sort orders 0, 1, 2 and -1 give 3.
            DataSet data = DataAccess.ExecuteDataSet(@"SELECT w.WorkflowID, w.Name, w.WorkflowType,
                (SELECT COUNT(*) FROM LanraVexNews_WorkflowStates s WHERE s.WorkflowID = w.WorkflowID AND s.SortOrder > -1) AS NumberOfStates
                FROM LanraVexNews_Workflows w WHERE w.WorkflowID = @p0", workflowId);
            // An unknown id gives null rather than an empty object, so callers must check for it.
            if (data.Tables[0].Rows.Count == 0)
                return null;
            DataRow row = data.Tables[0].Rows[0];
            return new WorkflowViewMeta
            {
                Id = Convert.ToInt32(row["WorkflowID"]),
                Name = row["Name"].ToString(),
                WorkflowType = (Workflowtype)Convert.ToInt32(row["WorkflowType"]),
                NumberOfStates = Convert.ToInt32(row["NumberOfStates"])
            };
        }

        // the workflow's states in their order (the ordinary states by SortOrder, then the special ones with SortOrder -1)
        public static List<WorkflowStateViewMeta> GetAllWorkflowStates(int workflowId)
        {
            // The CASE sorts negative SortOrders after all others, and StateID breaks ties. For
            // example, sort orders 2, -1 and 1 come back as 1, 2, -1. SmallestSortOrder is the
            // same on every row, and it is NULL when the workflow has only special states.
            DataSet data = DataAccess.ExecuteDataSet(@"SELECT StateID, Title, SortOrder, WorkflowStateType, AllUserEdit, ApproveText, ApproveHelpText, RejectText, RejectHelpText,
                (SELECT MIN(SortOrder) FROM LanraVexNews_WorkflowStates m WHERE m.WorkflowID = s.WorkflowID AND m.SortOrder > -1) AS SmallestSortOrder
                FROM LanraVexNews_WorkflowStates s WHERE WorkflowID = @p0
                ORDER BY CASE WHEN SortOrder < 0 THEN 1 ELSE 0 END, SortOrder, StateID", workflowId);
            // The roles of all the workflow's states come from one query and are split per state
            // below. A state with no role rows gets an empty list, not null.
            DataSet roles = DataAccess.ExecuteDataSet(@"SELECT r.StateID, r.RoleName FROM LanraVexNews_WorkflowStateRoles r
                JOIN LanraVexNews_WorkflowStates s ON s.StateID = r.StateID WHERE s.WorkflowID = @p0", workflowId);

            List<WorkflowStateViewMeta> states = new List<WorkflowStateViewMeta>();
            foreach (DataRow row in data.Tables[0].Rows)
            {
                int stateId = Convert.ToInt32(row["StateID"]);
                // Every state starts as Pending, unpublished and with Id 0.
                // GetArticleWorkflowStates overwrites these values only for states where the
                // article has a row. A NULL SmallestSortOrder becomes 0.
                states.Add(new WorkflowStateViewMeta
                {
                    StateId = stateId,
                    Title = row["Title"].ToString(),
                    SortOrder = Convert.ToInt32(row["SortOrder"]),
                    SmallestSortOrder = row["SmallestSortOrder"] == DBNull.Value ? 0 : Convert.ToInt32(row["SmallestSortOrder"]),
                    WorkflowStateType = (WorkflowStateType)Convert.ToInt32(row["WorkflowStateType"]),
                    AllUserEdit = Convert.ToBoolean(row["AllUserEdit"]),
                    ApproveText = row["ApproveText"] as string,
                    ApproveHelpText = row["ApproveHelpText"] as string,
                    RejectText = row["RejectText"] as string,
                    RejectHelpText = row["RejectHelpText"] as string,
                    Roles = roles.Tables[0].Rows.Cast<DataRow>().Where(r => Convert.ToInt32(r["StateID"]) == stateId).Select(r => r["RoleName"].ToString()).ToList(),
                    StateStatus = ArticleWorkflowStateStatus.Pending,
                    IsUnpublishedArticleState = true
                });
            }
            return states;
        }

        // the workflow's states with the article's place in each: a state it has not reached, or was sent back from,
        // is pending; CanuserApprove tells whether the user is in one of the state's roles
        public static List<WorkflowStateViewMeta> GetArticleWorkflowStates(int workflowId, int articleId, int userId)
        {
            List<WorkflowStateViewMeta> states = GetAllWorkflowStates(workflowId);

            DataSet rows = DataAccess.ExecuteDataSet("SELECT ArticleWorkflowStateID, StateID, Status FROM LanraVexNews_ArticleWorkflowStates WHERE ArticleID = @p0", articleId);
            // Edits are sorted by DateCreate, so LastOrDefault below finds the latest edit of a
            // state and each state's WorkflowArticleState list is in time order.
            DataSet edits = DataAccess.ExecuteDataSet(@"SELECT e.ArticleWorkflowStateID, e.UserID, e.EditStatus, e.DateCreate, r.Status
                FROM LanraVexNews_ArticleWorkflowStateUserEdits e JOIN LanraVexNews_ArticleWorkflowStates r ON r.ArticleWorkflowStateID = e.ArticleWorkflowStateID
                WHERE r.ArticleID = @p0 ORDER BY e.DateCreate", articleId);

            // The portal is the article's own, and it is 0 when the query returns no value.
            int portalId = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT PortalID FROM LanraVexNews_Articles WHERE ArticleID = @p0", articleId) ?? 0);
            UserController users = new UserController();
            // A userId of 0 or less gives no user, so CanuserApprove stays false for every state.
            UserInfo user = userId > 0 ? users.GetUser(portalId, userId) : null;

            foreach (WorkflowStateViewMeta state in states)
            {
                // A superuser can approve in any state. Anyone else must be in one of the state's
                // role names, so a state with no roles can be approved only by superusers.
                state.CanuserApprove = user != null && (user.IsSuperUser || state.Roles.Any(user.IsInRole));

                DataRow row = rows.Tables[0].Rows.Cast<DataRow>().FirstOrDefault(r => Convert.ToInt32(r["StateID"]) == state.StateId);
                // A state with no row for the article keeps its defaults from
                // GetAllWorkflowStates: Pending, unpublished and Id 0.
                if (row == null)
                    continue;

                state.Id = Convert.ToInt32(row["ArticleWorkflowStateID"]);
                ArticleWorkflowStateStatus status = (ArticleWorkflowStateStatus)Convert.ToInt32(row["Status"]);
                // Created, Pending and Approved rows count as reached. Only Rejected needs the
                // extra check below.
                state.IsUnpublishedArticleState = status == ArticleWorkflowStateStatus.Rejected;
                state.StateStatus = status;
                if (status == ArticleWorkflowStateStatus.Rejected)
                {
                    // a state whose last user rejected the article waits for it again; the author's state of a new article (left as rejected, its user approving) is done
                    DataRow last = edits.Tables[0].Rows.Cast<DataRow>().LastOrDefault(e => Convert.ToInt32(e["ArticleWorkflowStateID"]) == state.Id);
                    // A rejected row with no edits at all also counts as sent back. Worked case:
                    // the edits Approved then Rejected give Pending, and a last edit of Approved
                    // gives Approved.
                    bool sentBack = last == null || (ArticleWorkflowStateEditedStatus)Convert.ToInt32(last["EditStatus"]) == ArticleWorkflowStateEditedStatus.Rejected;
                    state.StateStatus = sentBack ? ArticleWorkflowStateStatus.Pending : ArticleWorkflowStateStatus.Approved;
                    state.IsUnpublishedArticleState = sentBack;
                }

                // Each entry keeps the row's stored status, not the adjusted StateStatus, so a
                // sent-back state's entries still read Rejected.
                foreach (DataRow edit in edits.Tables[0].Rows.Cast<DataRow>().Where(e => Convert.ToInt32(e["ArticleWorkflowStateID"]) == state.Id))
                {
                    int editorId = Convert.ToInt32(edit["UserID"]);
                    // When a user can't be found, the entry shows their numeric id as the display
                    // name.
                    UserInfo editor = users.GetUser(portalId, editorId);
                    state.WorkflowArticleState.Add(new WorkflowArticleState
                    {
                        ArticleId = articleId,
                        StateId = state.StateId,
                        Status = status,
                        FinishedByUserId = editorId,
                        FinishedByUserDisplayName = editor == null ? editorId.ToString() : editor.DisplayName,
                        StateTitle = state.Title,
                        EditStatus = (ArticleWorkflowStateEditedStatus)Convert.ToInt32(edit["EditStatus"]),
                        DateCreate = Convert.ToDateTime(edit["DateCreate"])
                    });
                }
            }
            return states;
        }

        // sets the article's status in the state, adding its row when it has none; returns the row's id
        public static int InsertUpdateArticleWorkflowState(WorkflowArticleState state)
        {
            // The insert is skipped when it would break a uniqueness constraint of the table. The
            // update then writes the status, the user and the current UTC time whether the row is
            // new or existing, so DateCreate is reset on every call.
            DataAccess.ExecuteNonQuery("INSERT OR IGNORE INTO LanraVexNews_ArticleWorkflowStates (ArticleID, StateID, Status, FinishedByUserID, DateCreate) VALUES (@p0, @p1, @p2, @p3, @p4)",
                state.ArticleId, state.StateId, (int)state.Status, state.FinishedByUserId, DateTime.UtcNow);
            DataAccess.ExecuteNonQuery("UPDATE LanraVexNews_ArticleWorkflowStates SET Status = @p2, FinishedByUserID = @p3, DateCreate = @p4 WHERE ArticleID = @p0 AND StateID = @p1",
                state.ArticleId, state.StateId, (int)state.Status, state.FinishedByUserId, DateTime.UtcNow);
            return Convert.ToInt32(DataAccess.ExecuteScalar("SELECT ArticleWorkflowStateID FROM LanraVexNews_ArticleWorkflowStates WHERE ArticleID = @p0 AND StateID = @p1",
                state.ArticleId, state.StateId));
        }

        public static void InsertArticleWorkflowStateUserEdit(int articleWorkflowStateId, int userId, ArticleWorkflowStateEditedStatus editStatus)
        {
            // Every call adds a new row, and nothing is replaced. GetArticleWorkflowStates uses
            // the latest row to decide whether a rejected state was sent back.
            DataAccess.ExecuteNonQuery("INSERT INTO LanraVexNews_ArticleWorkflowStateUserEdits (ArticleWorkflowStateID, UserID, EditStatus, DateCreate) VALUES (@p0, @p1, @p2, @p3)",
                articleWorkflowStateId, userId, (int)editStatus, DateTime.UtcNow);
        }

        public static void InsertArticleWorkflowStateLog(WorkflowArticleStateLog log)
        {
            // DateFinished is taken from the caller, while edits and state rows are stamped with
            // the current UTC time.
            DataAccess.ExecuteNonQuery("INSERT INTO LanraVexNews_ArticleWorkflowStateLog (ArticleID, StateID, UserID, EditStatus, DateFinished) VALUES (@p0, @p1, @p2, @p3, @p4)",
                log.ArticleId, log.StateId, log.UserId, (int)log.EditStatus, log.DateFinished);
        }

        // the article leaves its workflow: what its users did in each state goes to the log
        public static void CopyFromArticleWorkflowStateToLog(int articleId)
        {
            // One log row is written per user edit, dated by the edit. A state row with no edits
            // leaves nothing in the log.
            DataAccess.ExecuteNonQuery(@"INSERT INTO LanraVexNews_ArticleWorkflowStateLog (ArticleID, StateID, UserID, EditStatus, DateFinished)
                SELECT r.ArticleID, r.StateID, e.UserID, e.EditStatus, e.DateCreate
                FROM LanraVexNews_ArticleWorkflowStateUserEdits e JOIN LanraVexNews_ArticleWorkflowStates r ON r.ArticleWorkflowStateID = e.ArticleWorkflowStateID
                WHERE r.ArticleID = @p0 ORDER BY e.DateCreate", articleId);
        }

        public static void DeleteAllArticleWorkflowStates(int articleId)
        {
            // The edits must be deleted first, because they are found through the state rows.
            // Reversing the two deletes would leave the subquery empty, and the edits would stay
            // behind.
            DataAccess.ExecuteNonQuery(@"DELETE FROM LanraVexNews_ArticleWorkflowStateUserEdits WHERE ArticleWorkflowStateID IN
                (SELECT ArticleWorkflowStateID FROM LanraVexNews_ArticleWorkflowStates WHERE ArticleID = @p0)", articleId);
            DataAccess.ExecuteNonQuery("DELETE FROM LanraVexNews_ArticleWorkflowStates WHERE ArticleID = @p0", articleId);
        }

        public static void UpdateArticleWorkflowId(int articleId, int workflowId)
        {
            // Only the article's workflow id changes here; its existing state rows are left
            // untouched.
            DataAccess.ExecuteNonQuery("UPDATE LanraVexNews_Articles SET WorkflowId = @p1 WHERE ArticleID = @p0", articleId, workflowId);
        }
    }
}
