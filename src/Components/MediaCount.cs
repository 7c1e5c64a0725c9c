/*
 * Holds separate counts of images and of videos.
 */
namespace EvriRen.Modules.LanraVexNews
{
    public class MediaCount
    {
        public int ImageCount { get; set; }
        public int VideoCount { get; set; }
    }
}
