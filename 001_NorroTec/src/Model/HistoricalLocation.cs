/*
 * Where a historical immunization was given: at a known facility or outside.
 */
namespace NorroTec.Model
{
    public enum HistoricalLocation
    {
        GARRALIN,
        Outside
    }
}
