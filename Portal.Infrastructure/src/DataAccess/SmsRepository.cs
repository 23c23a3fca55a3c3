/*
 * Looks up one Sm entity by ID in a short-lived PingEntities context, returning null when none
 * matches; SingleOrDefault throws if more than one row has that ID.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using TalvoLio.Data.Ping;

namespace Portal.Infrastructure.DataAccess
{
    [Obsolete("Please consider using TalvoLio.Data.Ping.PingEntities instead.", false)]
    public static class SmsRepository
    {
        public static Sm GetSms(int id)
        {
            using (var entityContext = new PingEntities())
            {
                return entityContext.Sms.SingleOrDefault(m => m.ID == id);
            }
        }
    }
}
