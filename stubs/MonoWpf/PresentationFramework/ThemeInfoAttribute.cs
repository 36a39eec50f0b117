/*
 * Mono load-time stand-in for WPF's System.Windows.ThemeInfoAttribute (PresentationFramework):
 * vcCommon carries it (FloatBox's Themes/Generic.xaml), and reading vcCommon's assembly attributes
 * (VcEvents' EhrComponent lookup) resolves it. Nothing reads theme dictionaries here.
 */
namespace System.Windows
{
    public enum ResourceDictionaryLocation { None = 0, SourceAssembly = 1 }

    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ThemeInfoAttribute : Attribute
    {
        public ThemeInfoAttribute(ResourceDictionaryLocation themeDictionaryLocation, ResourceDictionaryLocation genericDictionaryLocation) { }
    }
}
