/*
 * The sections a viewer can be asked to show alone, by their LOINC section codes (the code a
 * section carries in the document).
 */
namespace CDACommon.Document
{
  public static class DocumentSections
  {
    public const string Allergies = "48765-2";
    public const string Encounters = "46240-8";
    public const string Immunizations = "11369-6";
    public const string Medications = "10160-0";
    public const string PlanOfTreatment = "18776-5";
    public const string Problems = "11450-4";
    public const string Procedures = "47519-4";
    public const string Results = "30954-2";
    public const string SocialHistory = "29762-2";
    public const string VitalSigns = "8716-3";
  }
}
