/*
 * A serializable pair of a tag's id and name.
 */
using System;

namespace EvriRen.Modules.LanraVexNews
{
    [Serializable]
    public class Tag
    {
        public int TagId { get; set; }
        public string Name { get; set; }
    }
}
