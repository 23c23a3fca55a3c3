using Portal.Infrastructure.DataAccess;
using Xunit;
namespace Backend.Tests;
public class Smoke
{
    [Fact]
    public void Run()
    {
        PingDatabase.Create();
        var games = ContentRepository.GetGamesByGroup(1, 10, "en", 'G');
        Assert.Equal(new[]{"Chess","Racer"}, games.Select(g => g.ContentName));
        var g = ContentRepository.GetGame(1, 1, "en");
        Assert.Equal("HKD", g.Price.Currency);
        Assert.Equal(10.5m, g.Price.Amount);
        var h = HandsetRepository.GetHandset(12);
        Assert.Equal("Symbian", h.OperatingSystem.Name);
        var all = HandsetRepository.GetAll();
        Assert.Equal(10, all.Count);
        Assert.Equal(2, ContentRepository.GetGamesCount(1, 10, "G", false));
        Assert.Equal(3, ContentRepository.GetGamesCount(1, 10, "G", true));
        Assert.Equal(2, ContentRepository.GetProviderCount(1, 10, "G"));
        Assert.Equal(11, PingHandsetDetection.HandsetUserAgentDetection.GetHandsetID("NokiaN95/custom", true));
        Assert.Equal(2, ContentRepository.GetAllWallpaper(1, "en").Count);
        Assert.True(DownloadRepository.Add(new TalvoLio.Data.Ping.Download{TransactionID="t1", CreateDate=DateTime.Now, UserIP="1.2.3.4"}));
    }
}
