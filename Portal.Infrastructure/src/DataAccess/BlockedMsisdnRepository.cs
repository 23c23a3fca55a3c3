/*
 * Reads the distinct blocked MSISDN strings for one portal from the Ping entity context, using a
 * fresh context that is disposed after each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalvoLio.Data.Ping;

namespace Portal.Infrastructure.DataAccess
{
    [Obsolete("Please consider using EightElements.Data.Ping.PingEntities instead.", false)]
    public static class BlockedMsisdnRepository
    {
        public static List<string> GetAllBlockedMsisdn(int portalId)
        {
            using (PingEntities pingEntities =new PingEntities())
            {
                // Distinct is part of the query, so duplicates for the portal collapse into one
                // entry; a portal with no rows gives an empty list.
                var distinctMsisdns = pingEntities.BlockedMsisdns.Where (n => n.PortalID == portalId).Select(n =>n.Msisdn).Distinct();

                return distinctMsisdns.ToList();
            }
        }
    }
}
