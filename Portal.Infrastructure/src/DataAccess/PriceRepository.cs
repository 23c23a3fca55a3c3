/*
 * Fetches one subscriber content price for a given portal, subscription type and content type. The
 * stored amount is paired with the currency of the portal row.
 */
using System;
using System.Linq;
using TalvoLio.Data.Ping;
using Portal.Infrastructure.DataAccess.StoredProc;
using Portal.Core.Domain.Model;

namespace Portal.Infrastructure.DataAccess
{
    [Obsolete("Please consider using EightElements.Data.Ping.PingEntities instead.", false)]
    public static class PriceRepository
    {
        public static Price GetSubscriberContentPrice(int portalId, int subscriptionTypeId, int contentTypeId)
        {
            using (PingEntities pingEntities = new PingEntities())
            {
                // The join brings in Currency from Portals. A missing combination returns null.
                // When duplicates exist, the first row wins, and without an ordering which row
                // that is stays unspecified.
                return (from scp in pingEntities.SubscriberContentPrices
                        join p in pingEntities.Portals on scp.PortalID equals p.ID
                        where p.ID == portalId && scp.SubscriptionTypeID == subscriptionTypeId && scp.ContentTypeID == contentTypeId
                        select new Price
                        {
                            Amount = scp.Amount,
                            Currency = p.Currency
                        }).FirstOrDefault();
            }
        }
    }
}
