using System;

namespace EvriRen.Modules.LanraVexNews.Events
{
    [Serializable]
    public class ArticleEvent
    {
    }
}
