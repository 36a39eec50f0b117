/*
 * Mono load-time stand-in for WPF's System.ComponentModel.DesignerProperties
 * (PresentationFramework): nothing runs in a designer here.
 */
using System.Windows;

namespace System.ComponentModel
{
    public static class DesignerProperties
    {
        public static bool GetIsInDesignMode(DependencyObject element) => false;
    }
}
