using System;

namespace EvriRen.Modules.LanraVexNews.Common.Settings
{
    // a news category linked to an item of another module (a forum of the simple forum)
    [Serializable]
    public class NewsCategoryLink
    {
        public int NewsCategoryId { get; set; }
        /// <summary>
        /// the forum of the other module that this news category is linked to.
        /// </summary>
        public int ForumId { get; set; }
    }
}
