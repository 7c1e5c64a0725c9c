namespace EvriRen.Modules.LanraVexNews
{
    // a row of the per-article user permissions grid
    public class ArticleCustomPermissionByUser
    {
        public int UserId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// each flag is one permission column of the grid and stays false until set.
        /// </summary>
        public bool Show { get; set; }
        public bool Edit { get; set; }
        public bool EventRegistration { get; set; }
        public bool DocumentDownload { get; set; }
    }
}
