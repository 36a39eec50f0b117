/*
 * Shows a long CPT name in a read-only, wrapping text box, and the window closes through its OK
 * button.
 */
using System.Windows;

namespace EAndMWPF.Views
{
    public partial class LongCPTView : Window
    {
        public LongCPTView(string longCptName)
        {
            InitializeComponent();
            txtLongCPT.Text = longCptName;
        }

        [System.Obsolete("Designer use only")]
        public LongCPTView()
        {
            InitializeComponent();
            txtLongCPT.Text = "This is a design-time placeholder for the Long CPT Name text.";
        }
        
        /// <summary>
        /// Closes without setting DialogResult, because the window only displays text.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
