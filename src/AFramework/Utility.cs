/*
 * Small static helpers that give the folder where files are saved and turn a count of seconds into
 * clock-style text.
 */
using System;
using UnityEngine;

namespace AFramework
{
    public static class Utility
    {
        public static string GetSavePath()
        {
            return Application.persistentDataPath;
        }

        /// <summary>
        /// Whole seconds rounded up: 65.2 gives "01:06", and an hour or more gives "h:mm:ss".
        /// </summary>
        public static string TimeFormat(float seconds)
        {
            // The value is rounded up before the sign is checked, so 59.01 becomes 60 and gives
            // "01:00", and -3.5 rounds to -3, which is clamped to 0 and gives "00:00".
            int total = Math.Max(0, (int)Math.Ceiling(seconds));
            int hours = total / 3600;
            int minutes = (total % 3600) / 60;
            int secs = total % 60;
            // For example, 3725 seconds splits into 1 hour, 2 minutes and 5 seconds, giving
            // "1:02:05".
            if (hours > 0)
            {
                return string.Format("{0}:{1:00}:{2:00}", hours, minutes, secs);
            }
            return string.Format("{0:00}:{1:00}", minutes, secs);
        }
    }
}
