/*
 * Builds the Entity Framework Core model for a portal database that holds the ASP.NET Identity
 * tables plus master data (categories, groups, outlets, brands, items, rates) and daily
 * transactions (sheets, purchases, cash, stock transfers, sync state). A static schema name is
 * read in OnModelCreating. EF Core caches the built model per context type by default, so
 * SetDefaultSchema must be called before the first context instance builds its model; later calls
 * do not change the cached model. OnModelCreating sets keys, text lengths, decimal precision,
 * unique indexes and relationships, including how deletes spread between tables.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Portal.Domain.Entities;

namespace Portal.Infrastructure.Data
{
    public class AppDbContext : IdentityDbContext<AppUser>
    {
        // DB schema applied to every model in this context; null leaves the provider's default.
        public static string DefaultSchema { get; private set; }

        /// <summary>
        /// Empty or whitespace-only input is stored as null, so "  " leaves the provider's default
        /// schema, while "portal" is kept exactly as given, without trimming.
        /// </summary>
        public static void SetDefaultSchema(string schema) =>
            DefaultSchema = string.IsNullOrWhiteSpace(schema) ? null : schema;

        /// <summary>
        /// Takes the non-generic options type, so whatever registers the context supplies the
        /// provider and connection here.
        /// </summary>
        public AppDbContext(DbContextOptions options) : base(options) { }

        /// <summary>
        /// Each DbSet property calls Set&lt;T&gt;() on every access instead of holding a field, so
        /// the sets always come from this context instance.
        /// </summary>
        public DbSet<CategoryMaster> Categories => Set<CategoryMaster>();
        public DbSet<LiquorGroupMaster> LiquorGroups => Set<LiquorGroupMaster>();
        public DbSet<GroupMaster> Groups => Set<GroupMaster>();
        public DbSet<OutletMaster> Outlets => Set<OutletMaster>();
        public DbSet<BrandMaster> Brands => Set<BrandMaster>();
        public DbSet<ItemMaster> Items => Set<ItemMaster>();
        public DbSet<OutletItemMaster> OutletItems => Set<OutletItemMaster>();
        public DbSet<RetailRateMaster> RetailRates => Set<RetailRateMaster>();
        public DbSet<WholesaleRateMaster> WholesaleRates => Set<WholesaleRateMaster>();
        public DbSet<DailySheet> DailySheets => Set<DailySheet>();
        public DbSet<Purchase> Purchases => Set<Purchase>();
        public DbSet<ActivityLog> ActivityLogs => Set<ActivityLog>();
        public DbSet<CashEntry> CashEntries => Set<CashEntry>();
        public DbSet<StockTransfer> StockTransfers => Set<StockTransfer>();
        public DbSet<DeviceToken> DeviceTokens => Set<DeviceToken>();
        public DbSet<SyncState> SyncStates => Set<SyncState>();

        protected override void OnModelCreating(ModelBuilder builder)
        {
            // The Identity base configuration must run first: it maps AppUser and the other
            // Identity tables, and the AppUser block at the end of this method adds to that
            // mapping.
            base.OnModelCreating(builder);
            // HasDefaultSchema on the builder applies to every table without an explicit schema,
            // including the Identity tables mapped by the base call.
            if (!string.IsNullOrWhiteSpace(DefaultSchema))
                builder.HasDefaultSchema(DefaultSchema);

            builder.Entity<CategoryMaster>(e =>
            {
                e.HasKey(x => x.CategoryID);
                e.Property(x => x.CategoryName).HasMaxLength(200).IsRequired();
                // A second category with the same name is rejected by the database when
                // SaveChanges runs.
                e.HasIndex(x => x.CategoryName).IsUnique();
                // A category may have no liquor group; deleting a liquor group sets LiquorGroupID
                // to null on its categories instead of deleting them.
                e.HasOne(x => x.LiquorGroup)
                 .WithMany(g => g.Categories)
                 .HasForeignKey(x => x.LiquorGroupID)
                 .IsRequired(false)
                 .OnDelete(DeleteBehavior.SetNull);
            });

            builder.Entity<LiquorGroupMaster>(e =>
            {
                e.HasKey(x => x.LiquorGroupID);
                e.Property(x => x.GroupName).HasMaxLength(200).IsRequired();
                e.HasIndex(x => x.GroupName).IsUnique();
            });

            builder.Entity<GroupMaster>(e =>
            {
                e.HasKey(x => x.GroupID);
                e.Property(x => x.GroupName).HasMaxLength(200).IsRequired();
                e.Property(x => x.ContactPerson).HasMaxLength(200);
                e.Property(x => x.EmailID).HasMaxLength(200);
                e.Property(x => x.WhatsAppNo).HasMaxLength(20);
                e.Property(x => x.Place).HasMaxLength(200);
            });

            builder.Entity<OutletMaster>(e =>
            {
                e.HasKey(x => x.OutletID);
                e.Property(x => x.OutletName).HasMaxLength(200).IsRequired();
                e.Property(x => x.GSTIN).HasMaxLength(15);
                e.Property(x => x.RegNumber).HasMaxLength(100);
                e.Property(x => x.KSBCLLoginPassword).HasMaxLength(200);
                // No delete behaviour is set here, so EF's convention decides it from whether
                // GroupID is nullable.
                e.HasOne(x => x.Group)
                 .WithMany(g => g.Outlets)
                 .HasForeignKey(x => x.GroupID);
            });

            builder.Entity<BrandMaster>(e =>
            {
                e.HasKey(x => x.BrandID);
                e.Property(x => x.BrandName).HasMaxLength(200).IsRequired();
                e.HasIndex(x => x.BrandName).IsUnique();
                // Category-less brands are allowed; deleting a category unsets the brand's category rather than
                // cascading.
                e.HasOne(x => x.Category)
                 .WithMany(c => c.Brands)
                 .HasForeignKey(x => x.CategoryID)
                 .IsRequired(false)
                 .OnDelete(DeleteBehavior.SetNull);
            });

            builder.Entity<ItemMaster>(e =>
            {
                e.HasKey(x => x.ItemID);
                // Precision 18 with scale 2 allows 16 digits before the decimal point and 2 after,
                // so the largest value is 9999999999999999.99; the same sizing is used for every
                // money and quantity column below.
                e.Property(x => x.InvoiceRate).HasPrecision(18, 2);
                e.Property(x => x.AROED).HasPrecision(18, 2);
                e.Property(x => x.MRP).HasPrecision(18, 2);
                e.Property(x => x.KSBCLItemCode).HasMaxLength(100);
                e.HasOne(x => x.Brand)
                 .WithMany(b => b.Items)
                 .HasForeignKey(x => x.BrandID);
            });

            builder.Entity<OutletItemMaster>(e =>
            {
                e.HasKey(x => x.ID);
                // Allows one mapping row for each combination of group, outlet and item; the same
                // item can still be linked to many outlets.
                e.HasIndex(x => new { x.GroupID, x.OutletID, x.ItemID }).IsUnique();
                e.HasOne(x => x.Outlet)
                 .WithMany(o => o.OutletItems)
                 .HasForeignKey(x => x.OutletID);
                e.HasOne(x => x.Item)
                 .WithMany(i => i.OutletItems)
                 .HasForeignKey(x => x.ItemID);
            });

            builder.Entity<RetailRateMaster>(e =>
            {
                e.HasKey(x => x.ID);
                e.Property(x => x.RetailRate).HasPrecision(18, 2);
                e.Property(x => x.OpeningStock).HasPrecision(18, 2);
                // Rate rows have no unique index, so several retail rates for the same outlet and
                // item can coexist; the same holds for wholesale rates below.
                e.HasOne(x => x.Outlet)
                 .WithMany(o => o.RetailRates)
                 .HasForeignKey(x => x.OutletID);
                e.HasOne(x => x.Item)
                 .WithMany(i => i.RetailRates)
                 .HasForeignKey(x => x.ItemID);
            });

            builder.Entity<WholesaleRateMaster>(e =>
            {
                e.HasKey(x => x.ID);
                e.Property(x => x.WholesaleRate).HasPrecision(18, 2);
                e.HasOne(x => x.Outlet)
                 .WithMany(o => o.WholesaleRates)
                 .HasForeignKey(x => x.OutletID);
                e.HasOne(x => x.Item)
                 .WithMany(i => i.WholesaleRates)
                 .HasForeignKey(x => x.ItemID);
            });

            builder.Entity<DailySheet>(e =>
            {
                e.HasKey(x => x.ID);
                // Allows one sheet row per outlet, item and entry date; for example, a second row
                // for the same outlet and item on the same date fails on save.
                e.HasIndex(x => new { x.OutletID, x.ItemID, x.EntryDate }).IsUnique();
                e.Property(x => x.OBStock).HasPrecision(18, 2);
                e.Property(x => x.PurchaseQty).HasPrecision(18, 2);
                e.Property(x => x.AddQty).HasPrecision(18, 2);
                e.Property(x => x.LessQty).HasPrecision(18, 2);
                e.Property(x => x.Total).HasPrecision(18, 2);
                e.Property(x => x.WholesaleQty).HasPrecision(18, 2);
                e.Property(x => x.WholeSaleAmount).HasPrecision(18, 2);
                e.Property(x => x.RetailSaleQty).HasPrecision(18, 2);
                e.Property(x => x.RetailSaleAmount).HasPrecision(18, 2);
                e.Property(x => x.RetailRate).HasPrecision(18, 2);
                e.Property(x => x.PurchaseRate).HasPrecision(18, 2);
                e.Property(x => x.AROED).HasPrecision(18, 2);
                e.Property(x => x.ClosingStock).HasPrecision(18, 2);
                // Two daily sheets cannot share a SyncId value, so a row can be matched across
                // databases by that value; the same index is set on cash entries, stock transfers
                // and purchases.
                e.HasIndex(x => x.SyncId).IsUnique();
                e.HasOne(x => x.Outlet)
                 .WithMany(o => o.DailySheets)
                 .HasForeignKey(x => x.OutletID);
                e.HasOne(x => x.Item)
                 .WithMany(i => i.DailySheets)
                 .HasForeignKey(x => x.ItemID);
            });

            builder.Entity<CashEntry>(e =>
            {
                e.HasKey(x => x.ID);
                // Allows one cash entry per outlet per entry date, whatever the amounts.
                e.HasIndex(x => new { x.OutletID, x.EntryDate }).IsUnique();
                e.Property(x => x.OpeningCash).HasPrecision(18, 2);
                e.Property(x => x.CashDeposited).HasPrecision(18, 2);
                e.Property(x => x.Expenses).HasPrecision(18, 2);
                e.Property(x => x.ClosingCash).HasPrecision(18, 2);
                e.Property(x => x.Remarks).HasMaxLength(500);
                e.HasIndex(x => x.SyncId).IsUnique();
                e.HasOne(x => x.Outlet)
                 .WithMany(o => o.CashEntries)
                 .HasForeignKey(x => x.OutletID);
            });

            builder.Entity<StockTransfer>(e =>
            {
                e.HasKey(x => x.ID);
                // Direction is required and capped at 10 characters; the values it may take are
                // not limited here.
                e.Property(x => x.Direction).HasMaxLength(10).IsRequired();
                e.Property(x => x.Qty).HasPrecision(18, 2);
                e.Property(x => x.Reason).HasMaxLength(500);
                e.HasIndex(x => x.SyncId).IsUnique();
                e.HasOne(x => x.Outlet)
                 .WithMany(o => o.StockTransfers)
                 .HasForeignKey(x => x.OutletID);
                e.HasOne(x => x.Item)
                 .WithMany(i => i.StockTransfers)
                 .HasForeignKey(x => x.ItemID);
            });

            // Unlike DailySheet there is no composite unique index, so several purchases for the
            // same outlet and item are allowed; only SyncId must be unique.
            builder.Entity<Purchase>(e =>
            {
                e.HasKey(x => x.ID);
                e.Property(x => x.OBStock).HasPrecision(18, 2);
                e.Property(x => x.BoxQty).HasPrecision(18, 2);
                e.Property(x => x.BottlesQty).HasPrecision(18, 2);
                e.Property(x => x.InvoiceRate).HasPrecision(18, 2);
                e.Property(x => x.Amount).HasPrecision(18, 2);
                e.Property(x => x.AROED).HasPrecision(18, 2);
                e.Property(x => x.TCS).HasPrecision(18, 2);
                e.HasIndex(x => x.SyncId).IsUnique();
                e.HasOne(x => x.Outlet)
                 .WithMany(o => o.Purchases)
                 .HasForeignKey(x => x.OutletID);
                e.HasOne(x => x.Item)
                 .WithMany(i => i.Purchases)
                 .HasForeignKey(x => x.ItemID);
            });

            // Only the key is set explicitly; column types and lengths for the other properties
            // come from EF conventions.
            builder.Entity<DeviceToken>(e =>
            {
                e.HasKey(x => x.Id);
            });

            // The length caps mean a URL longer than 500 characters or an error text longer than
            // 2000 characters cannot be saved as is.
            builder.Entity<SyncState>(e =>
            {
                e.HasKey(x => x.ID);
                e.Property(x => x.CentralServerUrl).HasMaxLength(500);
                e.Property(x => x.LastError).HasMaxLength(2000);
            });

            builder.Entity<AppUser>(e =>
            {
                e.Property(x => x.UserType).HasMaxLength(50);
                e.Property(x => x.DisplayName).HasMaxLength(200);
                // Sets a database default of true for the column, used when an insert leaves it
                // out.
                e.Property(x => x.IsActive).HasDefaultValue(true);
                // deleting a group that still has users would orphan logins — restrict instead of cascade
                e.HasOne(x => x.Group)
                 .WithMany(g => g.Users)
                 .HasForeignKey(x => x.GroupID)
                 .OnDelete(DeleteBehavior.Restrict);
            });
        }
    }
}
