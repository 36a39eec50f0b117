/*
 * A captioned panel that embeds one `Form` as a docked child and shows that form's menu as toolbar
 * buttons. `CreateContainedForm` may be called only once per control; a second call throws.
 * Window-text messages sent to this control update the caption bar. The finalizer closes the
 * hosted form if there is one.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Windows.Forms;
using vcActiveForms;


namespace RENSAVIO.ActiveForms {
	[Guid("9056DE4E-57B7-4ae4-8706-CBC6567CFE87"),
    ProgId("RENSAVIO.ActiveForms.vcContainedForm"),
    ProvideProperty("ContainedForm vcActiveForms Component", "vcContainedForm")]
    public class TvcContainedForm : TvcCaptionedForm, IvcContainedForm
    {
        #region Module Variable Definitions
        private const string MODULE_NAME = "TvcContainedForm";
        /// <summary>
        /// The Win32 message that sets a window's text.
        /// </summary>
        private const int WM_SETTEXT = 0xC;
        #endregion

        public TvcContainedForm()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        ~TvcContainedForm()
        {
            if (FContainedForm != null)
                FContainedForm.Close();
        }

        private Form FContainedForm = null;

        protected Form ContainedForm
        {
            get
            {
                return FContainedForm;
            }        
        }


        #region Methods

        /// <summary>
        /// The form is docked to fill, parented to this control, titled with the current caption
        /// and then made visible. Parenting needs a form whose `TopLevel` is false, because
        /// WinForms rejects a top-level form as a child.
        /// </summary>
        public Form CreateContainedForm(ContainedFormClass containedFormClass)
        {
            if (FContainedForm != null)
                throw new Exception("Form already created");
            FContainedForm = containedFormClass;
            FContainedForm.Dock = DockStyle.Fill;
            FContainedForm.TopLevel = false;
            FContainedForm.Parent = this;
            FContainedForm.Text = Caption;
            HelpFile = HelpFile;
            if (FContainedForm.Menu != null)
            {
                // One drop-down button per top menu item, in menu order, showing that item's
                // subitems.
                for (int i = 0; i < FContainedForm.Menu.MenuItems.Count; i++)
                {
                    ToolButtonEx tb = new ToolButtonEx();
                    this.tbMenuBar.Buttons.Add(tb);
                    tb.Text = FContainedForm.Menu.MenuItems[i].Text;
                    tb.DropDownMenu = new ContextMenu();
                    tb.DropDownMenu.MergeMenu(FContainedForm.Menu.MenuItems[i]);
                    tb.Style = ToolBarButtonStyle.DropDownButton;
                }
                tbMenuBar.Show();
            }
            FContainedForm.Visible = true;
            return FContainedForm;
        }

        /// <summary>
        /// Copies the window text into the caption bar.
        /// </summary>
        /// <param name="m"> Windows Message</param>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // `LParam` points to the new text. The caption is copied before the base handler
            // applies it to the window.
            if (m.Msg == WM_SETTEXT)
                this.Caption = Marshal.PtrToStringAuto(m.LParam);
            base.WndProc(ref m);
        }

        #endregion

        /// <summary>
        /// The getter always returns "", and the setter discards the value.
        /// </summary>
        public string FormLayout
        {
            get
            {
                return "";
            }

            set
            {
            }
        }

        #region Component Designer generated code
        //Required designer variable.

        System.Windows.Forms.ToolBar tbMenuBar = new System.Windows.Forms.ToolBar();

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // gboxCaptionFrame
            // 
            this.gboxCaptionFrame.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.gboxCaptionFrame.BackColor = System.Drawing.SystemColors.Control;
            this.gboxCaptionFrame.Location = new System.Drawing.Point(0, 0);
            this.gboxCaptionFrame.Size = new System.Drawing.Size(621, 412);
            // 
            // pnlCaptionBar
            // 
            
            this.pnlCaptionBar.ForeColor = System.Drawing.SystemColors.ControlText;
            this.pnlCaptionBar.Size = new System.Drawing.Size(621, 23);
            this.pnlCaptionBar.Text = "Contained Form";
            // 
            // tbMenuBar
            // 
            this.tbMenuBar.ButtonSize = new System.Drawing.Size(23, 22);
            this.tbMenuBar.DropDownArrows = true;
            this.tbMenuBar.Location = new System.Drawing.Point(0, 23);
            this.tbMenuBar.Name = "tbMenuBar";
            this.tbMenuBar.Size = new System.Drawing.Size(621, 28);
            this.tbMenuBar.TabIndex = 5;
            // 
            // vcContainedForm
            // 
            this.AutoSize = false;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Caption = "Contained Form";
            this.Controls.Add(this.tbMenuBar);
            this.Name = "vcContainedForm";
            this.Size = new System.Drawing.Size(621, 412);
            this.Controls.SetChildIndex(this.gboxCaptionFrame, 0);
            this.Controls.SetChildIndex(this.pnlCaptionBar, 0);
            this.Controls.SetChildIndex(this.tbMenuBar, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }

    /// <summary>
    /// A plain `Form` subclass; it is the only type `CreateContainedForm` accepts.
    /// </summary>
    public class ContainedFormClass : Form
    {
        public ContainedFormClass() : base()
        {

        }
    }

    public class ToolButtonEx : ToolBarButton
    {
        public ToolButtonEx()
            : base()
        {

        }
    }

}
