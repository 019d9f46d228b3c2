/*
 * Gives the current UK clock time by taking UTC and adding one hour while British Summer Time
 * applies. The extension method returns months outside March to October unchanged. For other
 * months it compares the time against a start and an end, each found by scanning back from the
 * 31st to the last Sunday.
 */
using System;

namespace VelteNia.BDO.Other
{
    /// <summary>
    /// Class for manipulate British Summer Time
    /// </summary>
    public static class BritishSummerTime{

        /// <summary>
        /// Return Time now with BST/UTC/GMT time
        /// </summary>
        /// <returns></returns>
        public static DateTime Now()
        {
            return DateTime.UtcNow.AddIfDaylightSavingTime();
        }

        private static DateTime AddIfDaylightSavingTime(this DateTime dateTime)
        {
            if (dateTime.Month < 3 || dateTime.Month > 10)
            {
                return dateTime;
            }
            else if (dateTime > GetStart(dateTime.Year) && dateTime < GetEnd(dateTime.Year))
            {
                dateTime = dateTime.AddHours(1);
            }

            return dateTime;
        }

        private static DateTime GetStart(int year)
        {
            var day = 0;

            for (var i = 31; i > 0; i--)
            {
                var marchDay = new DateTime(year, 3, i);
                // ReSharper disable once RedundantBinaryPattern
                if ((int) marchDay.DayOfWeek != 0 || day != 0)
                {
                    continue;
                }

                // The day is set once, and the break stops the scan at the first Sunday found
                // counting back from the 31st.
                day = i;
                break;
            }


            return new DateTime(year, 3, day, 1, 0, 0);
        }

        private static DateTime GetEnd(int year)
        {
            var day = 0;
            // Example for 2024: days 31 down to 28 are not Sundays, so day becomes 27 and the end
            // is 27 October at 01:00.
            for (var i = 31; i > 0; i--)
            {
                var marchDay = new DateTime(year, 10, i);
                // ReSharper disable once RedundantBinaryPattern
                if ((int) marchDay.DayOfWeek != 0 || day != 0)
                {
                    continue;
                }

                day = i;
                break;
            }


            return new DateTime(year, 10, day, 1, 0, 0);
        }
    }
}
