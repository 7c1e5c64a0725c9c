/*
 * A template group as listed: its id and its name.
 */
using System;

namespace EvriRen.Modules.LanraVexNews.CustomFields
{
    [Serializable]
    public class CfTemplateItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
