/*
 * Converts between DateTime and a compact yyyyMMddTHHmmss text form by reading fixed character
 * positions and by writing fields padded with zeros.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Browser;

namespace App.Text.Decoding
{
    internal sealed class IsoDate
    {
        public const int MinutesInaDay = 60*24;
        public const int DaysPerWeek = 7;

        private IsoDate()
        {
        }

        /// <summary>
        /// Reads fixed offsets: year from characters 0-3, month from 4-5 and day from 6-7. If the
        /// string is longer than 8 characters, character 8 is skipped as the separator and hour,
        /// minute and second are read from 9, 11 and 13.
        /// </summary>
        public static DateTime ParseIsoDate(string s)
        {
            int year, month, day, hour, minute, second;

            year = int.Parse(s.Substring(0,4));
            month = int.Parse(s.Substring(4, 2));
            day = int.Parse(s.Substring(6, 2));

            // A date alone, yyyyMMdd, gives midnight.
            hour = s.Length > 8 ? int.Parse(s.Substring(9, 2)) : 0;
            minute = s.Length > 8 ? int.Parse(s.Substring(11, 2)) : 0;
            second = s.Length > 8 ? int.Parse(s.Substring(13, 2)) : 0;

            return new DateTime(year,month,day,hour,minute,second);
        }

        public static string FormatIsoDate(DateTime date)
        {
            // Month, day, hour, minute and second are padded to two digits so they sit at the
            // offsets ParseIsoDate reads. The year is written unpadded.
            string result = date.Year.ToString() + PadNumber(date.Month, 2) + PadNumber(date.Day, 2) + 'T' + PadNumber(date.Hour, 2) + PadNumber(date.Minute, 2) + PadNumber(date.Second, 2);
            return result; ;
        }

        private static string PadNumber(int value, int zero)
        {
            string val = value.ToString();
            // Prepends zeros until the width is reached. For example, 7 with width 2 becomes "07",
            // and 123 stays "123" because longer values are never cut.
            while (val.Length < zero)
            {
                val = "0" + val;
            }
            return val;
        }
    }

}
