/*
 * EF Core entity classes for the portal's outlet data. Master data forms the chain
 * LiquorGroupMaster, CategoryMaster, BrandMaster, ItemMaster, and a second tree GroupMaster,
 * OutletMaster, with AppUser, an ASP.NET Core Identity user, optionally tied to a group.
 * OutletItemMaster, RetailRateMaster and WholesaleRateMaster join an outlet to an item, while
 * DailySheet, Purchase, CashEntry and StockTransfer record an outlet's day-to-day figures. Each of
 * these holds foreign-key ints beside its navigation properties. ActivityLog, DeviceToken and
 * SyncState stand alone with no navigation to the rest.
 */
using Microsoft.AspNetCore.Identity;

namespace Portal.Domain.Entities
{
    /// <summary>
    /// Extends the Identity user with portal fields. GroupID is nullable, so a user may belong to
    /// no group, and UserType is a free string.
    /// </summary>
    public class AppUser : IdentityUser
    {
        public string UserType { get; set; }
        public string DisplayName { get; set; }
        public bool IsActive { get; set; }
        public int? GroupID { get; set; }
        public GroupMaster Group { get; set; }
    }

    public class LiquorGroupMaster
    {
        public int LiquorGroupID { get; set; }
        public string GroupName { get; set; }
        /// <summary>
        /// Collections start as empty lists rather than null, so code can add children to a new
        /// object without a null check.
        /// </summary>
        public ICollection<CategoryMaster> Categories { get; set; } = new List<CategoryMaster>();
    }

    public class CategoryMaster
    {
        public int CategoryID { get; set; }
        public string CategoryName { get; set; }
        /// <summary>
        /// Nullable, so a category may exist outside any liquor group; BrandMaster.CategoryID is
        /// nullable in the same way.
        /// </summary>
        public int? LiquorGroupID { get; set; }
        public LiquorGroupMaster LiquorGroup { get; set; }
        public ICollection<BrandMaster> Brands { get; set; } = new List<BrandMaster>();
    }

    public class GroupMaster
    {
        public int GroupID { get; set; }
        public string GroupName { get; set; }
        public string ContactPerson { get; set; }
        public string EmailID { get; set; }
        public string WhatsAppNo { get; set; }
        public string Place { get; set; }
        public bool IsActive { get; set; }
        public ICollection<OutletMaster> Outlets { get; set; } = new List<OutletMaster>();
        public ICollection<AppUser> Users { get; set; } = new List<AppUser>();
    }

    public class OutletMaster
    {
        public int OutletID { get; set; }
        public string OutletName { get; set; }
        public string GSTIN { get; set; }
        public string RegNumber { get; set; }
        public string KSBCLLoginPassword { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// Non-nullable, unlike AppUser.GroupID, so every outlet needs a group. The example sets
        /// only the Group navigation and lets SaveChanges fill this id.
        /// </summary>
        public int GroupID { get; set; }
        public GroupMaster Group { get; set; }
        public ICollection<OutletItemMaster> OutletItems { get; set; } = new List<OutletItemMaster>();
        public ICollection<RetailRateMaster> RetailRates { get; set; } = new List<RetailRateMaster>();
        public ICollection<WholesaleRateMaster> WholesaleRates { get; set; } = new List<WholesaleRateMaster>();
        public ICollection<DailySheet> DailySheets { get; set; } = new List<DailySheet>();
        public ICollection<CashEntry> CashEntries { get; set; } = new List<CashEntry>();
        public ICollection<StockTransfer> StockTransfers { get; set; } = new List<StockTransfer>();
        public ICollection<Purchase> Purchases { get; set; } = new List<Purchase>();
    }

    public class BrandMaster
    {
        public int BrandID { get; set; }
        public string BrandName { get; set; }
        public bool IsActive { get; set; }
        public int? CategoryID { get; set; }
        public CategoryMaster Category { get; set; }
        public ICollection<ItemMaster> Items { get; set; } = new List<ItemMaster>();
    }

    public class ItemMaster
    {
        public int ItemID { get; set; }
        public decimal InvoiceRate { get; set; }
        public decimal AROED { get; set; }
        public decimal MRP { get; set; }
        public string KSBCLItemCode { get; set; }
        public int BrandID { get; set; }
        public BrandMaster Brand { get; set; }
        public ICollection<OutletItemMaster> OutletItems { get; set; } = new List<OutletItemMaster>();
        public ICollection<RetailRateMaster> RetailRates { get; set; } = new List<RetailRateMaster>();
        public ICollection<WholesaleRateMaster> WholesaleRates { get; set; } = new List<WholesaleRateMaster>();
        public ICollection<DailySheet> DailySheets { get; set; } = new List<DailySheet>();
        public ICollection<StockTransfer> StockTransfers { get; set; } = new List<StockTransfer>();
        public ICollection<Purchase> Purchases { get; set; } = new List<Purchase>();
    }

