namespace EvriRen.Modules.LanraVexNews
{
    public static class Utility
    {
        // the folder, under the portal's home folder, of the articles' original photos (one folder per article)
        public static string GetOriginalPhotoFolderPath()
        {
            // The path ends in "/", so an article's folder name is appended directly.
            return DynamicSharedConstants.ArticleImagesFolder + "Originals/";
        }
    }
}
