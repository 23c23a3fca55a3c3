/*
 * Reads game categories, games, wallpapers, content groups and providers by calling named stored
 * procedures through a new DataBaseAccess built from the configured default connection string.
 * Each method builds typed SqlParameters and runs the procedure with the DataSet overload of
 * RunProcedure under a fixed table name. It then either returns the whole DataSet or, for the
 * single-item lookups, the one row when exactly one came back and null otherwise. A SqlException
 * is wrapped in a plain Exception naming the procedure, with the original kept as the inner
 * exception; other exception types pass through unwrapped.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Portal.Infrastructure;

namespace Portal.Infrastructure.DataAccess.StoredProc
{
    [Obsolete("Please consider using TalvoLio.Data.Ping.PingEntities instead.", false)]
    public static class Content
    {
        public static DataSet GetGameCategories(int contentId, string language)
        {
            // A new wrapper per call means a new connection object per call; nothing is shared
            // between these methods.
            var conn = new DataBaseAccess();
            // Create Parameters
            SqlParameter[] parameters = new SqlParameter[2];

            parameters[0] = new SqlParameter("@ID", SqlDbType.Int);
            parameters[0].Value = contentId;
            // The Char size of 2 holds a two-letter language code.
            parameters[1] = new SqlParameter("@Language", SqlDbType.Char, 2);
            parameters[1].Value = language;

            // Execute Stored Procedure and return Categories
            try
            {
                // Failures to open the connection also surface as SqlException, so they are
                // wrapped the same way as errors raised by the procedure.
                return conn.RunProcedure("Portal_Content_GetGameCategories", parameters, "Categories");
            }
            catch (SqlException ex)
            {
                // Throw exception
                throw new Exception("An error occurred while executing the Portal_Content_GetGameCategories stored procedure", ex);
            }
        }

        /// <summary>
        /// Takes a portal ID in place of the content ID and calls a different procedure; the result
        /// table is still named "Categories".
        /// </summary>
        public static DataSet GetAllGameCategories(int portalId, string language)
        {
            var conn = new DataBaseAccess();
            // Create Parameters
            SqlParameter[] parameters = new SqlParameter[2];

            parameters[0] = new SqlParameter("@PortalID", SqlDbType.Int);
            parameters[0].Value = portalId;
            parameters[1] = new SqlParameter("@Language", SqlDbType.Char, 2);
            parameters[1].Value = language;

            // Execute Stored Procedure and return Categories
            try
            {
                return conn.RunProcedure("Portal_Content_GetAllGameCategories", parameters, "Categories");
            }
            catch (SqlException ex)
            {
                // Throw exception
                throw new Exception("An error occurred while executing the Portal_Content_GetAllGameCategories stored procedure", ex);
            }
        }

        public static DataRow GetGameCategoryByID(int portalId, int categoryId, string language)
        {
            var conn = new DataBaseAccess();

            // Create Parameters
            SqlParameter[] parameters = new SqlParameter[3];

            parameters[0] = new SqlParameter("@PortalID", SqlDbType.Int);
            parameters[0].Value = portalId;
            parameters[1] = new SqlParameter("@CategoryID", SqlDbType.Int);
            parameters[1].Value = categoryId;
            parameters[2] = new SqlParameter("@Language", SqlDbType.Char, 2);
            parameters[2].Value = language;

            // Execute Stored Procedure and return Category
            try
            {
                var ds = conn.RunProcedure("Portal_Content_GetGameCategoryByCategoryID", parameters, "Category");

                // Exactly one row is required: with 0 rows, or with 2 or more, the method returns
                // null rather than picking one.
                if (ds.Tables["Category"].Rows.Count == 1)
                {
                    //return row
                    return ds.Tables["Category"].Rows[0];
                }
                else
                {
                    //return null
                    return null;
                }
            }
            catch (SqlException ex)
            {
                // Throw exception
                throw new Exception("An error occurred while executing the Portal_Content_GetGameCategoryByCategoryID stored procedure", ex);
            }
        }

        #region Games Procedures

        /// <summary>
        /// Returns Games and all associated data
        /// </summary>
        /// <returns>DataSet containing all Games</returns>
        public static DataSet GetGames(int portalId, string siteType, int handsetId, char? contentGroup, int? categoryId, int? providerId, string keyword, string language, bool simpleList)
        {
            var conn = new DataBaseAccess();

            // These four parameters are always sent; each optional one below is appended only when
            // its argument is not null, so a null argument leaves that parameter out of the call
            // entirely instead of sending DBNull.
            var parameters = new[]
            {
                new SqlParameter("@PortalID", SqlDbType.Int) { Value = portalId },
                new SqlParameter("@HandsetID", SqlDbType.Int) { Value = handsetId },
                new SqlParameter("@SiteType", SqlDbType.Char, 3) { Value = siteType },
                new SqlParameter("@Language", SqlDbType.Char, 2) { Value = language },
            };

            if (contentGroup != null)
            {
                // Array.Resize copies into a new array one slot longer, and the new parameter
                // fills the last slot. Example: contentGroup 'A', categoryId 7, providerId and
                // keyword null gives six parameters, with @ListGroup fifth and @CategoryID sixth.
                Array.Resize(ref parameters, parameters.Length + 1);
                // The nullable char holds a value here, so it is boxed as a plain char and sent as
                // a one-character Char value.
                parameters[parameters.Length - 1] = new SqlParameter("@ListGroup", SqlDbType.Char, 1) { Value = contentGroup };
            }
            if (categoryId != null)
            {
                Array.Resize(ref parameters, parameters.Length + 1);
                // Only a null categoryId is left out; 0 is a value and is still sent.
                parameters[parameters.Length - 1] = new SqlParameter("@CategoryID", SqlDbType.Int) { Value = categoryId };
            }
            if (providerId != null)
            {
                Array.Resize(ref parameters, parameters.Length + 1);
                parameters[parameters.Length - 1] = new SqlParameter("@ProviderID", SqlDbType.Int) { Value = providerId };
            }
            // An empty string is not null, so it is still sent as @Keyword; only null omits it.
            if (keyword != null)
            {
                Array.Resize(ref parameters, parameters.Length + 1);
                parameters[parameters.Length - 1] = new SqlParameter("@Keyword", SqlDbType.NVarChar, 250) { Value = keyword };
            }

            // simpleList only switches which procedure runs; the parameters and the "Games" table
            // name are the same for both.
            var proc = simpleList ? "Portal_Content_GetGamesSimpleList" : "Portal_Content_GetGames";

            // Execute Stored Procedure and return DataSet
            try
            {
                // The error message below is built from proc, so it names whichever of the two
                // procedures failed.
                return conn.RunProcedure(proc, parameters, "Games");
            }
            catch (SqlException ex)
            {
                // Throw exception
                throw new Exception("An error occurred while executing the " + proc + " stored procedure", ex);
            }
        }
        #endregion

        /// <summary>
        /// Uses the same optional-parameter scheme as GetGames, but has no handset or category
        /// filter and always calls one procedure.
        /// </summary>
        public static DataSet GetWallpapers(int portalId, string siteType, char? contentGroup, int? providerId, string keyword, string language)
        {
            var conn = new DataBaseAccess();

            // Create Parameters
            var parameters = new[]
            {
                new SqlParameter("@PortalID", SqlDbType.Int) { Value = portalId },
                new SqlParameter("@SiteType", SqlDbType.Char, 3) { Value = siteType },
                new SqlParameter("@Language", SqlDbType.Char, 2) { Value = language },
            };

            if (contentGroup != null)
            {
                Array.Resize(ref parameters, parameters.Length + 1);
                parameters[parameters.Length - 1] = new SqlParameter("@ListGroup", SqlDbType.Char, 1) { Value = contentGroup };
            }
            if (providerId != null)
            {
                Array.Resize(ref parameters, parameters.Length + 1);
                parameters[parameters.Length - 1] = new SqlParameter("@ProviderID", SqlDbType.Int) { Value = providerId };
            }
            if (keyword != null)
            {
                Array.Resize(ref parameters, parameters.Length + 1);
                parameters[parameters.Length - 1] = new SqlParameter("@Keyword", SqlDbType.VarChar, 250) { Value = keyword };
            }

            // Execute Stored Procedure and return DataSet
            try
            {
                return conn.RunProcedure("Portal_Content_GetWallpapers", parameters, "Wallpapers");
            }
            catch (SqlException ex)
            {
                // Throw exception
                throw new Exception("An error occurred while executing the Portal_Content_GetWallpapers stored procedure", ex);
            }
        }

        #region ContentGroup Procedures

        /// <summary>
        /// Unlike GetContentGroup, returns the whole DataSet with no check on how many rows came
        /// back.
        /// </summary>
        public static DataSet GetAllContentGroups(int portalId, string language)
        {
            var conn = new DataBaseAccess();

            var parameters = new[]
            {
                new SqlParameter("@PortalID", SqlDbType.Int) {Value = portalId},
                new SqlParameter("@Language", SqlDbType.Char, 2) {Value = language},
            };

            // Execute Stored Procedure and return content groups
            try
            {
                // The table is named "ContentGroup", the same name GetContentGroup checks for its
                // single row.
                return conn.RunProcedure("Portal_Content_GetAllPortalContentGroups", parameters, "ContentGroup");
            }
            catch (SqlException ex)
            {
                // Throw exception
                throw new Exception("An error occurred while executing the Portal_Content_GetAllPortalContentGroups stored procedure", ex);
            }
        }

        /// <summary>
        /// contentGroupId is a plain char, so unlike the nullable filter in GetGames it is always
        /// sent.
        /// </summary>
        public static DataRow GetContentGroup(int portalId, char contentGroupId, string language)
        {
            var conn = new DataBaseAccess();

            var parameters = new[]
            {
                new SqlParameter("@PortalID", SqlDbType.Int) {Value = portalId},
                new SqlParameter("@ContentGroupID", SqlDbType.Char, 1) {Value = contentGroupId},
                new SqlParameter("@Language", SqlDbType.Char, 2) {Value = language},
            };

            // Execute Stored Procedure and return content groups
            try
            {
                var ds = conn.RunProcedure("Portal_Content_GetContentGroup", parameters, "ContentGroup");

                // Same exactly-one-row rule as GetGameCategoryByID: zero or several rows give
                // null.
                if (ds.Tables["ContentGroup"].Rows.Count == 1)
                {
                    //return row
                    return ds.Tables["ContentGroup"].Rows[0];
                }
                else
                {
                    //return null
                    return null;
                }
            }
            catch (SqlException ex)
            {
                // Throw exception
                throw new Exception("An error occurred while executing the Portal_Content_GetContentGroup stored procedure", ex);
            }
        }

        #endregion

        #region Providers Procedures

        /// <summary>
        /// Gets the provider with the specified id.
        /// </summary>
        /// <param name="id">
        /// The id of the provider.
        /// </param>
        /// <returns>
        /// A datarow containing the provider information, or <c>null</c> if nothing was found.
        /// </returns>
        public static DataRow GetProvider(int id)
        {
            var conn = new DataBaseAccess();

            // Create Parameters
            SqlParameter[] parameters = new SqlParameter[1];

            parameters[0] = new SqlParameter("@ID", SqlDbType.Int);
            parameters[0].Value = id;

            // Execute Stored Procedure and return Provider
            try
            {
                var ds = conn.RunProcedure("Portal_Content_GetProvider", parameters, "Provider");

                // The returned row stays attached to its DataTable and DataSet, so those are kept
                // alive for as long as the caller holds the row.
                if (ds.Tables["Provider"].Rows.Count == 1)
                {
                    // There is exactly 1 row, return it.
                    return ds.Tables["Provider"].Rows[0];
                }

                // There are no (or more than 1) rows, return null.
                return null;
            }
            catch (SqlException ex)
            {
                // Throw exception
                throw new Exception("An error occurred while executing the Portal_Content_GetProvider stored procedure", ex);
            }
        }
        

        #endregion

    }
}
