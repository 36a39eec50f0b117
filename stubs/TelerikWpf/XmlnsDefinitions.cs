/*
 * Stand-in for Telerik UI for WPF: the XAML namespace the suite's views use maps to the stand-in's
 * CLR namespaces.
 */
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]
[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls.GridView")]
