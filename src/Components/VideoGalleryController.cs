using System;

namespace EvriRen.Modules.LanraVexNews
{
    public class VideoGalleryController
    {
        const string Table = "LanraVexNews_VideoGallerySettings";

        [Serializable]
        public class VideoGallerySettings
        {
            public int PortalID { get; set; }
            public int? ModuleID { get; set; }
            public int? ArticleID { get; set; }
            public int ThumbWidth { get; set; }
            public int ThumbHeight { get; set; }
            public int NumOfColumns { get; set; }
            public int ItemsPerPage { get; set; }
            public string GalleryTheme { get; set; }
            public bool ShowTitle { get; set; }
            public bool ShowDescription { get; set; }

            public VideoGallerySettings()
            {
                ThumbWidth = 100;
                ThumbHeight = 100;
                NumOfColumns = 4;
                ItemsPerPage = 20;
                GalleryTheme = "Light";
            }
        }

        public VideoGallerySettings GetSettings(int portalId, int? moduleId, int? articleId)
        {
            return GallerySettingsStore.Load<VideoGallerySettings>(Table, portalId, moduleId, articleId);
        }

        public void InsertUpdateSettings(VideoGallerySettings settings)
        {
            GallerySettingsStore.Save(Table, settings, settings.PortalID, settings.ModuleID, settings.ArticleID);
        }
    }
}
