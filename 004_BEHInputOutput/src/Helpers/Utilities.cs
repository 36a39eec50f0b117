/*
 * Static helpers with no shared state: XML pretty-printing, string and stream conversion, lenient
 * enum and date parsing, absolute hour spans between two times, embedded-resource reading, and
 * depth-first searches of the WPF visual and logical trees.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Xml;

namespace BEHInputOutput.Helpers
{
    class Utilities
    {
        public static string FormatXml(string xmlString)
        {
            StringBuilder sb = new StringBuilder();
            XmlDocument doc = new XmlDocument();
            // LoadXml throws on malformed input and nothing here catches it, so callers must
            // handle the exception.
            doc.LoadXml(xmlString);
            XmlWriterSettings settings = new XmlWriterSettings
            {
                Indent = true,
                IndentChars = " ",
                NewLineChars = Environment.NewLine,
                NewLineHandling = NewLineHandling.Replace
            };
            using (XmlWriter writer = XmlWriter.Create(sb, settings))
            {
                doc.Save(writer);
            }
            return sb.ToString();
        }

        public static void ConvertArrayToArrayList(string[] val, ref ArrayList ary)
        {
            foreach (string s in val)
            {
                ary.Add(s);
            }
        }

        public static string[] SplitStringToArray(string str)
        {
            // StringSplitOptions.None keeps empty entries, so "a" followed by two newlines gives
            // "a", "" and ""; only the full Environment.NewLine sequence separates.
            return str.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
        }

        /// <summary>
        /// Converts string to enum
        /// </summary>
        public static T ParseEnum<T>(string value, T defaultValue) where T : struct
        {
            try
            {
                // Case is ignored and numeric text such as "7" is accepted even if no member has
                // that value; null, unmatched text or a T that is not an enum all give
                // defaultValue.
                return Enum.TryParse(value, true, out T result) ? result : defaultValue;
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        public static string GetEmbeddedFileContent(string file)
        {
            string content = string.Empty;

            // file must be the full manifest resource name in this assembly; when none matches,
            // the stream is null and the empty string is returned.
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(file))
            {
                if (stream != null)
                {
                    using (StreamReader sr = new StreamReader(stream))
                    {
                        content = sr.ReadToEnd();
                    }
                }
            }

            return content;
        }

        public static string StreamToString(Stream stream)
        {
            // Rewinding makes the whole stream be read wherever its position was left; the stream
            // must be seekable and is disposed along with the reader.
            stream.Position = 0;
            using (StreamReader sr = new StreamReader(stream, Encoding.UTF8))
            {
                return sr.ReadToEnd();
            }
        }

        public static Stream StringToStream(string s)
        {
            // The writer is flushed so all bytes reach the stream, and left open so the returned
            // stream stays usable, positioned at its start.
            MemoryStream stream = new MemoryStream();
            StreamWriter writer = new StreamWriter(stream);
            writer.Write(s);
            writer.Flush();
            stream.Position = 0;
            return stream;
        }

        public static DateTime ParseDateTimeString(string dt)
        {
            try
            {
                // Parsing follows the current culture; null or unparsable text gives
                // DateTime.MinValue.
                return DateTime.Parse(dt);
            }
            catch
            {
                return DateTime.MinValue;
            }
        }

        public static DateTime? ParseDateTimeStringNull(string dt)
        {
            try
            {
                return DateTime.Parse(dt);
            }
            catch
            {
                return null;
            }
        }

        public static long HoursDifference(DateTime ANow, DateTime AThen)
        {
            // Truncation drops the partial hour: a 2.9-hour span gives 2.
            return Convert.ToInt64(Math.Truncate(HourSpan(ANow, AThen)));
        }
        public static double HourSpan(DateTime ANow, DateTime AThen)
        {
            return SpanOfNowAndThen(ANow, AThen).TotalHours;
        }
        /// <summary>
        /// Always non-negative: 08:00 and 10:30 give 2.5 hours in either argument order.
        /// </summary>
        private static TimeSpan SpanOfNowAndThen(System.DateTime ANow, System.DateTime AThen)
        {
            if (ANow < AThen)
            {
                return AThen.Subtract(ANow);
            }
            else
            {
                return ANow.Subtract(AThen);
            }
        }
        public static bool IsBetweenTwoDates(DateTime dateToCheck, DateTime start, DateTime end)
        {
            // Both ends are inclusive.
            return dateToCheck >= start && dateToCheck <= end;
        }

        /// <summary>
        /// Depth-first and pre-order over the children of depObj, which is itself never tested; the
        /// first match in child order wins, so a match deep under the first child beats a direct
        /// child further along.
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);

                    if (child != null && child is T)
                    {
                        return (T)child;
                    }
                    
                    T childItem = FindVisualChild<T>(child);
                    
                    if (childItem != null) 
                        return childItem;
                }
            }
            
            return null;
        }
        
        public static T FindLogicalChild<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                // Logical children can be plain objects such as strings; only DependencyObjects
                // are tested or searched.
                foreach (object rawChild in LogicalTreeHelper.GetChildren(depObj))
                {
                    if (rawChild is DependencyObject)
                    {
                        DependencyObject childLogical = (DependencyObject)rawChild;

                        if (childLogical is T)
                        {
                            return (T)childLogical;
                        }

                        T grandChild = FindLogicalChild<T>(childLogical);
                        if (grandChild != null)
                        {
                            return grandChild;
                        }
                    }
                }
            }

            return null;
        }
    }
}
