/*
 * Static helpers used across the client for text handling, simple conversions, logged message
 * boxes, starting programs and host-session lookups. Delimited text goes through ParseData, which
 * GetCode, GetCodeValue and GetCodeValueList each call twice: once to split a code list on ';' and
 * once to split each entry on ':'. Every Show* method logs once and then passes control down to
 * MessageDlgEx. Along that chain, the shared _skipLogging flag, set and cleared by LogDeferrer,
 * stops the inner overloads from logging the same message again. Most parsing and formatting
 * helpers catch every exception, pass it to HandleError and return null, 0, false or an empty
 * string, so callers must check for those fallback values.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Specialized;
using RENSAVIO.Common.Service.Logging;
using RENSAVIO.Common.Service.Message;

namespace RENSAVIO.Common
{
    /// <summary>
    /// Holds no instance state because every member is static. The only mutable state is
    /// _skipLogging, which all callers of the message methods share.
    /// </summary>
    public class Utility
    {

        #region Global variable(s)
        /// <summary>
        /// Module name that every helper passes to HandleError, so reports read "Error in
        /// Utility.&lt;procedure&gt;".
        /// </summary>
        private const string MODULE_NAME = "Utility"; //Name Of Module

        /// <summary>
        /// Separator set for the Split in TextToList. CRLF pairs are first turned into a single CR,
        /// so splitting on either character treats CR, LF and CRLF each as one line break.
        /// </summary>
        private static readonly char[] CRLF1 = new char[] { '\r', '\n' };

        // public Variables
        public const string CR = "\r";
        public const string LF = "\n";
        public const string CRLF = "\r\n";
        public const string CRLF2 = "\r\n\r\n";
        public const string FormFeed = "\f";

        /// <summary>
        /// Same values as int.MinValue and int.MaxValue, kept as named constants.
        /// </summary>
        public const int MININT = -2147483648;
        public const int MAXINT = 2147483647;
        /// <summary>
        /// While this is true, the log calls in MessageDlgEx and every Show* method are skipped.
        /// Only LogDeferrer sets and clears it, and because it is static, all nested calls and all
        /// threads share it.
        /// </summary>
        private static bool _skipLogging;
        #endregion

        #region Private subroutine(s)

        /// <summary>
        /// This inner class sets/clears _skipLogging when the message box functions enter/leave
        /// </summary>
        private class LogDeferrer : IDisposable
        {
            /// <summary>
            /// Records whether logging was already suppressed when this deferrer was created, so
            /// only the outermost deferrer in a chain of nested calls turns logging back on.
            /// </summary>
            private bool _alreadyDeferred;
            /// <summary>
            /// Example: ShowError(msg) creates deferrer A, which sees false, sets the flag and owns
            /// it. The nested ShowError(msg, 0) creates deferrer B, which sees true and leaves it
            /// alone. Disposing B changes nothing, and disposing A resets the flag to false.
            /// </summary>
            public LogDeferrer()
            {
                _alreadyDeferred = _skipLogging;
                if (!_alreadyDeferred)
                    _skipLogging = true;
            }

            /// <summary>
            /// Runs at the end of each using block, even when the dialog call throws, so an
            /// exception cannot leave logging switched off afterwards.
            /// </summary>
            public void Dispose()
            {
                if (!_alreadyDeferred)
                    _skipLogging = false;
            }
        }
        #endregion

        #region Public helper function(s)
        /// <summary>
        /// This function returns true if var is not null
        /// </summary>
        /// <param name="var"></param>
        /// <returns></returns>
        public static bool Assigned(object var)
        {
            return var != null;
        }

        /// <summary>
        /// This function returns true if value is null
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsNull(object value)
        {
            return value == null;
        }

        /// <summary>
        /// This function converts a bool to string
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string BoolToStr(bool value)
        {
            // Produces the "1"/"0" form that StrToBoolDef reads back as true or false.
            if (value)
                return "1";
            else
                return "0";
        }

        /// <summary>
        /// This function extracts a character from the string specified at index pos
        /// </summary>
        /// <param name="str"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        public static char CharAt(string str, int pos)
        {
            // Null or empty input gives the null character instead of throwing.
            if (string.IsNullOrEmpty(str))
                return '\0';

            // pos is used directly as a zero-based index into str, so CharAt(s, 1) returns the
            // second character. Values below 1 give the null character.
            if (pos < 1 | pos >= str.Length)
                return '\0';
            return str[pos];
        }

        /// <summary>
        /// This function returns the value of command line name/value pair with an empty default
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string CommandLineParam(string name)
        {
            // With an empty default, a missing argument returns an empty string.
            return CommandLineParam(name, "");
        }

        /// <summary>
        /// This function returns the value of command line name/value pair
        /// </summary>
        /// <param name="name"></param>
        /// <param name="deflt"></param>
        /// <returns></returns>
        public static string CommandLineParam(string name, string deflt)
        {
            int i;
            string cp, pname;
            string v = "";
            // Element 0 of GetCommandLineArgs is the program path, so the scan covers only the
            // arguments that follow it.
            string[] pList = Environment.GetCommandLineArgs();
            for (int n = 1; n <= pList.Length - 1; n++) //first element in array is always EXE path'file
            {
                cp = pList[n];
                // Only the character at index 1 is examined; when it is '-' or '/', that character
                // is removed before the name is read.
                if (CharAt(cp, 1) == '-' | CharAt(cp, 1) == '/')
                    cp = cp.Remove(1, 1);
                // Appending '=' guarantees that IndexOf finds a separator, so i is never -1 and an
                // argument with no value still yields a name.
                pname = MFunctions.Xlate(cp, ":", "=") + "=";
                i = pname.IndexOf("=");
                // The name starts at index 1, so the first character of every argument is never
                // part of the name. A leading switch character such as '/' or '-' is therefore
                // dropped here.
                pname = cp.Substring(1, i - 1);
                // Matching is by prefix and the first match wins. With arguments site=A and
                // siteid=B, a lookup for "site" returns A, and so does a lookup for "si".
                if (pname.StartsWith(name))
                {
                    // Math.Min caps the start index at the argument length, so Substring never
                    // starts past the end of the argument.
                    v = MFunctions.Xlate(cp.Substring(Math.Min(i + 1, cp.Length)), "\"", "");
                    break;
                }
            }
            // An empty value falls back to deflt whether nothing matched or the matched argument
            // had nothing after its separator. With an empty default, the caller cannot tell those
            // cases apart.
            if (v.Length == 0)
                v = deflt;
            return v;
        }

        /// <summary>
        /// This function displays a Confirm dialog with a Yes/No button
        /// </summary>
        /// <param name="prompt"></param>
        /// <returns></returns>
        public static bool Confirm(string prompt)
        {
            return Confirm(prompt, "Confirm");
        }

        /// <summary>
        /// This function displays a Confirm dialog with a Yes/No button with caption
        /// </summary>
        /// <param name="prompt"></param>
        /// <param name="caption"></param>
        /// <returns></returns>
        public static bool Confirm(string prompt, string caption)
        {
            // A "? " is appended only when the prompt has no '?' after its first character, so
            // "Delete record" is shown as "Delete record? ". Only the Yes button returns true.
            return DialogResult.Yes == MessageBox.Show(prompt.IndexOf("?") > 0 ? prompt : prompt + "? ", caption,
                                                       MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        /// <summary>
        /// This function will enforce the value passed into lowVal and hiVal
        /// </summary>
        /// <param name="value"></param>
        /// <param name="lowVal"></param>
        /// <param name="hiVal"></param>
        /// <returns></returns>
        public static int EnforceRange(int value, int lowVal, int hiVal)
        {
            // Example: EnforceRange(15, 0, 10) returns 10, EnforceRange(-3, 0, 10) returns 0, and
            // a value inside the range comes back unchanged.
            if (value < lowVal)
                return lowVal;
            if (value > hiVal)
                return hiVal;
            return value;
        }

        /// <summary>
        /// This function is a private function that mixes the passed text
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private static string Mix(string text)
        {
            // When Xlate, called with the vowel list and an empty replacement, returns the text
            // unchanged, the text is returned as it is. Otherwise the first character keeps its
            // case and the rest is lowered.
            if (MFunctions.Xlate(text, "AEIOUY", "") == text)
                return text;
            else
                return text[0] + text.Substring(1, text.Length - 1).ToLower();
        }

        /// <summary>
        /// This function returns the text in mixed case
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string MixedCase(string text)
        {
            // Null and empty input are returned unchanged, so null stays null.
            if (String.IsNullOrEmpty(text))
                return text;

            if (text.Length == 0)
                return text;

            // Lowering first is needed because TextInfo.ToTitleCase leaves all-uppercase words
            // untouched. With it, "JOHN SMITH" becomes "John Smith". The current thread culture
            // decides the casing rules.
            string lowerText = text.ToLower();
            return System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(lowerText);
        }

        /// <summary>
        /// Convert every item of list into mixed case
        /// </summary>
        /// <param name="list"></param>
        public static void MixedCaseList(ArrayList list)
        {
            // Replaces each item in place with its mixed-case string, so items of other types
            // become strings. A null item throws.
            for (int i = 0; i < list.Count; i++)
                list[i] = MixedCase(list[i].ToString());
        }

        /// <summary>
        /// This function takes a string and a default bool value.
        /// The string is evaluated to see if it contains a positive or negative value (1/0 or Y/N) If these
        /// flag values are found then they are returned as a bool value.
        /// If the string does not match values the passed default bool value is returned.
        /// Note that only the leading character is evaluated for matching purposes
        /// </summary>
        /// <param name="value"></param>
        /// <param name="deflt"></param>
        /// <returns></returns>
        public static bool StrToBoolDef(string value, bool deflt)
        {
            // Only the first character is tested. "Yes", "true" and "1x" give true; "No" and "0"
            // give false. Anything else returns deflt, including null, empty text or " Y" with a
            // leading space.
            if (String.IsNullOrEmpty(value))
                return deflt;

            if (value.Length > 0)
                switch (value[0])
                {
                    case '1':
                    case 'T':
                    case 'Y':
                    case 't':
                    case 'y':
                        return true;
                    case '0':
                    case 'F':
                    case 'N':
                    case 'f':
                    case 'n':
                        return false;
                    default:
                        return deflt;
                }

            return deflt;
        }

        /// <summary>
        /// This function takes a string and a default int value.
        /// If the string can be converted into an integer type the converted int value is returned.
        /// If the string cannot be converted then the passed in default int value is returned
        /// </summary>
        /// <param name="value"></param>
        /// <param name="deflt"></param>
        /// <returns></returns>
        public static int StrToIntDef(string value, int deflt)
        {
            try
            {
                // Int32.Parse uses the current culture and accepts surrounding whitespace, so " 42
                // " gives 42. Null, "42abc", "12.5" and values outside the int range all throw,
                // are caught, and return deflt.
                return Int32.Parse(value);
            }
            catch
            {
                return deflt;
            }
        }

        /// <summary>
        /// This function takes a string and a default float value.
        /// If the string can be converted into a float type the converted float value is returned.
        /// If the string cannot be converted then the passed in default float value is returned
        /// </summary>
        /// <param name="value"></param>
        /// <param name="deflt"></param>
        /// <returns></returns>
        public static double StrToFloatDef(string value, double deflt)
        {
            try
            {
                return Convert.ToDouble(value);
            }
            catch
            {
                return deflt;
            }
        }

        /// <summary>
        /// This function takes a string and returns the size of the string with default font
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static Size TextSizeByFont(string text)
        {
            return TextSizeByFont(text, null);
        }

        /// <summary>
        /// This function takes a string and returns the text size of the passed font
        /// </summary>
        /// <param name="text"></param>
        /// <param name="font"></param>
        /// <returns></returns>
        public static Size TextSizeByFont(string text, Font font)
        {
            // A null font falls back to SystemFonts.DefaultFont.
            if (font == null)
                font = SystemFonts.DefaultFont;

            // TextRenderer.MeasureText measures with GDI, so the pixel size matches text drawn
            // through TextRenderer.
            return TextRenderer.MeasureText(text, font);
        }

        /// <summary>
        /// This function takes a string and outputs a string with the new text appended
        /// This is the variant for passing by reference string
        /// </summary>
        /// <param name="dest"></param>
        /// <param name="text"></param>
        public static void AppendText(ref string dest, string text)
        {
            // CRLF is the default delimiter, so repeated calls build one line per appended piece.
            string delim = CRLF;
            AppendText(ref dest, text, delim);
        }

        /// <summary>
        /// This function takes a string and outputs a string with the new text appended with the new delimiter
        /// </summary>
        /// <param name="dest"></param>
        /// <param name="text"></param>
        /// <param name="delim"></param>
        public static void AppendText(ref string dest, string text, string delim)
        {
            // The delimiter goes only between pieces. Appending "b" to "a" gives "a\r\nb", and
            // appending to an empty dest gives just the text. dest must not be null, because its
            // Length is read.
            if (dest.Length == 0)
                dest = text;
            else
                dest = dest + delim + text;
        }

        /// <summary>
        /// This function takes the passed array list into a string with CRLF inserted between items
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static string ListToText(ArrayList list)
        {
            string s = "";
            bool sf = false;
            // Each item is cast to string, so the list may hold only strings. The first item gets
            // no leading CRLF, so ["a","b"] gives "a\r\nb" and an empty list gives an empty
            // string.
            foreach (string value in list)
                if (sf)
                    s = s + CRLF + value;
                else
                {
                    s = value;
                    sf = true;
                }

            return s;
        }

        /// <summary>
        /// This function takes the text data passed in and splits the items into the passed in array list.
        /// List is cleared prior to adding the new items
        /// </summary>
        /// <param name="data"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public static int TextToList(string data, ref ArrayList list)
        {
            // The caller's list is cleared first, so its existing contents are lost.
            list.Clear();
            // CRLF pairs are collapsed to a single CR so that a pair makes one break, not an empty
            // item between CR and LF. "a\r\nb\nc\rd" gives a, b, c and d. A trailing CRLF adds one
            // empty item at the end, and empty data gives a single empty item.
            list.AddRange(data.Replace(CRLF, "\r").Split(CRLF1));
            return list.Count;
        }

        /*
        //Method used to split CSV string data and put each data element into a passed in string array list.
        //Pass return result based on the number of items that was produced.
        //This method is based off of the vb_csvToList method from Visual Basic.
        //The passed comma delimited string is search for "," or `,` delimited substrings. Substrings are between the delimiters.
        //If double quotes are found within a delimited substring then the substring is defensed to separate out the double quotes from the 
        //comma sign. The defense of the double quotes will also allow a comma sign to be added into the substring.
        //Double quotes must begin before the comma sign and end after the comma sign.
        //The data string will have the double quotes removed through varies if and else logic.
        -(string) data
        -(out array list i.e List<string>)
        */
        public static int CommaTextToList(string data, ArrayList list)
        {
            // Null data returns 0 without clearing the list, so its earlier contents remain; any
            // other input clears the list first.
            if (data == null)
                return 0;

            var lItem = new StringBuilder(data.Length);
            lItem.Length = 0;
            list.Clear();

            bool dQuoteFlag = false; //double quote move forward flag. When it is true, there is more than one double quote.
            // Set again on each character. It stays false when data is empty, which skips the
            // final add below, so empty input yields an empty list.
            bool lastDataItem = false;

            // Example: a,"b,c",d gives a, b,c and d, and "x""y" gives x"y. Quotes are copied only
            // as a doubled pair inside a quoted section. A quote anywhere in a field toggles
            // quoting, so a"b,c"d gives the single item ab,cd.
            for (int i = 0; i < data.Length; i++)
            {
                char iSymbol = data[i];
                lastDataItem = (i + 1 == data.Length); // This is the last character in the data string

                switch (iSymbol)
                {
                    case '\"':
                        if (dQuoteFlag == false)
                        {
                            dQuoteFlag = true; // start a double quote lock in - defense double quotes
                        }
                        else if (lastDataItem || (data[i + 1] != iSymbol)) //'" or this is last string
                        {
                            dQuoteFlag = false; // found the 2nd double quote close - end of dQuote lock in - escape double quotes
                        }
                        else
                        {
                            i++; // escaped double quote: "" - skip the second one and keep a single quote
                            lItem.Append(iSymbol);
                        }
                        break;

                    // An unquoted comma ends the current item even when it is empty, so ",,"
                    // yields three empty items once the final add has run.
                    case ',':
                        if (dQuoteFlag)
                        {
                            lItem.Append(iSymbol);
                        }
                        else
                        {
                            list.Add(lItem.ToString());
                            lItem.Length = 0;
                        }

                        break;
                    default:
                        lItem.Append(iSymbol);
                        break;
                }
            }

            //vbCode: have to add the last item into the array - this code below is absolutely needed.
            if (lastDataItem)
            {
                // The last item has no closing comma, so it is added here. A trailing comma
                // therefore yields a final empty item: "a," gives a and an empty string.
                list.Add(lItem.ToString());
            }

            return list.Count;
        }

        /// <summary>
        /// This function is to show busy indicator
        /// </summary>
        public static void ShowBusy()
        {
            ShowBusy(true);
        }

        /// <summary>
        /// This function is to set appication busy indicator
        /// </summary>
        /// <param name="busy"></param>
        public static void ShowBusy(bool busy)
        {
            // Passing false restores the default arrow cursor.
            Cursor.Current = busy ? Cursors.WaitCursor : Cursors.Default;
        }

        /// <summary>
        /// This function is to display the correponding message based on the type passed
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="title"></param>
        /// <param name="dlgType"></param>
        /// <param name="helpContext"></param>
        public static void MessageDlgEx(string msg, string title, MessageBoxIcon dlgType, int helpContext)
        {
            // Logs at Info level whatever the icon, unless a Show* caller has already logged. A
            // direct call made outside any deferrer is always logged, even when msg is empty.
            if (!_skipLogging)
                LogService.Info(Caller.MyCaller(), string.Format("Title: {0}\nMessage: {1}\ndlgType: {2}\nHelpContext: {3}", title, msg, dlgType, helpContext));

            // A null or empty message is logged, but no dialog is shown.
            if (string.IsNullOrEmpty(msg))
                return;

            string lTitle = "Information Message";
            if (!string.IsNullOrEmpty(title))
                lTitle = title;

            // helpContext appears only in the log text; the box shows an OK button and the chosen
            // icon.
            MessageBox.Show(msg, lTitle, MessageBoxButtons.OK, dlgType);
        }

        /// <summary>
        /// This function is used to set show error message box
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="caption"></param>
        public static void ShowError(string msg, string caption)
        {
            // Each Show* overload logs once at its own level and then opens a LogDeferrer, so the
            // overloads it calls and the final MessageDlgEx skip their logging. ShowError(msg,
            // caption) therefore writes one Error entry and shows one box.
            if (!_skipLogging)
                LogService.Error(Caller.MyCaller(), "Title: " + caption + "\nMessage: " + msg);
            using (new LogDeferrer())
            {
                ShowError(msg, caption, 0);
            }
        }

        /// <summary>
        /// This function is used to set show error message box
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="caption"></param>
        /// <param name="helpContext"></param>
        public static void ShowError(string msg, string caption, int helpContext)
        {
            // Called directly, this overload logs the help context. When another overload calls
            // it, _skipLogging is already true and nothing is logged here.
            if (!_skipLogging)
                LogService.Error(Caller.MyCaller(), string.Format("Title: {0}\nMessage: {1}\nHelpContext: {2}", caption, msg, helpContext));
            using (new LogDeferrer())
            {
                MessageDlgEx(msg, caption, MessageBoxIcon.Error, helpContext);
            }
        }

        /// <summary>
        /// This function is used to show error message box with no caption
        /// </summary>
        /// <param name="msg"></param>
        public static void ShowError(string msg)
        {
            // Logs only the message, then goes through ShowError(msg, 0) and ShowError(msg, "", 0)
            // to MessageDlgEx. There the empty caption becomes "Information Message", even for an
            // error box.
            if (!_skipLogging)
                LogService.Error(Caller.MyCaller(), "Message: " + msg);
            using (new LogDeferrer())
            {
                ShowError(msg, 0);
            }
        }

        /// <summary>
        /// This function is used to show error message box with no caption and help context
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="helpContext"></param>
        public static void ShowError(string msg, int helpContext)
        {
            if (!_skipLogging)
                LogService.Error(Caller.MyCaller(), string.Format("Message: {0}\nHelpContext: {1}", msg, helpContext));
            using (new LogDeferrer())
            {
                ShowError(msg, "", helpContext);
            }
        }

        /// <summary>
        /// This function is used to show info message box with caption
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="caption"></param>
        public static void ShowInfo(string msg, string caption)
        {
            // Same log-once pattern as ShowError, at Info level, ending in MessageDlgEx with the
            // information icon.
            if (!_skipLogging)
                LogService.Info(Caller.MyCaller(), "Title: " + caption + "\nMessage: " + msg);
            using (new LogDeferrer())
            {
                ShowInfo(msg, caption, 0);
            }
        }

        /// <summary>
        /// This function is used to show info message box with caption and help context
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="caption"></param>
        /// <param name="helpContext"></param>
        public static void ShowInfo(string msg, string caption, int helpContext)
        {
            if (!_skipLogging)
                LogService.Info(Caller.MyCaller(), "Title: " + caption + "\nMessage: " + msg);
            using (new LogDeferrer())
            {
                MessageDlgEx(msg, caption, MessageBoxIcon.Information, helpContext);
            }
        }

        /// <summary>
        /// This function is used to show info message box with no caption
        /// </summary>
        /// <param name="msg"></param>
        public static void ShowInfo(string msg)
        {
            // With no caption, the chain passes an empty caption, so the box shows the default
            // title from MessageDlgEx.
            if (!_skipLogging)
                LogService.Info(Caller.MyCaller(), "Message: " + msg);
            using (new LogDeferrer())
            {
                ShowInfo(msg, 0);
            }
        }

        /// <summary>
        /// This function is used to show info message box with no caption and help context
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="helpContext"></param>
        public static void ShowInfo(string msg, int helpContext)
        {
            if (!_skipLogging)
                LogService.Info(Caller.MyCaller(), string.Format("Message: {0}\nHelpContext: {1}", msg, helpContext));
            using (new LogDeferrer())
            {
                ShowInfo(msg, "", helpContext);
            }
        }

        /// <summary>
        /// This function is used to show warning message box with caption
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="caption"></param>
        public static void ShowWarning(string msg, string caption)
        {
            // The warning variants follow the same pattern at Warn level, with the warning icon.
            if (!_skipLogging)
                LogService.Warn(Caller.MyCaller(), "Title: " + caption + "\nMessage: " + msg);
            using (new LogDeferrer())
            {
                ShowWarning(msg, caption, 0);
            }
        }

        /// <summary>
        /// This function is used to show warning message box with caption and help context
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="caption"></param>
        /// <param name="helpContext"></param>
        public static void ShowWarning(string msg, string caption, int helpContext)
        {
            if (!_skipLogging)
                LogService.Warn(Caller.MyCaller(), string.Format("Title: {0}\nMessage: {1}\nHelpContext: {2}", caption, msg, helpContext));
            using (new LogDeferrer())
            {
                MessageDlgEx(msg, caption, MessageBoxIcon.Warning, helpContext);
            }
        }

        /// <summary>
        /// This function is used to show warning message box with no caption
        /// </summary>
        /// <param name="msg"></param>
        public static void ShowWarning(string msg)
        {
            if (!_skipLogging)
                LogService.Warn(Caller.MyCaller(), "Message: " + msg);
            using (new LogDeferrer())
            {
                ShowWarning(msg, 0);
            }
        }

        /// <summary>
        /// This function is used to show warning message box with no caption and help context
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="helpContext"></param>
        public static void ShowWarning(string msg, int helpContext)
        {
            if (!_skipLogging)
                LogService.Warn(Caller.MyCaller(), string.Format("Message: {0}\nHelpContext: {1}", msg, helpContext));
            using (new LogDeferrer())
            {
                ShowWarning(msg, "", helpContext);
            }
        }

        /// <summary>
        /// This function duplicates the count of passed data and output as a string
        /// </summary>
        /// <param name="count"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string StrDup(int count, string data)
        {
            // The builder is sized to the final length up front. StrDup(3, "ab") gives "ababab",
            // and a count of 0 gives an empty string.
            var sb = new StringBuilder(data.Length * count);
            for (int i = 0; i < count; i++)
                sb.Append(data);
            return sb.ToString();
        }

        /// <summary>
        /// This function converts the string into a byte object
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte[] StrToBytes(string data)
        {
            // Null or empty input gives an empty array, not null.
            if (string.IsNullOrEmpty(data))
                return new byte[0];

            int l = data.Length;
            var bufBytes = new byte[l];
            for (int i = 0; i < l; i++)
                bufBytes[i] = (byte)data[i];
            return bufBytes;
        }

        //Converts bytes to string.
        //Call BytesToStr(data, data.Length)
        //data is a byte object, count is the length of the byte object
        public static string BytesToStr(byte[] data)
        {
            // Converts the whole array, so data must not be null.
            return BytesToStr(data, data.Length);
        }

        public static string BytesToStr(byte[] data, int count)
        {
            var s = new StringBuilder();
            // Setting Length fills the builder with null characters, and the loop overwrites them
            // one per byte, so count must not exceed data.Length. Each byte becomes the character
            // with the same code, which reverses StrToBytes for characters up to 255.
            s.Length = count;
            for (int i = 0; i < count; i++)
                s[i] = (char)data[i];
            return s.ToString();
        }

        /// <summary>
        /// This function is used to run executable
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool RunImage(string fileName)
        {
            // A wait of 0 starts the program without waiting for it to finish.
            const int wait = 0;
            return RunImage(fileName, wait);
        }

        /// <summary>
        /// This function is used to run executable - file name passed in has a executable
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="wait"></param>
        /// <returns></returns>
        public static bool RunImage(string fileName, int wait)
        {
            return RunImage(fileName, wait, "");
        }

        /// <summary>
        /// This function is used to run executable with working directory - file name passed has executable
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="wait"></param>
        /// <param name="workingDirectory"></param>
        /// <returns></returns>
        public static bool RunImage(string fileName, int wait, string workingDirectory)
        {
            return RunImage(fileName, wait, workingDirectory, ProcessWindowStyle.Normal);
        }

        /// <summary>
        /// This function is used to run executable with working directory and window style - file name passed has executable
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="wait"></param>
        /// <param name="workingDirectory"></param>
        /// <param name="windowStyle"></param>
        /// <returns></returns>
        public static bool RunImage(string fileName, int wait, string workingDirectory, ProcessWindowStyle windowStyle)
        {
            string args;
            // A command line with a quoted program path is split on double quotes. The text
            // between the first two quotes is the program, and everything after the closing quote,
            // leading space included, is the argument string.
            if (fileName.StartsWith("\""))
            {
                args = MFunctions.Piece(fileName, "\"", 3, 9999);
                fileName = MFunctions.Piece(fileName, "\"", 2);
            }
            else
            {
                // Unquoted input is split on spaces instead: the first word is the program and the
                // rest are the arguments. A path that contains spaces must therefore be quoted.
                args = MFunctions.Piece(fileName, " ", 2, 9999);
                fileName = MFunctions.Piece(fileName, " ");
            }
            using (var process = new Process())
            {
                process.StartInfo.FileName = fileName;
                process.StartInfo.Arguments = args;
                process.StartInfo.WorkingDirectory = workingDirectory;
                process.StartInfo.WindowStyle = windowStyle;
                // With shell execute, the shell starts the file, so the name may be a document or a
                // program found on the search path.
                process.StartInfo.UseShellExecute = true;
                // Start returns false when no new process was started, and no wait is attempted in
                // that case.
                bool success = process.Start();
                // WaitForExit takes milliseconds. The result is false if the program is still running
                // when the wait ends, and the program keeps running.
                if (success && wait > 0)
                    success = process.WaitForExit(wait);

                return success;
            }
        }

        /// <summary>
        /// This function is used to parse data record into data collection based on passed field and record delimiter
        /// </summary>
        /// <param name="data"></param>
        /// <param name="fieldDelimiter"></param>
        /// <param name="recordDelimiter"></param>
        /// <param name="lastFieldCanBeBlank"></param>
        /// <returns></returns>
        public static StringCollection ParseData(string data, string fieldDelimiter, string recordDelimiter, bool lastFieldCanBeBlank)
        {
            var collData = new StringCollection();
            string fieldData;

            try
            {
                int i;
                int l;
                int fD;
                int pos;

                // validate Parameters
                if (string.IsNullOrEmpty(data))
                {
                    // Validation failures are thrown into the catch below. Empty data or an empty
                    // delimiter therefore produces a HandleError report and a null return, not an
                    // exception for the caller.
                    throw new Exception("Passed data record is empty");
                }

                if (string.IsNullOrEmpty(fieldDelimiter))
                {
                    throw new Exception("Passed field delimiter is empty");
                }

                // A null recordDelimiter throws here and is handled the same way, returning null.
                l = recordDelimiter.Length;
                if (l <= 0)
                {
                    throw new Exception("Record Delimiter is empty");
                }

                fD = fieldDelimiter.Length;

                // if there is no record terminator at the end of the record data and the last field can be blank,
                // one is added to make physical file .ekg based conversion consistent
                i = data.IndexOf(recordDelimiter);
                // When the record delimiter is absent and a blank last field is allowed, one is
                // appended. The text after the last field delimiter is then closed by it, and a
                // trailing empty field can be detected.
                if (i < 0)
                {
                    if (lastFieldCanBeBlank)
                        data += recordDelimiter;
                    else
                        i = data.Length - 1;
                }

                // Each pass removes one field from the front of data and adds it to collData until
                // data is used up. With '^' and CRLF, "A^B^C" gives A, B and C under either flag.
                // "A^" gives A and an empty field when lastFieldCanBeBlank is true, but only A
                // when it is false.
                while (true)
                {
                    if (string.IsNullOrEmpty(data))
                        break;

                    // Only the record delimiter is left, so the last field delimiter was followed
                    // by nothing. That empty last field is kept only when blanks are allowed.
                    if (data == recordDelimiter)
                    {
                        if (lastFieldCanBeBlank)
                        {
                            fieldData = "";
                            collData.Add(fieldData);
                        }
                        break;
                    }
                    pos = data.IndexOf(fieldDelimiter);
                    // The delimiter comes after the first character, so the text before it is the
                    // field and the text after it stays for the next pass.
                    if (pos > 0)
                    {
                        fieldData = data.Substring(0, pos);
                        data = data.Substring(pos + fD);
                    }
                    else if (pos == 0)
                    {
                        // A delimiter at the start means an empty field: "^B" gives an empty field
                        // followed by B.
                        if (data != fieldDelimiter)
                        {
                            fieldData = "";
                            data = data.Substring(fD);
                        }
                        else
                        {
                            // A single field delimiter is all that remains. It yields one empty
                            // field when blanks are allowed; otherwise parsing stops without
                            // adding it.
                            if (lastFieldCanBeBlank)
                            {
                                fieldData = "";
                                data = "";
                            }
                            else
                                break;
                        }
                    }
                    else
                    {
                        // No field delimiter is left. With blanks allowed, the field ends at the
                        // record delimiter and anything after it is dropped; an empty remainder
                        // still adds an empty field.
                        if (lastFieldCanBeBlank)
                        {
                            pos = data.IndexOf(recordDelimiter);
                            if (pos < 0)
                                pos = data.Length;
                            if (pos > 0)
                            {
                                fieldData = data.Substring(0, pos);
                                data = "";
                            }
                            else
                            {
                                fieldData = "";
                                data = "";
                            }
                        }
                        else
                        {
                            // Without the blank flag, the whole remainder becomes the last field,
                            // including any record delimiter and text after it. A remainder that
                            // starts with the record delimiter ends parsing without a field.
                            pos = data.IndexOf(recordDelimiter);
                            if (pos < 0)
                                pos = data.Length;
                            if (pos > 0)
                            {
                                fieldData = data;
                                data = "";
                            }
                            else
                                break;
                        }
                    }
                    collData.Add(fieldData);
                    if (data.Length <= 0)
                        break;
                }

                return collData;

            }
            catch (Exception e1)
            {
                // Callers receive null, never a partial collection, after the error is reported.
                HandleError(MODULE_NAME, "ParseData", e1);
                return null;
            }
        }

        /// <summary>
        /// This function is used to parse text string into collection
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static StringCollection ParseTextLines(string text)
        {
            var lines = new StringCollection();
            const int delimLen = 2; //CRLF length
            string hold = null;

            try
            {
                // Trim removes surrounding whitespace, including leading and trailing CR and LF,
                // so blank lines at either end are dropped. A null text throws here and is
                // reported like the empty case.
                text = text.Trim();
                if (string.IsNullOrEmpty(text))
                {
                    throw new Exception("Passed text is null or empty");
                }

                while (!string.IsNullOrEmpty(text))
                {
                    // A CRLF after the first character splits off one line, so "a\r\nb" gives a
                    // and b. When no CRLF is found, or one sits at position 0, the whole remaining
                    // text becomes the last line.
                    int pos = text.IndexOf(CRLF);
                    if (pos > 0)
                    {
                        hold = text.Substring(0, pos);
                        text = text.Substring(pos + delimLen);
                    }
                    else
                    {
                        if (text.Length > 0)
                        {
                            hold = text;
                            text = "";
                        }
                        else
                            break;
                    }
                    lines.Add(hold);
                }
                return lines;
            }
            catch (Exception e1)
            {
                HandleError(MODULE_NAME, "ParseTextLines", e1);
                return null;
            }
        }

        /// <summary>
        /// This function is used to convert string into an ascii code
        /// </summary>
        /// <param name="inStr"></param>
        /// <returns></returns>
        public static byte[] StringToASCIICode(string inStr)
        {
            var encoding = new ASCIIEncoding();

            try
            {
                // Null and empty input are both treated as errors: they are reported through
                // HandleError and null is returned.
                if (inStr == null)
                {
                    throw new Exception("Passed string is null");
                }

                if (inStr.Length == 0)
                {
                    throw new Exception("Passed string is empty");
                }

                // ASCIIEncoding replaces each character outside 0 to 127 with '?'.
                return encoding.GetBytes(inStr);
            }
            catch (Exception e1)
            {
                HandleError(MODULE_NAME, "StringToASCIICode", e1);
                return null;
            }
        }

        /// <summary>
        /// This function is used to convert the integer in the range of 0 to 128 into a ascii code based on the integer passed
        /// </summary>
        /// <param name="asciiCode"></param>
        /// <returns></returns>
        public static string ChrString(int asciiCode)
        {
            var encoding = new ASCIIEncoding();
            var bytes = new byte[1];

            try
            {
                //check if integer passed is within the range of 0 to 128
                if (asciiCode < 0 || asciiCode > 128)
                {
                    throw new Exception("ASCII Code " + asciiCode + " is out of range (0-128)");
                }
                // Convert.ToByte takes the checked code, and ASCIIEncoding.GetChars decodes that
                // single byte, so 65 returns "A".
                bytes[0] = Convert.ToByte(asciiCode);
                char[] asciiChars = encoding.GetChars(bytes);

                return asciiChars[0].ToString();
            }
            catch (Exception e1)
            {
                // Failures are reported under the procedure name ASCIICodeToString.
                HandleError(MODULE_NAME, "ASCIICodeToString", e1);
                return null;
            }
        }

        /// <summary>
        /// This function is used to check if string number passed is a numeric type
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static bool IsNumeric(string number)
        {
            try
            {
                // Convert.ToDecimal uses the current culture, so in an English culture "1,234.5"
                // and " -7 " count as numeric while "1e5" does not. A null string converts to
                // zero, so null returns true.
                Convert.ToDecimal(number);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// This function is used to ensure the string passed only hold a whole number and not a decimal
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static bool IsWholeNumber(string number)
        {
            try
            {
                if (string.IsNullOrEmpty(number))
                    return false;

                // Any '.' rejects the value before conversion, so "5.0" is false; other text goes
                // through Convert.ToInt64, so "12" is true.
                int pos = number.IndexOf(".");
                if (pos >= 0)
                {
                    return false;
                }
                Convert.ToInt64(number);
                return true;
            }
            catch (Exception e1)
            {
                // Non-numeric text and values beyond the long range throw here, so they are
                // reported through HandleError as well as returning false.
                HandleError(MODULE_NAME, "IsWholeNumber", e1);
                return false;
            }
        }

        /*
        Method that extracts the record count from the string passed in - based on the specified delimiter
        -(string) data
        -(string) countDelimiter
        */
        public static int GetRecordCount(string data, string countDelimiter)
        {
            try
            {
                if (string.IsNullOrEmpty(data))
                    return 0;

                // Ordinal search for the delimiter. The count is the text before it, so "3|a|b|c"
                // with "|" gives 3.
                int pos = data.IndexOf(countDelimiter, 0, StringComparison.Ordinal);

                // No delimiter, or a delimiter in the first position, means there is no count
                // field. The method returns 0 without reporting an error.
                if (pos <= 0)
                {
                    return 0;
                }

                // A prefix that is not an integer throws, is reported through HandleError, and
                // gives 0.
                return Convert.ToInt32(data.Substring(0, pos));
            }
            catch (Exception e1)
            {
                HandleError(MODULE_NAME, "GetRecordCount", e1);
                return 0;
            }
        }

        /*
        This function strips off the record count and returns the rest of the string data that has the count field stripped off
        -(string) data
        -(out string) data
        */
        public static string StripRecordCount(string data, string countDelimiter)
        {
            try
            {
                // A null or empty delimiter returns data unchanged.
                if (string.IsNullOrEmpty(countDelimiter))
                    return data;

                int cdl = countDelimiter.Length;
                int pos = data.IndexOf(countDelimiter);
                // When data has no count prefix, the result is null, not the original data, so
                // callers must check for null.
                if (pos <= 0)
                {
                    return null;
                }

                // The counterpart of GetRecordCount: "3|a|b" with "|" returns "a|b".
                return data.Substring(pos + cdl);
            }
            catch (Exception e1)
            {
                HandleError(MODULE_NAME, "StripRecordCount", e1);
                return null;
            }
        }

        /// <summary>
        /// This function is used to strip off EOF markers from incoming single record data. Used for AD2000 import where
        /// there should only be one record at a time being imported
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string StripEOFMarkers(string data)
        {
            try
            {
                if (string.IsNullOrEmpty(data))
                    return data;

                // Everything from the first CRLF on is dropped, so "REC\r\n" and "REC\r\nmore"
                // both give "REC". Data without a CRLF is returned as it is.
                int pos = data.IndexOf(CRLF);
                if (pos < 0)
                {
                    return data;
                }
                return data.Substring(0, pos);
            }
            catch (Exception e1)
            {
                HandleError(MODULE_NAME, "StripEOFMarkers", e1);
                return null;
            }
        }

        /*
        Method that takes data string and break out into collection of records based on
        the passed record delimiter. If no records found then returned collection will only have 1 passed data string within
        it. The calling procedures needs to take this into account when no record delimiters were passed.
        -(string) data
        -(string) recordDelimiter
        */
        public static StringCollection SplitRecords(string data, string recordDelimiter)
        {
            var records = new StringCollection();
            // This is read before the try block, so a null recordDelimiter throws to the caller
            // instead of being reported through HandleError.
            int rdl = recordDelimiter.Length;
            try
            {
                string hold = data;
                int pos = hold.IndexOf(recordDelimiter);

                while (true)
                {
                    // Reached only on the first pass: with no delimiter at all, the whole input
                    // becomes a single record.
                    if (pos < 0)
                    {
                        records.Add(data);
                        return records;
                    }
                    string hold2 = hold.Substring(0, pos);
                    // Empty records between adjacent delimiters are kept, so "a||b" gives a, an
                    // empty record and b.
                    records.Add(hold2);
                    hold = hold.Substring(pos + rdl);

                    pos = hold.IndexOf(recordDelimiter);
                    if (pos < 0)
                    {
                        // A trailing delimiter produces no final empty record: "a|b|" and "a|b"
                        // both give a and b.
                        if (hold.Length > 0)
                        {
                            records.Add(hold);
                        }
                        break;
                    }
                }

                return records;
            }
            catch (Exception e1)
            {
                HandleError(MODULE_NAME, "SplitRecords", e1);
                return null;
            }
        }

        /*
        This function eats the passed in CRLF,CR,LF and returns the string WITHOUT these passed combinations - NOTE: parameters not passed
        This function FULLY strips all <CR>,<LF>,<CR><LF> combinations. It disregards what combination it finds - as defined by the test function
        - purpose to convert any passed PC text data that is time with either CR, LF or CRLF or any combinations noted into a single line of text
        */

        public static string TrimAllCrLf(string hold)
        {
            try
            {
                // Removing CRLF, then CR, then LF leaves no line-break characters of any kind.
                // Breaks are removed rather than replaced with spaces, so "a\r\nb\rc\nd" becomes
                // "abcd".
                hold = hold.Replace(CRLF, "");
                hold = hold.Replace(CR, "");
                hold = hold.Replace(LF, "");

                return hold;
            }
            catch (Exception e1)
            {
                // Errors, such as a null input, are reported under the procedure name
                // FormatString.
                HandleError(MODULE_NAME, "FormatString", e1);
                return null;
            }
        }

        /*
        Method that takes in textToCenter and pads it with spaces on both sides as needed to center text in a line with
        size noted in passed lineWidth
        -(string) textToCenter
        -(int) lineWidth
        */
        public static string CenterPrintLine(string textToCenter, int lineWidth)
        {
            int padding;
            int tmo;

            try
            {
                // Null text is treated as empty, so a positive width returns a line of spaces.
                if (textToCenter == null)
                {
                    textToCenter = "";
                }

                if (lineWidth <= 0)
                {
                    return textToCenter;
                }

                if (lineWidth > textToCenter.Length)
                {
                    // Odd padding puts the extra space on the right. "ab" in width 7 has padding
                    // 5: 2 spaces before and 3 after, giving "  ab   ".
                    padding = lineWidth - textToCenter.Length;
                    tmo = padding / 2;

                    int trailingPad = padding - tmo;
                    string leadPad = MFunctions.RepeatStr(" ", tmo);
                    string tp = MFunctions.RepeatStr(" ", trailingPad);

                    return (leadPad + textToCenter + tp);
                }

                // Text as long as the width or longer is returned unchanged and never truncated.
                return textToCenter;
            }
            catch (Exception e1)
            {
                HandleError(MODULE_NAME, "CenterPrintLine", e1);
                return null;
            }
        }

        /*
        NOTE: assumes a space is the pad character
        Method pads text with passed lineWidth length.
        -(string) textToPad
        -(int) lineWidth
        */
        public static string PadStringRight(string textToPad, int width)
        {
            try
            {
                if (textToPad == null)
                    textToPad = "";

                if (width <= 0)
                {
                    return textToPad;
                }

                // Pads on the right with spaces to exactly width characters, so "ab" with width 5
                // gives "ab   ". Longer text is returned unchanged, and null is treated as empty.
                if (textToPad.Length < width)
                {
                    int padding = width - textToPad.Length;
                    for (int i = 1; i <= padding; i++)
                    {
                        textToPad += " ";
                    }

                    return textToPad;
                }

                return textToPad;
            }
            catch (Exception e1)
            {
                HandleError(MODULE_NAME, "PadStringRight", e1);
                return null;
            }
        }

        /// <summary>
        /// Works like the space-padding overload but with a caller-chosen pad character. The pad is
        /// checked only when padding is needed, so text that is already wide enough comes back even
        /// with an invalid pad.
        /// </summary>
        public static string PadStringRight(string textToPad, int width, string pad)
        {
            try
            {
                if (textToPad == null)
                    textToPad = "";

                if (width <= 0)
                {
                    return textToPad;
                }

                if (textToPad.Length < width)
                {

                    // The pad must be exactly one non-whitespace character. A space is rejected
                    // here, so space padding has to use the two-argument overload. A rejected pad
                    // is reported through HandleError and null is returned.
                    if (string.IsNullOrEmpty(pad) || !(pad.Trim().Length > 0))
                    {
                        throw new Exception("Pad character is required");
                    }
                    if (pad.Length > 1)
                    {
                        throw new Exception("Pad character can only be one character in length");
                    }

                    int padding = width - textToPad.Length;
                    for (int i = 1; i <= padding; i++)
                    {
                        textToPad += pad;
                    }

                    return textToPad;
                }

                return textToPad;
            }
            catch (Exception e1)
            {
                HandleError(MODULE_NAME, "PadStringRight", e1);
                return null;
            }
        }

        /// <summary>
        /// Pads on the left with spaces: "7" with width 3 gives "  7". Wider text is returned
        /// unchanged, and null is treated as empty.
        /// </summary>
        public static string PadStringLeft(string textToPad, int width)
        {
            try
            {
                if (textToPad == null)
                    textToPad = "";

                if (width <= 0)
                {
                    return textToPad;
                }

                if (textToPad.Length < width)
                {
                    int padding = width - textToPad.Length;
                    for (int i = 1; i <= padding; i++)
                    {
                        textToPad = " " + textToPad;
                    }

                    return textToPad;
                }

                return textToPad;
            }
            catch (Exception e1)
            {
                HandleError(MODULE_NAME, "PadStringLeft", e1);
                return null;
            }
        }

        /// <summary>
        /// Same rules as the right-padding overload with a pad character, applied on the left: "7"
        /// with width 3 and pad "0" gives "007".
        /// </summary>
        public static string PadStringLeft(string textToPad, int width, string pad)
        {
            try
            {
                if (textToPad == null)
                    textToPad = "";

                if (width <= 0)
                {
                    return textToPad;
                }

                if (textToPad.Length < width)
                {
                    if (string.IsNullOrEmpty(pad) || !(pad.Trim().Length > 0))
                    {
                        throw new Exception("Pad character is required");
                    }
                    if (pad.Length > 1)
                    {
                        throw new Exception("Pad character can only be one character in length");
                    }

                    int padding = width - textToPad.Length;
                    for (int i = 1; i <= padding; i++)
                    {
                        textToPad = pad + textToPad;
                    }

                    return textToPad;
                }

                return textToPad;
            }
            catch (Exception e1)
            {
                HandleError(MODULE_NAME, "PadStringLeft", e1);
                return null;
            }
        }

        /*
        Method to format passed textToFormat and break up lines with CRLF character
        so lines are equal to as defined by parameter lineWidth
        -(string) textToFormat
        -(int) lineWidth
        */
        public static StringCollection FormatPrintTextToLines(string textToFormat, int lineWidth)
        {
            var lines = new StringCollection();

            try
            {
                if (textToFormat == null)
                    textToFormat = "";

                // A width of zero or less returns a single line holding the whole text, line
                // breaks included.
                if (lineWidth <= 0)
                {
                    lines.Add(textToFormat);
                    return lines;
                }

                // Text that already fits also comes back as one line.
                if (textToFormat.Length <= lineWidth)
                {
                    lines.Add(textToFormat);
                    return lines;
                }

                string temp = textToFormat;
                do
                {
                    // A CRLF at the front of the remaining text becomes a line holding a single
                    // space, so blank lines are kept as one-space lines.
                    if (temp.StartsWith(CRLF, StringComparison.Ordinal))
                    {
                        lines.Add(" ");
                        temp = temp.Substring(2);
                        continue;
                    }
                    if (temp.Length > lineWidth)
                    {
                        // A full-width chunk is taken, and then one more character is skipped. The
                        // character at position lineWidth, often the space between words, is
                        // dropped rather than starting the next line. Example: "abcde fgh" at
                        // width 5 gives "abcde" and "fgh".
                        string lt = temp.Substring(0, lineWidth);
                        temp = temp.Substring(lineWidth + 1);
                        lines.Add(lt);
                    }
                    else
                    {
                        // The shorter remainder becomes the last line.
                        lines.Add(temp);
                        temp = "";
                    }

                } while (!string.IsNullOrEmpty(temp));

                return lines;
            }
            catch (Exception e1)
            {
                HandleError(MODULE_NAME, "FormatPrintTextToLines", e1);
                return null;
            }
        }

        /*
        Method takes in passed delimited code list and extracts the code from the delimited
        code list based on the passed in code name
        -(string) delimitedCodeList
        -(string) codeName
        -(out string) code
        */
        public static string GetCode(string delimitedCodeList, string codeName)
        {
            /*
             Description of the structure of the code lists - reference is tbl_statcodes and tbl_types.code column
             tblTypes.code
             "^^^^^^^^!1:Declare Now;0:Declare Later^" - this is code string passed as delimitedCodeList
             The only pieces we are concerned with is piece 8 and on. This code will grab pieces 8 - 9999 based on the "^" 
             Description of the code statement above:
                Pieces 1 - 7 NotUsed (empty)
                8 - 1:Declare Now;0:Declare Later = codeValue:codeName.
             
                Depending on the implementation of coding logic the order of pieces may vary. tblStatus however has the codeValue 
             first followed by the codeName.

               * tblType defines all visist types, names, type, subtype and other information. 
               * tblStatus defines the encounter code status used in the VC Contextual Toolbar and PC. it also defines the status settings
               * for each encounter code.
               * 
             The code below grabs the codeValue from the passed delimitedCodeList based on the passed in codeName. For example
             GetCode("^^^^^^^^!1:Declare Now;0:Declare Later^","Declare Now") - will return "1" since 1 is the codeValue for "Declare Now" as
             the code string suggests.
             */

            string ca = "^";
            // Stays null when no entry has the requested name. Null is also the result for empty
            // input and for any failure.
            string ln = null;

            try
            {
                // Null, empty and whitespace-only lists return null without any parsing.
                if (string.IsNullOrEmpty(delimitedCodeList) || string.IsNullOrEmpty(delimitedCodeList.Trim()))
                {
                    return null;
                }

                // Only piece 8 of the '^'-delimited list is parsed; later pieces are ignored.
                string hold1 = MFunctions.Piece(delimitedCodeList, ca, 8);

                // Entries are separated by ';'. CRLF is the record delimiter and blank last fields
                // are not allowed, so a trailing ';' adds no empty entry.
                StringCollection pList = ParseData(hold1, ";", CRLF, false);

                for (int i = 0; i < pList.Count; i++)
                {
                    // Each entry is split on ':' into the code value and then the code name. An
                    // entry without ':' yields one item, so the [1] lookup throws and the whole
                    // call reports through HandleError and returns null.
                    StringCollection hold2 = ParseData(pList[i], ":", CRLF, false);

                    // The comparison is exact and case-sensitive, and the first matching entry
                    // wins when names repeat.
                    if (hold2[1] == codeName)
                    {
                        ln = hold2[0];
                        break;
                    }
                }
                return ln;
            }
            catch (Exception e1)
            {
                // Errors are reported under the procedure name GetCodeCode.
                HandleError(MODULE_NAME, "GetCodeCode", e1);
                return null;
            }
        }

        /*
        Dims codeName routine like GetCode but uses the opposide parameter and return data to that of
        GetCode function. codeValue parameter is used we looking for the code name return value.
        -(string) delimitedCodeList
        -(string) codeValue
        -(out string) code
        */
        public static string GetCodeValue(string delimitedCodeList, string codeValue)
        {
            /*
             Description of the structure of the code lists - reference is tbl_statcodes and tbl_types.code column
             tblTypes.code
             "^^^^^^^^!1:Declare Now;0:Declare Later^" - this is code string passed as delimitedCodeList
             The only pieces we are concerned with is piece 8 and on. This code will grab pieces 8 - 9999 based on the "^" 
             Description of the code statement above:
                Pieces 1 - 7 NotUsed (empty)
                8 - 1:Declare Now;0:Declare Later = codeValue:codeName.
             
                Depending on the implementation of coding logic the order of pieces may vary. tblStatus however has the codeValue 
             first followed by the codeName.

               * tblType defines all visist types, names, type, subtype and other information. 
               * tblStatus defines the encounter code status used in the VC Contextual Toolbar and PC. it also defines the status settings
               * for each encounter code.
               * 
             The code below grabs the codeName from the passed delimitedCodeList based on the passed in codeValue. For example
             GetCodeValue("^^^^^^^^!1:Declare Now;0:Declare Later^","0") - will return "Declare Later" since 0 is the codeValue for "Declare Later" as
             the code string suggests.
             */

            string ca = "^";
            string ln = null;

            try
            {
                if (string.IsNullOrEmpty(delimitedCodeList) || string.IsNullOrEmpty(delimitedCodeList.Trim()))
                {
                    return null;
                }

                string hold1 = MFunctions.Piece(delimitedCodeList, ca, 8);

                StringCollection pList = ParseData(hold1, ";", CRLF, false);

                for (int i = 0; i < pList.Count; i++)
                {
                    StringCollection hold2 = ParseData(pList[i], ":", CRLF, false);

                    // Matches on the code value (item 0) and returns the name (item 1), the
                    // reverse of GetCode. The first entry with that value wins.
                    if (hold2[0] == codeValue)
                    {
                        ln = hold2[1];
                        break;
                    }
                }
                return ln;
            }
            catch (Exception e1)
            {
                HandleError(MODULE_NAME, "GetCodeValue", e1);
                return null;
            }
        }

        /*
        Similar to GetCodeValue but returns the list of all code names
        -(string) delimitedCodeList
        -(out StringCollection) code names
        */
        public static StringCollection GetCodeValueList(string delimitedCodeList)
        {
            string ca = "^";
            // Names are collected in list order, with duplicates kept.
            var lc = new StringCollection();

            try
            {
                if (string.IsNullOrEmpty(delimitedCodeList) || string.IsNullOrEmpty(delimitedCodeList.Trim()))
                {
                    // Empty input returns null here, not an empty collection.
                    return null;
                }

                string hold = MFunctions.Piece(delimitedCodeList, ca, 8);

                StringCollection pList = ParseData(hold, ";", CRLF, false);
                for (int i = 0; i < pList.Count; i++)
                {
                    StringCollection hold2 = ParseData(pList[i], ":", CRLF, false);
                    // Each entry must contain ':'. An entry without one throws, and after
                    // HandleError the whole result is lost as null.
                    lc.Add(hold2[1]);
                }
                return lc;
            }
            catch (Exception e1)
            {
                HandleError(MODULE_NAME, "GetCodeValueList", e1);
                return null;
            }
        }

        /// <summary>
        /// This function returns the current site
        /// </summary>
        /// <returns></returns>
        public static string GetSite()
        {
            CIA_CSS.CSS_ServerClass css = null;
            CIA_CSS.ICSS_Session session = null;
            CSS_Site.ICSS_Site css_Site = null;

            try
            {
                // Each call creates a new session server object and reads its Session, then looks
                // up the site service by ProgID.
                css = new CIA_CSS.CSS_ServerClass();
                session = css.Session;
                // The 'as' cast gives null if the service is not the expected site interface.
                // Reading Handle then throws into the catch, so null is returned in that case too.
                css_Site = session.FindServiceByProgID("CSS_Site.Site") as CSS_Site.ICSS_Site;
                // A handle of zero or less means there is no current site, and null is returned
                // without an error report.
                if (css_Site.Handle <= 0)
                    return null;

                return css_Site.LongName;
            }
            catch (Exception e1)
            {
                HandleError(MODULE_NAME, "GetSite", e1);
                return null;
            }
            finally
            {
                // Release the COM objects to help out struggling servers
                if (session != null)
                {
                    // Releasing the runtime callable wrappers in finally frees the COM references
                    // on every path, including the early null return and the catch.
                    Marshal.ReleaseComObject(session);
                }
                if (css_Site != null)
                {
                    Marshal.ReleaseComObject(css_Site);
                }
                if (css != null)
                {
                    Marshal.ReleaseComObject(css);
                }
            }
        }

        /// <summary>
        /// This function returns the current user electronic signature code
        /// </summary>
        /// <param name="xSession"></param>
        /// <returns></returns>
        private static string GetCurrentUserElectronicSignatureCode(ref CIA_CSS.ICSS_Session xSession)
        {
            CSS_User.ICSS_User css_User = null;

            try
            {
                // The session belongs to the caller and is not released here; only the user
                // service obtained from it is released in finally. A null session or a SessionID
                // of zero or less is treated as an error.
                if (xSession == null || !(xSession.SessionID > 0))
                {
                    throw new Exception("Passed session object is invalid!");
                }

                // As in GetSite, a failed cast leaves css_User null, and the Handle read throws
                // into the catch.
                css_User = xSession.FindServiceByProgID("CSS_User.User") as CSS_User.ICSS_User;
                if (css_User.Handle <= 0)
                {
                    // A handle of zero or less means no user context is set on the session.
                    throw new Exception("User context not set");
                }
                return css_User.ESig;

            }
            catch (Exception e1)
            {
                HandleError(MODULE_NAME, "GetCurrentUserElectronicSignatureCode", e1);
                // Unlike most helpers here, a failure returns an empty string rather than null,
                // after the error is reported through HandleError.
                return "";
            }
            finally
            {
                // Release the COM object to help out struggling servers
                if (css_User != null)
                {
                    Marshal.ReleaseComObject(css_User);
                }
            }
        }

        /*
        Method to assist aligning passed charToAlign within a StringCollection of lines
        -(string) charToAlign
        -(StringCollection) collLinesToAlign
        -(int) lineWidth
        -(out StringCollection) aligned lines
        */
        public static StringCollection AlignChars(string charToAlign, StringCollection collLinesToAlign, int lineWidth)
        {
            var alignedLines = new StringCollection();
            // Starts at -1 so that, if no line contains the character, every line is left
            // unshifted.
            int linePos = -1; // text position of character to line

            try
            {
                // A null or empty character returns the input collection itself, not a copy, with
                // its lines neither trimmed nor padded.
                if ((String.IsNullOrEmpty(charToAlign)) || !(charToAlign.Length > 0))
                {
                    return collLinesToAlign;
                }
                else
                {
                    if (charToAlign.Length > 1)
                    {
                        throw new Exception("Character to align cannot exceed 1 character");
                    }

                    if (collLinesToAlign == null || collLinesToAlign.Count == 0)
                    {
                        throw new Exception("No data passed");
                    }

                    var linePosArr = new int[collLinesToAlign.Count];

                    string hold;
                    for (int i = 0; i < collLinesToAlign.Count; i++)
                    {
                        hold = collLinesToAlign[i].Trim();
                        // The first pass records where each line holds the character (-1 if it
                        // does not) and keeps the rightmost position. Positions are measured on
                        // the trimmed lines.
                        linePosArr[i] = hold.IndexOf(charToAlign, 0, StringComparison.Ordinal);
                        if (linePosArr[i] > linePos)
                        {
                            linePos = linePosArr[i];
                        }
                    }

                    for (int i = 0; i < collLinesToAlign.Count; i++)
                    {
                        // The second pass builds output from trimmed lines. Lines without the
                        // character, and lines already at the rightmost position, are only
                        // trimmed.
                        hold = collLinesToAlign[i].Trim();
                        if (linePosArr[i] < linePos)
                        {
                            if (linePosArr[i] < 0)
                            {
                                alignedLines.Add(hold);
                            }
                            else
                            {
                                // Example with "=": "ab=1" and "abcd=2" have positions 2 and 4, so
                                // the first line gets 2 leading spaces and becomes "  ab=1".
                                int padding = linePos - linePosArr[i];
                                string pad = MFunctions.RepeatStr(" ", padding);
                                string p = pad + hold;
                                alignedLines.Add(p);
                            }
                        }
                        else
                        {
                            alignedLines.Add(hold);
                        }
                    }

                    for (int i = 0; i < alignedLines.Count; i++)
                    {
                        // Every line is then padded on the right with spaces to lineWidth. Lines
                        // at or past lineWidth are left as they are, and a lineWidth of zero or
                        // less pads nothing.
                        if (alignedLines[i].Length < lineWidth)
                        {
                            string pad = MFunctions.RepeatStr(" ", lineWidth - alignedLines[i].Length);
                            alignedLines[i] = alignedLines[i] + pad;
                        }
                    }
                    return alignedLines;
                }
            }
            catch (Exception e1)
            {
                // Errors are reported under the procedure name AlignLabels.
                HandleError(MODULE_NAME, "AlignLabels", e1);
                return null;
            }
        }

        /*
        Method to write the passed StringCollection to the passed fileName.
        It will overwrite the physical file if found if passed blOverWriteExistingFile boolean is true.
        -(StringCollection) collectionToOutput
        -(string) strFileName
        -(boolean) blOverWriteExistingFile
        -(out boolean) 
        */
        public static bool WriteStringCollectionToFile(StringCollection collectionToOutput, string strFileName, bool blOverWriteExistingFile)
        {
            try
            {
                // A null or empty collection is an error, so no file is created or deleted for it.
                if (collectionToOutput == null || !(collectionToOutput.Count > 0))
                {
                    throw new Exception("Input collection is null or empty");
                }

                // An existing file is deleted when overwrite is allowed. Otherwise the call fails
                // and leaves the file untouched.
                if (File.Exists(strFileName))
                {
                    if (blOverWriteExistingFile)
                        File.Delete(strFileName);
                    else
                        throw new Exception("File '" + strFileName + "' already exists and overwrite is disabled");
                }

                // A StreamWriter with append set to false creates or truncates the file and writes
                // UTF-8 without a byte order mark. Each item is followed by a line break.
                using (var fs = new StreamWriter(strFileName, false))
                {
                    foreach (string s in collectionToOutput)
                    {
                        fs.WriteLine(s);
                    }
                }
                // Returns true only after every line is written and the writer is closed. Any
                // exception is reported through HandleError and gives false.
                return true;
            }
            catch (Exception e1)
            {
                HandleError(MODULE_NAME, "WriteStringCollectionToFile", e1);
                return false;
            }
        }
        #endregion

        #region Public Error Handling Subroutines
        /// <summary>
        /// This function is to handle any exceptions
        /// </summary>
        /// <param name="strModuleName"></param>
        /// <param name="strProcedureName"></param>
        /// <param name="e1"></param>
        public static void HandleError(string strModuleName, string strProcedureName, Exception e1)
        {
            // Every catch block in this class calls this overload with MODULE_NAME and its own
            // procedure name. The text "Error in Utility.Name", the exception and the caption
            // "Error Detected" go to MessageService.ErrorMessage, and control then returns to the
            // helper, which returns its fallback value.
            MessageService.ErrorMessage("Error in " + strModuleName + "." + strProcedureName, e1, "Error Detected");
        }

        /// <summary>
        /// This function is to handle any exceptions
        /// </summary>
        /// <param name="strApplicationName"></param>
        /// <param name="strModuleName"></param>
        /// <param name="strProcedureName"></param>
        /// <param name="e1"></param>
        public static void HandleError(string strApplicationName, string strModuleName, string strProcedureName, Exception e1)
        {
            // Same as the three-argument overload, with the quoted application name placed before
            // the module and procedure.
            MessageService.ErrorMessage("Error in Application '" + strApplicationName + "': " + strModuleName + "." + strProcedureName, e1, "Error Detected");
        }
        #endregion

    }

}
