namespace EvriRen.Modules.LanraVexNews
{
    // whether the approve box of a direct publish workflow starts checked for a new article
    public enum DirectPublishState
    {
        NotApprovedAsDefault = 0,
        ApprovedAsDefault = 1
    }
}
