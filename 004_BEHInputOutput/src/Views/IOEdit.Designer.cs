namespace BEHInputOutput.Views
{
    partial class IOEdit
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.dtpCaptureDate = new Telerik.WinControls.UI.RadDateTimePicker();
            this.udVolume = new Telerik.WinControls.UI.RadSpinEditor();
            this.pnlButtons = new Telerik.WinControls.UI.RadPanel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.lblMl = new Telerik.WinControls.UI.RadLabel();
            this.lblMethod = new Telerik.WinControls.UI.RadLabel();
            this.edMethod = new Telerik.WinControls.UI.RadTextBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dtpCaptureDate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udVolume)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlButtons)).BeginInit();
            this.pnlButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lblMl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblMethod)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edMethod)).BeginInit();
            this.SuspendLayout();
            // 
            // dtpCaptureDate
            // 
            this.dtpCaptureDate.CustomFormat = "MM /dd/yyyy hh:mm tt";
            this.dtpCaptureDate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dtpCaptureDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpCaptureDate.Location = new System.Drawing.Point(0, 0);
            this.dtpCaptureDate.Name = "dtpCaptureDate";
            this.dtpCaptureDate.Size = new System.Drawing.Size(233, 20);
            this.dtpCaptureDate.TabIndex = 1;
            this.dtpCaptureDate.TabStop = false;
            this.dtpCaptureDate.Text = "09 /22/2021 12:10 PM";
            this.dtpCaptureDate.Value = new System.DateTime(2021, 9, 22, 12, 10, 54, 195);
            this.dtpCaptureDate.ValueChanged += new System.EventHandler(this.dtpCaptureDate_ValueChanged);
            // 
            // udVolume
            // 
            this.udVolume.Location = new System.Drawing.Point(134, 50);
            this.udVolume.Maximum = new decimal(new int[] {
            5000,
            0,
            0,
            0});
            this.udVolume.Name = "udVolume";
            this.udVolume.Size = new System.Drawing.Size(73, 20);
            this.udVolume.TabIndex = 6;
            this.udVolume.Tag = "";
            this.udVolume.ThousandsSeparator = true;
            this.udVolume.ValueChanged += new System.EventHandler(this.udVolume_ValueChanged);
            this.udVolume.TextChanged += new System.EventHandler(this.udVolume_TextChanged);
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.btnCancel);
            this.pnlButtons.Controls.Add(this.btnOk);
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtons.Location = new System.Drawing.Point(0, 79);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(233, 35);
            this.pnlButtons.TabIndex = 7;
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleDescription = "Close Dialog and discard any unsaved information";
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(146, 6);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Close";
            this.toolTip1.SetToolTip(this.btnCancel, "Close Dialog and discard any unsaved information");
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            this.btnOk.AccessibleDescription = "Make Request";
            this.btnOk.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Enabled = false;
            this.btnOk.Location = new System.Drawing.Point(12, 6);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(110, 23);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "Save Data";
            this.toolTip1.SetToolTip(this.btnOk, "Save information and close dialog");
            this.btnOk.UseVisualStyleBackColor = false;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // lblMl
            // 
            this.lblMl.Location = new System.Drawing.Point(135, 26);
            this.lblMl.Name = "lblMl";
            this.lblMl.Size = new System.Drawing.Size(74, 18);
            this.lblMl.TabIndex = 8;
            this.lblMl.Text = "Volume ml(s):";
            // 
            // lblMethod
            // 
            this.lblMethod.Location = new System.Drawing.Point(12, 26);
            this.lblMethod.Name = "lblMethod";
            this.lblMethod.Size = new System.Drawing.Size(48, 18);
            this.lblMethod.TabIndex = 9;
            this.lblMethod.Text = "Method:";
            // 
            // edMethod
            // 
            this.edMethod.BackColor = System.Drawing.SystemColors.Info;
            this.edMethod.Location = new System.Drawing.Point(12, 50);
            this.edMethod.Name = "edMethod";
            this.edMethod.ReadOnly = true;
            this.edMethod.Size = new System.Drawing.Size(110, 20);
            this.edMethod.TabIndex = 10;
            // 
            // IOEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(233, 114);
            this.Controls.Add(this.edMethod);
            this.Controls.Add(this.lblMethod);
            this.Controls.Add(this.lblMl);
            this.Controls.Add(this.pnlButtons);
            this.Controls.Add(this.udVolume);
            this.Controls.Add(this.dtpCaptureDate);
            this.Name = "IOEdit";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "IOEdit";
            this.Load += new System.EventHandler(this.IOEdit_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dtpCaptureDate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udVolume)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlButtons)).EndInit();
            this.pnlButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.lblMl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblMethod)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edMethod)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Telerik.WinControls.UI.RadDateTimePicker dtpCaptureDate;
        private Telerik.WinControls.UI.RadSpinEditor udVolume;
        private Telerik.WinControls.UI.RadPanel pnlButtons;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private Telerik.WinControls.UI.RadLabel lblMl;
        private Telerik.WinControls.UI.RadLabel lblMethod;
        private Telerik.WinControls.UI.RadTextBox edMethod;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
