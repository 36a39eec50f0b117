/*
 * Shows the library's name, version and copyright in a plain information box.
 */
using System.Diagnostics;
using System.Windows;

namespace RENSAVIO.Common.Licensing
{
    /// <summary>
    /// Static, with no state; the one method reads the library's details each time it is called.
    /// </summary>
    public static class LicenseInfoService
    {
        public static void ShowLicenseInfo(Window owner)
        {
            var info = FileVersionInfo.GetVersionInfo(typeof(LicenseInfoService).Assembly.Location);
            var text = $"{info.ProductName} {info.ProductVersion}\n{info.LegalCopyright}";
            // With no owner window the box stands alone; otherwise it is shown modal over owner.
            if (owner == null) MessageBox.Show(text, "License Info", MessageBoxButton.OK, MessageBoxImage.Information);
            else MessageBox.Show(owner, text, "License Info", MessageBoxButton.OK, MessageBoxImage.Information);
        }
    }
}
