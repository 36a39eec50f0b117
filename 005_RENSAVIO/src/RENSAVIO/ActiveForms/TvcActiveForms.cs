/*
 * Declares a visit-control form that inherits TvcBaseForm, implements IvcBaseForm and adds no
 * behavior.
 */
using System.Windows.Forms;

using RENSAVIO.Common;



namespace RENSAVIO.ActiveForms
{
  /// <summary>

  /// Visit Controls for the FENBEBEX package.

  /// </summary>

  public class TvcActiveForms : TvcBaseForm, vcActiveForms.IvcBaseForm
  {

    private const string MODULE_NAME = "TvcActiveForms";


   
    public TvcActiveForms()
    {
    }
  }


}
