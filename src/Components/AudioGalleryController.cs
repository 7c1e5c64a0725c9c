/*
 * Gives the audio gallery its own settings type, handled by the shared media gallery base under
 * LanraVexNews_AudioGallerySettings.
 */
using System;

namespace EvriRen.Modules.LanraVexNews
{
    public class AudioGalleryController : MediaGalleryController<AudioGalleryController.AudioGallerySettings>
    {
        public AudioGalleryController() : base("LanraVexNews_AudioGallerySettings")
        {
        }

        [Serializable]
        public class AudioGallerySettings : MediaGallerySettings
        {
        }
    }
}
