/*
 * Runs the data layers end to end against two SQLite databases. It first migrates the portal
 * database, adds a group, outlet, brand, item and today's daily sheet, logs an activity and prints
 * the dashboard figures for that group and outlet. It then builds the Ping database from
 * sql/ping.sql plus a few seed rows and detects a handset from the user agent. Next it lists that
 * handset's group-G games with prices, and finally it prints the handset and the operating-system
 * support the agent shows.
 */
using System.Configuration;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using PingHandsetDetection;
using Portal.Domain.Entities;
using Portal.Infrastructure.Data;
using Portal.Infrastructure.DataAccess;
using Portal.Infrastructure.Services;

// Uses the first command-line argument, or a Samsung Android user agent when none is given.
var userAgent = args.Length > 0 ? args[0] : "Mozilla/5.0 (Linux; U; Android 4.1.2; en-us; SAMSUNG GT-I9300 Build/JZO54K)";

// Portal database: the SQLite migrations, an outlet and today's sheet.
File.Delete("example-portal.db");
var options = new DbContextOptionsBuilder<SqliteAppDbContext>().UseSqlite("Data Source=example-portal.db").Options;
using (var db = new SqliteAppDbContext(options))
{
    // The file was just deleted, so Migrate builds the schema from nothing on every run.
    db.Database.Migrate();
    var group = new GroupMaster { GroupName = "North", IsActive = true };
    var outlet = new OutletMaster { OutletName = "Harbour Shop", Group = group, IsActive = true };
    var item = new ItemMaster { Brand = new BrandMaster { BrandName = "Highland", IsActive = true } };
    db.Add(outlet);
    // Saved before the rest so that group.GroupID holds the database key when it is copied into
    // OutletItemMaster below, which has no Group navigation to fill it.
    db.SaveChanges();
    db.AddRange(new OutletItemMaster { GroupID = group.GroupID, Outlet = outlet, Item = item },
        new DailySheet { Outlet = outlet, Item = item, EntryDate = DateTime.Today, RetailSaleAmount = 120.50m, WholeSaleAmount = 40 });
    db.SaveChanges();
    await new ActivityLogService(db).LogAsync("Outlet", "Create", "Harbour Shop added", "admin");

    var stats = await new DashboardService(db).GetStatsAsync(group.GroupID, outlet.OutletID);
    Console.WriteLine($"Dashboard: {stats.TotalOutlets} outlet(s), {stats.TotalBrands} brand(s), {stats.ItemsSet} item(s) set, " +
        $"today retail {stats.TodayRetailAmount}, wholesale {stats.TodayWholesaleAmount}, {stats.TodayPurchaseCount} purchase(s)");
    foreach (var activity in stats.RecentActivities)
        Console.WriteLine($"  {activity.CreatedAt:u} {activity.PerformedBy}: {activity.Description}");
}

// Ping database: the shipped schema and a few rows of content and handsets.
SqliteConnection.ClearAllPools();
File.Delete("example-ping.db");
using (var connection = new SqliteConnection(ConfigurationManager.ConnectionStrings["8ePingDb"].ConnectionString))
{
    connection.Open();
    var command = connection.CreateCommand();
    // The schema script and the seed inserts go as one command text, which Microsoft.Data.Sqlite
    // runs statement by statement. Per HandsetGmeCtntMaps, handset 1 has files for games 1 and 2,
    // and handset 2 only for game 2.
    command.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "sql", "ping.sql")) + @"
        INSERT INTO Portals VALUES (1, 'Example', 'HKD');
        INSERT INTO PortalMasterPrices (PortalID, ContentType, PriceClass, Price, Currency) VALUES (1, 1, 'A', 12, 'HKD'), (1, 1, 'B', 20, 'HKD');
        INSERT INTO Providers VALUES (1, 'Red Games');
        INSERT INTO Contents VALUES (1, 1, 'Racer', 1, 'A', NULL, NULL), (2, 1, 'Chess', 1, 'B', NULL, NULL);
        INSERT INTO ContentTexts (ContentID, Language, Title) VALUES (1, 'en', 'Street Racer'), (2, 'en', 'Chess Master');
        INSERT INTO PortalContents VALUES (1, 1, 'WAP', 'G', 1), (1, 2, 'WAP', 'G', 2);
        INSERT INTO HandsetBrands VALUES (1, 'Samsung'), (2, 'Nokia');
        INSERT INTO Handsets VALUES (1, 1, 'GT-I9300', 1, 1, 720, 1280, 1), (2, 2, 'N95', 1, 2, 240, 320, 0);
        INSERT INTO HandsetGmeCtntMaps (HandsetID, ContentID, GameFileName, GameFileType) VALUES (1, 1, 'racer.apk', 2), (1, 2, 'chess.apk', 2), (2, 2, 'chess.jar', 1);";
    command.ExecuteNonQuery();
}

var handset = HandsetUserAgentDetection.IdentifyByUserAgent(userAgent);
Console.WriteLine($"Games of group G for handset {handset.ID}:");
foreach (var game in ContentRepository.GetGamesByGroup(1, handset.ID, "en", 'G'))
    Console.WriteLine($"  {game.Title} ({game.Provider.Name}) {game.Price.Amount} {game.Price.Currency}");

Console.WriteLine($"User agent: {userAgent}");
// An ID of 0 is taken as not found, and Brand and OperatingSystem are read only otherwise.
Console.WriteLine(handset.ID == 0
    ? "Handset: not found"
    : $"Handset: {handset.Brand.Name} {handset.Model} ({handset.OperatingSystem.Name}, {handset.ScreenWidth}x{handset.ScreenHeight})");
// The Android version is added only when IsAndroid is true for the agent.
Console.WriteLine($"Operating system: {PingOSDetection.GetOperatingSystemSupport(userAgent)}" +
    (PingOSDetection.IsAndroid(userAgent) ? $" ({PingOSDetection.GetAndroidVersion(userAgent)})" : ""));
