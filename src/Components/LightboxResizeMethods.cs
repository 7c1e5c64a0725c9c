/*
 * Thumbnail resize choices, saved in lightbox settings as their integer values.
 */
namespace EvriRen.Modules.LanraVexNews
{
    public enum LightboxResizeMethods
    {
        Proportional = 0,
        Crop = 1
    }
}
