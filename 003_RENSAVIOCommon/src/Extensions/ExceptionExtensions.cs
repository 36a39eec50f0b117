/*
 * Extension members on exceptions: the text of a whole exception chain, and data entries attached
 * to an exception for the error report. Values that cannot be serialized are kept as their text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using RENSAVIO.Common.Debugging;

namespace RENSAVIO.Common.Extensions
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// Type, message, data entries and stack trace of the exception and each inner exception,
        /// outermost first.
        /// </summary>
        public static string Unroll(this Exception ex)
        {
            var sb = new StringBuilder();
            for (var e = ex; e != null; e = e.InnerException) {
                sb.AppendLine($"{e.GetType()} - {e.Message}");
                foreach (DictionaryEntry d in e.Data)
                    sb.AppendLine($"\t{d.Key} = {(d.Value as NonSerializableDataWrapper)?.StringValue ?? d.Value ?? ObjectDataFormatter.NULL}");
                sb.AppendLine(e.StackTrace).AppendLine();
            }
            return sb.ToString();
        }

        public static void AddData(this Exception ex, string key, object value)
        {
            ex.Data[key] = value == null || value.GetType().IsSerializable ? value : new NonSerializableDataWrapper(value);
        }

        public static void AddDataDict(this Exception ex, IDictionary<string, object> values)
        {
            foreach (var v in values) ex.AddData(v.Key, v.Value);
        }

        /// <summary>
        /// Adds the object's text form under its type name.
        /// </summary>
        public static void AddObject(this Exception ex, object value)
        {
            ex.AddData(value?.GetType().FullName ?? ObjectDataFormatter.NULL, new NonSerializableDataWrapper(value));
        }

        /// <summary>
        /// The same as AddObject.
        /// </summary>
        public static void AddData(this Exception ex, object value) => ex.AddObject(value);
    }
}
