namespace EvriRen.Modules.LanraVexNews.Documents
{
    // file types a document's file may not be replaced with (compared with Path.GetExtension(...).ToLower())
    public static class DocumentFileTypes
    {
        public const string OBJFileExtNoPeriod = ".obj";
        public const string XMLFileExtNoPeriod = ".xml";
        public const string XMLFileAttachmentExtNoPeriod = ".xsn";
    }
}
