using System;

namespace EvriRen.Modules.LanraVexNews
{
    [Serializable]
    public class LinkTemp
    {
    }
}
