using System.Windows;

// FloatBox's default template is in Themes/Generic.xaml of this assembly; there are no
// theme-specific dictionaries.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
