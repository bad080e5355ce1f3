// Stand-in for the analytics SDKs (GameAnalytics, Facebook, Fabric Answers, Firebase): each call prints one line.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Console.WriteLine("Analytics: GameAnalytics design event \"" + eventName + "\" " + eventValue.ToString(CultureInfo.InvariantCulture));
        }
    }
}

namespace Facebook.Unity
{
    public static class FB
    {
        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            // This stub drops the parameters dictionary, while the Facebook SDK sends it with the
            // event.
            Console.WriteLine("Analytics: FB app event \"" + logEvent + "\"" + (valueToSum.HasValue ? " " + valueToSum.Value.ToString(CultureInfo.InvariantCulture) : ""));
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            Console.WriteLine("Analytics: FB purchase " + logPurchase.ToString(CultureInfo.InvariantCulture) + " " + currency);
        }
    }
}

namespace Fabric.Answers
{
    public static class Answers
    {
        public static void LogLevelStart(string level, Dictionary<string, object> customAttributes = null)
        {
            Console.WriteLine("Analytics: Answers level start \"" + level + "\"");
        }

        public static void LogLevelEnd(string level, double? score = null, bool? success = null, Dictionary<string, object> customAttributes = null)
        {
            // This stub ignores the score, success and custom attributes, while Answers sends them
            // with the event.
            Console.WriteLine("Analytics: Answers level end \"" + level + "\"");
        }
    }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name)
        {
            Console.WriteLine("Analytics: Firebase event \"" + name + "\"");
        }

        public static void LogEvent(string name, string parameterName, long parameterValue)
        {
            Console.WriteLine("Analytics: Firebase event \"" + name + "\" " + parameterName + "=" + parameterValue);
        }
    }
}
