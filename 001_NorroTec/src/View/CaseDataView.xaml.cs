/*
 * Edits the patient's immunization registry case record, loaded from the server and saved back by
 * its view model.
 */
using NorroTec.Base;
using NorroTec.Repository;
using RENSAVIO.Common.Extensions;

namespace NorroTec.View
{
    public partial class CaseDataView : BaseDialogView
    {
        public CaseDataView()
        {
            InitializeComponent();
        }

        public static void Present(int dfn)
        {
            var view = new CaseDataView { Context = ImmunizationRepo.GetCaseRecord(dfn) };
            view.AttachToProcessMainWindow();
            view.ShowDialog();
        }
    }
}
