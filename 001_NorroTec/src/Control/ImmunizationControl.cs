/*
 * The immunization component as the host creates it by its ProgId: a Windows Forms control whose
 * ElementHost holds the WPF MainView, with a MainViewModel for this control as its data context.
 * The view model loads the selected patient's data as it is built, so the session and context
 * must be ready when the host creates the control.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using NorroTec.View;
using NorroTec.ViewModel;
using RENSAVIO.ActiveForms;
using RENSAVIO.Common.Util;

namespace NorroTec.Control
{
    [ProgId("NorroTec.Immunizations")]
    [Guid("6F1B3C2A-58D4-4E0B-9C77-2D41A8E5B913")]
    [ComVisible(true)]
    public class ImmunizationControl : TvcBaseForm
    {
        private readonly ElementHost _elementHost = new ElementHost { Dock = DockStyle.Fill };
        private readonly MainView _view;

        public ImmunizationControl()
        {
            _view = new MainView();
            WpfLoadHelper.ClearFpError();
            _view.DataContext = new MainViewModel(this);
            WpfLoadHelper.ClearFpError();
            _elementHost.Child = _view;
            Controls.Add(_elementHost);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _view.Dispose();
            base.Dispose(disposing);
        }
    }
}
