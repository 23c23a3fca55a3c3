/*
 * Checks the handset, blocked-number, download, game-map, price and SMS repositories against the
 * Ping sample rows, which are rebuilt before each test.
 */
using Microsoft.EntityFrameworkCore;
using Portal.Infrastructure.DataAccess;
using TalvoLio.Data.Ping;
using Xunit;

namespace Backend.Tests;

public class PingRepositoryTests
{
    public PingRepositoryTests() => PingDatabase.Create();

    /// <summary>
    /// Formats each handset as id, brand, model, operating system, screen size and touch flag, so
    /// one string compares a whole list in order.
    /// </summary>
    private static string Models(IEnumerable<Portal.Core.Domain.Model.Handsets.Handset> handsets) =>
        string.Join(",", handsets.Select(h => $"{h.ID} {h.Brand.Name} {h.Model} {h.OperatingSystem.Name} {h.ScreenWidth}x{h.ScreenHeight} {h.IsTouchScreen}"));

    [Fact]
    public void HandsetByIdFillsDefaultsForMissingValues()
    {
        Assert.Equal("13 Samsung GT-I9000 Android 480x800 True", Models(new[] { HandsetRepository.GetHandset(13) }));
        // Handset 12's row has NULL operating-system and screen columns. They come back as Symbian
        // with ID 2, a 240x320 screen and no touch screen.
        Assert.Equal("12 Samsung SGHE250 Symbian 240x320 False", Models(new[] { HandsetRepository.GetHandset(12) }));
        Assert.Equal(2, HandsetRepository.GetHandset(12).OperatingSystem.ID);
        Assert.Null(HandsetRepository.GetHandset(99));
    }

    [Fact]
    public void HandsetListsAndSearches()
    {
        Assert.Equal("Nokia,Samsung,Apple,Generic,Motorola", string.Join(",", HandsetRepository.GetBrands().Select(b => b.Name)));
        Assert.Equal("Nokia,Motorola", string.Join(",", HandsetRepository.GetHandsetBrandsByKeyword("o").Select(b => b.Name)));
        Assert.Equal(10, HandsetRepository.GetAll().Count);
        Assert.Equal("18 Motorola V3 Symbian 176x220 False,12 Samsung SGHE250 Symbian 240x320 False",
            Models(HandsetRepository.GetAll().Where(h => h.ID is 18 or 12)));
        Assert.Equal("14 Apple iPhone iOS 320x480 True,15 Apple iPhone 5 iOS 640x1136 True", Models(HandsetRepository.GetHandsetsByBrand(3)));
        // The model keyword matches regardless of case. 'PHONE 5' finds iPhone 5 but not the plain
        // iPhone.
        Assert.Equal("15 Apple iPhone 5 iOS 640x1136 True", Models(HandsetRepository.GetHandsetsByModelKeyword(null, "PHONE 5")));
        // Brand 1 has handsets 10, 11 and 19.
        Assert.Equal(3, HandsetRepository.GetHandsetsByModelKeyword(1, null).Count);
        // The brand filter still applies alongside a keyword, so no Nokia model matches iphone.
        Assert.Empty(HandsetRepository.GetHandsetsByModelKeyword(1, "iphone"));
    }

    [Fact]
    public void BlockedNumbersAreDistinctPerPortal()
    {
        // Portal 1's duplicated row gives one entry. The list is sorted here because order is not
        // part of the check.
        Assert.Equal(new[] { "85290000000", "85291234567" }, BlockedMsisdnRepository.GetAllBlockedMsisdn(1).OrderBy(n => n));
        // A portal with no rows gives an empty list, not null.
        Assert.Empty(BlockedMsisdnRepository.GetAllBlockedMsisdn(3));
    }

    [Fact]
    public void DownloadIsLogged()
    {
        var when = new DateTime(2026, 12, 1, 10, 30, 0);

        Assert.True(DownloadRepository.Add(new Download { TransactionID = "T-1", CreateDate = when, UserIP = "127.0.0.1" }));

        using var entities = new PingEntities();
        // EF Core maps a scalar SqlQuery from a column named Value, and || is SQLite string
        // concatenation.
        Assert.Equal("T-1 127.0.0.1", entities.Database.SqlQuery<string>($"SELECT TransactionID || ' ' || UserIP AS Value FROM Downloads").Single());
    }

    [Fact]
    public void GameFileIsFoundForAMappedHandset()
    {
        var map = GameHandsetMapRepository.Get(1, 10);

        Assert.Equal((1, 10, "racer.jar", 1), (map.ContentID, map.HandsetID, map.FileName, map.FileType));
        // Content 4 has no mapping for handset 10.
        Assert.Null(GameHandsetMapRepository.Get(4, 10));
        // The mapping of handset 11 to content 2 has a NULL file type, and Get throws for it.
        Assert.Throws<InvalidOperationException>(() => GameHandsetMapRepository.Get(2, 11));
    }

    [Fact]
    public void SubscriberPriceTakesThePortalCurrency()
    {
        var price = PriceRepository.GetSubscriberContentPrice(1, 3, 2);

        // The currency comes from the Portals row, trailing space included, not from a master
        // price.
        Assert.Equal((9m, "HKD "), (price.Amount, price.Currency));
        // No subscriber price exists for subscription type 4.
        Assert.Null(PriceRepository.GetSubscriberContentPrice(1, 4, 1));
    }

    [Fact]
    public void SmsIsReadById()
    {
        Assert.Equal(4, SmsRepository.GetSms(4).ID);
        Assert.Null(SmsRepository.GetSms(6));
    }
}
