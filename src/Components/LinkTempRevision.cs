namespace EvriRen.Modules.LanraVexNews
{
    // a link of the article as the revision has it
    public class LinkTempRevision
    {
        public LinkTemp LinkTemp { get; set; }
        public int Position { get; set; }
        public bool Deleted { get; set; }
    }
}
