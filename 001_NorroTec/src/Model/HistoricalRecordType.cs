/*
 * The kind of a history row.
 */
namespace NorroTec.Model
{
    public enum HistoricalRecordType
    {
        Immunization,
        Refusal
    }
}
