/*
 * Video gallery controller that uses the base media gallery logic, given the name
 * LanraVexNews_VideoGallerySettings, and adds no members.
 */
using System;

namespace EvriRen.Modules.LanraVexNews
{
    public class VideoGalleryController : MediaGalleryController<VideoGalleryController.VideoGallerySettings>
    {
        public VideoGalleryController() : base("LanraVexNews_VideoGallerySettings")
        {
        }

        [Serializable]
        public class VideoGallerySettings : MediaGallerySettings
        {
        }
    }
}
