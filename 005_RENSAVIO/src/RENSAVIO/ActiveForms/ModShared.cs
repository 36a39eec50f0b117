/*
 * Shared static helpers for the visit forms: security state, server calls, error display,
 * parameter caching and the visit report preview. InitSecurity must run first; it fills the g_
 * fields and g_sReason, which CheckSecurity and AppVersion later read. CallRPCStr and CallRPCList
 * show exceptions and return an empty string instead of throwing. GetParam, GetSysParam and
 * SetParam keep values in the VCInit session under prefixed keys, so repeat lookups skip the
 * server.
 */
using System;

using System.Runtime.InteropServices;

using System.Windows.Forms;



using RENSAVIO.Common;

using RENSAVIO.Common.Extensions;

using RENSAVIO.Common.Service;
using RENSAVIO.Common.Service.Logging ;




namespace RENSAVIO.ActiveForms
{
  public class ModShared
  {
    private const string MODULE_NAME = "ModShared";
    //2.  Create ModShared BAS module for Shared Subs & Functions

    public static bool g_bProvider=false;
    public static bool g_bCAC=false;
    public static bool g_bViewOnly=false;
    public static bool g_bEnabled=false;
    /// <summary>
    /// After InitSecurity, an empty value means modification is allowed and anything else is the
    /// full refusal sentence. It is null before InitSecurity runs, which CheckSecurity also treats
    /// as allowed.
    /// </summary>
    public static string g_sReason;
    public static bool g_bUsrNoEdit=false;
    public static string g_sClsNoEdit;



    [DllImport("user32.dll", EntryPoint = "ScreenToClient")]
    static extern int ScreenToClient(Int16 hwnd, System.Drawing.Point pt);
    [DllImport("user32.dll", EntryPoint = "WindowFromPoint")]
    static extern int WindowFromPoint(System.Drawing.Point pt);

    public static void FireClickEvent()
    {
      System.Drawing.Point p = System.Windows.Forms.Cursor.Position;
      Int16 hwnd = (Int16)WindowFromPoint(p);
      if (hwnd == 0)
        return;
      ScreenToClient(hwnd, p);
      MouseEventArgs e = new MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 0, p.X, p.Y, 0);
    }

    /// <summary>
    /// Builds major.minor.0.revision from Environment.Version, the common language runtime version,
    /// adds the product name, and appends g_sReason after a blank line when it is set.
    /// </summary>
    public static string AppVersion()
    {
      Version appVersion = Environment.Version;
      string result = appVersion.Major.ToString() + "." + appVersion.Minor.ToString() + ".0." +
                      appVersion.Revision.ToString() + "  " + Application.ProductName;
      if (!string.IsNullOrEmpty(g_sReason))
        result = result + "\r\n\r\n" + g_sReason;
      return result;
    }



    public static void InitSecurity(string sDisableParam, string sFunctionKey)
    {
      string sec;
      string sKeys, sNoedit;

      // For key X and parameter P the request is PROVIDER|BGOZ CAC|BGOZ VIEW ONLY|X^P.
      sec = "PROVIDER|BGOZ CAC|BGOZ VIEW ONLY|" + sFunctionKey + '^' + sDisableParam;
      sec = VCInit.CallRPCStr("BGOUTL CHKSEC", sec);
      if (sec == null) sec = "";
      // The reply splits on MFunctions.U: the first piece holds one '|' flag per requested key,
      // and the second holds the '~'-separated user and class no-edit values. A null reply becomes
      // empty, so every key reads as not held.
      sKeys = MFunctions.Piece(sec, MFunctions.U);

      sNoedit = MFunctions.Piece(sec, MFunctions.U, 2);  //ints = parameters, strings = classclass

      g_bProvider = MFunctions.Piece(sKeys, "|") == "1";
      g_bCAC = MFunctions.Piece(sKeys, "|", 2) == "1";
      g_bViewOnly = MFunctions.Piece(sKeys, "|", 3) == "1";
      // An empty function key counts as enabled, which keeps the missing-keys branch below from
      // firing.
      g_bEnabled = MFunctions.Piece(sKeys, "|", 4) == "1" || sFunctionKey == "";
      g_bUsrNoEdit = MFunctions.Piece(sNoedit, "~") == "1";
      g_sClsNoEdit = MFunctions.Piece(sNoedit, "~", 2);
 
      // Reasons are checked in priority order: view-only key, missing keys, user parameter, then
      // user class. For example, flags 1|0|0|1 with empty no-edit data reach the final else, leave
      // g_sReason empty and return before the suffix is added.
      if (g_bViewOnly)
        g_sReason = "You have the 'BGOZ VIEW ONLY' security key";
      else if (!g_bProvider && !g_bEnabled)
        if (string.IsNullOrEmpty(sFunctionKey))
          g_sReason = "You do not have the 'PROVIDER' key";
        else
          g_sReason = "You do not have either the 'PROVIDER' or the '" + sFunctionKey + "' security keys";
      else if (g_bUsrNoEdit)
        g_sReason = "You have been assigned the '" + sDisableParam + "' parameter";
      else if (!string.IsNullOrEmpty(g_sClsNoEdit))
        g_sReason = "You are a member of the user class '" + g_sClsNoEdit + "' which has been assigned the '" +
                    sDisableParam + "' parameter";
      else
      {
        g_sReason = "";
        return;
      }
      g_sReason = g_sReason + ", thus you cannot make modifications.";
    }

