/*
 * Converts dates among FileMan numbers, .NET DateTime, display strings and typed entries. A
 * FileMan date has (year - 1700) * 10000 + month * 100 + day as its integer part and the time as
 * fractional HHMMSS, so 15 Jan 2024 14:30 is 3240115.143. DateTime.MinValue, exposed as
 * NullDateTime, stands for no date: converters return it on failure instead of throwing, and
 * IsNullDate tests for it. Display helpers chain a FileMan string or double through
 * FMDateStrToDate or FMDateToDate into DefaultDateFormat. Relative typed entries and FormatAge
 * read the current time from the host through VueCentric.Context rather than the local clock.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Forms;
using System.Globalization;
using System.Text.RegularExpressions;
using FMDate = System.Double;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Service.Logging;

namespace RENSAVIO.Common
{
    /// <summary>
    /// Summary description for Functions.
    /// </summary>
    public static class DateFunctions
    {
        /// <summary>
        /// Passed to Utility.HandleError by the month helpers to tag where an error arose.
        /// </summary>
        private const string MODULE_NAME = "DateFunctions";

        /// <summary>
        /// Matches a relative entry: a T or N, an optional sign with up to four digits, an optional
        /// '@', then up to three two-digit groups for hour, minute and second, each optionally
        /// followed by ':' or '.'. Anchored at both ends, so "T-3@14:30", "t+1", "N-90" and "T1430"
        /// match but "T-3 days" does not.
        /// </summary>
        static Regex _offsetTimeRegex = new Regex(@"^([tTnN])([+-][0-9]{0,4})?@?(\d{2})?[:\.]?(\d{2})?[:\.]?(\d{2})?$",
            RegexOptions.Compiled);

        /// <summary>
        /// Matches month, day and year (one or two, one or two, and two to four digits) separated
        /// by '.', '-', '/', ',' or a space, then an optional '@' or space and up to nine digits,
        /// dots, colons, dashes or spaces of time. Anchored only at the start; TryParseFuzzy
        /// rejects any leftover text itself.
        /// </summary>
        static Regex _fuzzyDateTimeRegex = new Regex(@"^(\d{1,2})[\.\-/, ](\d{1,2})[\.\-/, ](\d{2,4})[@ ]?([\d\.:\- ]{0,9})?",
            RegexOptions.Compiled);

        #region Constants

        public const int FM_DATE_ONLY = 7;
        public const string FM_TIME1 = "@hh:mm";
        public const string FM_TIME2 = " hh:mm";
        public const string FM_DATE_LY2 = "mmm dd,yy";
        public const string FM_DATE_LY4 = "mmm dd,yyyy";
        public const string FM_DATE_SY2 = "mm/dd/yy";
        public const string FM_DATE_SY4 = "mm/dd/yyyy";
        public const string FM_DATE_LY2T1 = "mmm dd,yy@hh:mm";
        public const string FM_DATE_LY4T1 = "mmm dd,yyyy@hh:mm";
        public const string FM_DATE_LY2T2 = "mmm dd,yy hh:mm";
        public const string FM_DATE_LY4T2 = "mmm dd,yyyy hh:mm";
        public const string FMTDATETIME = "dd-MMM-yyyy HH:mm";
        public const string FMTDATEONLY = "dd-MMM-yyyy";
        public const string FMTTIMEONLY = "hh:mm";
        
        /// <summary>
        /// return DateTime.MinValue as a null date
        /// </summary>
        public static DateTime NullDateTime = new DateTime();
        /// <summary>
        /// Fixed to en-US so the exact formats read month before day whatever the user's regional
        /// settings are.
        /// </summary>
        private static CultureInfo cultureEN_US = CultureInfo.GetCultureInfo("en-US");
        #endregion Constants

        #region Conversion Members

        /// <summary>
        /// Reads fixed character positions of a FileMan string: 0-2 are years after 1700, 3-4
        /// month, 5-6 day, then past the dot at 7, 8-9 hour, 10-11 minute and 12-13 second.
        /// </summary>
        public static DateTime FMStringToDate(string s)
        {
            DateTime dt;

            try
            {
                // Check for NN.24 Midnight time
                bool midnight = s.EndsWith(".24");
                if (midnight)
                    s = s.Substring(0, FM_DATE_ONLY);

                // For 3240115.143: 324 + 1700 = 2024, month 01, day 15.
                dt = new DateTime((Convert.ToInt32(s.Substring(0, 3)) + 1700), Convert.ToInt32(s.Substring(3, 2)), Convert.ToInt32(s.Substring(5, 2)));
                // Hour 24 is read as midnight starting the following day, so 3240131.24 gives
                // 1 Feb 2024.
                if (midnight) dt = dt.AddDays(1);

                // A lone last digit of the hour or minute is its tens digit, so a zero is
                // appended: "3240115.1" becomes 10:00 and "3240115.143" becomes 14:30.
                if (s.Length == 9 || s.Length == 11) s += 0.ToString();

                if (s.Length >= 10) dt = dt.AddHours(Convert.ToDouble(s.Substring(8, 2)));
                if (s.Length >= 12) dt = dt.AddMinutes(Convert.ToDouble(s.Substring(10, 2)));
                if (s.Length >= 14) dt = dt.AddSeconds(Convert.ToDouble(s.Substring(12, 2)));
            }
            catch
            {
                // Any failure, including a null or too-short string or an invalid month or day,
                // gives NullDateTime.
                dt = NullDateTime;
            }
            return dt;
        }

        /// <summary>
        /// Null date time doesn't exist in the dateTime class, so use 
        /// DateTime.MinValue instead.
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public static bool IsNullDate(DateTime dateTime)
        {
            try
            {
                // NullDateTime is a default DateTime, which equals MinValue, so this recognises
                // the failure result of every converter here.
                return dateTime == DateTime.MinValue;
            }
            finally
            {
            }
        }

        /// <summary>
        /// FMDate must be a 7-digit fileman date
        /// </summary>
        /// <param name="fmDate"></param>
        /// <returns></returns>
        public static bool IsFMDateTime(string fmDate)
        {
            return MakeFMDateTime(fmDate) != -1 ? true : false;
        }

        /// <summary>
        /// FMDate must be a 7-digit fileman date
        /// </summary>
        /// <param name="fmDate"></param>
        /// <returns></returns>
        public static double MakeFMDateTime(string fmDate)
        {
            double dt = Utility.StrToFloatDef(fmDate, -1);
            // Only values whose integer part has seven digits are kept; a time fraction is
            // allowed, so "3240115.143" passes while "20240115" and "324011" give -1.
            if (dt < 1000000 || dt >= 10000000) dt = -1;
            return dt;
        }

        public static FMDate DateToFMDate(DateTime dateTime)
        {
            // No date becomes 0 here, though the DateTime string overload gives "0.0".
            if (IsNullDate(dateTime))
                return 0;
            // Exact midnight yields a whole number with no time fraction, e.g. 15 Jan 2024 gives
            // 3240115.
            if (dateTime.CompareTo(dateTime.Date) == 0)
                return (dateTime.Year - 1700) * 10000 + dateTime.Month * 100 + dateTime.Day;

            // For 15 Jan 2024 14:30:05: 324*10000 + 1*100 + 15 = 3240115, plus .14 + .0030 +
            // .000005 = 3240115.143005.
            return (dateTime.Year - 1700) * 10000 +
                dateTime.Month * 100 +
                dateTime.Day +
                dateTime.Hour / 100.0 +
                dateTime.Minute / 10000.0 +
                dateTime.Second / 1000000.0;
        }

        public static string DateToFMDateStr(string date, bool includeTime)
        {
            if (date == null)
                return "0.0";

            if (date.Length == 0)
                return "0.0";

            try
            {
                int month = 0;
                int day = 0;
                int year = 0;

                date = date.Trim();

                // The date is read from its slash-separated pieces: three pieces as
                // month/day/year, two as month/year and one as a year alone; the year is always
                // the first four characters of its piece, minus 1700.
                int count = MFunctions.PieceCount(date, "/");
                if (count == 3)
                {
                    month = Convert.ToInt16(MFunctions.Piece(date, "/", 1));
                    day = Convert.ToInt16(MFunctions.Piece(date, "/", 2));
                    year = Convert.ToInt16(MFunctions.Piece(date, "/", 3).Substring(0, 4)) - 1700;
                }
                else if (count == 2)
                {
                    // Partial dates never carry a time and leave day, and for a bare year also
                    // month, at 0, so "03/2024" gives 3240300 and "2024" gives 3240000.
                    includeTime = false;
                    month = Convert.ToInt16(MFunctions.Piece(date, "/", 1));
                    year = Convert.ToInt16(MFunctions.Piece(date, "/", 2).Substring(0, 4)) - 1700;
                }
                else if (count == 1)
                {
                    includeTime = false;
                    year = Convert.ToInt16(date.Substring(0, 4)) - 1700;
                }

                // Zero month and day are accepted for partial dates; the year must be after 1700.
                if (day >= 0 && day < 32 && month >= 0 && month < 13 && year > 0)
                {
                    //this is a good date
                    int thisYear = year * 10000 + month * 100 + day;
                    if (includeTime)
                    {
                        // The time is taken by parsing the whole original string with
                        // DateTime.Parse in the current culture and appended after a dot as six
                        // digits.
                        System.DateTime dt = DateTime.Parse(date);
                        return thisYear.ToString() + "." + dt.ToString("HHmmss");
                    }
                    else
                    {
                        return thisYear.ToString();
                    }
                }
            }
            catch (Exception e)
            {
                // Any parse error is shown to the user in a message box and the method falls
                // through to "0.0".
                System.Windows.Forms.MessageBox.Show("DateFunctions DateToFMDateStr: " + e.Message);
            }
            return "0.0";
        }

        /// <summary>
        /// Converts a DateTime into a FileMan date string.
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public static string DateToFMDateStr(this DateTime dateTime)
        {
            if (IsNullDate(dateTime))
                return "0.0";
            if (dateTime.CompareTo(dateTime.Date) == 0)
                return ((dateTime.Year - 1700) * 10000 + dateTime.Month * 100 + dateTime.Day).ToString();
            // Same arithmetic as DateToFMDate, as text; the double's ToString drops trailing
            // zeros, so 14:30 on 15 Jan 2024 gives "3240115.143".
            return ((dateTime.Year - 1700) * 10000 +
                dateTime.Month * 100 +
                dateTime.Day +
                dateTime.Hour / 100.0 +
                dateTime.Minute / 10000.0 +
                dateTime.Second / 1000000.0).ToString();
        }

        public static string DefaultDateFormat(string value)
        {
            // A FileMan string that cannot be read becomes NullDateTime and so an empty string.
            return DefaultDateFormat(FMDateStrToDate(value));
        }

        /// <summary>
        /// Converts a DateTime into a string format suitable for display.  Use
        /// this when you need info not in a FMDate.
        /// 
        /// Dates without a time portion are displayed as DD-MMM-YYYY.
        /// Dates with a time portion are displayed as DD-MMM-YYYY HH:MM.
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public static string DefaultDateFormat(DateTime dateTime)
        {
            if (IsNullDate(dateTime))
                return "";
            // A time of exactly midnight is treated as date only, e.g. "15-Jan-2024"; the month
            // abbreviation comes from the current culture.
            if (dateTime.CompareTo(dateTime.Date) == 0)
                return dateTime.ToString(FMTDATEONLY);
            return dateTime.ToString(FMTDATETIME);
        }

        public static string DefaultDateFormat(FMDate fmDate)
        {
            return DefaultDateFormat(FMDateToDate(fmDate));
        }

        public static string DefaultFMDateFormat(string fmDate)
        {
            return DefaultDateFormat(FMDateStrToDate(fmDate));
        }

        /// <summary>
        /// Converts a double containing FileManDate/Time into a .NET 
        /// DateTime format which is much easier to work with.  Use this
        /// for any date arithmetic.
        /// </summary>
        /// <param name="fmDate"></param>
        /// <returns></returns>
        public static DateTime FMDateToDate(FMDate fmDate)
        {
            try
            {
                // The double's default text drops trailing zeros, which the padding below
                // restores: 3240115.1 gives time "1", padded to "100000", 10:00:00.
                string s = fmDate.ToString();
                string[] parts = s.Split('.');
                string sDate = parts[0];
                // The integer part must be exactly seven digits; anything else, including 0,
                // throws into the catch and returns NullDateTime.
                if (sDate.Length != FM_DATE_ONLY) throw new ArgumentException("Invalid date specification in FMDate string '" + s + "'");
                string sTime = (parts.Length == 2 ? parts[1] : "000000");
                if (sTime.Length < 6) sTime += new string('0', 6 - sTime.Length);
                int year = int.Parse(sDate.Substring(0, 3)) + 1700;
                int month = int.Parse(sDate.Substring(3, 2));
                int day = int.Parse(sDate.Substring(5, 2));
                int hour = int.Parse(sTime.Substring(0, 2));
                int minute = int.Parse(sTime.Substring(2, 2));
                int second = int.Parse(sTime.Substring(4, 2));
                // A month or day of 00, as DateToFMDateStr produces for partial dates, makes this
                // constructor throw, so such values come back as NullDateTime; FMDateStrImpToDate
                // accepts them.
                return new DateTime(year, month, day, hour, minute, second);
            }
            catch (Exception e)
            {
                // Every rejected value is logged through LogService before the null date is
                // returned.
                LogService.Error(e);
                return NullDateTime;
            }
        }

        public static DateTime FMDateStrImpToDate(string fmDate)
        {
            try
            {
                // Working from the string keeps the digits as written, with no round trip through
                // a double.
                string s = fmDate.ToString();
                string[] parts = s.Split('.');
                string sDate = parts[0];
                if (sDate.Length != FM_DATE_ONLY) throw new ArgumentException("Invalid date specification in FMDate string '" + s + "'");
                string sTime = (parts.Length == 2 ? parts[1] : "000000");
                if (sTime.Length < 6) sTime += new string('0', 6 - sTime.Length);
                int year = int.Parse(sDate.Substring(0, 3)) + 1700;
                // Handle imported dates that may not have Month and Day
                int month = Math.Max(int.Parse(sDate.Substring(3, 2)), 1);
                // Zero month or day are raised to 1, so "3240300" gives 1 Mar 2024 and "3240000"
                // gives 1 Jan 2024.
                int day = Math.Max(int.Parse(sDate.Substring(5, 2)), 1);
                int hour = int.Parse(sTime.Substring(0, 2));
                int minute = int.Parse(sTime.Substring(2, 2));
                int second = int.Parse(sTime.Substring(4, 2));
                return new DateTime(year, month, day, hour, minute, second);
            }
            catch (Exception e)
            {
                LogService.Error(e);
                return NullDateTime;
            }
        }

        /// <summary>
        /// Converts a FileMan date held as a double back into its string form.
        /// A zero date gives an empty string.
        /// </summary>
        /// <param name="fmDate"></param>
        /// <returns></returns>
        public static string FMDateToFMDateStr(FMDate fmDate)
        {
            if (fmDate == 0) return "";
            return fmDate.ToString();
        }

        public static string DateToStr(System.DateTime dateTime)
        {
            return DateToStr(dateTime, false);
        }

        public static string DateToStr(System.DateTime dateTime, bool fmFormat)
        {
            // FileMan output gives "0.0" for no date, display output gives an empty string.
            if (fmFormat) return DateToFMDateStr(dateTime); // FM
            else return DefaultDateFormat(dateTime); // windows
        }

        /// <summary>
        /// Converts FileMan Date string into a .NET compatible DateTime format.
        /// (See FMDateToDate for more information.)
        /// </summary>
        /// <param name="fmDate"></param>
        /// <returns></returns>
        public static DateTime FMDateStrToDate(this string fmDate)
        {
            try
            {
                // Null or empty input returns the null date directly, without reaching
                // FMDateToDate's logging.
                if (fmDate == null) return NullDateTime;
                if (fmDate.Length == 0) return NullDateTime;
                // Text the helper cannot read falls back to 0, which FMDateToDate rejects as not
                // seven digits.
                return FMDateToDate(Utility.StrToFloatDef(fmDate, 0));
            }
            catch
            {
                return NullDateTime;
            }
        }

        public static FMDate FMDateStrToFMDate(string fmDate)
        {
            // Unlike MakeFMDateTime, no range check is made; unreadable text gives the fallback 0.
            return Utility.StrToFloatDef(fmDate, 0);
        }

        public static string FormatFMDate(string fmDate)
        {
            return DefaultFMDateFormat(fmDate);
        }

        public static string FormatFMDateTime(string format, FMDate fmDateTime)
        {
            DateTime dt = FMDateToDate(fmDateTime);
            // An unreadable date gives "0.0" here rather than the empty string DefaultDateFormat
            // uses.
            if (IsNullDate(dt))
                return "0.0";
            return dt.ToString(format);
        }

        public static string FormatFMDateTimeStr(string format, string fmDateTime)
        {
            string rv = fmDateTime;
            // Anything that is not a seven-digit FileMan value is returned unchanged, so already
            // formatted text passes through.
            if (IsFMDateTime(fmDateTime))
            {
                double dt = MakeFMDateTime(fmDateTime);
                rv = FormatFMDateTime(format, dt);
            }
            return rv;
        }

        public static string FormatAge(DateTime dob)
        {
            if (IsNullDate(dob)) return "";

            double qty;
            int rounded_qty;
            string units;

            TimeSpan ts;
            // Age runs from the birth date to the host's current time; ts.Days counts whole days
            // only.
            ts = VueCentric.Context.Session.HostDateTime.Subtract(dob);

            // Bands: under 7 days in days, under 28 in weeks, under 365.25 in 30-day months,
            // otherwise in 365.25-day years.
            if (ts.Days < 7)
            {
                qty = ts.Days;
                units = " day";
            }
            else if (ts.Days < 28)
            {
                qty = ts.Days / 7.0;
                units = " week";
            }
            else if (ts.Days < 365.25)
            {
                qty = ts.Days / 30.0;
                units = " month";
            }
            else
            {
                qty = ts.Days / 365.25;
                units = " year";
            }

            // Math.Round rounds halves to even: 10 days gives 1.43, "1 week"; 100 days gives 3.33,
            // "3 months"; 45 days gives 1.5, "2 months"; 400 days gives 1.10, "1 year".
            rounded_qty = Convert.ToInt16(Math.Round(qty));
            // Every count but 1 takes a plural, so a same-day birth shows "0 days".
            if (rounded_qty != 1 && units.Length > 0) units += "s";
            return rounded_qty.ToString() + units;
        }

        public static string FormatAge(FMDate birthFMDate)
        {
            return FormatAge(FMDateToDate(birthFMDate));
        }

        public static string FormatAge(string birthFMDate)
        {
            return FormatAge(FMDateStrToDate(birthFMDate));
        }


        public static DateTime HL7DateToDate(string hL7Date)
        {
            try
            {
                // Parsed with DateTime.Parse in the current culture; anything it cannot read gives
                // NullDateTime.
                return System.DateTime.Parse(hL7Date);
            }
            catch
            {
                return NullDateTime;
            }
        }

        public static DateTime HODateToDate(string hODate)
        {
            DateTime dt;
            try
            {
                dt = DateTime.FromOADate(Convert.ToDouble(MFunctions.Piece(hODate, ",")) - 21548);
                string secs = MFunctions.Piece(hODate, ",", 2);

                if (secs.Length > 0)
                    dt = dt.Date.AddSeconds(Convert.ToDouble(secs));
            }
            catch
            {
                dt = NullDateTime;
            }
            return dt;
        }

        public static string NormalizeDate(string date, bool includeTime = false)
        {
            if (date == null || date.Length == 0) return "";

            DateTime dateTime;

            if (date.Length == FM_DATE_ONLY || (date.Length > FM_DATE_ONLY && date[FM_DATE_ONLY] == '.')) //probably FM decimal date
            {
                date = ((FMDateStrToFMDate(date) + (float)17000000.0) * 1000000).ToString();
                dateTime = DateTime.ParseExact(date.Substring(0, 14), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
            }
            else //not FM decimal date
            {
                // '@' between date and time is replaced by a space so "01/15/2024@14:30" can
                // parse; text that still does not parse gives an empty string.
                date = MFunctions.Xlate(date, "@", " ");
                if (!DateTime.TryParse(date, out dateTime))
                    return "";
            }
            if(includeTime)
                return dateTime.ToString("MM/dd/yyyy HH:mm");
            return dateTime.ToString("MM/dd/yyyy");
        }

        /// <summary>
        /// valid date strings compatible with tryparseExact for absolute and relative dates</summary>
        static readonly string[] _validParseAbsoluteFormats =
            new string[] { "MM/dd/yyyy", "M/d/yyyy", "MM/dd/yy", "M/d/yy",
                "MM/dd/yyyy HH:mm", "M/d/yyyy HH:mm", "MM/dd/yy HH:mm", "M/d/yy HH:mm",
                "MM/dd/yyyy HH:mm:ss", "M/d/yyyy HH:mm:ss", "MM/dd/yy HH:mm:ss", "M/d/yy HH:mm:ss",
                "MM/dd/yyyy H:mm", "M/d/yyyy H:mm", "MM/dd/yy H:mm", "M/d/yy H:mm",
                "MM/dd/yyyy H:mm:ss", "M/d/yyyy H:mm:ss", "MM/dd/yy H:mm:ss", "M/d/yy H:mm:ss",
                "MM/dd/yyyy hh:mm tt", "M/d/yyyy hh:mm tt", "MM/dd/yy hh:mm tt", "M/d/yy hh:mm tt",
                "MM/dd/yyyy hh:mm:ss tt", "M/d/yyyy hh:mm:ss tt", "MM/dd/yy hh:mm:ss tt", "M/d/yy hh:mm:ss tt",
                "MM/dd/yyyy h:mm tt", "M/d/yyyy h:mm tt", "MM/dd/yy h:mm tt", "M/d/yy h:mm tt",
                "MM/dd/yyyy h:mm:ss tt", "M/d/yyyy h:mm:ss tt", "MM/dd/yy h:mm:ss tt", "M/d/yy h:mm:ss tt",
                "MMM dd yyyy", "MMM dd yy",
             };
        /// <summary>
        /// Tries to parse the text as an absolute or relative date format.
        /// Handles T and T+/-w for the relative dates.
        /// </summary>
        /// <param name="dateText"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool TryParseAbsoluteOrRelative(string dateText, out DateTime value)
        {
            // Null or empty text fails with value left at its default.
            if (string.IsNullOrEmpty(dateText)
                ) { value = default(DateTime); return false; }

            // Absolute entries are tried first against the fixed en-US formats, e.g. "1/5/2024
            // 2:30 PM" or "Jan 05 2024"; AssumeLocal marks the result as local time.
            if (DateTime.TryParseExact(dateText, _validParseAbsoluteFormats, 
                cultureEN_US.DateTimeFormat, System.Globalization.DateTimeStyles.AssumeLocal, out value))
                return true;

            var match = _offsetTimeRegex.Match(dateText);
            if (!match.Success) return false;

            // use case insensitive matching so don't need to ToUpper
            var baseLetter = match.Groups[1].Value;
            // A missing sign group, or a sign with no digits, leaves offset at 0.
            var offsetString = match.Groups[2].Value;
            //  optional group, don't check success, zero if not defined
            int.TryParse(offsetString, out var offset);
            // hasTimePart is true only when an hour group is present; minute and second then
            // default to 0.
            var hasTimePart = int.TryParse(match.Groups[3].Value, out var hour);
            int.TryParse(match.Groups[4].Value, out var minute);
            int.TryParse(match.Groups[5].Value, out var second);

            // check overflow on time
            if (hour > 23 || minute > 59 || second > 59)
                return false;

            // The base time is the host's, not the local clock.
            var now = VueCentric.Context.HostDateTime;
            // first the T that just offsets days
            if (baseLetter.EqualsI("T"))
            {
                // T works in whole days from the host's midnight: "T-3" is three days ago at
                // 00:00.
                now = now.Date;
                now = now.AddDays(offset);
            }
            else if (baseLetter.EqualsI("N"))
            {
                // N offsets the host's current time by minutes and ignores any time digits: "N+90"
                // is ninety minutes from now.
                value = now.AddMinutes(offset);
                return true;
            }
            else
            {
                return false;
            }
            if (!hasTimePart)
                value = now;
            else
                value = new DateTime(now.Year, now.Month, now.Day, hour, minute, second, DateTimeKind.Local);
            
            return true;
        }
        
        /// <summary>
        /// attempt to parse local dates types, some fuzzy matching allowed to maintain backwards compat
        /// </summary>
        /// <param name="dateText"></param>
        /// <param name="value"></param>
        public static bool TryParseFuzzy(string dateText, out DateTime value)
        {
            value = default(DateTime);

            if (dateText == null)
                return false;

            var match = _fuzzyDateTimeRegex.Match(dateText);
            if (!match.Success)
                return false;

            // The regex is anchored only at the start, so any text left after the match rejects
            // the entry: "1/5/2024 9:30 PM" leaves "PM" and fails.
            var trailing = dateText.Replace(match.Groups[0].Value, "").Trim();
            if (trailing.Length != 0)
                return false;

            int.TryParse(match.Groups[1].Value, out int month);
            int.TryParse(match.Groups[2].Value, out int day);
            int.TryParse(match.Groups[3].Value, out int year);
            // Three-digit years are rejected; two-digit years fall in the 2000s, so "24" is 2024
            // and "99" is 2099.
            if (year > 99 && year < 1000)
                return false;
            if (year < 100)
                year += 2000;

            // check overflow on dates
            if (!(month >= 1 && month <= 12 && day >= 1 && day <= 31 && year >= 1900 && year <= 2100))
                return false;

            int hour, minute, second;
            hour = minute = second = 0;
            // parse time if there is
            if (match.Groups[4].Value != string.Empty)
            {
                var time = match.Groups[4].Value;
                // zero fill the next character if length one (i.e. 11:3 from b6 style)
                var timeArray = time.Split(new[] { ' ', ':', '-', '.' });
                // Without separators the digits are read in pairs after an odd length gets a
                // leading zero: "930" becomes 09:30, "9" becomes 09:00, "143005" becomes 14:30:05;
                // more than six digits fail.
                if (timeArray.Length == 1)
                {
                    // could be one or all no dividers
                    // size two for hour, size four for hour, minute, other six for full time
                    if (time.Length % 2 == 1)
                        time = "0" + time;
                    if (time.Length > 6)
                        return false;

                    // parse first hour
                    if (!int.TryParse(time.Substring(0, 2), out hour))
                        return false;
                    // if there is more, parse minute
                    if (time.Length >= 4)
                    {
                        if (!int.TryParse(time.Substring(2, 2), out minute))
                            return false;
                        // check maybe we have seconds
                        if (time.Length == 6)
                            if (!int.TryParse(time.Substring(4, 2), out second))
                                return false;
                    }
                }
                else
                {
                    // With separators there may be up to three parts of at most two digits each;
                    // "9:5" becomes 09:05 and "14:30:" gives an empty last part read as 00.
                    if (timeArray.Length > 3)
                        return false;
                    // try to autofix single digit numbers
                    for (int i = 0; i < timeArray.Length; i++)
                    {
                        var part = timeArray[i];
                        if (part.Length == 2)
                        {
                            // size 2 we are good
                            continue;
                        }
                        else if (part.Length == 0)
                        {
                            // happens for a trailing space
                            timeArray[i] = "00";
                        }
                        else if (part.Length == 1)
                        {
                            // single digit, pad with zero
                            timeArray[i] = "0" + part;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    // Hour, minute and second are not range-checked here; the DateTime constructor
                    // below rejects values such as 25:00.
                    if(!int.TryParse(timeArray[0], out hour))
                        return false;
                    if (timeArray.Length > 1 && !int.TryParse(timeArray[1], out minute))
                        return false;
                    if (timeArray.Length > 2 && !int.TryParse(timeArray[2], out second))
                        return false;
                }
            }

            try
            {
                value = new DateTime(year, month, day, hour, minute, second);
            }
            catch (Exception e)
            {
                // The failing text is passed to AddData under the key "dateText" before logging,
                // and the parse reports false.
                e.AddData("dateText", dateText);
                LogService.Error(e, "Error parsing date text");
                return false;
            }
            return true;
        }

        public static bool IsDate2(string item, ref DateTime dateTime)
        {
            int month = 0;
            try
            {
                DateTimeFormatInfo dtfi = new DateTimeFormatInfo();
                int i = 0;
                string s = MFunctions.Piece(item, "-", 2);
                foreach (string m in dtfi.AbbreviatedMonthNames)
                {
                    if (m == s)
                    {
                        month = i + 1;
                        break;
                    }
                    i++;
                }
                if (month > 0)
                {
                    string d = MFunctions.Piece(item, " ");
                    string t = MFunctions.Piece(item, " ", 2, 99);
                    int day = Utility.StrToIntDef(MFunctions.Piece(d, "-"), 0);
                    int year = Utility.StrToIntDef(MFunctions.Piece(d, "-", 3), 0);
                    dateTime = new DateTime(year, month, day);
                    if (t.Length != 0)
                        dateTime = dateTime.Date.AddMilliseconds(Convert.ToDouble(t));
                    return true;
                }
            }
            catch { }

            return false;
        }

        public static bool IsDate(string dateTimeS, ref DateTime dateTime)
        {
            DateTime.TryParse(dateTimeS, out dateTime);
            if (dateTime.CompareTo(NullDateTime) != 0)
                return true;
            else
                return IsDate2(dateTimeS, ref dateTime);
        }

        /// <summary>
        /// Use this function to ensure there is a valid date from a string
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static bool IsDate(string date)
        {
            try
            {
                // Null, empty and whitespace-only strings are rejected before parsing.
                if (String.IsNullOrEmpty(date) || String.IsNullOrEmpty(date.Trim()))
                    return false;

                // Validity is whatever Convert.ToDateTime accepts in the current culture; the
                // parsed value is discarded.
                Convert.ToDateTime(date);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region Other Members

        public static string MonthText(int monthNumber)
        {
            try
            {
                // Numbers outside 1 to 12 give null; valid ones give the upper-case English month
                // name.
                if (monthNumber < 1 || monthNumber > 12)
                {
                    return null;
                }

                switch (monthNumber)
                {
                    case 1:
                        return "JANUARY";
                    case 2:
                        return "FEBRUARY";
                    case 3:
                        return "MARCH";
                    case 4:
                        return "APRIL";
                    case 5:
                        return "MAY";
                    case 6:
                        return "JUNE";
                    case 7:
                        return "JULY";
                    case 8:
                        return "AUGUST";
                    case 9:
                        return "SEPTEMBER";
                    case 10:
                        return "OCTOBER";
                    case 11:
                        return "NOVEMBER";
                    case 12:
                        return "DECEMBER";
                    default:
                        return null;
                }
            }
            catch (Exception e)
            {
                Utility.HandleError(MODULE_NAME, "MonthText", e);
                return null;
            }
        }

        public static int MonthNumber(string monthText)
        {
            if (string.IsNullOrEmpty(monthText)) return 0;

            try
            {
                // Only the first three letters, upper-cased after trimming, decide: "march", "Mar"
                // and "MARCHING" all give 3; unknown text gives 0, and text shorter than three
                // characters throws here and is reported through HandleError with 0 returned.
                string sMonth = monthText.ToUpper().Trim().Substring(0, 3);
                switch (sMonth)
                {
                    case "JAN":
                        return 1;
                    case "FEB":
                        return 2;
                    case "MAR":
                        return 3;
                    case "APR":
                        return 4;
                    case "MAY":
                        return 5;
                    case "JUN":
                        return 6;
                    case "JUL":
                        return 7;
                    case "AUG":
                        return 8;
                    case "SEP":
                        return 9;
                    case "OCT":
                        return 10;
                    case "NOV":
                        return 11;
                    case "DEC":
                        return 12;
                    default:
                        return 0;
                }
            }
            catch (Exception e)
            {
                Utility.HandleError(MODULE_NAME, "MonthNumber", e);
                return 0;
            }
        }
        #endregion
    }
}
