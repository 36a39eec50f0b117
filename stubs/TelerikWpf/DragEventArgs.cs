/*
 * Stand-in for Telerik UI for WPF: the arguments of a drag entering an element.
 */
using System.Windows;

namespace Telerik.Windows.DragDrop
{
    public class DragEventArgs : RoutedEventArgs
    {
    }
}
