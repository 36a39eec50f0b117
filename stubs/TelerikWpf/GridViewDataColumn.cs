/*
 * Stand-in for Telerik UI for WPF: a column bound to a member of the row item; its unique name defaults to the bound path.
 */
using System.Windows.Data;

namespace Telerik.Windows.Controls
{
    public class GridViewDataColumn : GridViewColumn
    {
        private Binding _dataMemberBinding;

        public Binding DataMemberBinding
        {
            get => _dataMemberBinding;
            set
            {
                _dataMemberBinding = value;
                if (string.IsNullOrEmpty(UniqueName)) UniqueName = value?.Path?.Path;
            }
        }

        public string DataFormatString { get; set; }
    }
}
