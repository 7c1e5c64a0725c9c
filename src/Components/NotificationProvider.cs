namespace EvriRen.Modules.LanraVexNews
{
    // how the module tells users about articles: DNN's notifications, e-mail, or both
    public enum NotificationProvider
    {
        Dnn = 0,
        Smtp = 1,
        Both = 2
    }
}
