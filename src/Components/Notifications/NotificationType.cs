namespace EvriRen.Modules.LanraVexNews.Notifications
{
    // why users are told about an article: it waits for their approval, it was rejected, it was published
    public enum NotificationType
    {
        Approval = 0,
        Reject = 1,
        Published = 2
    }
}
