/*
 * Checks the portal's EF Core model against a private in-memory SQLite database migrated for each
 * test. It also checks the dashboard and activity-log services that read that database. Save and
 * AssertRejected wrap SaveChanges: Save for setup rows, AssertRejected for rows the database must
 * refuse. A refused row is cleared from the change tracker so later saves do not send it again.
 * The SQL Server context is used only offline, to build migration scripts and models.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Portal.Domain.Entities;
using Portal.Infrastructure.Data;
using Portal.Infrastructure.Services;
using Xunit;

namespace Backend.Tests;

public class PortalTests : IDisposable
{
    /// <summary>
    /// An in-memory SQLite database lives only while its connection stays open. So this one
    /// connection is opened in the constructor, shared with the context and closed in Dispose.
    /// Foreign Keys=True makes SQLite enforce the relations.
    /// </summary>
    private readonly SqliteConnection connection = new("Data Source=:memory:;Foreign Keys=True");
    private readonly SqliteAppDbContext db;

    public PortalTests()
    {
        connection.Open();
        db = new SqliteAppDbContext(new DbContextOptionsBuilder<SqliteAppDbContext>().UseSqlite(connection).Options);
        // xUnit makes a new instance per test, so each test migrates its own empty database.
        db.Database.Migrate();
    }

    public void Dispose()
    {
        db.Dispose();
        connection.Dispose();
    }

    [Fact]
    public void MigrationsCreateEveryTableOfTheModel()
    {
        var tables = db.Database.SqlQuery<string>($"SELECT name AS Value FROM sqlite_master WHERE type = 'table'").ToList();
        Assert.All(db.Model.GetEntityTypes(), t => Assert.Contains(t.GetTableName(), tables));

        // No server is contacted: GenerateScript builds the SQL Server script from the migrations
        // alone.
        using var sqlServer = new AppDbContext(new DbContextOptionsBuilder<AppDbContext>().UseSqlServer("Server=none;Database=Portal").Options);
        var script = sqlServer.GetService<IMigrator>().GenerateScript();
        Assert.All(sqlServer.Model.GetEntityTypes(), t => Assert.Contains($"CREATE TABLE [{t.GetTableName()}]", script));
        // SyncId must be unique only among rows that have one.
        Assert.Contains("CREATE UNIQUE INDEX [IX_DailySheets_SyncId] ON [DailySheets] ([SyncId]) WHERE [SyncId] IS NOT NULL", script);
    }

    [Fact]
    public void SetDefaultSchemaAppliesToModelsBuiltAfterIt()
    {
        string SchemaOfOutlets()
        {
            // A provider without service caching builds its model anew.
            var options = new DbContextOptionsBuilder<AppDbContext>().UseSqlServer("Server=none").EnableServiceProviderCaching(false).Options;
            using var context = new AppDbContext(options);
            return context.Model.FindEntityType(typeof(OutletMaster)).GetSchema();
        }
        try
        {
            // The default schema is static state, so the finally block resets it to null for other
            // tests.
            AppDbContext.SetDefaultSchema("portal");
            Assert.Equal("portal", SchemaOfOutlets());
            // A blank name clears the default schema.
            AppDbContext.SetDefaultSchema("  ");
            Assert.Null(AppDbContext.DefaultSchema);
            Assert.Null(SchemaOfOutlets());
        }
        finally
        {
            AppDbContext.SetDefaultSchema(null);
        }
    }

    private T Save<T>(T entity) where T : class
    {
        db.Add(entity);
        db.SaveChanges();
        // Returns the entity once saved, so the key the database generated can be used in the next
        // row.
        return entity;
    }

    private void AssertRejected(object entity)
    {
        db.Add(entity);
        Assert.Throws<DbUpdateException>(() => db.SaveChanges());
        db.ChangeTracker.Clear();
    }

    [Fact]
    public void ModelRulesHoldInTheDatabase()
    {
        // Rows are saved parent first, each taking the generated key of the row before it.
        var liquor = Save(new LiquorGroupMaster { GroupName = "Spirits" });
        var category = Save(new CategoryMaster { CategoryName = "Whisky", LiquorGroupID = liquor.LiquorGroupID });
        var brand = Save(new BrandMaster { BrandName = "Highland", CategoryID = category.CategoryID });
        var item = Save(new ItemMaster { BrandID = brand.BrandID });
        var group = Save(new GroupMaster { GroupName = "North" });
        var outlet = Save(new OutletMaster { OutletName = "Shop", GroupID = group.GroupID });
        // A user row inserted without IsActive gets the database default.
        db.Database.ExecuteSql($"""
            INSERT INTO AspNetUsers (Id, UserName, GroupID, AccessFailedCount, EmailConfirmed, LockoutEnabled, PhoneNumberConfirmed, TwoFactorEnabled)
            VALUES ('u1', 'ann', {group.GroupID}, 0, 0, 0, 0, 0)
            """);
        Save(new DailySheet { OutletID = outlet.OutletID, ItemID = item.ItemID, EntryDate = DateTime.Today, SyncId = "s1" });
        Save(new CashEntry { OutletID = outlet.OutletID, EntryDate = DateTime.Today });
        db.ChangeTracker.Clear();

        Assert.True(db.Users.Single().IsActive);
        // The category and brand repeat the saved names and leave out their parents. The first
        // daily sheet repeats outlet, item and date without a SyncId. The second reuses SyncId s1
        // on another date. The cash entry repeats outlet and date.
        AssertRejected(new CategoryMaster { CategoryName = "Whisky" });
        AssertRejected(new BrandMaster { BrandName = "Highland" });
        AssertRejected(new DailySheet { OutletID = outlet.OutletID, ItemID = item.ItemID, EntryDate = DateTime.Today });
        AssertRejected(new DailySheet { OutletID = outlet.OutletID, ItemID = item.ItemID, EntryDate = DateTime.Today.AddDays(-1), SyncId = "s1" });
        AssertRejected(new CashEntry { OutletID = outlet.OutletID, EntryDate = DateTime.Today });

        // Deletes are sent for untracked rows, so the database's own delete rules act.
        db.Remove(new LiquorGroupMaster { LiquorGroupID = liquor.LiquorGroupID });
        db.Remove(new CategoryMaster { CategoryID = category.CategoryID });
        db.SaveChanges();
        // Deleting the liquor group and the category leaves the brand in place, with its
        // CategoryID set to null.
        Assert.Null(db.Brands.AsNoTracking().Single().CategoryID);
        db.ChangeTracker.Clear();

        db.Remove(new GroupMaster { GroupID = group.GroupID });
        // The group cannot be deleted while the user row still points at it.
        Assert.Throws<DbUpdateException>(() => db.SaveChanges());
        // Clearing drops the failed delete so it is not sent again.
        db.ChangeTracker.Clear();
        db.Remove(db.Users.Single());
        db.Remove(new GroupMaster { GroupID = group.GroupID });
        db.SaveChanges();
        // Deleting the group takes its outlet with it and, through the outlet, the daily sheet.
        Assert.Empty(db.Outlets);
        Assert.Empty(db.DailySheets);
    }

    [Fact]
    public async Task LoggedActivityIsListedOnTheDashboard()
    {
        await new ActivityLogService(db).LogAsync("Outlet", "Create", "Outlet Shop added", "admin");

        var stats = await new DashboardService(db).GetStatsAsync();

        var entry = Assert.Single(stats.RecentActivities);
        Assert.Equal(("Outlet", "Create", "Outlet Shop added", "admin"), (entry.EntityType, entry.Action, entry.Description, entry.PerformedBy));
        // CreatedAt is compared with UtcNow, so it is expected in UTC.
        Assert.True(entry.CreatedAt > DateTime.UtcNow.AddMinutes(-1));
    }

    [Fact]
    public async Task DashboardCountsAllOneGroupOrOneOutlet()
    {
        var north = Save(new GroupMaster { GroupName = "North", IsActive = true });
        var south = Save(new GroupMaster { GroupName = "South", IsActive = true });
        // Closed, Old shop, Gone and cid are saved without IsActive = true, and each is left out
        // of the counts below.
        Save(new GroupMaster { GroupName = "Closed" });
        var shop = Save(new OutletMaster { OutletName = "Shop", GroupID = north.GroupID, IsActive = true });
        Save(new OutletMaster { OutletName = "Old shop", GroupID = north.GroupID });
        var bar = Save(new OutletMaster { OutletName = "Bar", GroupID = south.GroupID, IsActive = true });
        var brand = Save(new BrandMaster { BrandName = "Highland", IsActive = true });
        Save(new BrandMaster { BrandName = "Gone" });
        var malt = Save(new ItemMaster { BrandID = brand.BrandID });
        var blend = Save(new ItemMaster { BrandID = brand.BrandID });
        Save(new OutletItemMaster { GroupID = north.GroupID, OutletID = shop.OutletID, ItemID = malt.ItemID });
        Save(new OutletItemMaster { GroupID = north.GroupID, OutletID = shop.OutletID, ItemID = blend.ItemID });
        Save(new OutletItemMaster { GroupID = south.GroupID, OutletID = bar.OutletID, ItemID = malt.ItemID });
        Save(new AppUser { UserName = "ann", GroupID = north.GroupID, IsActive = true });
        Save(new AppUser { UserName = "bob", GroupID = south.GroupID, IsActive = true });
        Save(new AppUser { UserName = "cid", GroupID = north.GroupID });
        var today = DateTime.Today;
        Save(new DailySheet { OutletID = shop.OutletID, ItemID = malt.ItemID, EntryDate = today, RetailSaleAmount = 100, WholeSaleAmount = 40 });
        Save(new DailySheet { OutletID = shop.OutletID, ItemID = blend.ItemID, EntryDate = today, RetailSaleAmount = 50.25m });
        // Yesterday's sheet and purchase, and the Bar's rows, must stay out of the Shop's figures
        // for today.
        Save(new DailySheet { OutletID = shop.OutletID, ItemID = malt.ItemID, EntryDate = today.AddDays(-1), RetailSaleAmount = 999 });
        Save(new DailySheet { OutletID = bar.OutletID, ItemID = malt.ItemID, EntryDate = today, RetailSaleAmount = 77 });
        Save(new Purchase { OutletID = shop.OutletID, ItemID = malt.ItemID, PurchaseDate = today });
        Save(new Purchase { OutletID = shop.OutletID, ItemID = blend.ItemID, PurchaseDate = today });
        Save(new Purchase { OutletID = shop.OutletID, ItemID = malt.ItemID, PurchaseDate = today.AddDays(-1) });
        Save(new Purchase { OutletID = bar.OutletID, ItemID = malt.ItemID, PurchaseDate = today });
        var dashboard = new DashboardService(db);

        var all = await dashboard.GetStatsAsync();
        var group = await dashboard.GetStatsAsync(north.GroupID);
        var outlet = await dashboard.GetStatsAsync(north.GroupID, shop.OutletID);

        // Across all groups the counts are: active users ann and bob, outlets Shop and Bar, brand
        // Highland, three outlet-item rows, and groups North and South. Today's money and purchase
        // figures stay zero when no outlet is given.
        Assert.Equal((2, 2, 1, 3, 2, 0m, 0m, 0), (all.TotalUsers, all.TotalOutlets, all.TotalBrands, all.ItemsSet, all.TotalGroups,
            all.TodayRetailAmount, all.TodayWholesaleAmount, all.TodayPurchaseCount));
        // For North, only ann, Shop and Shop's two items count, while the single active brand is
        // counted as before.
        Assert.Equal((1, 1, 1, 2, 1), (group.TotalUsers, group.TotalOutlets, group.TotalBrands, group.ItemsSet, group.TotalGroups));
        // Shop's figures for today: retail 100 + 50.25 = 150.25, wholesale 40 from the one sheet
        // that set it, and two of its three purchases.
        Assert.Equal((2, 150.25m, 40m, 2), (outlet.ItemsSet, outlet.TodayRetailAmount, outlet.TodayWholesaleAmount, outlet.TodayPurchaseCount));
    }
}
