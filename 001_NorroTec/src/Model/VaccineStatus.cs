/*
 * The kind of entry the vaccine edit dialog records.
 */
using System.ComponentModel;

namespace NorroTec.Model
{
    public enum VaccineStatus
    {
        [Description("Current")]
        Current,
        [Description("Historical")]
        Historical,
        [Description("Not Done / Refused")]
        NotDone
    }
}
