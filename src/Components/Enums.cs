/*
 * Holds a byte-backed up/down direction, Down 0 and Up 1.
 */
namespace EvriRen.Modules.LanraVexNews
{
    public static class Enums
    {
        public enum UpOrDown : byte
        {
            Down = 0,
            Up = 1
        }
    }
}
