/*
 * Helpers for server data and display. One splits caret-delimited replies so that fields start at
 * index 1. Another turns an event date and a birth date into short age text. A third maps full US
 * state names to two-letter postal codes. The age routine does not let exceptions escape: it logs
 * both dates and returns an empty string.
 */
using System;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Service.Logging;

namespace NorroTec.Util
{
  public static class RpmsDataTools
  {
    public static string[] SplitWithRpmsIndexing(string input)
    {
      // The leading caret adds an empty field 0, so "A^B" gives {"", "A", "B"}, and null input
      // gives {"", ""}.
      return $"^{input}".Split('^');
    }

    /// <summary>
    /// Computes the difference between an observation date against a date of birth, returning the result as a string formatted as stated in the NED 9.1.6.002 
    /// specification method 'CALCAGE' which is used to display the 'Age at first entry' element of the assessment findings.
    /// 
    /// The result will be the number of years if the age is 6 years or greater, or more than 60 months; otherwise the age will consist of the number of months
    /// if the age is at least one month, and if the age is less than one month the age will consist of the number of total days only.
    /// 
    /// The value will be separated by 1 space and the units will be displayed as 'yrs', 'mths', or 'days'; when the value is equal to
    /// one the unit will not be pluralized.
    /// </summary>
    /// <param name="eventDate"></param>
    /// <param name="dateOfBirth"></param>
    /// <returns></returns>
    public static string CalculateAgeDisplay(DateTime eventDate, DateTime dateOfBirth)
    {
      try
      {
        // MinValue is treated as an unknown date, and the result is empty.
        if (eventDate == DateTime.MinValue || dateOfBirth == DateTime.MinValue)
          return string.Empty;

        // Starts one year short and adds it back once the birthday has passed in the event year;
        // born on day 15 of a month, with the event 5 years later on day 20 of that month, 5 - 1 =
        // 4 becomes 5.
        var age = eventDate.Year - dateOfBirth.Year - 1;
        if (eventDate.Month > dateOfBirth.Month)
          age++;
        else if (age != -1 && (eventDate.Month == dateOfBirth.Month) && eventDate.Day >= dateOfBirth.Day)
          age++;

        // 6 yrs or greater
        if (age > 5)
          return $"{age} yrs";

        // compute the total number of whole months
        int months = age * 12;
        // Wraps the month difference into 0..11; a birth month of 10 and an event month of 3 gives
        // -7 + 12 = 5.
        int diff = eventDate.Month - dateOfBirth.Month;
        if (diff < 0) diff += 12; // if this point is reached, then dob-month > assess-month,
        months += diff;

        // The current month is not complete yet. In the same month the wrap gave 0 rather than 11
        // whole months, so with one year between the dates and the day not reached, age 0 gives 0
        // + 11 = 11 months.
        if (eventDate.Day < dateOfBirth.Day)
        {
          if (eventDate.Month == dateOfBirth.Month)
            months += 11;
          else months--;
        }
      
        // 5 yrs contains the int value 60, and >60 is what we want to match here.
        if (months > 60)
          return $"{age} yrs";

        // if months are not zero
        if (months > 0)
          return months == 1 ? "1 mth" : $"{months} mths";

        // calculate the days when the age is less than one month
        int days = Convert.ToInt32(Math.Floor((eventDate - dateOfBirth).TotalDays));
        // Negative only when the event comes before the birth.
        if (days < 0)
          return "NOT BORN"; // days computed is negative, it's our best guess that they aren't born yet

        return days == 1 ? "1 day" : $"{days} days";
      }
      catch (Exception ex)
      {
        ex.AddData("eventDate", eventDate);
        ex.AddData("dateOfBirth", dateOfBirth);
        LogService.DebugError("Error parsing age difference", ex);
      }
      // Reached only after a caught exception.
      return string.Empty;
    }

    public static string GetStateCode(string state)
    {
      // Upper-casing makes the match case-insensitive; null becomes empty and matches no case.
      switch ((state?.ToUpper() ?? ""))
      {
        case "ALABAMA": return "AL";
        case "ALASKA": return "AK";
        case "ARIZONA": return "AZ";
        case "ARKANSAS": return "AR";
        case "CALIFORNIA": return "CA";
        case "COLORADO": return "CO";
        case "CONNECTICUT": return "CT";
        case "DELAWARE": return "DE";
        case "DISTRICT OF COLUMBIA": return "DC";
        case "FLORIDA": return "FL";
        case "GEORGIA": return "GA";
        case "HAWAII": return "HI";
        case "IDAHO": return "ID";
        case "ILLINOIS": return "IL";
        case "INDIANA": return "IN";
        case "IOWA": return "IA";
        case "KANSAS": return "KS";
        case "KENTUCKY": return "KY";
        case "LOUISIANA": return "LA";
        case "MAINE": return "ME";
        case "MARYLAND": return "MD";
        case "MASSACHUSETTS": return "MA";
        case "MICHIGAN": return "MI";
        case "MINNESOTA": return "MN";
        case "MISSISSIPPI": return "MS";
        case "MISSOURI": return "MO";
        case "MONTANA": return "MT";
        case "NEBRASKA": return "NE";
        case "NEVADA": return "NV";
        case "NEW HAMPSHIRE": return "NH";
        case "NEW JERSEY": return "NJ";
        case "NEW MEXICO": return "NM";
        case "NEW YORK": return "NY";
        case "NORTH CAROLINA": return "NC";
        case "NORTH DAKOTA": return "ND";
        case "OHIO": return "OH";
        case "OKLAHOMA": return "OK";
        case "OREGON": return "OR";
        case "PENNSYLVANIA": return "PA";
        case "RHODE ISLAND": return "RI";
        case "SOUTH CAROLINA": return "SC";
        case "SOUTH DAKOTA": return "SD";
        case "TENNESSEE": return "TN";
        case "TEXAS": return "TX";
        case "UTAH": return "UT";
        case "VERMONT": return "VT";
        case "VIRGINIA": return "VA";
        case "WASHINGTON": return "WA";
        case "WEST VIRGINIA": return "WV";
        case "WISCONSIN": return "WI";
        case "WYOMING": return "WY";
      }
      // Input that matches nothing, such as an existing code or extra spaces, comes back
      // unchanged, and null stays null.
      return state;
    }
  }
}
