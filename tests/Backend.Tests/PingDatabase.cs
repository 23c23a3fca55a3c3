/*
 * Rebuilds the SQLite file named by the 8ePingDb connection string. The schema script copied
 * beside the test binaries runs first, then the sample rows, all in one command. Test classes call
 * Create from their constructors. A test can also pass Sample with extra statements appended, to
 * change the data after it is inserted.
 */
using System.Configuration;
using Microsoft.Data.Sqlite;

// The tests share one database file and the process's configuration, so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Backend.Tests;

/// <summary>Makes the configured Ping database anew from the shipped script and sample rows.</summary>
public static class PingDatabase
{
    /// <summary>
    /// Some rows are shaped for particular checks. The portal currency 'HKD ' has a trailing space,
    /// and one blocked number is repeated for portal 1. Handset 12 has NULL operating-system and
    /// screen columns, and Sunset's own price is 0. Night's price class Q has no master price, and
    /// the mapping of handset 11 to content 2 has a NULL file type.
    /// </summary>
    public const string Sample = @"
INSERT INTO Portals VALUES (1, 'Main', 'HKD ');
INSERT INTO PortalMasterPrices (PortalID, ContentType, PriceClass, Price, Currency) VALUES (1, 1, 'A', 10.5, 'HKD '), (1, 2, 'W', 5, 'HKD'), (2, 1, 'Z', 1, 'USD');
INSERT INTO SubscriberContentPrices (PortalID, SubscriptionTypeID, ContentTypeID, Amount) VALUES (1, 3, 1, 7.25), (1, 3, 2, 9);
INSERT INTO BlockedMsisdns (PortalID, Msisdn) VALUES (1, '85291234567'), (1, '85291234567'), (1, '85290000000'), (2, '85299999999');
INSERT INTO Sms VALUES (4), (5);
INSERT INTO Providers VALUES (1, 'Red Games'), (2, 'Blue Studio');
INSERT INTO Contents VALUES (1, 1, 'Racer', 1, 'A', NULL, NULL), (2, 1, 'Chess', 2, 'A', NULL, NULL), (3, 1, 'Puzzle', 1, 'Z', NULL, NULL),
    (4, 1, 'Golf', 2, 'A', NULL, NULL), (5, 2, 'Sunset', 1, 'W', 0, 'HKD'), (6, 2, 'Beach', 2, 'W', 2.5, 'USD'), (7, 2, 'Night', 1, 'Q', NULL, NULL);
INSERT INTO ContentTexts (ContentID, Language, Title, ShortDescription, LongDescription, Description, Controls, Copyright, Features, HowToPlay, Overview) VALUES
    (1, 'en', 'Street Racer', 'Race', 'Race the streets', NULL, 'Keys', '(c) Red', 'Cars', 'Drive', 'Fast'),
    (2, 'en', 'Chess Master', 'Chess', 'Play chess', NULL, 'Keys', '(c) Blue', 'Boards', 'Move', 'Think'),
    (3, 'en', 'Puzzle Box', 'Puzzle', NULL, NULL, NULL, NULL, NULL, NULL, NULL),
    (4, 'en', 'Golf Pro', 'Golf', NULL, NULL, NULL, NULL, NULL, NULL, NULL),
    (5, 'en', 'Sunset', NULL, NULL, 'An evening sky', NULL, '(c) Red', NULL, NULL, NULL),
    (6, 'en', 'Beach', NULL, NULL, 'Sand and sea', NULL, '(c) Blue', NULL, NULL, NULL),
    (7, 'en', 'Night', NULL, NULL, 'Stars', NULL, NULL, NULL, NULL, NULL);
INSERT INTO PortalContents VALUES (1, 1, 'WAP', 'G', 2), (1, 2, 'WAP', 'G', 1), (1, 3, 'WAP', 'G', 3), (1, 4, 'WAP', 'N', 1),
    (1, 5, 'WAP', 'M', 1), (1, 6, 'WAP', 'M', 2), (1, 7, 'WAP', 'M', 3);
INSERT INTO ContentGroups VALUES (1, 'G', 'en', 'Top games'), (1, 'N', 'en', 'New games'), (1, 'M', 'en', 'Wallpapers');
INSERT INTO Categories VALUES (1, 1, 'en', 'Action'), (2, 1, 'en', 'Board');
INSERT INTO ContentCategories VALUES (1, 1), (2, 2), (4, 1);
INSERT INTO HandsetBrands VALUES (1, 'Nokia'), (2, 'Samsung'), (3, 'Apple'), (4, 'Generic'), (5, 'Motorola');
INSERT INTO Handsets VALUES (10, 1, 'N95', 1, 2, 240, 320, 0), (11, 1, '6120', 1, 2, 240, 320, 0), (12, 2, 'SGHE250', 1, NULL, NULL, NULL, NULL),
    (13, 2, 'GT-I9000', 1, 1, 480, 800, 1), (14, 3, 'iPhone', 1, 3, 320, 480, 1), (15, 3, 'iPhone 5', 1, 3, 640, 1136, 1),
    (16, 4, '2.3', 1, 1, 320, 480, 1), (17, 4, '2.3.3', 1, 1, 480, 800, 1), (18, 5, 'V3', 1, NULL, 176, 220, 0), (19, 1, '5800', NULL, 2, 360, 640, 1);
INSERT INTO HandsetModelAlternateNames (HandsetID, Name) VALUES (13, 'I9000');
INSERT INTO HandsetUserAgents VALUES ('NokiaN95/custom', 1, 11);
INSERT INTO HandsetGmeCtntMaps (HandsetID, ContentID, GameFileName, GameFileType) VALUES (10, 1, 'racer.jar', 1), (10, 2, 'chess.jar', 1), (11, 1, 'racer.jar', 1), (11, 3, 'puzzle.jar', 1), (11, 2, 'chess6120.jar', NULL);
";

    public static void Create(string rows = Sample)
    {
        // Pooled connections can keep the file open and stop it from being deleted.
        SqliteConnection.ClearAllPools();
        var connectionString = ConfigurationManager.ConnectionStrings["8ePingDb"].ConnectionString;
        // File.Delete does nothing when the file is absent, so the first run needs no special
        // case.
        File.Delete(new SqliteConnectionStringBuilder(connectionString).DataSource);
        using var connection = new SqliteConnection(connectionString);
        connection.Open();
        using var command = connection.CreateCommand();
        // The rows go after the schema script so their tables already exist.
        command.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "sql", "ping.sql")) + rows;
        // Microsoft.Data.Sqlite runs each statement of the combined text in turn.
        command.ExecuteNonQuery();
    }
}
