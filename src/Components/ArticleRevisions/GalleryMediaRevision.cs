namespace EvriRen.Modules.LanraVexNews.ArticleRevisions
{
    // a picture of the article's gallery as the revision has it
    public class GalleryMediaRevision
    {
        public int PictureID { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public int Position { get; set; }
        public bool ShowMedia { get; set; }
        public bool Deleted { get; set; }
    }
}
