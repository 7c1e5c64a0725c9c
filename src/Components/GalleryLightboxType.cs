namespace EvriRen.Modules.LanraVexNews
{
    // the values of rblGalleryLightbox, in the order of its items
    public enum GalleryLightboxType
    {
        None = 0,
        PrettyPhoto = 1,
        GalleryLightbox = 2,
        OpenInGravityGallery = 3,
        GravityLightbox = 4
    }
}