    /// <summary>
    /// Returns true when no reason is recorded; otherwise it shows the reason unless silent is set,
    /// and returns false.
    /// </summary>
    public static bool CheckSecurity(bool silent)
    {
      if (string.IsNullOrEmpty(g_sReason))
        return true;
      else
      {
        if (!silent)
          Utility.ShowError(g_sReason, ModConst.TC_ERR_PERMISSIONS);
        return false;
      }
    }


    /// <summary>
    /// Fills a missing caption from the icon: Hand gives Error, Information gives Information and
    /// Exclamation gives Warning. Any other icon keeps an empty caption, and empty text shows
    /// nothing.
    /// </summary>
    static void ShowMessage(string Text, string Caption, MessageBoxIcon Severity)
    {
      if (string.IsNullOrEmpty(Caption))
      {
        switch (Severity)
        {
          case MessageBoxIcon.Hand:
            Caption = "Error";
            break;
          case MessageBoxIcon.Information:
            Caption = "Information";
            break;
          case MessageBoxIcon.Exclamation:
            Caption = "Warning";
            break;
        }
      }
      if (!string.IsNullOrEmpty(Text))
        MessageBox.Show(Text, Caption, MessageBoxButtons.OK, Severity);
    }

    

   
    

    //* display a server error message to the user
    public static Boolean ErrorCheck(string value, string caption)
    {
      // A negative reply makes ErrorCode non-zero, so the second MFunctions.U piece is shown as
      // the message and the status bar is cleared.
      if (ErrorCode(value) != 0)
      {
        Utility.ShowError(MFunctions.Piece(value, MFunctions.U, 2), caption);
        VCInit.StatusText("");
        return true;
      }
      return false;
    }

    //* extract the negative error code such that "-9999" returns "9999"
    public static int ErrorCode(string value)
    {
      int val;
      if (value == null) return 0;
      if (!value.StartsWith("-")) return 0;
      // Parses the text before the first '^', so '-9999^text' gives 9999. If parsing fails, val
      // stays 0 and ErrorCheck treats the reply as success.
      if (!int.TryParse(value.Piece(1, "^"), out val))
        LogService.Debug(String.Format("Unable to parse error code value: {0}\n\n{1}", value, new System.Diagnostics.StackTrace()), null);
      return Math.Abs(val);
    }

    //* catch an error and present the distressing news
    public static void ErrorTrap(string module, string method)
    {
      Cursor.Current = Cursors.Default;
      VCInit.StatusText("");
      Utility.ShowError("Error in module " + module + " at " + method + "\r\n\r\n", "System Error");
    }

    // a little wrapper to simplify RPC's
    public static string CallRPCStr(string rpc, object param)
    {
      string result = "";
      try
      {
        // The cursor is reset on both paths. A failed call still returns an empty string, so
        // callers cannot tell a failure from an empty reply.
        Cursor.Current = Cursors.WaitCursor;
        result = VCInit.VCSession().CallRPCStr(rpc, param);
        if (result == null) result = "";
        Cursor.Current = Cursors.Default;
      }
      catch (Exception e)
      {
        Cursor.Current = Cursors.Default;
        Utility.ShowError("Error in remote procedure call: " + rpc + "\r\n" + e.Message, "System Error");
      }
      return result;
    }

    //* a wrapper to simplify RPC calls that return List(s)
    public static string CallRPCList(string rpc, object param)
    {
      string result = "";
      try
      {
        Cursor.Current = Cursors.WaitCursor;
        result = VCInit.VCSession().CallRPCText(rpc, param);
        if (result == null) result = "";
        Cursor.Current = Cursors.Default;
      }
      catch (Exception e)
      {
        Cursor.Current = Cursors.Default;
        Utility.ShowError("Error in remote procedure call: " + rpc + "\r\n" + e.Message, "System Error");
      }
      return result;
    }

