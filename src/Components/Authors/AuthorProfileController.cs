/*
 * Tells whether a user has an author profile in a portal: a non-null scalar means a matching row.
 */
namespace EvriRen.Modules.LanraVexNews.Authors
{
    public static class AuthorProfileController
    {
        public static bool AuthorProfileExists(int userId, int portalId)
        {
            return DataAccess.ExecuteScalar("SELECT 1 FROM LanraVexNews_AuthorProfiles WHERE UserID = @p0 AND PortalID = @p1", userId, portalId) != null;
        }
    }
}
