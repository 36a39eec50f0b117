/*
 * Stand-in for Telerik UI for WPF: finds an element's nearest visual ancestor of a type.
 */
using System.Windows;
using System.Windows.Media;

namespace Telerik.Windows.Controls
{
    public static class ParentOfTypeExtensions
    {
        public static T ParentOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            for (var p = element == null ? null : VisualTreeHelper.GetParent(element); p != null; p = VisualTreeHelper.GetParent(p))
                if (p is T found) return found;
            return null;
        }
    }
}
