/*
 * Mono load-time stand-in for WPF's System.Windows.FrameworkPropertyMetadata and
 * System.Windows.Data.UpdateSourceTrigger (PresentationFramework): the forms FloatBox's properties
 * are registered with, so that its type loads. No binding reads them here.
 */
namespace System.Windows
{
    public class FrameworkPropertyMetadata : PropertyMetadata
    {
        public FrameworkPropertyMetadata(object defaultValue) : base(defaultValue) { }

        public FrameworkPropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback) : base(defaultValue, propertyChangedCallback) { }

        public bool BindsTwoWayByDefault { get; set; }

        public Data.UpdateSourceTrigger DefaultUpdateSourceTrigger { get; set; }
    }
}

namespace System.Windows.Data
{
    public enum UpdateSourceTrigger { PropertyChanged = 1 }
}
