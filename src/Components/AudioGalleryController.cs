using System;

namespace EvriRen.Modules.LanraVexNews
{
    public class AudioGalleryController
    {
        const string Table = "LanraVexNews_AudioGallerySettings";

        [Serializable]
        public class AudioGallerySettings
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

            public AudioGallerySettings()
            {
                ThumbWidth = 100;
                ThumbHeight = 100;
                NumOfColumns = 4;
                ItemsPerPage = 20;
                GalleryTheme = "Light";
            }
        }

        public AudioGallerySettings GetSettings(int portalId, int? moduleId, int? articleId)
        {
            return GallerySettingsStore.Load<AudioGallerySettings>(Table, portalId, moduleId, articleId);
        }

        public void InsertUpdateSettings(AudioGallerySettings settings)
        {
            GallerySettingsStore.Save(Table, settings, settings.PortalID, settings.ModuleID, settings.ArticleID);
        }
    }
}
