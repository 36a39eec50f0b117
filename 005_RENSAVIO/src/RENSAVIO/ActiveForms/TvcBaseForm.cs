/*
 * A base user control exposed to COM with a late-bound dispatch interface, which the other screen
 * components inherit from. It sets its own scaling and default size, keeps a help-file path, and
 * disposes its component container when disposed explicitly.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Windows.Forms.Design;
using vcActiveForms;

namespace RENSAVIO.ActiveForms {
	/// <summary>
	/// Summary description for TvcBaseForm.
	/// </summary>
	[Guid("BB357352-6AC0-41e3-9785-A4FE272F3571"),
    ProgId("RENSAVIO.ActiveForms.vcBaseForm"),
    ProvideProperty("Base Form vcActiveForms Component","vcBaseForm"),
    ComVisible(true),
    ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class TvcBaseForm : UserControl, IvcBaseForm
	{
		/// <summary>
		/// This is an instance field, so the increment in the constructor affects only this
		/// control's own counter, which reads 1 after construction.
		/// </summary>
		protected int GlobalRefCount = 0;
		const string MODULE_NAME = "TvcBaseForm";
        private Container components = null;
        /// <summary>
        /// Null until assigned; the property stores whatever it is given without checking it.
        /// </summary>
        private string FHelpFile = null;
        public TvcBaseForm()
        {
            InitializeComponent();
            Interlocked.Increment(ref GlobalRefCount);

        }

        #region Properties
        public string HelpFile
        {
            get
            {
                return FHelpFile;
            }
            set
            {
                FHelpFile = value;
            }
        }
        #endregion


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // The container is disposed only when `disposing` is true. A finalizer call skips it
            // and goes straight to the base cleanup.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }


        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // vcBaseForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "vcBaseForm";
            this.Size = new Size(522, 341);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
