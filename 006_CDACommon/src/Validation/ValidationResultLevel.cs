/*
 * How much a validation failure weighs: an error makes the document invalid, a warning does not.
 */
namespace CDACommon.Validation
{
  public enum ValidationResultLevel
  {
    Error,
    Warning
  }
}
