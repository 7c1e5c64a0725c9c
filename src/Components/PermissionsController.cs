using System;

namespace EvriRen.Modules.LanraVexNews
{
    public class PermissionsController
    {
        [Serializable]
        public class Permissions
        {
        }
    }
}
