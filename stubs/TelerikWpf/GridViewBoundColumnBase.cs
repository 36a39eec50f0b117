/*
 * Stand-in for Telerik UI for WPF's Telerik.Windows.Controls.GridViewBoundColumnBase: a column
 * showing the value its DataMemberBinding reads from each row's item, in its format.
 */
using System.Windows.Data;

namespace Telerik.Windows.Controls
{
    public class GridViewBoundColumnBase : GridViewColumn
    {
        /// <summary>Names the column by the bound path, unless it has a unique name.</summary>
        public Binding DataMemberBinding
        {
            set
            {
                if (string.IsNullOrEmpty(UniqueName)) UniqueName = value?.Path?.Path;
            }
        }

        public string DataFormatString { get; set; }
    }
}
