using System;
using System.Collections.Generic;
using System.Linq;
using TalvoLio.Data.Enums;
using TalvoLio.Data.Ping;
using Portal.Core.Domain.Model.Handsets;
using Portal.Infrastructure.DataAccess;
using log4net;
using TalvoLio.Data;
using Handset = Portal.Core.Domain.Model.Handsets.Handset;
using HandsetBrand = TalvoLio.Data.Ping.HandsetBrand;
using OS = Portal.Core.Domain.Model.Handsets.OS;

namespace PingHandsetDetection
{
    public class HandsetUserAgentDetection
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(HandsetUserAgentDetection));

        /// <summary>
        /// A row in the lookup table wins over every brand and model match below.
        /// </summary>
        public static int GetHandsetID(string userAgent, bool useLastUpdate)
        {
            // First check to see if this user agent is in the lookup table.  If so, short-circuit our logic here and return the known match
            // This supercedes any other attributes.
            var lookupHandsetId = DataAccess.GetHandsetIdFromUserAgent(userAgent, HandsetDetectionSource.Agent);
            if (lookupHandsetId.HasValue)
                return lookupHandsetId.Value;

            // Don't have a match from the lookup table, do this the hard way (call the handset detection functions (eeeew)
            return GetHandsetIDEx(userAgent, useLastUpdate);
        }


        /// <summary>
        /// Identify the handset based on user agent by matching it against the brands and model names from the DB
        /// </summary>
        /// <param name="userAgent">the user agent define in the header of a request</param>
        /// <param name="useLastUpdate">remove "Android" from the user agent before matching generic Android devices</param>
        /// <returns>HandsetID of the best match, or -1 if no handset matches</returns>
        public static int GetHandsetIDEx(string userAgent, bool useLastUpdate)
        {
            // -1 means no handset. It stays -1 unless a brand/model match or the generic Android
            // fallback sets it.
            int returnValue = -1;
            Dictionary<int, string> brandList = GetAllBrands();

            // Amend sec- with Samsung, so that we can match on them separately
            if (userAgent.IndexOf(@"SEC-") != -1) 
            {
                userAgent = userAgent.Replace(@"SEC-", "SAMSUNG");
            }
            else if (userAgent.IndexOf(@"MOT-") != -1)
            {
                userAgent = userAgent.Replace(@"MOT-", "Motorola-");
            }


            Dictionary<int, string> userBrands = new Dictionary<int, string>();
            foreach (KeyValuePair<int, string> brand in brandList)
            {
                // A brand counts if its name appears anywhere in the agent, ignoring case. Several
                // brands can match one agent.
                if (userAgent.IndexOf(brand.Value, StringComparison.CurrentCultureIgnoreCase) > -1)
                {
                    // Keys come from the brand dictionary, so Add cannot hit a duplicate key here.
                    userBrands.Add(brand.Key, brand.Value);
                }
            }

            if (userBrands.Count > 0)
            {
                List<HandsetBrandModelList> modelList = new List<HandsetBrandModelList>();
                foreach (KeyValuePair<int, string> brand in userBrands)
                {
                    // This runs one database query per matched brand.
                    modelList.Add(new HandsetBrandModelList(brand.Key, brand.Value, GetAllIDsAndModelNamesForBrand(brand.Key)));
                }

                // Generate Handsets matching the brand
                List<Handset> tempHandsetProperties = new List<Handset>();
                foreach (HandsetBrandModelList b in modelList)
                {
                    foreach (KeyValuePair<int, string> m in b)
                    {
                        if (userAgent.IndexOf(b.BrandName, StringComparison.CurrentCultureIgnoreCase) > -1)
                        {
                            // Alternate names carry the handset's own ID, so the same handset can
                            // be added more than once if several of its names appear.
                            if (userAgent.IndexOf(m.Value, StringComparison.CurrentCultureIgnoreCase) > -1)
                            {
                                tempHandsetProperties.Add(new Handset
                                {
                                    ID = m.Key,
                                    Brand = new HandsetBrand
                                    {
                                        ID = b.BrandID,
                                        Name = b.BrandName
                                    },
                                    Model = m.Value,
                                    OperatingSystem = new OS()
                                    {
                                        ID = 0,
                                        Name = ""
                                    },
                                    ScreenHeight = -1,
                                    ScreenWidth = -1,
                                    IsTouchScreen = false
                                });
                            }
                        }
                    }
                }

                // When several candidates match, keep those whose brand and model appear side by
                // side, as in "NokiaN95", "Nokia N95" or "Nokia-N95".
                if (tempHandsetProperties.Count > 1)
                {
                    List<Handset> moreSpecificHandsets = new List<Handset>();
                    foreach (Handset hs in tempHandsetProperties)
                    {
                        if (userAgent.IndexOf(hs.Brand.Name + hs.Model, StringComparison.CurrentCultureIgnoreCase) > -1 ||
                            userAgent.IndexOf(hs.Brand.Name + " " + hs.Model, StringComparison.CurrentCultureIgnoreCase) > -1 ||
                            userAgent.IndexOf(hs.Brand.Name + "-" + hs.Model, StringComparison.CurrentCultureIgnoreCase) > -1)
                        {
                            // This handset is more specific
                            moreSpecificHandsets.Add(hs);
                        }
                    }

                    // The list is replaced only if this strictly narrows it. An empty or unchanged
                    // result keeps all candidates.
                    if (moreSpecificHandsets.Count > 0 && moreSpecificHandsets.Count < tempHandsetProperties.Count)
                    {
                        tempHandsetProperties = moreSpecificHandsets;
                    }
                }

                if (tempHandsetProperties.Count == 1)
                {
                    returnValue = tempHandsetProperties[0].ID;
                }
                else if (tempHandsetProperties.Count > 1)
                {
                    // We have an ambiguous situation, i.e. more than 1 handset found,
                    // we will take the longest identification name which is most likely to happen with the iPhone
                    // Ex. iPhone 5 identification should win against iPhone
                    int longestLength = 0;
                    // The longest brand plus model wins. Because the comparison is strict, the
                    // first candidate of equal length is kept, so ties depend on query order.
                    foreach (Handset h in tempHandsetProperties)
                    {
                        if (h.Brand.Name.Length + h.Model.Length > longestLength)
                        {
                            longestLength = h.Brand.Name.Length + h.Model.Length;
                            returnValue = h.ID;
                        }
                    }
                }
            }

            // If there is no match in the DB so far, we can try to pick a generic one if our device is android
            // Let's check in the MobileOS ENUM, if enum value is empty it returns empty
            // We assume that if we dont have it in the DB this is a LastUpdate/Generic device ("android" or "android/1.5") or a custom device as per manufacturer
            // Otherwise pick the latest match
            if (returnValue == -1 && userAgent.IndexOf("android", StringComparison.CurrentCultureIgnoreCase) > -1)
            {
                if (useLastUpdate)
                {
                    // Replace is case-sensitive, so only the exact spelling "Android" is removed.
                    userAgent = userAgent.Replace("Android", string.Empty);
                }

                // Candidates are all handsets with the Android OS ID that have a SeriesID, plus
                // their alternate names.
                List<KeyValuePair<int, string>> genericAndroidList = GetAllIDsAndModelNamesForMobileOS((int)MobileOperatingSystems.Android);

                int longestMatch = 0;
                foreach (KeyValuePair<int, string> generic in genericAndroidList)
                {
                    // We aggregate the longest match possible to pick our generic 5510/2.3.3 device
                    if (userAgent.IndexOf(generic.Value, StringComparison.CurrentCultureIgnoreCase) > -1)
                        if (generic.Value.Length > longestMatch)
                        {
                            longestMatch = generic.Value.Length;
                            returnValue = generic.Key;
                        }
                }
            }

            return returnValue;
        }

        [Obsolete("Use TalvoLio.Data.Ping", false)]
        private static Dictionary<int, string> GetAllBrands()
        {
            Dictionary<int, string> brands;
            using (var entities = new PingEntities())
            {
                var brandList = from b in entities.HandsetBrands
                                select new
                                {
                                    ID = b.ID,
                                    Name = b.Name
                                };

                // ToDictionary throws on a duplicate key. Brand IDs serve as keys here.
                brands = brandList.ToDictionary(b => b.ID, b => b.Name);
            }

            return brands;
        }

        private static List<KeyValuePair<int, string>> GetAllIDsAndModelNamesForBrand(int brandId)
        {
            List<KeyValuePair<int, string>> returnValue;
            using (var entities = new PingEntities())
            {
                returnValue = new List<KeyValuePair<int, string>>();
                // Only handsets with a SeriesID are candidates. This query is also reused in the
                // join below, so alternate names are limited to the same filtered handsets.
                var handsetList = from hs in entities.Handsets
                                  where hs.BrandID == brandId && hs.SeriesID != null
                                  select new
                                  {
                                      ID = hs.ID,
                                      Model = hs.Model
                                  };

                foreach (var handset in handsetList)
                {
                    returnValue.Add(new KeyValuePair<int, string>(handset.ID, handset.Model));
                }

                // Each alternate name is added as an extra entry under the handset's own ID, after
                // all primary model names.
                var handsetAlternateList = from hsn in entities.HandsetModelAlternateNames
                                           join hs in handsetList on hsn.HandsetID equals hs.ID
                                           select new
                                           {
                                               ID = hsn.HandsetID,
                                               Model = hsn.Name
                                           };

                foreach (var handset in handsetAlternateList)
                {
                    returnValue.Add(new KeyValuePair<int, string>(handset.ID, handset.Model));
                }
            }

            return returnValue;
        }

        private static List<KeyValuePair<int, string>> GetAllIDsAndModelNamesForMobileOS(int osId)
        {
            List<KeyValuePair<int, string>> returnValue;
            using (var entities = new PingEntities())
            {
                returnValue = new List<KeyValuePair<int, string>>();
                // The same filtering as in the brand lookup applies, but by OS ID instead of
                // brand.
                var handsetList = from hs in entities.Handsets
                                  where hs.OperatingSystemID == osId && hs.SeriesID != null
                                  select new
                                  {
                                      ID = hs.ID,
                                      Model = hs.Model
                                  };

                foreach (var handset in handsetList)
                {
                    returnValue.Add(new KeyValuePair<int, string>(handset.ID, handset.Model));
                }

                var handsetAlternateList = from hsn in entities.HandsetModelAlternateNames
                                           join hs in handsetList on hsn.HandsetID equals hs.ID
                                           select new
                                           {
                                               ID = hsn.HandsetID,
                                               Model = hsn.Name
                                           };

                foreach (var handset in handsetAlternateList)
                {
                    returnValue.Add(new KeyValuePair<int, string>(handset.ID, handset.Model));
                }
            }

            return returnValue;
        }

        public static Handset IdentifyByUserAgent(string userAgent)
        {
            // The caller always gets a Handset, never null. An empty one is returned for an empty
            // agent, a failed lookup or an unknown ID.
            var returnValue = new Handset();

            if (string.IsNullOrEmpty(userAgent)) return returnValue;

            var handsetId = -1;

            try
            {
                // Passing true strips "Android" before generic Android matching.
                handsetId = GetHandsetID(userAgent, true);
            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed. handsetId stays -1, so an empty handset
                // is returned.
                logger.Error("Exception thrown while calling Handset Detection DLL", ex);
            }


            if (handsetId != -1)
            {
                returnValue = HandsetRepository.GetHandset(handsetId);

                // The repository can return null for an ID that detection produced.
                if (returnValue == null)
                {
                    logger.ErrorFormat("PingHandsetDetection DLL returned Handset ID '{0}', but item was not found in the handset repository.", handsetId);
                    returnValue = new Handset();    // empty object
                }
            }

            return returnValue;
        }
    }
}
