using System;

namespace EvriRen.Modules.LanraVexNews.Documents
{
    [Serializable]
    public class DocumentTemp
    {
    }
}
