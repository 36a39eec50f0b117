/*
 * Imports the C runtime _fpreset, which reinitializes floating-point state, and wraps it in
 * ClearFpError.
 */
using System.Runtime.InteropServices;

namespace RENSAVIO.Common.Util
{
  public class WpfLoadHelper
  {
    [DllImport("msvcrt.dll", EntryPoint = "_fpreset", CallingConvention = CallingConvention.Cdecl)]
    public static extern int _fpreset();

    public static void ClearFpError()
    {
      _fpreset();
    }
  }
}
