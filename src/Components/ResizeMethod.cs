/*
 * Names two image resize methods, stored as 0 and 1.
 */
namespace EvriRen.Modules.LanraVexNews
{
    public enum ResizeMethod
    {
        Proportional = 0,
        Crop = 1
    }
}
