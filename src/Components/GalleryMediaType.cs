/*
 * Two kinds of gallery media, with fixed numeric values.
 */
namespace EvriRen.Modules.LanraVexNews
{
    public enum GalleryMediaType
    {
        Image = 0,
        Video = 1
    }
}
