/*
 * Loads the fluid types from the server, splits them into oral, IV and output lists, and fills
 * radio buttons, toggles, a numeric up-down and list boxes from a UserSettings object refreshed at
 * the level the level toggle picks. Loaded sets the data context and runs BuildLayout, while the
 * level toggle and ClearUserSettings run ResetLayout first so earlier selections are cleared
 * before new values are applied. StoreParameters reads the controls back and writes each set value
 * with a SETPAR call for the "USR" entity, skipping controls left unset. The warning level's Tag
 * acts as a changed flag: ValueChanged sets it to "1", and the reset paths detach that handler and
 * set "0" so a programmatic reset is never saved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Windows.Controls;
using RENSAVIO.Common;
using RENSAVIO.Common.VueCentric;
using BEHInputOutput.DataModels;
using RENSAVIO.Common.Extensions;

namespace BEHInputOutput.Views
{
    /// <summary>
    /// Interaction logic for UserSettingsPane.xaml
    /// </summary>
    public partial class UserSettingsPane : System.Windows.Controls.UserControl
    {
        #region " Constructors/Initialization"

        /// <summary>
        /// Must be assigned before ResetLayout runs, because ResetLayout enables or disables this
        /// container's btnClear and btnOk.
        /// </summary>
        public UserSettingsContainer MyParentForm { get; set; }

        public UserSettingsPane()
        {
            InitializeComponent();
        }

        #endregion

        #region " Private Properties"

        /// <summary>
        /// Every fluid type from the most recent GETTYPES call; cleared and refilled on each
        /// BuildLayout, and the list box sources below hold objects taken from it.
        /// </summary>
        private List<GMRYTypeItem> typeList = new List<GMRYTypeItem>();
        /// <summary>
        /// Bound as the DataContext; its UserLevel flag is copied from the level toggle before each
        /// Refresh.
        /// </summary>
        private UserSettings userSettings = new UserSettings();

        #endregion

        #region " Private Subroutines"

        private void BuildLayout()
        {
            tsbXparLevel.IsChecked = userSettings.UserLevel;

            ArrayList listItems = new ArrayList();
            listItems.Clear();
            // CallList fills listItems with one entry per type, and each entry's string is parsed
            // into an item without the Default flag set.
            RpcClient.CallList("BEHOGMY GETTYPES", listItems);

            typeList.Clear();
            for (int i = 0; i < listItems.Count; i++)
            {
                typeList.Add(GMRYTypeItem.GetGMRYItem(listItems[i].ToString(), false));
            }

            // Items labelled "OTHER" get sort key 1 and all others 0, then ties sort by label:
            // "OTHER", "BLOOD", "ABC" become ABC, BLOOD, OTHER. The query stays deferred, but each
            // enumeration yields the same objects from typeList, so Default set later shows in the
            // list box.
            var oralList = typeList.Where(item => item.GMRYType == Constants.IOType.Oral).OrderBy(item => item.Label == "OTHER" ? 1 : 0).ThenBy(item => item.Label);
            lbIntakeDefault.ItemsSource = oralList;

            var ivList = typeList.Where(item => item.GMRYType == Constants.IOType.IV).OrderBy(item => item.Label == "OTHER" ? 1 : 0).ThenBy(item => item.Label);
            // Two List copies give the IV default and IV exclude boxes separate collections; the
            // elements are the same typeList objects in both.
            var clist = new List<GMRYTypeItem>(ivList);
            var alist = new List<GMRYTypeItem>(ivList);
            lbIVDefault.ItemsSource = clist;

            var outputList = typeList.Where(item => item.GMRYType == Constants.IOType.Output).OrderBy(item => item.Label == "OTHER" ? 1 : 0).ThenBy(item => item.Label);
            lbOutputDefault.ItemsSource = outputList;

            lbIVExclude.ItemsSource = alist;

            // Must run before the values below are read, because it refreshes userSettings at the
            // toggle's current level.
            RetrieveCurrentValues();
            // Clears any list selection; the chosen default is marked through each item's Default
            // flag instead.
            lbIntakeDefault.SelectedIndex = -1;
            lbIVDefault.SelectedIndex = -1;
            lbOutputDefault.SelectedIndex = -1;

            if (!userSettings.DefaultEnterType.IsNullOrWhiteSpace())
            {
                // A stored value that matches no radio button's Tag leaves the whole group
                // unchecked.
                var radioButton = spEnterType.Children.OfType<RadioButton>().FirstOrDefault(r => r.Tag.ToString() == userSettings.DefaultEnterType);
                if (radioButton != null) radioButton.IsChecked = true;
            }

            if (!userSettings.DefaultInpatientClinicalRange.IsNullOrWhiteSpace())
            {
                // Only the first piece of the stored range, split on MFunctions.U, is compared
                // with the Tag.
                var radioButton = spInpatientCR.Children.OfType<RadioButton>().FirstOrDefault(r => r.Tag.ToString() == userSettings.DefaultInpatientClinicalRange.Piece(MFunctions.U, 1));
                if (radioButton != null) radioButton.IsChecked = true;
            }

            if (!userSettings.DefaultOutpatientClinicalRange.IsNullOrWhiteSpace())
            {
                var radioButton = spOutpatientCR.Children.OfType<RadioButton>().FirstOrDefault(r => r.Tag.ToString() == userSettings.DefaultOutpatientClinicalRange.Piece(MFunctions.U, 1));
                if (radioButton != null) radioButton.IsChecked = true;
            }
            tsbPersistCR.IsChecked = userSettings.PersistClinicalRange;

            // An empty stored value leaves the toggle indeterminate (null), which StoreParameters
            // skips. "1" in any case turns it on, and any other value, such as "0", turns it off.
            if (userSettings.DefaultGroupingEnabled == string.Empty)
                tsbGrouping.IsChecked = null;
            else
                tsbGrouping.IsChecked = userSettings.DefaultGroupingEnabled.Equals("1", StringComparison.OrdinalIgnoreCase);

            if (userSettings.DefaultGroupInterval > 0)
            {
                var radioButton = spGroupInterval.Children.OfType<RadioButton>().FirstOrDefault(r => r.Tag.ToString() == userSettings.DefaultGroupInterval.ToString());
                if (radioButton != null) radioButton.IsChecked = true;
            }

            if (!userSettings.DefaultIntakeItem.IsNullOrWhiteSpace())
            {
                var item = oralList.FirstOrDefault(x => x.ID == userSettings.DefaultIntakeItem);
                if (item != null) item.Default = true;
            }

            if (!userSettings.DefaultIVTypeItem.IsNullOrWhiteSpace())
            {
                var item = clist.FirstOrDefault(x => x.ID == userSettings.DefaultIVTypeItem);
                if (item != null) item.Default = true;
            }

            if (!userSettings.DefaultOutputItem.IsNullOrWhiteSpace())
            {
                var item = outputList.FirstOrDefault(x => x.ID == userSettings.DefaultOutputItem);
                if (item != null) item.Default = true;
            }

            foreach (var itm in userSettings.exludeIVItems)
            {
                // Excluded items are matched by ID against alist and shown as selected; IDs not in
                // the current type list are ignored.
                var item = alist.FirstOrDefault(x => x.ID == itm.ID);
                if (item != null) item.IsSelected = true;
            }

            // Setting a positive stored level with the handler attached can fire ValueChanged and
            // mark it as changed. Otherwise the handler is detached so the reset to Minimum leaves
            // Tag "0".
            if (userSettings.DefaultWarnAtLevel > 0)
            {
                upWarnLevel.Value = userSettings.DefaultWarnAtLevel;
            }
            else
            {
                upWarnLevel.ValueChanged -= upWarnLevel_ValueChanged;
                upWarnLevel.Value = upWarnLevel.Minimum;
                upWarnLevel.Tag = "0";
                upWarnLevel.ValueChanged += upWarnLevel_ValueChanged;
            }
        }

        /// <summary>
        /// Radio groups hold at most one checked button, so only the first checked button in each
        /// group is cleared.
        /// </summary>
        private void ResetLayout()
        {
            var rb = spEnterType.Children.OfType<RadioButton>().FirstOrDefault(r => r.IsChecked == true);
            if (rb != null) rb.IsChecked = false;
            rb = spInpatientCR.Children.OfType<RadioButton>().FirstOrDefault(r => r.IsChecked == true);
            if (rb != null) rb.IsChecked = false;
            rb = spOutpatientCR.Children.OfType<RadioButton>().FirstOrDefault(r => r.IsChecked == true);
            if (rb != null) rb.IsChecked = false;
            tsbPersistCR.IsChecked = false;
            upWarnLevel.ValueChanged -= upWarnLevel_ValueChanged;
            upWarnLevel.Value = upWarnLevel.Minimum;
            // The coral border marks the warning level as unset until the user changes it, when
            // the handler restores the grey border.
            upWarnLevel.BorderBrush = Brushes.LightCoral;
            upWarnLevel.Tag = "0";
            upWarnLevel.ValueChanged += upWarnLevel_ValueChanged;
            rb = spGroupInterval.Children.OfType<RadioButton>().FirstOrDefault(r => r.IsChecked == true);
            if (rb != null) rb.IsChecked = false;
            tsbGrouping.IsChecked = null;
            // Clear and OK are enabled only at user level.
            MyParentForm.btnClear.IsEnabled = userSettings.UserLevel;
            MyParentForm.btnOk.IsEnabled = userSettings.UserLevel;
        }

        private void RetrieveCurrentValues()
        {
            userSettings.UserLevel = tsbXparLevel.IsChecked == true;
            userSettings.Refresh();
        }

        public void StoreParameters()
        {
            RadioButton rb;

            // Saved only when the value is positive and Tag is "1", so a level the user never
            // touched is not written.
            if (upWarnLevel.Value > 0 && upWarnLevel.Tag.ToString() == "1")
            {
                RpcClient.CallString("CIAVMRPC SETPAR", "BEHOGMY WARN AT LEVEL", upWarnLevel.Value, "USR");
            }

            if (tsbGrouping.IsChecked != null )
                RpcClient.CallString("CIAVMRPC SETPAR", "BEHOGMY GROUPING ENABLED",
                    tsbGrouping.IsChecked == true ? "Y" : "N", "USR");

            rb = spGroupInterval.Children.OfType<RadioButton>().FirstOrDefault(r => r.IsChecked == true);
            if (rb != null)
                RpcClient.CallString("CIAVMRPC SETPAR", "BEHOGMY DEFAULT GROUP INTERVAL",
                    rb.Tag, "USR");

            rb = spEnterType.Children.OfType<RadioButton>().FirstOrDefault(r => r.IsChecked == true);
            if (rb != null)
                RpcClient.CallString("CIAVMRPC SETPAR", "BEHOGMY DEFAULT ENTER TYPE",
                    rb.Tag, "USR");

            // Both clinical ranges use one parameter, told apart by the trailing instance "I" for
            // inpatient or "O" for outpatient.
            rb = spInpatientCR.Children.OfType<RadioButton>().FirstOrDefault(r => r.IsChecked == true);
            if (rb != null)
                RpcClient.CallString("CIAVMRPC SETPAR", "BEHOGMY DEFAULT CLINICAL RANGE",
                    rb.Tag, "USR", "I");

            rb = spOutpatientCR.Children.OfType<RadioButton>().FirstOrDefault(r => r.IsChecked == true);
            if (rb != null)
                RpcClient.CallString("CIAVMRPC SETPAR", "BEHOGMY DEFAULT CLINICAL RANGE",
                    rb.Tag, "USR", "O");

            if (tsbPersistCR.IsChecked != null)
                RpcClient.CallString("CIAVMRPC SETPAR", "BEHOGMY PERSIST CLINICAL RANGE",
                    tsbPersistCR.IsChecked == true ? "Y" : "N", "USR");

            // Only the first item flagged Default is saved. Intake and output IDs are sent with a
            // leading backquote, and the IV ID is sent as it is.
            var item = ((IEnumerable)lbIntakeDefault.Items).Cast<GMRYTypeItem>().Where(x => x.Default).FirstOrDefault();
            if (item != null)
                RpcClient.CallString("CIAVMRPC SETPAR", "BEHOGMY INTAKE DEFAULT ITEM", "`" + item.ID, "USR");

            item = ((IEnumerable) lbIVDefault.Items).Cast<GMRYTypeItem>().Where(x => x.Default).FirstOrDefault();
            if (item != null)
                RpcClient.CallString("CIAVMRPC SETPAR", "BEHOGMY IV DEFAULT ITEM", item.ID, "USR");

            item = ((IEnumerable)lbOutputDefault.Items).Cast<GMRYTypeItem>().Where(x => x.Default).FirstOrDefault();
            if (item != null)
                RpcClient.CallString("CIAVMRPC SETPAR", "BEHOGMY OUTPUT DEFAULT ITEM", "`" + item.ID, "USR");

            // The query is deferred, so Count and ElementAt rerun the filter on every loop pass.
            var items = ((IEnumerable)lbIVExclude.Items).Cast<GMRYTypeItem>().Where(x => x.IsSelected);
            // Runs BEHOGMY DUSRXPAR for the exclude parameter before its entries are written.
            // Entries use 1-based instances, so three selected types are written as instances 1, 2
            // and 3.
            RpcClient.CallString("BEHOGMY DUSRXPAR", null, "BEHOGMY EXCLUDE IV TYPES");
            for (var i = 0; i < items.Count(); i++)
                RpcClient.CallString("CIAVMRPC SETPAR", "BEHOGMY EXCLUDE IV TYPES",
                    items.ElementAt(i).ID, "USR", i + 1);
        }

        /// <summary>
        /// Runs BEHOGMY DUSRXPAR with no arguments, then resets and rebuilds so the controls show
        /// the freshly refreshed settings.
        /// </summary>
        public void ClearUserSettings()
        {
            RpcClient.CallString("BEHOGMY DUSRXPAR");
            ResetLayout();
            BuildLayout();
        }

        #endregion

        #region UI Event Handlers

        /// <summary>
        /// Copies the new level into userSettings, then rebuilds the pane at that level.
        /// </summary>
        private void tsbXparLevel_Click(object sender, RoutedEventArgs e)
        {
            userSettings.UserLevel = tsbXparLevel.IsChecked == true;
            ResetLayout();
            BuildLayout();
        }

        /// <summary>
        /// Any value change turns the border grey and sets Tag to "1", which StoreParameters
        /// requires before saving the level.
        /// </summary>
        private void upWarnLevel_ValueChanged(object sender, RadRangeBaseValueChangedEventArgs e)
        {
            upWarnLevel.BorderBrush = (SolidColorBrush) new BrushConverter().ConvertFrom("#FF848484");
            upWarnLevel.Tag = "1";
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Set before BuildLayout so bindings see the same userSettings instance that
            // BuildLayout refreshes.
            DataContext = userSettings;
            // Clear and OK start disabled at the all-levels view, as after a level switch.
            ResetLayout();
            BuildLayout();
        }

        private void tsbGrouping_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A double click flips true to false and false to true; an indeterminate (null) toggle
            // stays null.
            tsbGrouping.IsChecked = tsbGrouping.IsChecked == null ? null : !tsbGrouping.IsChecked;
        }

        private void tsbPersistCR_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            tsbPersistCR.IsChecked = tsbPersistCR.IsChecked == null ? null : !tsbPersistCR.IsChecked;
        }

        #endregion
    }
}
