/*
 * Loads the intake/output defaults (entry type, default items, clinical ranges, grouping, warning
 * level and excluded IV types) from server parameters. UserLevel chooses whether each lookup
 * passes "USR" or null as its second argument, and Refresh clears every value before reading them
 * all again, so the object reflects only the latest load.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using RENSAVIO.Common.VueCentric;
using RENSAVIO.Common;

namespace BEHInputOutput.DataModels
{
    public class UserSettings : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public string DefaultEnterType { get; set; }

        public string DefaultIntakeItem { get; set; }

        public string DefaultIVTypeItem { get; set; }

        public string DefaultOutputItem { get; set; }

        public string DefaultInpatientClinicalRange { get; set; }

        public string DefaultOutpatientClinicalRange { get; set; }

        public string DefaultGroupingEnabled { get; set; }

        public int DefaultGroupInterval { get; set; }

        public int DefaultWarnAtLevel { get; set; }

        public bool PersistClinicalRange { get; set; }

        public List<GMRYTypeItem> exludeIVItems = new List<GMRYTypeItem>();

        /// <summary>
        /// Starts true, so a new instance reads user-level values until UserLevel is set false;
        /// changing it does not reload, so Refresh must be called afterward.
        /// </summary>
        private bool userLevel = true;

        public bool UserLevel
        {
            get { return userLevel; }
            set
            {
                userLevel = value;
                OnPropertyChanged("UserLevel");
            }
        }

        public void Refresh()
        {
            Clear();

            ArrayList ary = new ArrayList();

            // The same sys value goes to every call below, so one Refresh reads all settings at a
            // single level.
            string sys = UserLevel ? "USR" : null;

            DefaultWarnAtLevel = RpcClient.CallInt("CIAVMRPC GETPAR", new object[] { "BEHOGMY WARN AT LEVEL", sys });
            // The range parameter is read twice, with "I" and "O" as the third argument, giving
            // separate inpatient and outpatient values.
            DefaultInpatientClinicalRange = RpcClient.CallString("CIAVMRPC GETPAR", new object[] { "BEHOGMY DEFAULT CLINICAL RANGE", sys, "I", "B" });
            DefaultOutpatientClinicalRange = RpcClient.CallString("CIAVMRPC GETPAR", new object[] { "BEHOGMY DEFAULT CLINICAL RANGE", sys, "O", "B" });
            DefaultEnterType = RpcClient.CallString("CIAVMRPC GETPAR", new object[] { "BEHOGMY DEFAULT ENTER TYPE", sys });
            DefaultIntakeItem = RpcClient.CallString("CIAVMRPC GETPAR", new object[] { "BEHOGMY INTAKE DEFAULT ITEM", sys });
            DefaultIVTypeItem = RpcClient.CallString("CIAVMRPC GETPAR", new object[] { "BEHOGMY IV DEFAULT ITEM", sys });
            DefaultOutputItem = RpcClient.CallString("CIAVMRPC GETPAR", new object[] { "BEHOGMY OUTPUT DEFAULT ITEM", sys });
            DefaultGroupingEnabled = RpcClient.CallString("CIAVMRPC GETPAR", new object[] { "BEHOGMY GROUPING ENABLED", sys });
            DefaultGroupInterval = RpcClient.CallInt("CIAVMRPC GETPAR", new object[] { "BEHOGMY DEFAULT GROUP INTERVAL", sys });
            PersistClinicalRange = RpcClient.CallBool("CIAVMRPC GETPAR", new object[] { "BEHOGMY PERSIST CLINICAL RANGE", sys });

            // The list call fills ary with pairs of entries; the loop steps two at a time and
            // reads only the second entry of each pair as a U-delimited record.
            RpcClient.CallList("CIAVMRPC GETPARLI", ary, new object[] { "BEHOGMY EXCLUDE IV TYPES", sys, "B" });
            for (int i = 0; i < ary.Count; i++)
            {
                ary[i].ToString();
                string t = ary[i + 1].ToString();
                i++;
                // Each excluded item is built by hand rather than through Update, so it gets only
                // ID, Name, Label (both from the second piece) and the IV type; Default, Disabled
                // and CategoryID keep their initial values.
                exludeIVItems.Add(new GMRYTypeItem()
                {
                    ID = t.Piece(RENSAVIO.Common.MFunctions.U, 1),
                    Name = t.Piece(RENSAVIO.Common.MFunctions.U, 2), 
                    Label = t.Piece(RENSAVIO.Common.MFunctions.U, 2), 
                    GMRYType = Constants.IOType.IV
                });
            }
        }

        /// <summary>
        /// Resetting the exclusion list matters because Refresh appends to it; without this,
        /// repeated refreshes would duplicate entries.
        /// </summary>
        private void Clear()
        {
            DefaultEnterType = string.Empty;
            DefaultGroupInterval = 0;
            DefaultIVTypeItem = string.Empty;
            DefaultInpatientClinicalRange = string.Empty;
            DefaultIntakeItem = string.Empty;
            DefaultOutpatientClinicalRange = string.Empty;
            DefaultOutputItem = string.Empty;
            DefaultWarnAtLevel = 0;
            DefaultGroupingEnabled = string.Empty;
            DefaultGroupInterval = 0;
            PersistClinicalRange = false;
            exludeIVItems.Clear();
        }

        public void Update(List<string> data)
        {
        }

        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
