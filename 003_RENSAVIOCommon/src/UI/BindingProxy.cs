/*
 * Freezable with one Data dependency property. Declared as a resource, it gains an inheritance
 * context, which lets bindings reach Data from places outside the visual tree.
 */
using System.Windows;

namespace RENSAVIO.Common.UI
{
  public class BindingProxy : Freezable
  {
    public object Data
    {
      get { return GetValue(DataProperty); }
      set { SetValue(DataProperty, value); }
    }

    public static readonly DependencyProperty DataProperty =
      DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

    protected override Freezable CreateInstanceCore()
    {
      return new BindingProxy();
    }
  }
}
