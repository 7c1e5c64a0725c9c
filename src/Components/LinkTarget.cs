/*
 * Byte values that NewsLinksDB stores in a link's Target column.
 */
namespace EvriRen.Modules.LanraVexNews
{
    public enum LinkTarget : byte
    {
        Self = 0,
        NewWindow = 1,
        Popup = 2
    }
}
