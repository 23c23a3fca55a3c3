using System.Data;
using System.Data.SqlClient;
using PingHandsetDetection.DAL.Properties;
using TalvoLio.Data.Enums;

namespace TalvoLio.Data
{
    public static class DataAccess
    {
        /// <summary>
        /// Looks the exact user agent up in the handset lookup table; null when it is not there.
        /// </summary>
        public static int? GetHandsetIdFromUserAgent(string userAgent, HandsetDetectionSource source)
        {
            using (var connection = new SqlConnection(Settings.Default._8ePingConnectionString))
            {
                var command = new SqlCommand("SELECT HandsetID FROM HandsetUserAgents WHERE UserAgent = @UserAgent AND DetectionSourceID = @SourceID", connection);
                command.Parameters.Add(new SqlParameter("@UserAgent", SqlDbType.VarChar, 500) { Value = userAgent });
                command.Parameters.Add(new SqlParameter("@SourceID", SqlDbType.Int) { Value = (int)source });
                connection.Open();
                var handsetId = command.ExecuteScalar();
                return handsetId == null ? (int?)null : Convert.ToInt32(handsetId);
            }
        }
    }
}

namespace TalvoLio.Data.Enums
{
    /// <summary>Ids of the HandsetDetectionSources rows.</summary>
    public enum HandsetDetectionSource
    {
        Agent = 1,
    }

    /// <summary>Ids of the OperatingSystems rows.</summary>
    public enum MobileOperatingSystems
    {
        Android = 1,
    }
}
