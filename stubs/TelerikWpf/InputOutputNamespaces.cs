/*
 * Stand-in for Telerik UI for WPF: the CLR namespaces that XmlnsDefinitions.cs maps, each made
 * visible to other assemblies through one empty internal class.
 */
namespace Telerik.Windows.Controls.GridView { internal static class InputOutputNamespaceHolder { } }
namespace Telerik.Windows.Data { internal static class InputOutputNamespaceHolder { } }
