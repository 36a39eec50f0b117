/*
 * What an add or edit dialog saved, which decides what the panel reloads.
 */
namespace NorroTec.Enums
{
    public enum AddResultType
    {
        None,
        Immunization,
        Refusal,
        Contraindication
    }
}
