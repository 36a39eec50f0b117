/*
 * Stand-in for Telerik UI for WPF's Telerik.Windows.Controls.SelectionChangingEventArgs: the items a
 * selection change would add, and Cancel to stop it.
 */
using System;
using System.Collections;

namespace Telerik.Windows.Controls
{
    public class SelectionChangingEventArgs : EventArgs
    {
        public IList AddedItems { get; }

        public bool Cancel { get; set; }
    }
}
