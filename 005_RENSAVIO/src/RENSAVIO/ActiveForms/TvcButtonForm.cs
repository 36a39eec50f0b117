/*
 * A panel that acts as a push button. It shows a sunken 3D border while held and raises `Click`
 * when the left button is released inside it. `MouseDown` captures the mouse and sets `Down`.
 * `MouseMove` tracks hover while idle and, while pressed, raises or sinks the border as the
 * pointer leaves or re-enters. `MouseUp` releases capture and decides whether to click. The three
 * private flags carry this state from one mouse event to the next.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using vcActiveForms;

namespace RENSAVIO.ActiveForms
{
    [Guid("F1258DC2-5591-4203-9D18-F35DB3ABFE3F"),
    ProgId("RENSAVIO.ActiveForms.vcButtonForm"),
    ProvideProperty("ButtonForm vcActiveForms Component", "vcButtonForm")]
    public class TvcButtonForm : TvcBaseForm, IvcButtonForm
    {
        #region Module Variable Definitions
        private const string MODULE_NAME = "TvcButtonForm";

        /// <summary>
        /// True from a left-button press until the matching release.
        /// </summary>
        private bool FCaptured = false;
        private bool FDown = false;
        /// <summary>
        /// Hover state, updated by `MouseMove` only while no press is in progress.
        /// </summary>
        private bool FOverButton = false;
        protected BorderStyle FBorderStyle;

        public TvcButtonForm()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties


        public string Caption
        {
            get
            {
                return this.Text;
            }
            set
            {
                this.Text = value;
            }
        }

        private bool Down
        {
            get
            {
                return FDown;
            }
            set
            {
                // Only a real change does anything. It resets `FOverButton`, so the next move
                // re-evaluates hover, and it swaps the border between `Fixed3D` and `None`.
                if (FDown != value)
                {
                    FDown = value;
                    FOverButton = false;
                    if (FDown)
                        pnlButton.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
                    else
                        pnlButton.BorderStyle = System.Windows.Forms.BorderStyle.None;
                    pnlButton.Invalidate();
                }
            }
        }

        #endregion


        #region Methods
        private void pnlButton_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Raises this control's own `MouseUp` for outside listeners before the press state is
            // handled.
            base.OnMouseUp(e);
            if (FCaptured)
            {
                FCaptured = false;
                pnlButton.Capture = false;
                this.Down = false;
                // For example, pressing, dragging outside and releasing there gives no click.
                if (pnlButton.ClientRectangle.Contains(new Point(e.X, e.Y)))
                    this.OnClick(e);
                // Re-runs hover tracking now that `FCaptured` is false. If the pointer is still
                // inside, it becomes hovered and capture is taken again.
                this.pnlButton_MouseMove(sender, e);
            }
        }

        private void pnlButton_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            TextRenderer.DrawText(e.Graphics, Caption, Font, pnlButton.ClientRectangle, ForeColor);
        }

        private void pnlButton_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // `e.X` and `e.Y` are panel client coordinates, so this tests whether the pointer is
            // over the panel.
            bool InRect = pnlButton.ClientRectangle.Contains(new Point(e.X, e.Y));
            if (!FCaptured)
            {
                if (InRect != FOverButton)
                {
                    FOverButton = InRect;
                    pnlButton.Invalidate();
                    if (FOverButton)
                        pnlButton.Capture = true;
                    else
                        pnlButton.Capture = false;
                }
            }
            else if (FDown != InRect)
                this.Down = !FDown;
        }

        private void pnlButton_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Only the left button starts a press; other buttons just pass the event on.
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                FOverButton = false;
                FCaptured = true;
                this.Down = true;
                pnlButton.Capture = true;
            }
        }
        private void pnlButton_Click(object sender, System.EventArgs e)
        {
            // The panel's own `Click` is forwarded only when the panel is enabled and no left-button
            // press is in progress; that press is clicked by the direct `OnClick` in the mouse-up
            // handler.
            if (pnlButton.Enabled && !FCaptured)
                base.OnClick(e);
        }
        #endregion

        #region Component Designer generated code
        public System.Windows.Forms.Panel pnlButton;

        private void InitializeComponent()
        {
            this.pnlButton = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // pnlButton
            // 
            this.pnlButton.AccessibleDescription = "Main Button";
            this.pnlButton.AccessibleName = "";
            this.pnlButton.BackColor = System.Drawing.SystemColors.Control;
            this.pnlButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlButton.Location = new System.Drawing.Point(0, 0);
            this.pnlButton.Name = "pnlButton";
            this.pnlButton.Padding = new System.Windows.Forms.Padding(10);
            this.pnlButton.Size = new System.Drawing.Size(200, 104);
            this.pnlButton.TabIndex = 0;
            this.pnlButton.TabStop = true;
            this.pnlButton.Click += new System.EventHandler(this.pnlButton_Click);
            this.pnlButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnlButton_MouseDown);
            this.pnlButton.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pnlButton_MouseMove);
            this.pnlButton.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlButton_Paint);
            this.pnlButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pnlButton_MouseUp);
            // 
            // vcButtonForm
            // 
            this.Controls.Add(this.pnlButton);
            this.HelpFile = "";
            this.Name = MODULE_NAME;
            this.Size = new System.Drawing.Size(200, 104);
            this.ResumeLayout(false);

        }

        #endregion


    }

}
