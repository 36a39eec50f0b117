/*
 * Holds behaviour defaults handed to the dialogs. DefaultVaccineSearch is the starting scope that
 * VaccineSearchDialog.Present uses when given these settings, and the user can still change it on
 * the form. SynchronousForecasts is off by default.
 */
using NorroTec.Model;
using System.Linq;

namespace NorroTec.Util
{
  /// <summary>
  /// This class provides a central place to store confguration settings that will only effect the functionality
  /// of the package from a behind-the-scenes perspective, but have no bearing on present configuration of
  /// the UI graphical elements or layouts themselves
  /// </summary>
  public class DesignSettings
  {
    /// <summary>
    /// This sets what set of constraints defines a valid entry when typing into the Vaccine Search dialog.
    /// The User can override this default on the form when it is displayed. 
    /// </summary>
    public VaccineSearchScope DefaultVaccineSearch { get; set; } = VaccineSearchScope.ActiveWithLotNumber;

    public bool SynchronousForecasts { get; set; } = false;
  }
}
