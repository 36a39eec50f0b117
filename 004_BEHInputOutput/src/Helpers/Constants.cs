/*
 * Values shared by the part's views and data models: the three kinds of entry, whose order is the
 * grid row, the chart data row, the entry dialog's default type (0, 1, 2) and, plus one, the
 * type radio Tag and GETTYPES category; and the version text shown in the tool strips.
 */
using System.ComponentModel;
using System.Reflection;

namespace BEHInputOutput
{
    public static class Constants
    {
        public enum IOType
        {
            [Description("Intake")]
            Oral = 0,
            [Description("IV Intake")]
            IV = 1,
            [Description("Output")]
            Output = 2,
        }

        public static string AppVersion() => $"v{Assembly.GetExecutingAssembly().GetName().Version}";
    }
}
