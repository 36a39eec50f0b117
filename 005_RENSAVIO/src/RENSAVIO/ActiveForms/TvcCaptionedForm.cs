/*
 * A panel with an optional gradient caption bar docked at the top and a bordered inner frame that
 * fills the rest. `AdjustView` applies `CaptionStyle`: it shows the bar, the frame or neither, and
 * moves child controls between this control and the frame. Setting `CaptionStyle` only stores the
 * value, so `AdjustView` must be called afterwards for it to show. Colors cross the COM boundary
 * as OLE color integers.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using vcActiveForms;


namespace RENSAVIO.ActiveForms {
	[Guid("F1218615-3E5C-4422-8E2F-184C32BC8C9A"),
	ProgId("RENSAVIO.ActiveForms.vcCaptionedForm"),
	ProvideProperty("CaptionedForm vcActiveForms Component","vcCaptionedForm")]
    public class TvcCaptionedForm : TvcBaseForm, IvcCaptionedForm
    {
        #region Module variable definitions

        const string MODULE_NAME = "TvcCaptionedForm";
        #endregion
        private TXCaptionStyle FCaptionStyle = TXCaptionStyle.None;

        public TvcCaptionedForm()
        {
            InitializeComponent();

        }

        #region  Properties
        /// <summary>
        /// Converts through `ColorTranslator` OLE codes. Known system colors map to their
        /// system-color codes, and other colors map to packed RGB integers.
        /// </summary>
        public virtual int CaptionColor1
        {
            get
            {
                return ColorTranslator.ToOle(pnlCaptionBar.GradientColorOne);

            }
            set
            {
                pnlCaptionBar.GradientColorOne = ColorTranslator.FromOle(value);
            }
        }

        public int CaptionColor2
        {
            get
            {
                return ColorTranslator.ToOle(pnlCaptionBar.GradientColorTwo);
            }
            set
            {
                pnlCaptionBar.GradientColorTwo = ColorTranslator.FromOle(value);
            }
        }

        /// <summary>
        /// Plain field access. Assigning a style does not redraw anything until `AdjustView` runs.
        /// </summary>
        public TXCaptionStyle CaptionStyle
        {
            get
            {
                try
                {
                    return FCaptionStyle;
                }
                catch (Exception e)
                {
                    MessageBox.Show("TvcCaptionedForm: Get CaptionStyle :" + e.Message + "  FCaptionStyle not defined");
                    return TXCaptionStyle.None;
                }
            }
            set
            {
                try
                {
                    FCaptionStyle = value;
                }
                catch (Exception e)
                {
                    MessageBox.Show("TvcCaptionedForm: Set CaptionStyle :" + e.Message + "  FCaptionStyle not defined");
                }

            }
        }

        #endregion
        public string Caption
        {

            get
            {
                return pnlCaptionBar.Text;
            }
            set
            {
                pnlCaptionBar.Text = value;
            }
        }

        /// <summary>
        /// Sets the 3D border drawn around the caption bar itself.
        /// </summary>
        public System.Windows.Forms.Border3DStyle BorderStyler
        {
            get
            {
                return pnlCaptionBar.BorderStyle;
            }
            set
            {
                pnlCaptionBar.BorderStyle = value;
            }
        }

        // Change the parent of any controls in the first form (except for frame and form itsself)
        private static void ChangeParent(Control oldp, Control newp)
        {
            // Walks backwards because setting `Parent` removes the control from `oldp.Controls`
            // and shifts the later indices. Each moved control goes to the front, so the moved
            // controls keep their order and dock after the caption bar instead of under it.
            for (int i = oldp.Controls.Count - 1; i >= 0; i -= 1)
            {
                if (oldp.Controls[i] != oldp && oldp.Controls[i] != newp)
                {
                    oldp.Controls[i].Parent = newp;
                    newp.Controls[newp.Controls.Count - 1].BringToFront();
                }
            }
        }

        // Change this form (based on CaptionStyle)
        // This can be overridden in subclasses
        public virtual void AdjustView()
        {
            try
            {

                this.SuspendLayout();
                // `None` and the caption styles pull any children back out of the frame. `Frame`
                // pushes children into it, so switching styles moves controls in both directions.
                switch (FCaptionStyle)
                {
                    case TXCaptionStyle.None:
                        pnlCaptionBar.Visible = false;
                        gboxCaptionFrame.Visible = false;
                        ChangeParent(gboxCaptionFrame, this);
                        break;
                    case TXCaptionStyle.Title:
                    case TXCaptionStyle.Left:
                    case TXCaptionStyle.Right:
                    case TXCaptionStyle.Center:
                        pnlCaptionBar.Visible = true;
                        gboxCaptionFrame.Visible = false;
                        // `Title` draws a flat bar; the other caption styles draw a gradient.
                        pnlCaptionBar.ShowGradient = FCaptionStyle != TXCaptionStyle.Title;
                        pnlCaptionBar.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
                        ChangeParent(gboxCaptionFrame, this);
                        break;
                    case TXCaptionStyle.Frame:
                        pnlCaptionBar.Visible = false;
                        gboxCaptionFrame.Visible = true;
                        // This control is the old parent here, and the frame is excluded as a
                        // target, so the visible caption bar can end up inside the frame.
                        ChangeParent(this, gboxCaptionFrame);
                        break;
                }

            }
            finally
            {
                // In `finally`, so layout is always resumed even if reparenting throws.
                this.Invalidate();
                this.ResumeLayout();
            }
        }


        
        #region Component Designer generated code
        /// <summary>
        /// Public and docked to fill, so subclasses add their content into it.
        /// </summary>
        public System.Windows.Forms.Panel gboxCaptionFrame;
        public LabelGradient pnlCaptionBar;

        private void InitializeComponent()
        {
            this.gboxCaptionFrame = new System.Windows.Forms.Panel();
            this.pnlCaptionBar = new LabelGradient();
            this.SuspendLayout();
            // 
            // gboxCaptionFrame
            // 
            this.gboxCaptionFrame.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.gboxCaptionFrame.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gboxCaptionFrame.Location = new System.Drawing.Point(0, 23);
            this.gboxCaptionFrame.Margin = new System.Windows.Forms.Padding(30);
            this.gboxCaptionFrame.Name = "gboxCaptionFrame";
            this.gboxCaptionFrame.Size = new System.Drawing.Size(592, 389);
            this.gboxCaptionFrame.TabIndex = 4;
            // 
            // pnlCaptionBar
            // 
            this.pnlCaptionBar.BorderStyle = System.Windows.Forms.Border3DStyle.Flat;
            this.pnlCaptionBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlCaptionBar.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pnlCaptionBar.GradientColorOne = System.Drawing.SystemColors.InactiveCaptionText;
            this.pnlCaptionBar.GradientColorTwo = System.Drawing.Color.FromArgb(255, 255, 128);
            this.pnlCaptionBar.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
            this.pnlCaptionBar.Location = new System.Drawing.Point(0, 0);
            this.pnlCaptionBar.Name = "pnlCaptionBar";
            this.pnlCaptionBar.Size = new System.Drawing.Size(592, 23);
            this.pnlCaptionBar.TabIndex = 3;
            this.pnlCaptionBar.Text = "Captioned Form";
            this.pnlCaptionBar.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // vcCaptionedForm
            // 
            this.Controls.Add(this.gboxCaptionFrame);
            this.Controls.Add(this.pnlCaptionBar);
            this.Name = "vcCaptionedForm";
            this.Size = new System.Drawing.Size(592, 412);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
