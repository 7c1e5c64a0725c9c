namespace EvriRen.Modules.LanraVexNews
{
    public static partial class DataAccess
    {
        // one occurrence of a recurring event, with its own content (NewsDataController.DeleteRecurringEvent)
        public static void DeleteRecurringEvent(int articleId, int recurringId)
        {
            ExecuteNonQuery("DELETE FROM LanraVexNews_EventsRecurringContent WHERE ArticleID = @p0 AND RecurringID = @p1", articleId, recurringId);
            ExecuteNonQuery("DELETE FROM LanraVexNews_EventsRecurring WHERE ArticleID = @p0 AND RecurringID = @p1", articleId, recurringId);
        }
    }
}
