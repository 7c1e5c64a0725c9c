using System;

namespace EvriRen.Modules.LanraVexNews.CustomFields
{
    [Serializable]
    public class CFLastTriggerdByList
    {
    }
}
