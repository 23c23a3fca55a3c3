/*
 * Checks the content repository, the content stored-procedure wrappers and the base data-access
 * class against the Ping sample database. Repository calls take the portal first, then usually a
 * handset and a language, and return domain objects or null. The procedure wrappers return
 * DataSets whose tables are read by name. Every expected value is traced from the rows in
 * PingDatabase.Sample, so changing those rows means retracing these assertions.
 */
using System.Data;
using System.Data.SqlClient;
using Portal.Infrastructure.DataAccess;
using Xunit;
using ContentProcs = Portal.Infrastructure.DataAccess.StoredProc.Content;

namespace Backend.Tests;

public class ContentTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts from a freshly created
    /// database.
    /// </summary>
    public ContentTests() => PingDatabase.Create();

    /// <summary>
    /// Joins one projected value per item with commas, so a single string comparison checks both
    /// which items came back and their order.
    /// </summary>
    private static string Names<T>(IEnumerable<T> items, Func<T, object> name) => string.Join(",", items.Select(name));

    [Fact]
    public void GameByIdCarriesItsMasterPrice()
    {
        var game = ContentRepository.GetGame(1, 1, "en");

        Assert.Equal(("Racer", "Street Racer", "Keys", "Drive", "Fast"), (game.ContentName, game.Title, game.Controls, game.HowToPlay, game.Overview));
        Assert.Equal((1, "Red Games"), (game.Provider.ID, game.Provider.Name));
        Assert.Equal((10.5m, "HKD", "A"), (game.Price.Amount, game.Price.Currency, game.Price.PriceClass));
        // Content 3 has price class Z, which has a master price only under portal 2, and content
        // 99 does not exist; both calls give null.
        Assert.Null(ContentRepository.GetGame(1, 3, "en"));
        Assert.Null(ContentRepository.GetGame(1, 99, "en"));
    }

    [Fact]
    public void GamesAreListedByGroupCategoryProviderAndKeyword()
    {
        var simple = ContentRepository.GetGamesByGroup(1, 10, "en", 'G');
        var full = ContentRepository.GetGamesByGroup(1, 10, "en", 'G', true);

        // Handset 10 maps contents 1 and 2. Chess comes first because its position in group G is
        // 1, against Racer's 2.
        Assert.Equal("Chess,Racer", Names(simple, g => g.ContentName));
        // Without the fifth argument the detail fields stay unset; the call with true fills them.
        Assert.Null(simple[0].Controls);
        Assert.Equal(("Keys", "Chess Master", 10.5m), (full[0].Controls, full[0].Title, full[0].Price.Amount));
        // Handset 11 also maps Puzzle, whose class Z has no portal 1 master price, yet the list is
        // still only Chess,Racer.
        Assert.Equal("Chess,Racer", Names(ContentRepository.GetGamesByGroup(1, 11, "en", 'G'), g => g.ContentName));
        Assert.Equal("Racer", Names(ContentRepository.GetGamesByCategory(1, 10, "en", 1), g => g.ContentName));
        Assert.Equal("Chess", Names(ContentRepository.GetGamesByProvider(1, 10, "en", 2), g => g.ContentName));
        // The keyword matches regardless of case: RACE finds Racer.
        Assert.Equal("Racer", Names(ContentRepository.GetGamesByKeywordSearch(1, 10, "en", "RACE"), g => g.ContentName));
        Assert.Throws<InvalidOperationException>(() => ContentRepository.GetGamesByGroup(1, null, "en", 'G'));
    }

    [Fact]
    public void GamesAndProvidersAreCountedForTheHandset()
    {
        Assert.Equal(2, ContentRepository.GetGamesCount(1, 10, "G", false));
        // With no handset, all three group G contents are counted.
        Assert.Equal(3, ContentRepository.GetGamesCount(1, null, "G", true));
        Assert.Equal(0, ContentRepository.GetGamesCount(1, 10, "X", true));
        Assert.Equal(2, ContentRepository.GetProviderCount(1, 10, "G"));
        // Handset 11 maps Racer, Chess and Puzzle, so this count is 3 even though the group
        // listing returns only two. Their providers are still just 1 and 2.
        Assert.Equal(3, ContentRepository.GetGamesCount(1, 11, "G", false));
        Assert.Equal(2, ContentRepository.GetProviderCount(1, 11, "G"));
    }

    [Fact]
    public void GroupsProvidersAndCategoriesAreRead()
    {
        // Groups come back ordered by their letter (G, M, N), not in the order they were inserted
        // (G, N, M).
        Assert.Equal("G Top games,M Wallpapers,N New games", Names(ContentRepository.GetAllGroups(1, "en"), g => g.ID + " " + g.Name));
        Assert.Equal("New games", ContentRepository.GetGroup(1, "en", 'N').Name);
        Assert.Null(ContentRepository.GetGroup(1, "en", 'X'));
        Assert.Equal("Blue Studio", ContentRepository.GetProvider(2).Name);
        Assert.Null(ContentRepository.GetProvider(9));
        Assert.Equal("1 Action,2 Board", Names(ContentRepository.GetAllGameCategories(1, "en"), c => c.ID + " " + c.ShortDescription));
        Assert.Equal("Board", ContentRepository.GetGameCategoryByID(1, "en", 2).ShortDescription);
        Assert.Null(ContentRepository.GetGameCategoryByID(1, "en", 9));
        Assert.Equal("Action", Names(ContentRepository.GetGameCategories("en", 4), c => c.ShortDescription));
    }

    [Fact]
    public void WallpapersTakeTheirOwnNonZeroPriceOrTheMasterPrice()
    {
        var sunset = ContentRepository.GetWallpaper(1, 5, "en");

        // Sunset's own price is 0, so the class W master price of 5 HKD is used instead.
        Assert.Equal(("An evening sky", "Red Games", 5m, "HKD"), (sunset.Description, sunset.Provider.Name, sunset.Price.Amount, sunset.Price.Currency));
        // Night has neither its own price nor a master price for its class Q, so it gives null.
        Assert.Null(ContentRepository.GetWallpaper(1, 7, "en"));
        Assert.Equal("Sunset 5 HKD,Beach 2.5 USD", Names(ContentRepository.GetAllWallpaper(1, "en"), w => $"{w.Title} {w.Price.Amount} {w.Price.Currency}"));
    }

    [Fact]
    public void ProceduresApplyOnlyTheFiltersGiven()
    {
        // With the last argument true the Games table has eight columns, and with false it has
        // more. With only the handset set, all three contents mapped to handset 11 come back.
        var simple = ContentProcs.GetGames(1, "WAP", 11, null, null, null, null, "en", true).Tables["Games"];
        var full = ContentProcs.GetGames(1, "WAP", 11, null, null, null, null, "en", false).Tables["Games"];
        var wallpapers = ContentProcs.GetWallpapers(1, "WAP", null, 2, null, "en").Tables["Wallpapers"];

        Assert.Equal((8, 3), (simple.Columns.Count, simple.Rows.Count));
        Assert.True(full.Columns.Count > 8);
        // Only the filter value 2 is set, and just the Beach row matches it.
        Assert.Equal("Beach", wallpapers.Rows.Cast<DataRow>().Single()["ContentName"]);
        // The keyword 'street' occurs in Racer's title, Street Racer, not in its content name.
        Assert.Equal("Racer", ContentProcs.GetGames(1, "WAP", 10, 'G', 1, 1, "street", "en", false).Tables["Games"].Rows.Cast<DataRow>().Single()["ContentName"]);
    }

    [Fact]
    public void AFailingProcedureSurfacesAsSqlException()
    {
        // Appends an update that points the stored body of Portal_Content_GetProvider at a missing
        // table, so calling that procedure fails inside the database.
        PingDatabase.Create(PingDatabase.Sample + "UPDATE Procedures SET Body = 'SELECT * FROM Missing' WHERE Name = 'Portal_Content_GetProvider';");

        // Assert.Throws matches the exact type, so the failure must arrive as a plain Exception
        // that wraps the SqlException and names the procedure.
        var error = Assert.Throws<Exception>(() => ContentProcs.GetProvider(1));

        Assert.IsType<SqlException>(error.InnerException);
        Assert.Contains("Portal_Content_GetProvider", error.Message);
    }

    /// <summary>
    /// Exposes the protected connection's state so the tests can see whether a call left it open.
    /// </summary>
    private class StatefulAccess : DataBaseAccess
    {
        public ConnectionState State => Connection.State;
    }

    [Fact]
    public void DataBaseAccessRunsQueriesAndProcedures()
    {
        var access = new StatefulAccess();
        var parameters = new IDataParameter[] { new SqlParameter("@ID", SqlDbType.Int) { Value = 2 } };

        Assert.Equal(0, access.RunProcedure("Portal_Content_GetProvider", parameters, out _));
        var withReturnValue = new DataSet();
        access.RunProcedure("Portal_Content_GetProvider", new IDataParameter[] { new SqlParameter("@ID", SqlDbType.Int) { Value = 2 } }, withReturnValue, "Provider");
        Assert.Equal("Blue Studio", withReturnValue.Tables["Provider"].Rows[0]["CoName"]);
        Assert.Equal(2, access.RunQuery("SELECT * FROM Providers", "Providers").Tables["Providers"].Rows.Count);
        // Without a table name RunQuery returns a reader, and the connection is expected to be
        // closed once that reader is disposed.
        using (var reader = access.RunQuery("SELECT CoName FROM Providers ORDER BY ID"))
        {
            Assert.True(reader.Read());
            Assert.Equal("Red Games", reader.GetString(0));
        }
        Assert.Equal(ConnectionState.Closed, access.State);
        // An explicit close followed by another call shows the same object can still run later
        // calls.
        access.closeConnection();
        access.RunProcedure("Portal_Content_GetProvider", new IDataParameter[] { new SqlParameter("@ID", SqlDbType.Int) { Value = 1 } });
    }

    [Fact]
    public void DataBaseAccessClosesItsConnectionWhenACallFails()
    {
        var access = new StatefulAccess();
        var none = new IDataParameter[0];

        // One instance runs all six overloads in turn, so a connection left open by one failure
        // would also show up in every later iteration's check.
        foreach (Action call in new Action[]
        {
            () => access.RunProcedure("Missing", none, out _), () => access.RunProcedure("Missing", none),
            () => access.RunProcedure("Missing", none, "T"), () => access.RunProcedure("Missing", none, new DataSet(), "T"),
            () => access.RunQuery("SELECT * FROM Missing", "T"), () => access.RunQuery("SELECT * FROM Missing"),
        })
        {
            Assert.Throws<SqlException>(call);
            Assert.Equal(ConnectionState.Closed, access.State);
        }
    }
}