    public class OutletItemMaster
    {
        public int ID { get; set; }
        /// <summary>
        /// This is its own copy of the group id, with no Group navigation, so nothing here keeps it
        /// equal to the outlet's GroupID. The example copies group.GroupID into it by hand.
        /// </summary>
        public int GroupID { get; set; }
        public int OutletID { get; set; }
        public int ItemID { get; set; }
        public OutletMaster Outlet { get; set; }
        public ItemMaster Item { get; set; }
    }

    public class RetailRateMaster
    {
        public int ID { get; set; }
        public int OutletID { get; set; }
        public int ItemID { get; set; }
        public decimal RetailRate { get; set; }
        /// <summary>
        /// The retail-rate row of an outlet and item also carries that pair's opening stock.
        /// </summary>
        public decimal OpeningStock { get; set; }
        public OutletMaster Outlet { get; set; }
        public ItemMaster Item { get; set; }
    }

    public class WholesaleRateMaster
    {
        public int ID { get; set; }
        public int OutletID { get; set; }
        public int ItemID { get; set; }
        public decimal WholesaleRate { get; set; }
        public OutletMaster Outlet { get; set; }
        public ItemMaster Item { get; set; }
    }

    /// <summary>
    /// One outlet's figures for one item on EntryDate. All fields are stored values: nothing in
    /// this type derives Total or ClosingStock from the quantities. The row also keeps its own
    /// RetailRate, PurchaseRate and AROED beside the rate tables.
    /// </summary>
    public class DailySheet
    {
        public int ID { get; set; }
        public int OutletID { get; set; }
        public int ItemID { get; set; }
        public DateTime EntryDate { get; set; }
        public decimal OBStock { get; set; }
        public decimal PurchaseQty { get; set; }
        public decimal AddQty { get; set; }
        public decimal LessQty { get; set; }
        public decimal Total { get; set; }
        public decimal WholesaleQty { get; set; }
        public decimal WholeSaleAmount { get; set; }
        public decimal RetailSaleQty { get; set; }
        public decimal RetailSaleAmount { get; set; }
        public decimal RetailRate { get; set; }
        public decimal PurchaseRate { get; set; }
        public decimal AROED { get; set; }
        public decimal ClosingStock { get; set; }
        /// <summary>
        /// SyncId appears only on DailySheet, Purchase, CashEntry and StockTransfer, the per-outlet
        /// transaction rows, and not on master data.
        /// </summary>
        public string SyncId { get; set; }
        public OutletMaster Outlet { get; set; }
        public ItemMaster Item { get; set; }
    }

    /// <summary>
    /// One purchase of an item for an outlet. Boxes and bottles are separate quantities, and Amount
    /// and TCS are stored rather than computed.
    /// </summary>
    public class Purchase
    {
        public int ID { get; set; }
        public int OutletID { get; set; }
        public int ItemID { get; set; }
        public DateTime PurchaseDate { get; set; }
        public decimal OBStock { get; set; }
        public decimal BoxQty { get; set; }
        public decimal BottlesQty { get; set; }
        public decimal InvoiceRate { get; set; }
        public decimal Amount { get; set; }
        public decimal AROED { get; set; }
        public decimal TCS { get; set; }
        public string SyncId { get; set; }
        public OutletMaster Outlet { get; set; }
        public ItemMaster Item { get; set; }
    }

    /// <summary>
    /// Cash for an outlet on a date, with no item. ClosingCash is stored, not derived from the
    /// other fields here.
    /// </summary>
    public class CashEntry
    {
        public int ID { get; set; }
        public int OutletID { get; set; }
        public DateTime EntryDate { get; set; }
        public decimal OpeningCash { get; set; }
        public decimal CashDeposited { get; set; }
        public decimal Expenses { get; set; }
        public decimal ClosingCash { get; set; }
        public string Remarks { get; set; }
        public string SyncId { get; set; }
        public OutletMaster Outlet { get; set; }
    }

    public class StockTransfer
    {
        public int ID { get; set; }
        public int OutletID { get; set; }
        public int ItemID { get; set; }
        /// <summary>
        /// Direction is a free string and the type has no date, so it fixes neither the allowed
        /// values nor when a transfer happened.
        /// </summary>
        public string Direction { get; set; }
        public decimal Qty { get; set; }
        public string Reason { get; set; }
        public string SyncId { get; set; }
        public OutletMaster Outlet { get; set; }
        public ItemMaster Item { get; set; }
    }

    /// <summary>
    /// Has no foreign keys: EntityType and PerformedBy are plain strings, so deleting what an entry
    /// names leaves the entry in place. The example writes one through ActivityLogService and reads
    /// entries back from DashboardStats.RecentActivities.
    /// </summary>
    public class ActivityLog
    {
        public int ID { get; set; }
        public string EntityType { get; set; }
        public string Action { get; set; }
        public string Description { get; set; }
        public string PerformedBy { get; set; }
        public DateTime CreatedAt { get; set; }
    }

    public class DeviceToken
    {
        public int Id { get; set; }
    }

    /// <summary>
    /// Holds a central server URL and the last error text; nothing in this type ties it to the rows
    /// that carry a SyncId.
    /// </summary>
    public class SyncState
    {
        public int ID { get; set; }
        public string CentralServerUrl { get; set; }
        public string LastError { get; set; }
    }
}
