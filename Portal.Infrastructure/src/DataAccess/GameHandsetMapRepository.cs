/*
 * Looks up the mapping row for one game and handset in the Ping context and copies it into a
 * domain GameHandsetMap, or returns null when no row exists.
 */
using System;
using System.Linq;
using Portal.Core.Domain.Model;
using TalvoLio.Data.Ping;

namespace Portal.Infrastructure.DataAccess
{
    [Obsolete("Please consider using EightElements.Data.Ping.PingEntities instead.", false)]
    public static class GameHandsetMapRepository
    {
        public static GameHandsetMap Get(int gameId, int handsetId)
        {
            using (PingEntities pingEntities = new PingEntities())
            {
                IQueryable<HandsetGmeCtntMap> dbGameHandsetMaps = pingEntities.HandsetGmeCtntMaps.Where(m => m.HandsetID == handsetId && m.ContentID == gameId);
                // When several rows match the pair, only the first is used; the query has no
                // ordering, so which row that is stays unspecified.
                HandsetGmeCtntMap dbHandsetGameMap = dbGameHandsetMaps.FirstOrDefault();

                // Null when nothing matches; otherwise the fields are copied, and GameFileType is
                // read through .Value, so a matching row must have that column set.
                return dbHandsetGameMap == null ? null : new GameHandsetMap()
                {
                    ContentID = dbHandsetGameMap.ContentID,
                    FileName = dbHandsetGameMap.GameFileName,
                    FileType = (int)dbHandsetGameMap.GameFileType.Value,
                    HandsetID = dbHandsetGameMap.HandsetID,
                    ID = dbHandsetGameMap.ID
                };
            }
        }

    }
}
