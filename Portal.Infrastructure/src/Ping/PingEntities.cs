/*
 * Data access for the Ping content database. A single DbContext exposes table sets for handsets,
 * content maps and prices, plus a few methods that run raw SQL through Database.SqlQuery and
 * ExecuteSql. EF Core sends the interpolated values in those SQL strings as parameters, and the
 * queries return IQueryable, so they run only when enumerated. GetGame and GetWallpaper share
 * GetContent and differ only in the content-type number; GetGamesCount and GetProviderCount share
 * CountGames and differ in the count expression. The remaining classes are table rows and the row
 * shapes that the raw queries fill by column name.
 */
using System.Configuration;
using System.Runtime.CompilerServices;
using Microsoft.EntityFrameworkCore;

namespace TalvoLio.Data.Ping
{
    /// <summary>
    /// The Ping content database (sql/ping.sql) through EF Core, reading the connection string 8ePingDb.
    /// Its functions are parameterized SQL over the schema's tables and views.
    /// </summary>
    public class PingEntities : DbContext
    {
        /// <summary>
        /// These expression-bodied properties return the context's set on each access. EF Core
        /// still finds them by their DbSet type, so these nine types are in the model while
        /// Download is not.
        /// </summary>
        public DbSet<HandsetBrand> HandsetBrands => Set<HandsetBrand>();
        public DbSet<Handset> Handsets => Set<Handset>();
        public DbSet<HandsetModelAlternateName> HandsetModelAlternateNames => Set<HandsetModelAlternateName>();
        public DbSet<BlockedMsisdn> BlockedMsisdns => Set<BlockedMsisdn>();
        public DbSet<HandsetGmeCtntMap> HandsetGmeCtntMaps => Set<HandsetGmeCtntMap>();
        public DbSet<SubscriberContentPrice> SubscriberContentPrices => Set<SubscriberContentPrice>();
        public DbSet<Portal> Portals => Set<Portal>();
        public DbSet<PortalMasterPrice> PortalMasterPrices => Set<PortalMasterPrice>();
        public DbSet<Sm> Sms => Set<Sm>();

        /// <summary>
        /// Read for every new context. If the configuration file lacks 8ePingDb, the indexer gives
        /// null and reading ConnectionString throws.
        /// </summary>
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder) =>
            optionsBuilder.UseSqlite(ConfigurationManager.ConnectionStrings["8ePingDb"].ConnectionString);

        public IQueryable<GetGame_Result> GetGame(int contentId, string language, int portalId) =>
            GetContent<GetGame_Result>(1, contentId, language, portalId);

        public IQueryable<GetWallpaper_Result> GetWallpaper(int contentId, string language, int portalId) =>
            GetContent<GetWallpaper_Result>(2, contentId, language, portalId);

        public IQueryable<GetHandset_Result> GetHandset(int handsetId) =>
            Database.SqlQuery<GetHandset_Result>($"SELECT * FROM HandsetList WHERE ID = {handsetId}");

        /// <summary>The group's games for the portal and site type that the handset has files for; an Android phone needs none.</summary>
        public IQueryable<int?> GetGamesCount(int portalId, int? handsetId, string contentGroup, string siteType, bool isAndroidPhone) =>
            CountGames("COUNT(*)", portalId, handsetId, contentGroup, siteType, isAndroidPhone);

        /// <summary>The distinct providers of the games GetGamesCount counts for a handset.</summary>
        public IQueryable<int?> GetProviderCount(int portalId, int? handsetId, string contentGroup, string siteType) =>
            CountGames("COUNT(DISTINCT c.ProviderID)", portalId, handsetId, contentGroup, siteType, false);

        /// <summary>
        /// Runs at once and returns the number of rows inserted. Download has no DbSet, so this SQL
        /// is its only way in here.
        /// </summary>
        public int LogDownload(string transactionId, DateTime createDate, string userIP) =>
            Database.ExecuteSql($"INSERT INTO Downloads (TransactionID, CreateDate, UserIP) VALUES ({transactionId}, {createDate}, {userIP})");

        /// <summary>
        /// A row comes back only if it has the given type, id and language and PortalContents lists
        /// it for the portal. Any other id gives an empty result rather than an error.
        /// </summary>
        private IQueryable<T> GetContent<T>(int contentType, int contentId, string language, int portalId) =>
            Database.SqlQuery<T>($"SELECT * FROM ContentList WHERE ContentType = {contentType} AND ID = {contentId} AND Language = {language} AND ID IN (SELECT ContentID FROM PortalContents WHERE PortalID = {portalId})");

