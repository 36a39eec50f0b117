/*
 * The immunization component as the host creates it by its ProgId: a Windows Forms control whose
 * ElementHost holds the WPF MainView, with a MainViewModel for this control as its data context.
 * As the E&M component does, it builds them when the host loads it; the view model loads the selected
 * patient's data as it is built.
 */
using System;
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

        public ImmunizationControl()
        {
            Controls.Add(_elementHost);
            Load += _onLoad;
        }

        private void _onLoad(object sender, EventArgs e)
        {
            var view = new MainView();
            WpfLoadHelper.ClearFpError();
            view.DataContext = new MainViewModel(this);
            WpfLoadHelper.ClearFpError();
            _elementHost.Child = view;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _elementHost.Child != null)
                _disposeView();
            base.Dispose(disposing);
        }

        private void _disposeView() => ((MainView)_elementHost.Child).Dispose();
    }
}
