/*
 * Records which parent field and which selected choice, or comma list of choices, last filled a
 * dependent field. Two records compare equal when all five properties match.
 */
using System;

namespace EvriRen.Modules.LanraVexNews.CustomFields
{
    // a dependent field and the parent choice that last filled it
    [Serializable]
    public class CFLastTriggerdByList
    {
        public int CustomFieldTypeID { get; set; }
        public int TriggerdByCustomFieldID { get; set; }
        public int TriggerdBySelectedValue { get; set; }
        public string TriggerdBySelectedValues { get; set; }
        public int TriggeredCustomFieldID { get; set; }

        public override bool Equals(object obj)
        {
            CFLastTriggerdByList other = obj as CFLastTriggerdByList;
            return other != null && other.CustomFieldTypeID == CustomFieldTypeID && other.TriggerdByCustomFieldID == TriggerdByCustomFieldID
                && other.TriggerdBySelectedValue == TriggerdBySelectedValue && other.TriggerdBySelectedValues == TriggerdBySelectedValues
                && other.TriggeredCustomFieldID == TriggeredCustomFieldID;
        }

        /// <summary>
        /// Mixes only the two field ids. Records equal under Equals have the same ids and so the
        /// same hash, while records that differ only in the selected values collide.
        /// </summary>
        public override int GetHashCode()
        {
            return TriggeredCustomFieldID ^ (TriggerdByCustomFieldID << 16);
        }
    }
}
