using System;
using System.Globalization;
using System.Text.RegularExpressions;
using log4net;

namespace PingHandsetDetection
{
    public enum OperatingSystemSupport
    {
        Android = 1,

        Java = 2,

        WindowsPhone = 3,

        iOs = 4,

        Windows = 5,

        // ReSharper disable InconsistentNaming
        Other = 9,

        Undetected = -1,
    }

    public class PingOSDetection
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(PingOSDetection));

        public static bool IsActiveAndroidDetection()
        {
            string setting = System.Configuration.ConfigurationManager.AppSettings["ActiveAndroidDetection"];

            // A missing or blank setting means off. Any other value must be "true" or "false"
            // (case-insensitive), or Convert.ToBoolean throws a FormatException.
            return !String.IsNullOrWhiteSpace(setting) && Convert.ToBoolean(setting);
        }

        public static bool IsAndroid(string userAgent)
        {
            // Android is only reported while the ActiveAndroidDetection setting is on. An agent
            // that mentions both "android" and "windows phone" is not treated as Android, so it
            // falls through to the Windows check.
            return !string.IsNullOrEmpty(userAgent)
                   && IsActiveAndroidDetection() // Test to see if Android is currently enabled for service
                    && userAgent.ToLower().Contains("android")
                   && !userAgent.ToLower().Contains("windows phone"); // Sneaky bug in Handset Detection we need to quash
        }

        public static bool IsWindows(string userAgent)
        {
            return !string.IsNullOrEmpty(userAgent) && userAgent.ToLower().Contains("windows");
        }

        public static string GetAndroidVersion(string userAgent)
        {
            string version = "Android";

            if (!string.IsNullOrEmpty(userAgent))
            {
                // The pattern needs at least one dotted part, so "Android 4.1.2" matches but
                // "Android 4" does not and leaves the default "Android". The match value includes
                // the word itself.
                var regEx = new Regex(@"Android (\d+(?:\.\d+)+)", RegexOptions.IgnoreCase);
                var match = regEx.Match(userAgent.ToLower());
                if (match.Success)
                {
                    version = match.Value;
                }
            }
            if (!string.IsNullOrEmpty(version))
            {
                // The match comes from the lowercased text, so title-casing restores the brand
                // word: "android 4.1.2" becomes "Android 4.1.2".
                version = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(version);
            }
            return version;
        }
        public static bool IsIOS(string userAgent)
        {
            if (string.IsNullOrEmpty(userAgent))
            {
                return false;
            }
            // This is case-sensitive and needs a semicolon right after the device name, as in
            // "(iPhone; CPU ...".
            return Regex.IsMatch(userAgent, "(iPhone|iPad|iPod);");
        }


        /// <summary>
        /// Detects a users device operating system from the user agent string
        /// </summary>
        /// <param name="userAgent">Device User Agent String</param>
        /// <returns>
        /// OperatingSystemSupport Enum with details of the OS
        /// </returns>
        public static OperatingSystemSupport GetOperatingSystemSupport(string userAgent)
        {
            // Check for empty user agent or missing device mapping
            if (!String.IsNullOrEmpty(userAgent))
            {
                // The order of checks sets precedence. An agent rejected as Android because it
                // says "windows phone" reaches IsWindows and is reported as Windows.
                if (IsAndroid(userAgent))
                {
                    return OperatingSystemSupport.Android;
                }
                if (IsIOS(userAgent))
                {
                    return OperatingSystemSupport.iOs;
                }
                if (IsWindows(userAgent))
                {
                    return OperatingSystemSupport.Windows;
                }
                // A non-empty agent that matches nothing is Other. Undetected is kept for a null
                // or empty agent.
                return OperatingSystemSupport.Other;
            }

            // No User Agent found
            return OperatingSystemSupport.Undetected;

        }
    }
}
