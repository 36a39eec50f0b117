/*
 * Stand-in for Telerik UI for WPF: the arguments of a finished drag-drop.
 */
using System.Windows;

namespace Telerik.Windows.DragDrop
{
    public class DragDropCompletedEventArgs : RoutedEventArgs
    {
    }
}
