namespace EvriRen.Modules.LanraVexNews.Administration
{
    public partial class AddEditArticle
    {
        // journal posts are made for, and seen by, the portal's registered users
        private bool CheckUserIsInJournalViewRole()
        {
            return UserId != -1 && UserInfo.IsInRole("Registered Users");
        }
    }
}
