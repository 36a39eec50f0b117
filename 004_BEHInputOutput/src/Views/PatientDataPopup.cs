/*
 * The toolbar button's popup: a window showing the intake/output panel (PatientData) for the
 * current patient, which loads itself when shown.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BEHInputOutput.Views
{
    public class PatientDataPopup : Form
    {
        private readonly PatientData pd;

        public PatientDataPopup()
        {
            Text = "Patient Intake/Output";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(1000, 600);
            pd = new PatientData { TopLevel = false, FormBorderStyle = FormBorderStyle.None, Dock = DockStyle.Fill };
            Controls.Add(pd);
            pd.Show();
        }
    }
}
