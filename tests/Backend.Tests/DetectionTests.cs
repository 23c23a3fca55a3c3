/*
 * Checks two kinds of detection against the sample data. The first finds a handset from a
 * user-agent string, through the exact-agent table and through brand and model names. The second
 * names the operating system, including the ActiveAndroidDetection app setting, which can turn
 * Android detection off.
 */
using System.Configuration;
using PingHandsetDetection;
using Xunit;

namespace Backend.Tests;

public class DetectionTests
{
    private const string AndroidAgent = "Mozilla/5.0 (Linux; U; Android 2.3.3; xx-yy; Build/GRI40) AppleWebKit/533.1";

    public DetectionTests() => PingDatabase.Create();

    [Fact]
    public void LookupTableWinsOverBrandAndModel()
    {
        // The HandsetUserAgents row maps this exact agent to handset 11, and GetHandsetID returns
        // that. GetHandsetIDEx instead gives 10, the N95 named in the agent.
        Assert.Equal(11, HandsetUserAgentDetection.GetHandsetID("NokiaN95/custom", true));
        Assert.Equal(10, HandsetUserAgentDetection.GetHandsetIDEx("NokiaN95/custom", true));
        // The Android version 2.3.3 picks Generic handset 17 rather than 16, whose model is 2.3.
        Assert.Equal(17, HandsetUserAgentDetection.GetHandsetID(AndroidAgent, true));
    }

    /// <summary>
    /// SAMSUNG-I9000 is found through I9000, the alternate name of GT-I9000. The iPhone 5 agent
    /// gives 15 rather than the plain iPhone. The N95 agent gives 10 even though it also names
    /// 6120. An agent with no known brand gives -1.
    /// </summary>
    [Theory]
    [InlineData("SEC-SGHE250/1.0 Profile/MIDP-2.0", 12)]
    [InlineData("MOT-V3/0E.41.0ER MIB/2.2.1", 18)]
    [InlineData("SAMSUNG-I9000/1.0", 13)]
    [InlineData("Mozilla/5.0 (SymbianOS/9.2; Series60/3.1 NokiaN95/12.0.013; like 6120)", 10)]
    [InlineData("Mozilla/5.0 (iPhone 5; CPU iPhone OS 6_0 like Mac OS X) AppleWebKit/536.26", 15)]
    [InlineData(AndroidAgent, 17)]
    [InlineData("Opera/9.80 (J2ME/MIDP; Opera Mini/5.1)", -1)]
    public void HandsetIsFoundFromBrandAndModel(string userAgent, int handsetId)
    {
        Assert.Equal(handsetId, HandsetUserAgentDetection.GetHandsetIDEx(userAgent, true));
    }

    [Fact]
    public void IdentifyByUserAgentGivesTheRepositoryHandsetOrAnEmptyOne()
    {
        var handset = HandsetUserAgentDetection.IdentifyByUserAgent("SEC-SGHE250/1.0");

        Assert.Equal((12, "Samsung", "SGHE250", "Symbian"), (handset.ID, handset.Brand.Name, handset.Model, handset.OperatingSystem.Name));
        // Empty or unmatched agents give a handset with ID 0 instead of null.
        Assert.Equal(0, HandsetUserAgentDetection.IdentifyByUserAgent("").ID);
        Assert.Equal(0, HandsetUserAgentDetection.IdentifyByUserAgent("Opera/9.80 (J2ME/MIDP)").ID);
    }

    private static void SetAndroidDetection(string value)
    {
        // Writes the setting into the executable's config file and refreshes appSettings, so
        // ConfigurationManager sees the new value in this process. The change stays on disk until
        // it is set back.
        var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
        config.AppSettings.Settings["ActiveAndroidDetection"].Value = value;
        config.Save();
        ConfigurationManager.RefreshSection("appSettings");
    }

    [Fact]
    public void OperatingSystemIsToldFromTheUserAgent()
    {
        Assert.Equal(OperatingSystemSupport.Android, PingOSDetection.GetOperatingSystemSupport(AndroidAgent));
        Assert.Equal(OperatingSystemSupport.iOs, PingOSDetection.GetOperatingSystemSupport("Mozilla/5.0 (iPhone; CPU iPhone OS 6_0 like Mac OS X)"));
        // An agent naming both Windows Phone and Android is reported as Windows.
        Assert.Equal(OperatingSystemSupport.Windows, PingOSDetection.GetOperatingSystemSupport("Mozilla/5.0 (Windows Phone 8.1; Android 4.0; ARM)"));
        Assert.Equal(OperatingSystemSupport.Other, PingOSDetection.GetOperatingSystemSupport("Opera/9.80 (J2ME/MIDP)"));
        Assert.Equal(OperatingSystemSupport.Undetected, PingOSDetection.GetOperatingSystemSupport(""));
        Assert.Equal("Android 4.1.2", PingOSDetection.GetAndroidVersion("Mozilla/5.0 (Linux; U; Android 4.1.2; en-us; GT-I9300)"));
        // A version with no dotted number yields just Android.
        Assert.Equal("Android", PingOSDetection.GetAndroidVersion("Mozilla/5.0 (Linux; Android 4; x)"));
        try
        {
            SetAndroidDetection("false");
            Assert.False(PingOSDetection.IsAndroid(AndroidAgent));
            Assert.Equal(OperatingSystemSupport.Other, PingOSDetection.GetOperatingSystemSupport(AndroidAgent));
        }
        finally
        {
            // Restored in finally because the saved file outlives this test.
            SetAndroidDetection("true");
        }
    }
}
