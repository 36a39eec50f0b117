/*
 * Stand-in for Telerik UI for WPF's Telerik.Windows.Controls.GridViewColumn: a grid column with its
 * header, display position, visibility, read-only flag and sort state (Tag comes from WPF's
 * FrameworkContentElement).
 */
using System.Windows;

namespace Telerik.Windows.Controls
{
    public class GridViewColumn : FrameworkContentElement
    {
        public static readonly DependencyProperty IsVisibleProperty =
            DependencyProperty.Register(nameof(IsVisible), typeof(bool), typeof(GridViewColumn), new PropertyMetadata(true));

        public object Header { get; set; }

        public int DisplayIndex { get; set; }

        public bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }

        public bool IsReadOnly { get; set; }

        public SortingState SortingState { get; set; }
    }
}
