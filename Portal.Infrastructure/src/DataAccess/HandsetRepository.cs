/*
 * Serves handset and brand data from two sources. Single-handset and brand queries go through the
 * Ping entity context. Handset lists come as DataSets from the stored procedures in
 * StoredProc.Handset, and the private GetHandsets and GetHandset(DataRow) convert them. Both
 * conversion paths apply the same defaults for missing values. HandsetBrand is aliased to the
 * entity type, so brand lists and Handset.Brand use the entity class directly.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TalvoLio.Data.Ping;
using Portal.Core.Domain.Model.Handsets;
using Handset = Portal.Core.Domain.Model.Handsets.Handset;
using HandsetBrand = TalvoLio.Data.Ping.HandsetBrand;

namespace Portal.Infrastructure.DataAccess
{
    [Obsolete("Please consider using EightElements.Data.Ping.PingEntities instead.", false)]
    public static class HandsetRepository
    {
        public static Handset GetHandset(int handsetId)
        {
            using (PingEntities pingEntities = new PingEntities())
            {
                // Calls the GetHandset function import and keeps only the first result row.
                GetHandset_Result dbHandset = pingEntities.GetHandset(handsetId).FirstOrDefault();

                // Missing values fall back to defaults. The OS needs both an id and a non-blank
                // name, otherwise it becomes ID 2 "Symbian". Screen size defaults to 240x320, and
                // a null touch flag reads as false. For example, ScrWid null and ScrHeg 480 give
                // 240x480.
                return dbHandset == null ? null : new Handset
                {
                    ID = dbHandset.ID,
                    Brand = new HandsetBrand
                    {
                        ID = dbHandset.BrandID,
                        Name = dbHandset.Brand
                    },
                    Model = dbHandset.Model,
                    OperatingSystem = dbHandset.OperatingSystemID != null && !string.IsNullOrWhiteSpace(dbHandset.OperatingSystem)
                                            ? new OS
                                              {
                                                  ID = (int) dbHandset.OperatingSystemID,
                                                  Name = dbHandset.OperatingSystem
                                              }
                                            : new OS {ID = 2, Name = "Symbian"},
                    ScreenWidth = dbHandset.ScrWid == null ? 240 : (int) dbHandset.ScrWid,
                    ScreenHeight = dbHandset.ScrHeg == null ? 320 : (int) dbHandset.ScrHeg,
                    IsTouchScreen = dbHandset.TouchScreen == null ? false : (bool) dbHandset.TouchScreen
                };
            }
        }

        public static List<HandsetBrand> GetBrands()
        {
            IQueryable<HandsetBrand> brands;
            List<HandsetBrand> dbHandsetBrands;
            
            using (PingEntities pingEntities = new PingEntities())
            {
                // Only composes the query; nothing runs until ToList.
                brands = from b in pingEntities.HandsetBrands select b;

                // Materialized inside the using block, so the query runs before the context is
                // disposed rather than after it.
                dbHandsetBrands = brands.ToList();
            }
            return dbHandsetBrands;
        }

        public static List<Handset> GetAll()
        {
            // A null brand means no @BrandID parameter is sent, so every handset the procedure
            // returns is mapped.
            return GetHandsets(StoredProc.Handset.GetAll(null));
        }

        public static List<Handset> GetHandsetsByBrand(int brandID)
        {
            return GetHandsets(StoredProc.Handset.GetAll(brandID));
        }

        public static List<HandsetBrand> GetHandsetBrandsByKeyword(string keyword)
        {
            using (PingEntities pingEntities = new PingEntities())
            {
                // Matches brands whose name contains the keyword anywhere; ToList runs the query
                // while the context is still open.
                var brands = from b in pingEntities.HandsetBrands where b.Name.Contains(keyword) select b;

                return brands.ToList();
            }
        }

        public static List<Handset> GetHandsetsByModelKeyword(int? brandID, string keyword)
        {
            // The keyword is always passed on, and the brand filter is added only when brandID has
            // a value.
            return GetHandsets(StoredProc.Handset.GetHandsetsByModelKeyword(brandID, keyword));
        }

        private static List<Handset> GetHandsets(DataSet handsetsDataSet)
        {
            var handsets = new List<Handset>();

            // The table name must match the one StoredProc.Handset passes to RunProcedure; a
            // different name leaves nothing to iterate.
            foreach (DataRow dataRow in handsetsDataSet.Tables["Handsets"].Rows)
            {
                handsets.Add(GetHandset(dataRow));
            }

            return handsets;
        }

        private static Handset GetHandset(DataRow handsetDataRow)
        {
            if (handsetDataRow == null)
                return null;

            // Each column is read through ToString, so a DBNull becomes an empty string and takes
            // the same defaults as the entity path. Non-empty values must parse as int or bool, or
            // int.Parse and bool.Parse throw. ID and BrandID have no fallback.
            return new Handset
            {
                ID = int.Parse(handsetDataRow["ID"].ToString()),
                Brand = new HandsetBrand
                {
                    ID = int.Parse(handsetDataRow["BrandID"].ToString()),
                    Name = handsetDataRow["Brand"].ToString()
                },
                Model = handsetDataRow["Model"].ToString(),
                OperatingSystem = !string.IsNullOrEmpty(handsetDataRow["OperatingSystemID"].ToString()) && !string.IsNullOrEmpty(handsetDataRow["OperatingSystem"].ToString())
                                        ? new OS
                                        {
                                            ID = int.Parse(handsetDataRow["OperatingSystemID"].ToString()),
                                            Name = handsetDataRow["OperatingSystem"].ToString()
                                        }
                                        : new OS { ID = 2, Name = "Symbian" },
                ScreenWidth = !string.IsNullOrEmpty(handsetDataRow["ScrWid"].ToString()) ? int.Parse(handsetDataRow["ScrWid"].ToString()) : 240,
                ScreenHeight = !string.IsNullOrEmpty(handsetDataRow["ScrHeg"].ToString()) ? int.Parse(handsetDataRow["ScrHeg"].ToString()) : 320,
                IsTouchScreen = !string.IsNullOrEmpty(handsetDataRow["TouchScreen"].ToString()) ? bool.Parse(handsetDataRow["TouchScreen"].ToString()) : false
            };
        }
    }
}
