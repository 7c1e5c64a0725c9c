namespace EvriRen.Modules.LanraVexNews.CustomFields
{
    // names shared by the file upload custom field's controls, its state in hfUploadFieldState and its folder
    public static class Utils
    {
        public const string DataFolderName = "LanraVexNews/Articles/";
        public const string FilesFolderName = "/Files/";
        public const string NameIndicatorExistingUploadField = ";";
        public const string NoFileChooseOption = "0";
        public const string AttachIndicatorExisting = "_change";
        public const string FileNameTxtPrefix = "File: ";
    }
}
