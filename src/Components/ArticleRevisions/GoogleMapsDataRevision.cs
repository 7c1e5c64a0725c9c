/*
 * Holds an article's map settings as a revision keeps them: owning portal and user, when it was
 * added, coordinates and point data as text, map type, zoom and pixel size.
 */
using System;

namespace EvriRen.Modules.LanraVexNews.ArticleRevisions
{
    // the article's Google map as the revision has it
    public class GoogleMapsDataRevision
    {
        public int GoogleMapID { get; set; }
        public int PortalID { get; set; }
        public int UserID { get; set; }
        public DateTime DateAdded { get; set; }
        public bool Global { get; set; }
        public string FullToken { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string MapType { get; set; }
        public int MapZoom { get; set; }
        public string Scrollwheel { get; set; }
        public int MapWidth { get; set; }
        public int MapHeight { get; set; }
        public string PointData { get; set; }
        /// <summary>
        /// Nullable, so a revision can carry a map with no position.
        /// </summary>
        public int? Position { get; set; }
    }
}
