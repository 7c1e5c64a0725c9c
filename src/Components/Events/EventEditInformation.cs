namespace EvriRen.Modules.LanraVexNews.Events
{
    // what the stored event allows the editor to change
    public class EventEditInformation
    {
        public bool IsRecurring { get; set; }
        public bool ReccuringInEditMode { get; set; }
        public bool HasRegistratedUsers { get; set; }
    }
}
