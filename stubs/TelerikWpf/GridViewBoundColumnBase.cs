/*
 * Stand-in for Telerik UI for WPF's Telerik.Windows.Controls.GridViewBoundColumnBase: a column
 * showing the value its DataMemberBinding reads from each row's item.
 */
using System.Windows.Data;

namespace Telerik.Windows.Controls
{
    public class GridViewBoundColumnBase : GridViewColumn
    {
        private Binding _dataMemberBinding;

        /// <summary>The binding; the column's unique name defaults to its path.</summary>
        public Binding DataMemberBinding
        {
            get => _dataMemberBinding;
            set
            {
                _dataMemberBinding = value;
                if (string.IsNullOrEmpty(UniqueName)) UniqueName = value?.Path?.Path;
            }
        }
    }
}
