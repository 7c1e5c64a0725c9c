/*
 * Fills the article editor's gallery settings controls from the saved settings of whichever
 * gallery type applies. The type comes from the article being edited or from the module settings.
 * For each recognised type, that gallery's controller is asked for settings keyed by portal,
 * module and GallerySettingsArticleId, and the values are copied into textboxes, checkboxes, radio
 * lists and dropdowns. The module flag LanraVexGalleryIntegrationPMSource decides whether the
 * module id or null is passed. Some branches call selected-index-changed handlers directly after
 * setting a value, so that the handler runs just as it would when the user changes the selection.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using Newtonsoft.Json;
using TweetSharp;
using DotNetNuke.Services.FileSystem;
using DotNetNuke.Common;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Security.Permissions;
using EvriRen.Modules.LanraVexnews.Library;
using Facebook;


using DotNetNuke.Entities.Tabs;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Web.Client.ClientResourceManagement;
using DotNetNuke.Framework;
using DotNetNuke.Web.Client.ClientResourceManagement;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Common.Utilities;



namespace EvriRen.Modules.LanraVexNews.Administration
{
    public partial class AddEditArticle : LanraVexnews.Library.AdminModuleBase
    {


        /// <summary>
        /// Reads stored settings and writes them into the form without saving anything; an
        /// unmatched display type or a null settings result leaves the controls as they already
        /// were.
        /// </summary>
        private void LoadGallerySettings()
        {

            //load lanravex gallery integration            
            // an article's own display type (as the list and the saves write it), else the module's
            switch (IsArticleEditMode ? Article_EDITING.GalleryDisplayType : GetModuleSettings().GalleryDisplayData)
            {
                // Each gallery is matched by two strings, a compact key and a spaced display name,
                // so either stored form selects the same branch; for example "Gravity Gallery" and
                // "GravityGallery" both land here.
                case "GravityGallery":
                case "Gravity Gallery":
                    GravityGallerySettings g = null;
                    // When the flag is true the module id is passed as null, so settings are read
                    // without a module id; otherwise they are read for this module. The same
                    // choice is repeated in every branch below.
                    if (GetModuleSettings().LanraVexGalleryIntegrationPMSource)
                    {
                        g = GravityGalleryController.LoadSettings(PortalId, null, GallerySettingsArticleId);
                    }
                    else
                    {
                        g = GravityGalleryController.LoadSettings(PortalId, ModuleId, GallerySettingsArticleId);
                    }

                    // Unlike the other branches this one has no try/catch, so an exception from
                    // loading or from setting a list value propagates to the caller.
                    if (g != null)
                    {
                        tbGravityGalleryThumbnailWidth.Text = g.ThumbnailWidth.ToString();
                        tbGravityGalleryThumbnailHeight.Text = g.ThumbnailHeight.ToString();
                        tbGravityGalleryItemsPerPage.Text = g.ItemsPerPage.ToString();
                        tbGravityGalleryJpegQuality.Text = g.JpegQuality.ToString();
                        // The template is set only if the dropdown contains it, since assigning a
                        // SelectedValue that is not among the items throws in ASP.NET list
                        // controls.
                        if (ddlGravityGallerySelectTemplate.Items.FindByValue(g.Template) != null)
                        {
                            ddlGravityGallerySelectTemplate.SelectedValue = g.Template;
                        }

                        // Enum values are cast to int and turned into strings, so the radio items'
                        // values must be the numeric enum values; for example a value of 2 selects
                        // the item whose value is "2". This assignment is not checked against the
                        // items first.
                        rblGalleryLightbox.SelectedValue = ((int)g.GalleryLightbox).ToString();
                        cbGravityGalleryEnablePagination.Checked = g.EnablePagination;
                        rblGravityGalleryResizeMethod.SelectedValue = ((int)g.ThumbnailResizeMethod).ToString();
                        cbGravityGalleryDisplayTitle.Checked = g.DisplayTitle;
                        cbGravityGalleryDisplayDescription.Checked = g.DisplayDescription;
                        cbGravityGalleryDisplayTitleInLightbox.Checked = g.DisplayTitleInLightbox;
                        cbGravityGalleryDisplayDescriptionInLightbox.Checked = g.DisplayDescriptionInLightbox;

                    }
                    break;
                case "Lightbox":
                case "Lightbox Gallery":
                    try
                    {
                        // The freshly created settings object is replaced by whatever GetSettings
                        // returns, so the null check below tests the returned value, not this
                        // default.
                        LightboxController lcontroller = new LightboxController();
                        LightboxController.LightboxSettings lsettings = new LightboxController.LightboxSettings();
                        

                        if (GetModuleSettings().LanraVexGalleryIntegrationPMSource)
                        {
                            lsettings = lcontroller.GetSettings(PortalId, null, GallerySettingsArticleId);
                        }
                        else
                        {
                            lsettings = lcontroller.GetSettings(PortalId, ModuleId, GallerySettingsArticleId);
                        }


                        if (lsettings != null)
                        {
                            cbGIDisplayItemTitleLightBox.Checked = lsettings.ShowLightBoxTitle;
                            cbGIDisplayItemDescriptionLightBox.Checked = lsettings.ShowLightBoxDescription;
                            cbGIDisplayItemTitle.Checked = lsettings.ShowTitle;
                            cbGIDisplayItemDescription.Checked = lsettings.ShowDescription;
                            tbGIThumbnailWidth.Text = lsettings.ThumbWidth.ToString();
                            tbGIThumbnailHeight.Text = lsettings.ThumbHeight.ToString();
                            tbGIJpegQuality.Text = lsettings.JpegQuality.ToString();
                            tbGIItemsPerPage.Text = lsettings.ItemsPerPage.ToString();
                            tbNumberOfColumns.Text = lsettings.NumOfColumns.ToString();
                            // The lightbox gallery shares the generic GI textboxes and checkboxes
                            // with the audio and video branches, plus its own resize method,
                            // lightbox choice, layout and theme.
                            rblLightboxGalleryResizeMethod.SelectedValue = lsettings.ThumbnailResizeMethod.ToString();
                            rblGalleryLightbox.SelectedValue = ((int)lsettings.GalleryLightbox).ToString();
                            // The boolean maps onto the two layout items: true selects
                            // "Responsive" and false selects "FixedWidth".
                            rblFixedResponsiveLayoutTypeSelect.SelectedValue = lsettings.Responsive ? "Responsive" : "FixedWidth";
                            // The handler is invoked with null sender and arguments after the
                            // layout is set, so it must not rely on either parameter.
                            rblFixedResponsiveLayoutTypeSelect_SelectedIndexChanged(null, null);
                            if (ddlGalleryTheme.Items.FindByValue(lsettings.GalleryTheme) != null)
                            {
                                ddlGalleryTheme.SelectedValue = lsettings.GalleryTheme;
                            }

                        }                        
                    }
                    catch (Exception ex)
                    {
                        // Any failure in this branch, including an invalid SelectedValue, is
                        // logged with this description and the remaining fields stay as they were.
                        LogError(ex, "Loading the lightbox gallery settings");
                    }
                    break;
                case "Chamelon":
                case "Chameleon Slider":
                    try
                    {
                        ChameleonController cController = new ChameleonController();
                        ChameleonController.ChameleonSettings cSettings = new ChameleonController.ChameleonSettings();
                        if (GetModuleSettings().LanraVexGalleryIntegrationPMSource)
                        {                            
                            cSettings = cController.GetSettings(PortalId, null, GallerySettingsArticleId, false);
                        }
                        else
                        {
                            cSettings = cController.GetSettings(PortalId, ModuleId, GallerySettingsArticleId, false);
                        }

                        if (cSettings != null)
                        {
                            // The layout and its handler run before the size fields are filled, so
                            // those values are written after the handler has run.
                            rblFixedResponsiveLayoutTypeSelect.SelectedValue = cSettings.Responsive ? "Responsive" : "FixedWidth";
                            rblFixedResponsiveLayoutTypeSelect_SelectedIndexChanged(null, null);
                            tbxGalleryWidth.Text = cSettings.MainImageWidth.ToString();
                            tbxGalleryHeight.Text = cSettings.MainImageHeight.ToString();
                            // The Chameleon layout is assigned without first checking that the
                            // dropdown contains the value.
                            ddlChameleonLayout.SelectedValue = cSettings.Template;
                            rblChameleonResizeMethod.SelectedValue = cSettings.MainImageResizeMode.ToString();
                            tbxChameleonResponsiveMainImageWidth.Text = cSettings.ResponsiveMainImageWidth.ToString();
                            tbxChameleonResponsiveMainImageHeight.Text = cSettings.ResponsiveMainImageHeight.ToString();
                            tbChameleonJpegQuality.Text = cSettings.JpegQuality.ToString();

                            // HeightReference is converted to its numeric string both for the
                            // lookup and the assignment, so the lookup and the selection use the
                            // same value.
                            if (ddlChameleonGalleryHeightType.Items.FindByValue(((int)cSettings.HeightReference).ToString()) != null)
                            {
                                ddlChameleonGalleryHeightType.SelectedValue = ((int)cSettings.HeightReference).ToString();
                            }
                            // The handler runs whether or not the stored value was found, so it
                            // works from whatever item the dropdown currently has selected.
                            ddlChameleonGalleryHeightType_SelectedIndexChanged(null, null);

                            if (ddlChameleonGalleryThemeSelect.Items.FindByValue(cSettings.Theme) != null)
                            {
                                ddlChameleonGalleryThemeSelect.SelectedValue = cSettings.Theme;
                            }
                            // Runs after the theme is chosen and before the theme style is set, so
                            // the style lookup below happens after the handler has run.
                            ddlChameleonGalleryThemeSelect_SelectedIndexChanged(null, null);
                            rblGalleryLightbox.SelectedValue = ((int)cSettings.GalleryLightbox).ToString();
                            // The theme style is set only if present in the styling dropdown,
                            // which the theme handler runs just before.
                            if (ddlChameleonGalleryThemeSelectStyling.Items.FindByValue(cSettings.ThemeStyle) != null)
                            {
                                ddlChameleonGalleryThemeSelectStyling.SelectedValue = cSettings.ThemeStyle;
                            }

                        }
                        else
                        {
                            // With no stored settings the theme handler still runs, using the
                            // dropdown's current theme selection.
                            ddlChameleonGalleryThemeSelect_SelectedIndexChanged(null, null);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogError(ex, "Loading the Chameleon slider settings");
                    }
                    break;
                case "AudioGallery":
                case "LanraVex AudioGallery":

                    try
                    {
                        // The audio gallery reuses the generic GI controls but sets only title,
                        // description, thumbnail size, paging, columns and theme; lightbox-only
                        // fields keep their existing values.
                        AudioGalleryController audioC = new AudioGalleryController();
                        AudioGalleryController.AudioGallerySettings audioS = new AudioGalleryController.AudioGallerySettings();
                        if (GetModuleSettings().LanraVexGalleryIntegrationPMSource)
                        {
                            audioS = audioC.GetSettings(PortalId, null, GallerySettingsArticleId);
                        }
                        else
                        {
                            audioS = audioC.GetSettings(PortalId, ModuleId, GallerySettingsArticleId);
                        }
                        if (audioS != null)
                        {
                            cbGIDisplayItemTitle.Checked = audioS.ShowTitle;
                            cbGIDisplayItemDescription.Checked = audioS.ShowDescription;
                            tbGIThumbnailWidth.Text = audioS.ThumbWidth.ToString();
                            tbGIThumbnailHeight.Text = audioS.ThumbHeight.ToString();
                            tbGIItemsPerPage.Text = audioS.ItemsPerPage.ToString();
                            tbNumberOfColumns.Text = audioS.NumOfColumns.ToString();
                            // The theme is applied only when the dropdown already contains it,
                            // otherwise the current selection is kept.
                            if (ddlGalleryTheme.Items.FindByValue(audioS.GalleryTheme) != null)
                            {
                                ddlGalleryTheme.SelectedValue = audioS.GalleryTheme;
                            }
                        }

                    }
                    catch (Exception ex)
                    { 
                        LogError(ex, "Loading the audio gallery settings");
                    }

                    break;
                case "VideoGallery":
                case "LanraVex VideoGallery":
                    try
                    {
                        // Same field set and flow as the audio branch, read through the video
                        // controller.
                        VideoGalleryController videoC = new VideoGalleryController();
                        VideoGalleryController.VideoGallerySettings videoS = new VideoGalleryController.VideoGallerySettings();
                        if (GetModuleSettings().LanraVexGalleryIntegrationPMSource)
                        {
                            videoS = videoC.GetSettings(PortalId, null, GallerySettingsArticleId);
                        }
                        else
                        {
                            videoS = videoC.GetSettings(PortalId, ModuleId, GallerySettingsArticleId);
                        }
                        if (videoS != null)
                        {
                            cbGIDisplayItemTitle.Checked = videoS.ShowTitle;
                            cbGIDisplayItemDescription.Checked = videoS.ShowDescription;
                            tbGIThumbnailWidth.Text = videoS.ThumbWidth.ToString();
                            tbGIThumbnailHeight.Text = videoS.ThumbHeight.ToString();
                            tbGIItemsPerPage.Text = videoS.ItemsPerPage.ToString();
                            tbNumberOfColumns.Text = videoS.NumOfColumns.ToString();
                            if (ddlGalleryTheme.Items.FindByValue(videoS.GalleryTheme) != null)
                            {
                                ddlGalleryTheme.SelectedValue = videoS.GalleryTheme;
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        LogError(ex, "Loading the video gallery settings");
                    }
                    break;
                   
                // Any other display type, including an empty one, falls through without touching
                // the controls.
                default:
                    break;

            }
        }
    }
}
