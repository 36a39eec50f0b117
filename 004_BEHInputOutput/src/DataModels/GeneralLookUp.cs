/*
 * Holds an IEN and name parsed from one U-delimited record, filled by the string constructor or by
 * calling Update on an existing instance.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using RENSAVIO.Common.VueCentric;
using RENSAVIO.Common.Extensions;

namespace BEHInputOutput.DataModels
{
    public class GeneralLookUp : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public string Name { get; set; }

        public int IEN { get; set; }


        public GeneralLookUp(string s)
        {
            Update(s);
        }

        public GeneralLookUp()
        {
        }

        /// <summary>
        /// Format of pipe piece
        /// Records DATA
        /// 1- IEN
        /// 2- Label
        /// </summary>
        /// <param name="s"></param>
        public void Update(string s)
        {
            // The first piece is converted through ToIntDef(0) and the second is taken as the name
            // verbatim; any later pieces are ignored.
            IEN = RENSAVIO.Common.MFunctions.Piece(s, RENSAVIO.Common.MFunctions.U, 1).ToIntDef(0);
            Name = RENSAVIO.Common.MFunctions.Piece(s, RENSAVIO.Common.MFunctions.U, 2);
        }

        #region Functions

        /// <summary>
        /// Factory form of the string constructor, usable as a method group over a list of records.
        /// </summary>
        public static GeneralLookUp GetGeneralLookupItem(string data)
        {
            return new GeneralLookUp(data);
        }

        #endregion

        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
