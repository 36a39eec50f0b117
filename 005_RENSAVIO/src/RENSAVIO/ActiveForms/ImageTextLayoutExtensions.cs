/*
 * Converts ImageTextLayout to the WinForms TextImageRelation by casting its underlying value
 * directly.
 */
using System.Windows.Forms;

using RENSAVIO.Common.Enums;



namespace RENSAVIO.ActiveForms
{
  internal static class ImageTextLayoutExtensions
  {
    public static TextImageRelation ToWinFormsRelation(this ImageTextLayout me)
    {
      return (TextImageRelation)me;
    }
  }
}
