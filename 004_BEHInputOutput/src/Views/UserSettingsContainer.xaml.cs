/*
 * Shows the patient I/O user settings pane as a modal dialog and reports to the caller whether the
 * settings were saved. Execute builds the window, links the pane back to it and blocks until a
 * button closes it.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

using RENSAVIO.Common;

using CSS_Patient;

using CSS_Encounter;

namespace BEHInputOutput.Views
{
    /// <summary>
    /// Contains and implements the UserSettings Pane so that it may be executed more or less like a Dialog box.
    /// </summary>
    public partial class UserSettingsContainer : Window
    {

        public PatientData MyParentForm { get; set; }

        /// <summary>
        /// Default constructor, no argument
        /// </summary>
        public UserSettingsContainer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Execute this dialog
        /// </summary>
        public static bool Execute(PatientData pd)
        {
            UserSettingsContainer OpenForm = new UserSettingsContainer();
            OpenForm.MyParentForm = pd;
            OpenForm.Title = "User Settings";
            OpenForm.usPane.MyParentForm = OpenForm;
            OpenForm.ShowDialog();
            // Only OK sets DialogResult to true; Cancel, Clear or closing the window leave it
            // false or null, which both give false.
            return OpenForm.DialogResult.GetValueOrDefault() && OpenForm.DialogResult.HasValue;
        }


        private void btnOk_Click (object sender, RoutedEventArgs e)
        {
            usPane.StoreParameters();
            // Setting DialogResult closes the window, so the pane stores its values before the
            // dialog ends.
            DialogResult = true;
        }

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            if (Utility.Confirm("Do you wish to clear all Patient I/O user settings in RPMS"))
            {
                usPane.ClearUserSettings();
            }
            // Runs whether or not the clear was confirmed, so Clear always closes the window and
            // the caller sees false.
            DialogResult = false;
        }
    }
}
