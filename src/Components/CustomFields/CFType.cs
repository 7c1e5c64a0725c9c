namespace EvriRen.Modules.LanraVexNews.CustomFields
{
    // the kinds of field that other fields can depend on
    public enum CFType
    {
        DropDownList = 20,
        CheckBoxList = 23
    }

    // what a template group is for: the fields of articles, or the fields of an event registration
    public enum CFTemplateType
    {
        Group = 1,
        Articles = 2
    }
}
