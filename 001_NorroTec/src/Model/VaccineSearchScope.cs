/*
 * Which vaccines a vaccine search offers. GlobalOnly, used when no open encounter is selected,
 * offers every vaccine.
 */
using System.ComponentModel;

namespace NorroTec.Model
{
    public enum VaccineSearchScope
    {
        [Description("All")]
        All,
        [Description("Active")]
        Active,
        [Description("Active with Lot")]
        ActiveWithLotNumber,
        [Description("Global Only")]
        GlobalOnly
    }
}
