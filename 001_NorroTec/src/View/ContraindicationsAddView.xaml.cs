/*
 * Adds a contraindication for the patient: a vaccine chosen through the vaccine search and a
 * reason. Saved tells the caller whether one was stored.
 */
using NorroTec.Base;
using NorroTec.Util;
using NorroTec.ViewModel;

namespace NorroTec.View
{
    public partial class ContraindicationsAddView : BaseDialogView
    {
        private readonly ContraindicationsAddViewModel _vm;

        public ContraindicationsAddView(DesignSettings ds)
        {
            InitializeComponent();
            _vm = new ContraindicationsAddViewModel(ds);
            Context = _vm;
        }

        public bool Saved => !_vm.Canceled;
    }
}
