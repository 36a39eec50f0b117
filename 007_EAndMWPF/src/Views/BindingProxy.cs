/*
 * A Freezable that holds one bindable Target value. Freezables placed in resources inherit the
 * data context, so a binding on Target captures it for elements outside the visual tree that use
 * the proxy as a static resource.
 */
using System.Windows;

namespace EAndMWPF.Views
{
    /// <summary>
    /// Proxy class to allow for accessing an otherwise inaccessible <see cref="DataContext"/>.
    /// </summary>
    /// <remarks>From https://stackoverflow.com/a/30299890. </remarks>
    public class BindingProxy : Freezable
    {
        /// <summary/>
        public BindingProxy() { }

        /// <summary>
        /// Backing DependencyProperty for BindingProxy.Target.
        /// </summary>
        /// <remarks>
        /// // Using a DependencyProperty as the backing store for Target.  This enables animation, styling, binding, etc...
        /// </remarks>
        public static readonly DependencyProperty TargetProperty =
            DependencyProperty.Register(
                nameof(Target),
                typeof(object),
                typeof(BindingProxy),
                new PropertyMetadata());

        /// <summary>
        /// Freezable needs this factory for Clone and freezing; the framework then copies Target
        /// onto the new empty instance.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        /// <summary>
        /// Backed by TargetProperty so it can be a binding target; it is null until bound.
        /// </summary>
        public object Target
        {
            get => GetValue(TargetProperty);
            set => SetValue(TargetProperty, value);
        }
    }
}
