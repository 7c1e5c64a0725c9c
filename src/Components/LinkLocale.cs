/*
 * Pairs a link's ID with one locale code.
 */
namespace EvriRen.Modules.LanraVexNews
{
    public class LinkLocale
    {
        public int LinkID { get; set; }
        public string LocaleCode { get; set; }
    }
}
