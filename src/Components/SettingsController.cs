using System;

namespace EvriRen.Modules.LanraVexNews
{
    public class SettingsController
    {
        [Serializable]
        public class NewsSettings
        {
        }

        [Serializable]
        public class NewsModuleSettings : NewsSettings
        {
        }

        [Serializable]
        public class NewsPortalSettings
        {
        }
    }
}
