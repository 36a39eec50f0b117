/*
 * Data types for the intake/output screens. PatientIO is one recorded intake or output entry,
 * filled by Update from a U-delimited server record whose fields carry nested ':' and ';'
 * sub-pieces; it orders itself by capture time and then by a numeric form of its IEN. ListDateType
 * pairs a date qualifier with a display description and a disabled flag, and IODataType carries a
 * single type string.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using RENSAVIO.Common.VueCentric;

namespace BEHInputOutput.DataModels
{
    internal class IODataType
    {
        public string Type { get; set; }
    }

    internal class ListDateType
    {
        private String qualifier;

        public String Qualifier
        {
            get { return qualifier; }
            set { qualifier = value; }
        }

        private string start_stop_dates;

        public string Start_Stop_Dates
        {
            get { return start_stop_dates; }
            set { start_stop_dates = value; }
        }

        private string _description;
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public bool Disabled { get; set; }

        public ListDateType(string value, string description, bool disabled = false)
        {
            Qualifier = value;
            Description = description;
            Disabled = disabled;
        }
    }

    public class PatientIO : IComparable<PatientIO>, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        #region Private Attributes

        private string ien;
        private Constants.IOType type;
        private UInt32 patientIEN;
        private UInt32 enteredByIEN;
        private String methodTypeIEN;
        private UInt32 locationIEN;
        private DateTime captureDate;
        private float volumeML;
        private string comment;
        private string enteredByName;
        private String methodTypeName;
        private String locationName;
        private String subtypeText;
        private float flowRate;
        private String rawData;

        /// <summary>
        /// Sort key built from an IEN string of the form "n" or "n:m", compared numerically on the
        /// part before the colon and then on the part after, so "9:2" sorts before "10:1" where a
        /// string compare would not.
        /// </summary>
        private class ComparableCompoundIEN : IComparable<ComparableCompoundIEN>
        {
            public long IEN;
            public long SubIEN;

            public ComparableCompoundIEN(string currentIenStr, string originalIenStr)
            {
                // When OriginalIEN is set it is used instead of the current IEN, so records
                // sharing an original IEN compare by it rather than by their own.
                string compoundStr = String.IsNullOrWhiteSpace(originalIenStr) ? currentIenStr : originalIenStr;

                // A blank key leaves both parts at 0, so such a record sorts before any with a
                // positive IEN at the same time.
                if (String.IsNullOrWhiteSpace(compoundStr))
                {
                    return;
                }

                if (compoundStr.Contains(":"))
                {
                    // Only the first two ':' parts are read; a part that is not a whole number
                    // stays 0 because TryParse writes 0 on failure.
                    var splitIEN = compoundStr.Split(':');
                    long.TryParse(splitIEN[0], out IEN);
                    long.TryParse(splitIEN[1], out SubIEN);
                }
                else
                {
                    long.TryParse(compoundStr, out IEN);
                }
            }

            public int CompareTo(ComparableCompoundIEN other)
            {
                int result = IEN.CompareTo(other.IEN);
                if (result != 0) { return result; }
                return SubIEN.CompareTo(other.SubIEN);
            }
        }

        #endregion

        #region Public Attributes

        public string IEN
        {
            get { return ien; }
            set { ien = value; }
        }

        /// <summary>
        /// Orders by CaptureDate, then by the compound IEN key; other must not be null.
        /// </summary>
        public int CompareTo(PatientIO other)
        {
            int result = DateTime.Compare(captureDate, other.captureDate);
            if (result != 0) { return result; }
            return SortingIEN.CompareTo(other.SortingIEN);
        }

        public Constants.IOType Type
        {
            get { return type; }
            set { type = value; }
        }

        public DateTime CaptureDate
        {
            get { return captureDate; }
            set { captureDate = value; }
        }

        /// <summary>
        /// Formatted through DefaultDateFormat on every read, so it always follows the current
        /// CaptureDate.
        /// </summary>
        public string CaptureDateExternal
        {
            get { return RENSAVIO.Common.DateFunctions.DefaultDateFormat(captureDate); }
        }

        public float VolumeML
        {
            get { return volumeML; }
            set { volumeML = value; }
        }

        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        public uint EnteredByIEN
        {
            get { return enteredByIEN; }
            set { enteredByIEN = value; }
        }

        public string EnteredByName
        {
            get { return enteredByName; }
            set { enteredByName = value; }
        }

        public float FlowRate
        {
            get { return flowRate; }
            set { flowRate = value; }
        }

        public UInt32 LocationIEN
        {
            get { return locationIEN; }
            set { locationIEN = value; }
        }

        public String LocationName
        {
            get { return locationName; }
            set { locationName = value; }
        }

        public String MethodTypeIEN
        {
            get { return methodTypeIEN; }
            set { methodTypeIEN = value; }
        }

        public String MethodTypeName
        {
            get { return methodTypeName; }
            set { methodTypeName = value; }
        }

        public string OriginalIEN { get; set; }

        public bool Editable { get; set; } = true;

        public String RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }

        public String SubTypeText
        {
            get { return subtypeText; }
            set { subtypeText = value; }
        }

        /// <summary>
        /// Built on first use and then kept, so a later change to IEN or OriginalIEN, including by
        /// Update, does not change the sort key.
        /// </summary>
        private ComparableCompoundIEN sortingIEN = null;
        private ComparableCompoundIEN SortingIEN
        {
            get
            {
                if (sortingIEN == null)
                {
                    sortingIEN = new ComparableCompoundIEN(ien, OriginalIEN);
                }
                return sortingIEN;
            }
        }
        #endregion

        #region Constructor

        public PatientIO(string s)
        {
            Update(s);
        }

        public PatientIO()
        {
        }

        #endregion

        #region Functions

        public void Refresh()
        {
            // Reparses this record from a server call given the current IEN as its only argument.
            Update(RpcClient.CallString("", new object[] { ien }));
        }

        /// <summary>
        /// Format of pipe piece
        /// Records DATA
        /// 1- IEN
        /// 2- IO Type IEN:Name
        /// 3- Capture Date External;Internal Date/Time (FM)
        /// 4- Volume ML
        /// 5- Entered By IEN:Name
        /// 6- Comment
        /// 7- Location IEN;Name
        /// 8- Sub Type
        /// 9- Original IEN (For Group Use)
        /// </summary>
        /// <param name="s"></param>
        public void Update(string s)
        {
            rawData = s;
            ien = RENSAVIO.Common.MFunctions.Piece(s, RENSAVIO.Common.MFunctions.U, 1);
            // Field 2 holds a type code, then after ':' a method IEN and after ';' a method name:
            // for "IV:5;NAME" Type is IV, MethodTypeIEN is "5" and MethodTypeName is "NAME". Codes
            // other than "O" or "IV" become Oral.
            type = GetIOType(RENSAVIO.Common.MFunctions.Piece(RENSAVIO.Common.MFunctions.Piece(s, RENSAVIO.Common.MFunctions.U, 2), ":", 1));
            methodTypeIEN = RENSAVIO.Common.MFunctions.Piece(RENSAVIO.Common.MFunctions.Piece(RENSAVIO.Common.MFunctions.Piece(s, RENSAVIO.Common.MFunctions.U, 2), ":", 2), ";", 1);
            methodTypeName = RENSAVIO.Common.MFunctions.Piece(RENSAVIO.Common.MFunctions.Piece(s, RENSAVIO.Common.MFunctions.U, 2), ";", 2);
            // Only the part of field 3 before ';' is converted, through FMDateStrToDate; the text
            // after it is not read.
            captureDate = RENSAVIO.Common.DateFunctions.FMDateStrToDate(RENSAVIO.Common.MFunctions.Piece(RENSAVIO.Common.MFunctions.Piece(s, RENSAVIO.Common.MFunctions.U, 3), ";", 1));
            // A missing or non-numeric volume becomes 0 rather than failing the whole record.
            volumeML = StrToFloatDef(RENSAVIO.Common.MFunctions.Piece(s, RENSAVIO.Common.MFunctions.U, 4));
            // Fields 5 and 7 both hold an IEN and a name split by ';': ItemIEN reads the number
            // from the first piece and the name is the second piece.
            enteredByIEN = ItemIEN(RENSAVIO.Common.MFunctions.Piece(s, RENSAVIO.Common.MFunctions.U, 5));
            enteredByName = RENSAVIO.Common.MFunctions.Piece(RENSAVIO.Common.MFunctions.Piece(s, RENSAVIO.Common.MFunctions.U, 5), ";", 2);
            comment = RENSAVIO.Common.MFunctions.Piece(s, RENSAVIO.Common.MFunctions.U, 6);
            locationIEN = ItemIEN(RENSAVIO.Common.MFunctions.Piece(s, RENSAVIO.Common.MFunctions.U, 7));
            locationName = RENSAVIO.Common.MFunctions.Piece(RENSAVIO.Common.MFunctions.Piece(s, RENSAVIO.Common.MFunctions.U, 7), ";", 2);
            subtypeText = RENSAVIO.Common.MFunctions.Piece(s, RENSAVIO.Common.MFunctions.U, 8);
            OriginalIEN = RENSAVIO.Common.MFunctions.Piece(s, RENSAVIO.Common.MFunctions.U, 9);
        }

        #endregion

        public static PatientIO GetPatientInput(string data)
        {
            return new PatientIO(data);
        }

        #region Helper

        private UInt32 ItemIEN(string s)
        {
            string sIEN = RENSAVIO.Common.MFunctions.Piece(s, ";", 1);
            // StrToIntDef already returns 0 on failure, so negative, non-numeric or too-large IEN
            // text becomes 0; the Convert call keeps the value as is.
            return Convert.ToUInt32(StrToIntDef(sIEN));
        }

        private UInt32 StrToIntDef(string s)
        {
            UInt32 i;

            if (UInt32.TryParse(s, out i))
                return i;
            return 0;
        }

        private float StrToFloatDef(string s)
        {
            // float.TryParse uses the current culture, so the expected decimal separator follows
            // the machine settings.
            float sngValue = 0;

            if (string.IsNullOrEmpty(s))
                return sngValue;

            bool ok = float.TryParse(s, out sngValue);

            if (ok == false)
                return 0.0f;
            return sngValue;
        }

        /// <summary>
        /// Same mapping as the one inside GMRYTypeItem.Update: only "O" and "IV" are recognised.
        /// </summary>
        private Constants.IOType GetIOType(string val)
        {
            switch (val)
            {
                case "O":
                    return Constants.IOType.Output;
                case "IV":
                    return Constants.IOType.IV;
                default:
                    return Constants.IOType.Oral;
            }
        }

        #endregion

        /// <summary>
        /// MemberwiseClone copies every field, including the cached sort key and the
        /// PropertyChanged delegate, so the copy starts with the same subscribers.
        /// </summary>
        public PatientIO ShallowCopy()
        {
            return (PatientIO)MemberwiseClone();
        }

        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
