/*
 * Which vaccines a vaccine search offers. GlobalOnly, used when no open encounter is selected,
 * offers every vaccine.
 */
namespace NorroTec.Model
{
    public enum VaccineSearchScope
    {
        All,
        Active,
        ActiveWithLotNumber,
        GlobalOnly = All
    }
}
