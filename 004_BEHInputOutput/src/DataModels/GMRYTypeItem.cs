/*
 * Holds one intake, IV or output item type parsed from a U-delimited record, together with the
 * user's entry for it: selection, volume and comment. Update splits the record into ID, type,
 * name, label and flags, and deselecting an item wipes its comment and volume so an unchecked item
 * never keeps stale values.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using RENSAVIO.Common.VueCentric;
using RENSAVIO.Common.Extensions;

namespace BEHInputOutput.DataModels
{
    public class GMRYTypeItem : INotifyPropertyChanged
    {
        private string rawData;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Set by the constructor before Update runs, and decides whether field 5 may mark the item
        /// Default; the parameterless constructor leaves it false.
        /// </summary>
        private bool SetDefault { get; set; } = false;

        private bool _isSelected;

        private int _volume;

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;

                // The comment's backing field is cleared directly, then Comment and Volume are
                // announced so bound controls refresh.
                if (value == false)
                {
                    _comment = string.Empty;
                    Volume = 0;
                    OnPropertyChanged("Comment");
                    OnPropertyChanged("Volume");
                }

                OnPropertyChanged("IsSelected");
            }
        }

        public string Label { get; set; }

        private string _comment = string.Empty;

        public string Comment
        {
            get => _comment;
            set
            {
                _comment = value;
            }
        }

        public int Volume { get; set; } = 0;

        public string Tag { get; set; }

        public Constants.IOType GMRYType { get; set; }
        
        public string ID { get; set; }

        public int CategoryID { get; set; } = 0;

        public string CategoryAbbrev { get; set; }

        public string CategoryName { get; set; }

        public string LabelTitleCase
        {
            get { return StringExtensions.ToTitleCase(Label); }
        }

        public string Name { get; set; }

        public bool Default { get; set; } = false;

        public bool Disabled { get; set; } = false;

        public string RawData
        {
            get { return rawData; }
            set
            {
                rawData = value;
                OnPropertyChanged("RawData");
            }
        }

        public void Clear()
        {
            // Setting IsSelected false already empties comment and volume and raises their
            // notifications; the label is blanked here too.
            IsSelected = false;
            Comment = string.Empty;
            Label = string.Empty;
            Volume = 0;
        }


        public GMRYTypeItem(string s, bool setDefault)
        {
            SetDefault = setDefault;
            Update(s);
        }

        public GMRYTypeItem()
        {
        }

        #region Functions

        /// <summary>
        /// Format of pipe piece
        /// Records DATA
        /// 1- File 2
        /// 2- Type (I = INTAKE, IV = IV, O = OUTPUT)
        /// 3- Name
        /// 4- Label
        /// 5- Default (Not on Orals, Use Level for IV & Outputs)
        /// 6- Disabled (If disabled, it will not display)
        /// </summary>
        /// <param name="s"></param>
        public void Update(string s)
        {
            // "O" maps to Output, "IV" to IV, and every other code, including "I" and empty, to
            // Oral.
            Constants.IOType GetIOType(string val)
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

            RawData = s;
            ID = RENSAVIO.Common.MFunctions.Piece(s, RENSAVIO.Common.MFunctions.U, 1);
            GMRYType = GetIOType(RENSAVIO.Common.MFunctions.Piece(s, RENSAVIO.Common.MFunctions.U, 2));
            Name = RENSAVIO.Common.MFunctions.Piece(s, RENSAVIO.Common.MFunctions.U, 3);
            Label = RENSAVIO.Common.MFunctions.Piece(s, RENSAVIO.Common.MFunctions.U, 4);
            // The IOType's numeric value plus one; an item never passed through Update keeps 0.
            CategoryID = (int)GMRYType + 1;
            // Keeps the raw type code, so an unknown code mapped to Oral still shows its own text.
            CategoryAbbrev = RENSAVIO.Common.MFunctions.Piece(s, RENSAVIO.Common.MFunctions.U, 2);
            // Default needs both SetDefault and field 5 converting to 1; empty or any other text
            // leaves it false.
            Default = SetDefault ? RENSAVIO.Common.MFunctions.Piece(s, RENSAVIO.Common.MFunctions.U, 5).ToIntDef(0) == 1 : false;
            Disabled = RENSAVIO.Common.MFunctions.Piece(s, RENSAVIO.Common.MFunctions.U, 6).ToIntDef(0) == 1;
        }



        #endregion

        /// <summary>
        /// setDefault defaults to true; pass false to ignore field 5.
        /// </summary>
        public static GMRYTypeItem GetGMRYItem(string data, bool setDefault = true)
        {
            return new GMRYTypeItem(data, setDefault);
        }

        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
