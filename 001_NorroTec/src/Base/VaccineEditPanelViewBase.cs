/*
 * Base of the editor panels the vaccine edit dialog hosts; VM is the panel's view model.
 */
using System.Windows.Controls;

namespace NorroTec.Base
{
    public class VaccineEditPanelViewBase : UserControl
    {
        public VaccineEditPanelViewModelBase VM => DataContext as VaccineEditPanelViewModelBase;
    }
}