    public static void VisitDetail(string visitIEN)
    {
      string msg;

      if (string.IsNullOrEmpty(visitIEN))
        return;
      // Fetches the visit's report text through the list wrapper and previews it under the title
      // Visit Detail.
      msg = CallRPCList("BGOUTL GETRPT", visitIEN);
      if (msg == null) msg = "";
      VCPrinter.VCPrintService().Preview(msg, "Visit Detail", "", "", "", 80, true, true);
    }

/// <summary>
/// Equilavent to VB6's FIND method for ComboBox controls.
/// Locates a specific entry in the combo box and highlights it in the control.
/// </summary>
/// <param name="control"></param>
/// <param name="text"></param>
/// <returns>Returns an Integer.</returns>
    public static int FindComboBoxItem(ComboBox control, string text)
    {
      if (control == null) return -1;
      if (string.IsNullOrEmpty(text)) return -1;
      // The selection is cleared first, so a miss returns -1. Only a string item with exactly the
      // same case-sensitive text matches, and the first such item wins.
      control.SelectedIndex = -1;
      for (int i = 0; i < control.Items.Count; i++)
      {
        if (text.Equals(control.Items[i]))
        {
          control.SelectedIndex = i;
          break;
        }
      }
      return control.SelectedIndex;
    }

//- a wrapper for storing individual private parameters
    public static void SetParam(string param, object value)
    {
      string err;
      // Sends param^value. The session copy is updated only when ErrorCheck finds no error, so the
      // cache never holds a value the server refused.
      try
      {
        Cursor.Current = Cursors.WaitCursor;
        err = VCInit.VCSession().CallRPCStr("BGOUTL SETPARM", param + "^" + value);
        Cursor.Current = Cursors.Default;
      }
      catch (Exception e)
      {
        Cursor.Current = Cursors.Default;
        Utility.ShowError("Error in remote procedure call: BGOUTL SETPARM\r\n" + e.Message, "System Error");
        return;
      }
      if (err == null) err = "";
      if (!ErrorCheck(err, "Setting Parameter " + param))
        unchecked
        {
          // The key must be built the same way as in GetParam, or reads will miss this cached
          // value.
          VCInit.VCSession().set_Param("FENBEBEXParam_" + param.Xlate("-", "_"), value);
        }
    }

    //- a wrapper for getting individual private parameters
    public static string GetParam(string param, string sDefault)
    {
      string p= "FENBEBEXParam_" + param.Xlate("-", "_");
      var localSessionParam = (string)VCInit.VCSession().get_Param(p);
      var value = localSessionParam == null ? "" : localSessionParam.ToString();

      // An empty cached value counts as a miss, so parameters stored as empty are fetched from the
      // server on every call.
      if (string.IsNullOrEmpty(value))
      {
        value = CallRPCStr("BGOUTL GETPARM", param);
        if (string.IsNullOrEmpty(value)) value = "";
        VCInit.VCSession().set_Param(p , value);
      }
      if (string.IsNullOrEmpty(value))
        return sDefault;
      else
        return value;
    }

    //- a wrapper for getting individual system parameters
    public static string GetSysParam(string param)
    {
      return GetSysParam(param, "", "1");
    }

    public static string GetSysParam(string param, string sDefault)
    {
      return GetSysParam(param, sDefault, "1");
    }

    public static string GetSysParam(string param, string sDefault, string instance)
    {
      if (string.IsNullOrEmpty(instance))
        instance = "1";

      string p = "CIAParam_" + param.Xlate("- ", "__") + '_' + instance;
      var localSessionParam = (string)VCInit.VCSession().get_Param(p);
      var value = string.IsNullOrEmpty(localSessionParam) ? "" : localSessionParam;

      //Params are not listed in CIA LOCAL PARAM LIST
      if (string.IsNullOrEmpty(value))
      {
        // The server arguments are the parameter name, an empty string and the instance. The reply
        // is cached even when it is empty.
        value = CallRPCStr("CIAVMRPC GETPAR", new object[] { param, "", instance });
        if (string.IsNullOrEmpty(value)) value = "";
        VCInit.VCSession().set_Param(p , value);
      }
      return string.IsNullOrEmpty(value) ? sDefault : value;
    }
  }
}