        /// <summary>
        /// count is joined into the SQL text rather than sent as a parameter, and is one of the two
        /// fixed expressions above. The column is named Value because EF Core maps a scalar
        /// SqlQuery from a column of that name. Placeholders 0 to 4 become parameters in argument
        /// order. When anyHandset is true, the handset test is bypassed; when handsetId is null,
        /// HandsetID = NULL matches no row. Example: if the portal lists games 1 and 2 for the
        /// group and site type and handset 2 maps only to game 2, the count is 1, or 2 when
        /// isAndroidPhone is true.
        /// </summary>
        private IQueryable<int?> CountGames(string count, int portalId, int? handsetId, string contentGroup, string siteType, bool anyHandset) =>
            Database.SqlQuery<int?>(FormattableStringFactory.Create(
                "SELECT " + count + " AS Value FROM PortalContents pc JOIN Contents c ON c.ID = pc.ContentID " +
                "WHERE c.ContentType = 1 AND pc.PortalID = {0} AND pc.ListGroup = {1} AND pc.SiteType = {2} " +
                "AND ({3} OR pc.ContentID IN (SELECT ContentID FROM HandsetGmeCtntMaps WHERE HandsetID = {4}))",
                portalId, contentGroup, siteType, anyHandset, handsetId));
    }

    public class HandsetBrand
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }

    public class Handset
    {
        public int ID { get; set; }
        public int BrandID { get; set; }
        public string Model { get; set; }
        public int? SeriesID { get; set; }
        public int? OperatingSystemID { get; set; }
    }

    public class HandsetModelAlternateName
    {
        public int ID { get; set; }
        public int HandsetID { get; set; }
        public string Name { get; set; }
    }

    public class BlockedMsisdn
    {
        public int ID { get; set; }
        public int PortalID { get; set; }
        public string Msisdn { get; set; }
    }

    /// <summary>
    /// One game file for one handset; CountGames checks each game against these rows.
    /// </summary>
    public class HandsetGmeCtntMap
    {
        public int ID { get; set; }
        public int HandsetID { get; set; }
        public int ContentID { get; set; }
        public string GameFileName { get; set; }
        public int? GameFileType { get; set; }
    }

    public class SubscriberContentPrice
    {
        public int ID { get; set; }
        public int PortalID { get; set; }
        public int SubscriptionTypeID { get; set; }
        public int ContentTypeID { get; set; }
        public decimal Amount { get; set; }
    }

    public class Portal
    {
        public int ID { get; set; }
        public string Currency { get; set; }
    }

    public class PortalMasterPrice
    {
        public int ID { get; set; }
        public int PortalID { get; set; }
        public int ContentType { get; set; }
        public string PriceClass { get; set; }
        public decimal Price { get; set; }
        public string Currency { get; set; }
    }

    public class Sm
    {
        public int ID { get; set; }
    }

    /// <summary>
    /// Has no key and no DbSet; LogDownload inserts its three columns with raw SQL.
    /// </summary>
    public class Download
    {
        public string TransactionID { get; set; }
        public DateTime CreateDate { get; set; }
        public string UserIP { get; set; }
    }

    /// <summary>
    /// Row shape for GetGame. SqlQuery fills its properties from ContentList columns of the same
    /// names, and the price comes as a PriceClass, not an amount.
    /// </summary>
    public class GetGame_Result
    {
        public int ID { get; set; }
        public string ContentName { get; set; }
        public int ProviderID { get; set; }
        public string ProviderCompanyName { get; set; }
        public string PriceClass { get; set; }
        public string Title { get; set; }
        public string Controls { get; set; }
        public string Copyright { get; set; }
        public string LongDescription { get; set; }
        public string ShortDescription { get; set; }
        public string HowToPlay { get; set; }
        public string Features { get; set; }
        public string Overview { get; set; }
    }

    public class GetWallpaper_Result
    {
        public int ID { get; set; }
        public string ContentName { get; set; }
        public int ProviderID { get; set; }
        public string ProviderCompanyName { get; set; }
        public string PriceClass { get; set; }
        public string Title { get; set; }
        public string Copyright { get; set; }
        public string Description { get; set; }
    }

    public class GetHandset_Result
    {
        public int ID { get; set; }
        public int BrandID { get; set; }
        public string Brand { get; set; }
        public string Model { get; set; }
        public int? OperatingSystemID { get; set; }
        public string OperatingSystem { get; set; }
        public int? ScrWid { get; set; }
        public int? ScrHeg { get; set; }
        public bool? TouchScreen { get; set; }
    }
}
