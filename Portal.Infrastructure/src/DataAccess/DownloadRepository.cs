/*
 * Records one download by passing its transaction ID, creation date and user IP to LogDownload on
 * a fresh PingEntities context, and reports success only when that call returns exactly 1.
 */
using System;
using TalvoLio.Data.Ping;

namespace Portal.Infrastructure.DataAccess
{
    [Obsolete("Please consider using TalvoLio.Data.Ping.PingEntities instead.", false)]
    public static class DownloadRepository
    {
        public static bool Add(Download download)
        {
            using (var entityContext = new PingEntities())
            {
                var result = entityContext.LogDownload(
                    download.TransactionID, 
                    download.CreateDate, 
                    download.UserIP);

                return result == 1;
            }
        }       
    }
}
