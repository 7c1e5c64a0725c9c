namespace EvriRen.Modules.LanraVexNews
{
    public static class PortalInitialCore
    {
        public static class cDefaultValues
        {
            // the value of a list's first (default) item
            public const string pListItemDefaultValue = "0";
        }
    }
}
