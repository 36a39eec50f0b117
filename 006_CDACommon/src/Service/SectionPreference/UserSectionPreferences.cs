/*
 * How the user wants a document's sections shown: the codes of the sections left out of the view.
 * A new object is the default: every section shown.
 */
using System.Collections.Generic;

namespace CDACommon.Service.SectionPreference
{
  public class UserSectionPreferences
  {
    public List<string> HiddenSections { get; set; } = new List<string>();
  }
}
