namespace BEHInputOutput.Views
{
    partial class IOInput
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IOInput));
            this.pnlButtons = new Telerik.WinControls.UI.RadPanel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.pnlMain = new Telerik.WinControls.UI.RadPanel();
            this.pnlType = new Telerik.WinControls.UI.RadPanel();
            this.rbOutput = new Telerik.WinControls.UI.RadRadioButton();
            this.rbIVIntake = new Telerik.WinControls.UI.RadRadioButton();
            this.rbIntake = new Telerik.WinControls.UI.RadRadioButton();
            this.pnlDate = new Telerik.WinControls.UI.RadPanel();
            this.dtpCaptureDate = new Telerik.WinControls.UI.RadDateTimePicker();
            this.pnlValues = new Telerik.WinControls.UI.RadPanel();
            this.gbIntake = new Telerik.WinControls.UI.RadGroupBox();
            this.spIntake = new Telerik.WinControls.UI.RadScrollablePanel();
            this.tbOther = new Telerik.WinControls.UI.RadTextBox();
            this.tbBlood = new Telerik.WinControls.UI.RadTextBox();
            this.tbTFeed = new Telerik.WinControls.UI.RadTextBox();
            this.tbIrrigation = new Telerik.WinControls.UI.RadTextBox();
            this.tbOral = new Telerik.WinControls.UI.RadTextBox();
            this.udBlood = new Telerik.WinControls.UI.RadSpinEditor();
            this.chkBlood = new Telerik.WinControls.UI.RadCheckBox();
            this.udOther = new Telerik.WinControls.UI.RadSpinEditor();
            this.udTFeed = new Telerik.WinControls.UI.RadSpinEditor();
            this.udOral = new Telerik.WinControls.UI.RadSpinEditor();
            this.udIrrigation = new Telerik.WinControls.UI.RadSpinEditor();
            this.chkOther = new Telerik.WinControls.UI.RadCheckBox();
            this.chkTFeed = new Telerik.WinControls.UI.RadCheckBox();
            this.chkOral = new Telerik.WinControls.UI.RadCheckBox();
            this.chkIrrigation = new Telerik.WinControls.UI.RadCheckBox();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblVolumeTotal = new System.Windows.Forms.ToolStripStatusLabel();
            this.btnActivityLog = new System.Windows.Forms.ToolStripDropDownButton();
            this.gbOutput = new Telerik.WinControls.UI.RadGroupBox();
            this.spOutput = new Telerik.WinControls.UI.RadScrollablePanel();
            this.tbUrine = new Telerik.WinControls.UI.RadTextBox();
            this.tbNG = new Telerik.WinControls.UI.RadTextBox();
            this.tbEmesis = new Telerik.WinControls.UI.RadTextBox();
            this.tbFeces = new Telerik.WinControls.UI.RadTextBox();
            this.tbOutOther = new Telerik.WinControls.UI.RadTextBox();
            this.tbDrainage = new Telerik.WinControls.UI.RadTextBox();
            this.tbOutBlood = new Telerik.WinControls.UI.RadTextBox();
            this.udOutBlood = new Telerik.WinControls.UI.RadSpinEditor();
            this.chkOutBlood = new Telerik.WinControls.UI.RadCheckBox();
            this.udDrainage = new Telerik.WinControls.UI.RadSpinEditor();
            this.udOutOther = new Telerik.WinControls.UI.RadSpinEditor();
            this.chkDrainage = new Telerik.WinControls.UI.RadCheckBox();
            this.chkOutOther = new Telerik.WinControls.UI.RadCheckBox();
            this.udFeces = new Telerik.WinControls.UI.RadSpinEditor();
            this.udEmesis = new Telerik.WinControls.UI.RadSpinEditor();
            this.udNG = new Telerik.WinControls.UI.RadSpinEditor();
            this.udUrine = new Telerik.WinControls.UI.RadSpinEditor();
            this.chkFeces = new Telerik.WinControls.UI.RadCheckBox();
            this.chkEmesis = new Telerik.WinControls.UI.RadCheckBox();
            this.chkNG = new Telerik.WinControls.UI.RadCheckBox();
            this.chkUrine = new Telerik.WinControls.UI.RadCheckBox();
            this.gbIVIntake = new Telerik.WinControls.UI.RadGroupBox();
            this.spIVIntake = new Telerik.WinControls.UI.RadScrollablePanel();
            this.tbIVBlood = new Telerik.WinControls.UI.RadTextBox();
            this.tbPiggyBack = new Telerik.WinControls.UI.RadTextBox();
            this.tbAdmixture = new Telerik.WinControls.UI.RadTextBox();
            this.chkIVBlood = new Telerik.WinControls.UI.RadCheckBox();
            this.udIVBlood = new Telerik.WinControls.UI.RadSpinEditor();
            this.chkAdmixture = new Telerik.WinControls.UI.RadCheckBox();
            this.chkPiggyBack = new Telerik.WinControls.UI.RadCheckBox();
            this.udAdmixture = new Telerik.WinControls.UI.RadSpinEditor();
            this.udPiggyBack = new Telerik.WinControls.UI.RadSpinEditor();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pnlButtons)).BeginInit();
            this.pnlButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnlMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlType)).BeginInit();
            this.pnlType.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rbOutput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbIVIntake)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbIntake)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlDate)).BeginInit();
            this.pnlDate.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dtpCaptureDate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlValues)).BeginInit();
            this.pnlValues.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gbIntake)).BeginInit();
            this.gbIntake.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spIntake)).BeginInit();
            this.spIntake.PanelContainer.SuspendLayout();
            this.spIntake.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbOther)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbBlood)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbTFeed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbIrrigation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbOral)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udBlood)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkBlood)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udOther)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udTFeed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udOral)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udIrrigation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkOther)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkTFeed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkOral)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkIrrigation)).BeginInit();
            this.statusStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gbOutput)).BeginInit();
            this.gbOutput.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spOutput)).BeginInit();
            this.spOutput.PanelContainer.SuspendLayout();
            this.spOutput.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbUrine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbNG)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbEmesis)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbFeces)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbOutOther)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbDrainage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbOutBlood)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udOutBlood)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkOutBlood)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udDrainage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udOutOther)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkDrainage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkOutOther)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udFeces)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udEmesis)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udNG)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udUrine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkFeces)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkEmesis)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkNG)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkUrine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbIVIntake)).BeginInit();
            this.gbIVIntake.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spIVIntake)).BeginInit();
            this.spIVIntake.PanelContainer.SuspendLayout();
            this.spIVIntake.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbIVBlood)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbPiggyBack)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbAdmixture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkIVBlood)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udIVBlood)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkAdmixture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPiggyBack)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udAdmixture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udPiggyBack)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.btnCancel);
            this.pnlButtons.Controls.Add(this.btnOk);
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtons.Location = new System.Drawing.Point(0, 249);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(487, 35);
            this.pnlButtons.TabIndex = 0;
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleDescription = "Close Dialog and discard any unsaved information";
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(321, 6);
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
            this.btnOk.Location = new System.Drawing.Point(90, 6);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(199, 23);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "Save Data";
            this.toolTip1.SetToolTip(this.btnOk, "Save information, clear form and allow further data entry");
            this.btnOk.UseVisualStyleBackColor = false;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // pnlMain
            // 
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(0, 0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(487, 249);
            this.pnlMain.TabIndex = 1;
            // 
            // pnlType
            // 
            this.pnlType.Controls.Add(this.rbOutput);
            this.pnlType.Controls.Add(this.rbIVIntake);
            this.pnlType.Controls.Add(this.rbIntake);
            this.pnlType.Controls.Add(this.pnlDate);
            this.pnlType.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlType.Location = new System.Drawing.Point(0, 0);
            this.pnlType.Name = "pnlType";
            this.pnlType.Size = new System.Drawing.Size(153, 249);
            this.pnlType.TabIndex = 2;
            // 
            // rbOutput
            // 
            this.rbOutput.Location = new System.Drawing.Point(12, 130);
            this.rbOutput.Name = "rbOutput";
            this.rbOutput.Size = new System.Drawing.Size(56, 18);
            this.rbOutput.TabIndex = 6;
            this.rbOutput.Tag = "3";
            this.rbOutput.Text = "Output";
            this.rbOutput.ToggleStateChanging += new Telerik.WinControls.UI.StateChangingEventHandler(this.rbType_ToggleStateChanging);
            this.rbOutput.ToggleStateChanged += new Telerik.WinControls.UI.StateChangedEventHandler(this.rbType_ToggleStateChanged);
            // 
            // rbIVIntake
            // 
            this.rbIVIntake.Location = new System.Drawing.Point(12, 86);
            this.rbIVIntake.Name = "rbIVIntake";
            this.rbIVIntake.Size = new System.Drawing.Size(64, 18);
            this.rbIVIntake.TabIndex = 5;
            this.rbIVIntake.Tag = "2";
            this.rbIVIntake.Text = "IV Intake";
            this.rbIVIntake.ToggleStateChanging += new Telerik.WinControls.UI.StateChangingEventHandler(this.rbType_ToggleStateChanging);
            this.rbIVIntake.ToggleStateChanged += new Telerik.WinControls.UI.StateChangedEventHandler(this.rbType_ToggleStateChanged);
            // 
            // rbIntake
            // 
            this.rbIntake.Location = new System.Drawing.Point(12, 44);
            this.rbIntake.Name = "rbIntake";
            this.rbIntake.Size = new System.Drawing.Size(51, 18);
            this.rbIntake.TabIndex = 4;
            this.rbIntake.Tag = "1";
            this.rbIntake.Text = "Intake";
            this.rbIntake.ToggleStateChanging += new Telerik.WinControls.UI.StateChangingEventHandler(this.rbType_ToggleStateChanging);
            this.rbIntake.ToggleStateChanged += new Telerik.WinControls.UI.StateChangedEventHandler(this.rbType_ToggleStateChanged);
            // 
            // pnlDate
            // 
            this.pnlDate.Controls.Add(this.dtpCaptureDate);
            this.pnlDate.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlDate.Location = new System.Drawing.Point(0, 0);
            this.pnlDate.Name = "pnlDate";
            this.pnlDate.Size = new System.Drawing.Size(153, 21);
            this.pnlDate.TabIndex = 3;
            // 
            // dtpCaptureDate
            // 
            this.dtpCaptureDate.CustomFormat = "MM /dd/yyyy HH:mm";
            this.dtpCaptureDate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dtpCaptureDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpCaptureDate.Location = new System.Drawing.Point(0, 0);
            this.dtpCaptureDate.Name = "dtpCaptureDate";
            this.dtpCaptureDate.Size = new System.Drawing.Size(153, 21);
            this.dtpCaptureDate.TabIndex = 0;
            this.dtpCaptureDate.TabStop = false;
            this.dtpCaptureDate.Text = "09 /22/2021 12:10";
            this.toolTip1.SetToolTip(this.dtpCaptureDate, "Capture Date/Time");
            this.dtpCaptureDate.Value = new System.DateTime(2021, 9, 22, 12, 10, 54, 195);
            this.dtpCaptureDate.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.dtpCaptureDate_ValueChanging);
            this.dtpCaptureDate.Closing += new Telerik.WinControls.UI.RadPopupClosingEventHandler(this.dtpCaptureDate_Closing);
            this.dtpCaptureDate.Validating += new System.ComponentModel.CancelEventHandler(this.dtpCaptureDate_Validating);
            // 
            // pnlValues
            // 
            this.pnlValues.Controls.Add(this.gbIntake);
            this.pnlValues.Controls.Add(this.statusStrip1);
            this.pnlValues.Controls.Add(this.gbOutput);
            this.pnlValues.Controls.Add(this.gbIVIntake);
            this.pnlValues.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlValues.Location = new System.Drawing.Point(153, 0);
            this.pnlValues.Name = "pnlValues";
            this.pnlValues.Size = new System.Drawing.Size(334, 249);
            this.pnlValues.TabIndex = 3;
            this.pnlValues.Text = "<=== Select a type";
            // 
            // gbIntake
            // 
            this.gbIntake.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this.gbIntake.Controls.Add(this.spIntake);
            this.gbIntake.HeaderText = "Intake Type and Value  (in milliliter(s))";
            this.gbIntake.Location = new System.Drawing.Point(0, 0);
            this.gbIntake.Name = "gbIntake";
            this.gbIntake.Size = new System.Drawing.Size(234, 202);
            this.gbIntake.TabIndex = 0;
            this.gbIntake.Text = "Intake Type and Value  (in milliliter(s))";
            this.gbIntake.Visible = false;
            // 
            // spIntake
            // 
            this.spIntake.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spIntake.Location = new System.Drawing.Point(2, 18);
            this.spIntake.Name = "spIntake";
            // 
            // spIntake.PanelContainer
            // 
            this.spIntake.PanelContainer.Controls.Add(this.tbOther);
            this.spIntake.PanelContainer.Controls.Add(this.tbBlood);
            this.spIntake.PanelContainer.Controls.Add(this.tbTFeed);
            this.spIntake.PanelContainer.Controls.Add(this.tbIrrigation);
            this.spIntake.PanelContainer.Controls.Add(this.tbOral);
            this.spIntake.PanelContainer.Controls.Add(this.udBlood);
            this.spIntake.PanelContainer.Controls.Add(this.chkBlood);
            this.spIntake.PanelContainer.Controls.Add(this.udOther);
            this.spIntake.PanelContainer.Controls.Add(this.udTFeed);
            this.spIntake.PanelContainer.Controls.Add(this.udOral);
            this.spIntake.PanelContainer.Controls.Add(this.udIrrigation);
            this.spIntake.PanelContainer.Controls.Add(this.chkOther);
            this.spIntake.PanelContainer.Controls.Add(this.chkTFeed);
            this.spIntake.PanelContainer.Controls.Add(this.chkOral);
            this.spIntake.PanelContainer.Controls.Add(this.chkIrrigation);
            this.spIntake.PanelContainer.Size = new System.Drawing.Size(228, 163);
            this.spIntake.Size = new System.Drawing.Size(230, 182);
            this.spIntake.TabIndex = 8;
            // 
            // tbOther
            // 
            this.tbOther.Enabled = false;
            this.tbOther.Location = new System.Drawing.Point(203, 133);
            this.tbOther.MaxLength = 60;
            this.tbOther.Name = "tbOther";
            this.tbOther.NullText = "Comment";
            this.tbOther.ShowNullText = true;
            this.tbOther.Size = new System.Drawing.Size(100, 20);
            this.tbOther.TabIndex = 70;
            this.tbOther.Tag = "OTHER";
            this.tbOther.MouseHover += new System.EventHandler(this.textbox_MouseHover);
            // 
            // tbBlood
            // 
            this.tbBlood.Enabled = false;
            this.tbBlood.Location = new System.Drawing.Point(203, 107);
            this.tbBlood.MaxLength = 60;
            this.tbBlood.Name = "tbBlood";
            this.tbBlood.NullText = "Comment";
            this.tbBlood.ShowNullText = true;
            this.tbBlood.Size = new System.Drawing.Size(100, 20);
            this.tbBlood.TabIndex = 55;
            this.tbBlood.Tag = "BLOOD";
            this.tbBlood.Visible = false;
            this.tbBlood.MouseHover += new System.EventHandler(this.textbox_MouseHover);
            // 
            // tbTFeed
            // 
            this.tbTFeed.Enabled = false;
            this.tbTFeed.Location = new System.Drawing.Point(203, 81);
            this.tbTFeed.MaxLength = 60;
            this.tbTFeed.Name = "tbTFeed";
            this.tbTFeed.NullText = "Comment";
            this.tbTFeed.ShowNullText = true;
            this.tbTFeed.Size = new System.Drawing.Size(100, 20);
            this.tbTFeed.TabIndex = 40;
            this.tbTFeed.Tag = "TUBE FEEDING";
            this.tbTFeed.MouseHover += new System.EventHandler(this.textbox_MouseHover);
            // 
            // tbIrrigation
            // 
            this.tbIrrigation.Enabled = false;
            this.tbIrrigation.Location = new System.Drawing.Point(203, 29);
            this.tbIrrigation.MaxLength = 60;
            this.tbIrrigation.Name = "tbIrrigation";
            this.tbIrrigation.NullText = "Comment";
            this.tbIrrigation.ShowNullText = true;
            this.tbIrrigation.Size = new System.Drawing.Size(100, 20);
            this.tbIrrigation.TabIndex = 10;
            this.tbIrrigation.Tag = "IRRIGATION";
            this.tbIrrigation.MouseHover += new System.EventHandler(this.textbox_MouseHover);
            // 
            // tbOral
            // 
            this.tbOral.Enabled = false;
            this.tbOral.Location = new System.Drawing.Point(203, 55);
            this.tbOral.MaxLength = 60;
            this.tbOral.Name = "tbOral";
            this.tbOral.NullText = "Comment";
            this.tbOral.ShowNullText = true;
            this.tbOral.Size = new System.Drawing.Size(100, 20);
            this.tbOral.TabIndex = 25;
            this.tbOral.Tag = "PO";
            this.tbOral.MouseHover += new System.EventHandler(this.textbox_MouseHover);
            // 
            // udBlood
            // 
            this.udBlood.Enabled = false;
            this.udBlood.Location = new System.Drawing.Point(116, 107);
            this.udBlood.Maximum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.udBlood.Name = "udBlood";
            this.udBlood.Size = new System.Drawing.Size(73, 20);
            this.udBlood.TabIndex = 50;
            this.udBlood.Tag = "BLOOD";
            this.udBlood.ThousandsSeparator = true;
            this.udBlood.Visible = false;
            this.udBlood.ValueChanged += new System.EventHandler(this.Value_Changed);
            // 
            // chkBlood
            // 
            this.chkBlood.Location = new System.Drawing.Point(6, 109);
            this.chkBlood.Name = "chkBlood";
            this.chkBlood.Size = new System.Drawing.Size(49, 18);
            this.chkBlood.TabIndex = 45;
            this.chkBlood.Tag = "BLOOD";
            this.chkBlood.Text = "Blood";
            this.chkBlood.Visible = false;
            this.chkBlood.CheckStateChanged += new System.EventHandler(this.chkBlood_CheckStateChanged);
            // 
            // udOther
            // 
            this.udOther.Enabled = false;
            this.udOther.Location = new System.Drawing.Point(116, 133);
            this.udOther.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.udOther.Name = "udOther";
            this.udOther.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.udOther.ShowUpDownButtons = false;
            this.udOther.Size = new System.Drawing.Size(58, 20);
            this.udOther.TabIndex = 65;
            this.udOther.Tag = "OTHER";
            this.udOther.ValueChanged += new System.EventHandler(this.Value_Changed);
            this.udOther.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.Value_Changing);
            // 
            // udTFeed
            // 
            this.udTFeed.Enabled = false;
            this.udTFeed.Location = new System.Drawing.Point(116, 81);
            this.udTFeed.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.udTFeed.Name = "udTFeed";
            this.udTFeed.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.udTFeed.ShowUpDownButtons = false;
            this.udTFeed.Size = new System.Drawing.Size(58, 20);
            this.udTFeed.TabIndex = 35;
            this.udTFeed.Tag = "TUBE FEEDING";
            this.udTFeed.ThousandsSeparator = true;
            this.udTFeed.ValueChanged += new System.EventHandler(this.Value_Changed);
            // 
            // udOral
            // 
            this.udOral.Enabled = false;
            this.udOral.Location = new System.Drawing.Point(116, 55);
            this.udOral.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.udOral.Name = "udOral";
            this.udOral.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.udOral.ShowUpDownButtons = false;
            this.udOral.Size = new System.Drawing.Size(58, 20);
            this.udOral.TabIndex = 20;
            this.udOral.Tag = "PO";
            this.udOral.ThousandsSeparator = true;
            this.udOral.ValueChanged += new System.EventHandler(this.Value_Changed);
            // 
            // udIrrigation
            // 
            this.udIrrigation.Enabled = false;
            this.udIrrigation.Location = new System.Drawing.Point(116, 29);
            this.udIrrigation.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.udIrrigation.Name = "udIrrigation";
            this.udIrrigation.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.udIrrigation.ShowUpDownButtons = false;
            this.udIrrigation.Size = new System.Drawing.Size(58, 20);
            this.udIrrigation.TabIndex = 5;
            this.udIrrigation.Tag = "IRRIGATION";
            this.udIrrigation.ThousandsSeparator = true;
            this.udIrrigation.ValueChanged += new System.EventHandler(this.Value_Changed);
            this.udIrrigation.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.Value_Changing);
            // 
            // chkOther
            // 
            this.chkOther.Location = new System.Drawing.Point(6, 135);
            this.chkOther.Name = "chkOther";
            this.chkOther.Size = new System.Drawing.Size(49, 18);
            this.chkOther.TabIndex = 60;
            this.chkOther.Text = "Other";
            this.chkOther.CheckStateChanged += new System.EventHandler(this.chkOther_CheckStateChanged);
            // 
            // chkTFeed
            // 
            this.chkTFeed.Location = new System.Drawing.Point(6, 83);
            this.chkTFeed.Name = "chkTFeed";
            this.chkTFeed.Size = new System.Drawing.Size(88, 18);
            this.chkTFeed.TabIndex = 30;
            this.chkTFeed.Text = "Tube Feeding";
            this.chkTFeed.CheckStateChanged += new System.EventHandler(this.chkTFeed_CheckStateChanged);
            // 
            // chkOral
            // 
            this.chkOral.Location = new System.Drawing.Point(6, 57);
            this.chkOral.Name = "chkOral";
            this.chkOral.Size = new System.Drawing.Size(41, 18);
            this.chkOral.TabIndex = 15;
            this.chkOral.Text = "Oral";
            this.chkOral.CheckStateChanged += new System.EventHandler(this.chkOral_CheckStateChanged);
            // 
            // chkIrrigation
            // 
            this.chkIrrigation.Location = new System.Drawing.Point(6, 31);
            this.chkIrrigation.Name = "chkIrrigation";
            this.chkIrrigation.Size = new System.Drawing.Size(66, 18);
            this.chkIrrigation.TabIndex = 1;
            this.chkIrrigation.Text = "Irrigation";
            this.chkIrrigation.CheckStateChanged += new System.EventHandler(this.chkIrrigation_CheckStateChanged);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.lblVolumeTotal,
            this.btnActivityLog});
            this.statusStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.statusStrip1.Location = new System.Drawing.Point(0, 227);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(334, 22);
            this.statusStrip1.SizingGrip = false;
            this.statusStrip1.TabIndex = 2;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.AutoSize = false;
            this.toolStripStatusLabel1.BackColor = System.Drawing.Color.Gainsboro;
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(125, 17);
            this.toolStripStatusLabel1.Text = "Volume Total:";
            // 
            // lblVolumeTotal
            // 
            this.lblVolumeTotal.AutoSize = false;
            this.lblVolumeTotal.BackColor = System.Drawing.Color.LightSkyBlue;
            this.lblVolumeTotal.Name = "lblVolumeTotal";
            this.lblVolumeTotal.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblVolumeTotal.Size = new System.Drawing.Size(60, 17);
            this.lblVolumeTotal.Text = "0";
            this.lblVolumeTotal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnActivityLog
            // 
            this.btnActivityLog.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.btnActivityLog.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnActivityLog.Enabled = false;
            this.btnActivityLog.Image = ((System.Drawing.Image)(resources.GetObject("btnActivityLog.Image")));
            this.btnActivityLog.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnActivityLog.Name = "btnActivityLog";
            this.btnActivityLog.ShowDropDownArrow = false;
            this.btnActivityLog.Size = new System.Drawing.Size(74, 20);
            this.btnActivityLog.Text = "Activity Log";
            this.btnActivityLog.Click += new System.EventHandler(this.btnActivityLog_Click);
            // 
            // gbOutput
            // 
            this.gbOutput.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this.gbOutput.Controls.Add(this.spOutput);
            this.gbOutput.HeaderText = "Output Type and Value (in milliliter(s))";
            this.gbOutput.Location = new System.Drawing.Point(9, -20);
            this.gbOutput.Name = "gbOutput";
            this.gbOutput.Size = new System.Drawing.Size(234, 304);
            this.gbOutput.TabIndex = 1;
            this.gbOutput.Text = "Output Type and Value (in milliliter(s))";
            this.gbOutput.Visible = false;
            // 
            // spOutput
            // 
            this.spOutput.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spOutput.Location = new System.Drawing.Point(2, 18);
            this.spOutput.Name = "spOutput";
            // 
            // spOutput.PanelContainer
            // 
            this.spOutput.PanelContainer.Controls.Add(this.tbUrine);
            this.spOutput.PanelContainer.Controls.Add(this.tbNG);
            this.spOutput.PanelContainer.Controls.Add(this.tbEmesis);
            this.spOutput.PanelContainer.Controls.Add(this.tbFeces);
            this.spOutput.PanelContainer.Controls.Add(this.tbOutOther);
            this.spOutput.PanelContainer.Controls.Add(this.tbDrainage);
            this.spOutput.PanelContainer.Controls.Add(this.tbOutBlood);
            this.spOutput.PanelContainer.Controls.Add(this.udOutBlood);
            this.spOutput.PanelContainer.Controls.Add(this.chkOutBlood);
            this.spOutput.PanelContainer.Controls.Add(this.udDrainage);
            this.spOutput.PanelContainer.Controls.Add(this.udOutOther);
            this.spOutput.PanelContainer.Controls.Add(this.chkDrainage);
            this.spOutput.PanelContainer.Controls.Add(this.chkOutOther);
            this.spOutput.PanelContainer.Controls.Add(this.udFeces);
            this.spOutput.PanelContainer.Controls.Add(this.udEmesis);
            this.spOutput.PanelContainer.Controls.Add(this.udNG);
            this.spOutput.PanelContainer.Controls.Add(this.udUrine);
            this.spOutput.PanelContainer.Controls.Add(this.chkFeces);
            this.spOutput.PanelContainer.Controls.Add(this.chkEmesis);
            this.spOutput.PanelContainer.Controls.Add(this.chkNG);
            this.spOutput.PanelContainer.Controls.Add(this.chkUrine);
            this.spOutput.PanelContainer.Size = new System.Drawing.Size(228, 265);
            this.spOutput.Size = new System.Drawing.Size(230, 284);
            this.spOutput.TabIndex = 12;
            // 
            // tbUrine
            // 
            this.tbUrine.Enabled = false;
            this.tbUrine.Location = new System.Drawing.Point(209, 13);
            this.tbUrine.MaxLength = 60;
            this.tbUrine.Name = "tbUrine";
            this.tbUrine.NullText = "Comment";
            this.tbUrine.ShowNullText = true;
            this.tbUrine.Size = new System.Drawing.Size(100, 20);
            this.tbUrine.TabIndex = 10;
            this.tbUrine.Tag = "URINE";
            this.tbUrine.MouseHover += new System.EventHandler(this.textbox_MouseHover);
            // 
            // tbNG
            // 
            this.tbNG.Enabled = false;
            this.tbNG.Location = new System.Drawing.Point(209, 39);
            this.tbNG.MaxLength = 60;
            this.tbNG.Name = "tbNG";
            this.tbNG.NullText = "Comment";
            this.tbNG.ShowNullText = true;
            this.tbNG.Size = new System.Drawing.Size(100, 20);
            this.tbNG.TabIndex = 25;
            this.tbNG.Tag = "N/G";
            this.tbNG.MouseHover += new System.EventHandler(this.textbox_MouseHover);
            // 
            // tbEmesis
            // 
            this.tbEmesis.Enabled = false;
            this.tbEmesis.Location = new System.Drawing.Point(209, 65);
            this.tbEmesis.MaxLength = 60;
            this.tbEmesis.Name = "tbEmesis";
            this.tbEmesis.NullText = "Comment";
            this.tbEmesis.ShowNullText = true;
            this.tbEmesis.Size = new System.Drawing.Size(100, 20);
            this.tbEmesis.TabIndex = 40;
            this.tbEmesis.Tag = "EMESIS";
            this.tbEmesis.MouseHover += new System.EventHandler(this.textbox_MouseHover);
            // 
            // tbFeces
            // 
            this.tbFeces.Enabled = false;
            this.tbFeces.Location = new System.Drawing.Point(209, 91);
            this.tbFeces.MaxLength = 60;
            this.tbFeces.Name = "tbFeces";
            this.tbFeces.NullText = "Comment";
            this.tbFeces.ShowNullText = true;
            this.tbFeces.Size = new System.Drawing.Size(100, 20);
            this.tbFeces.TabIndex = 55;
            this.tbFeces.Tag = "FECES";
            this.tbFeces.MouseHover += new System.EventHandler(this.textbox_MouseHover);
            // 
            // tbOutOther
            // 
            this.tbOutOther.Enabled = false;
            this.tbOutOther.Location = new System.Drawing.Point(209, 169);
            this.tbOutOther.MaxLength = 60;
            this.tbOutOther.Name = "tbOutOther";
            this.tbOutOther.NullText = "Comment";
            this.tbOutOther.ShowNullText = true;
            this.tbOutOther.Size = new System.Drawing.Size(100, 20);
            this.tbOutOther.TabIndex = 100;
            this.tbOutOther.Tag = "OTHER";
            this.tbOutOther.MouseHover += new System.EventHandler(this.textbox_MouseHover);
            // 
            // tbDrainage
            // 
            this.tbDrainage.Enabled = false;
            this.tbDrainage.Location = new System.Drawing.Point(209, 117);
            this.tbDrainage.MaxLength = 60;
            this.tbDrainage.Name = "tbDrainage";
            this.tbDrainage.NullText = "Comment";
            this.tbDrainage.ShowNullText = true;
            this.tbDrainage.Size = new System.Drawing.Size(100, 20);
            this.tbDrainage.TabIndex = 70;
            this.tbDrainage.Tag = "DRAINAGE";
            this.tbDrainage.MouseHover += new System.EventHandler(this.textbox_MouseHover);
            // 
            // tbOutBlood
            // 
            this.tbOutBlood.Enabled = false;
            this.tbOutBlood.Location = new System.Drawing.Point(209, 143);
            this.tbOutBlood.MaxLength = 60;
            this.tbOutBlood.Name = "tbOutBlood";
            this.tbOutBlood.NullText = "Comment";
            this.tbOutBlood.ShowNullText = true;
            this.tbOutBlood.Size = new System.Drawing.Size(100, 20);
            this.tbOutBlood.TabIndex = 85;
            this.tbOutBlood.Tag = "BLOOD";
            this.tbOutBlood.MouseHover += new System.EventHandler(this.textbox_MouseHover);
            // 
            // udOutBlood
            // 
            this.udOutBlood.Enabled = false;
            this.udOutBlood.Location = new System.Drawing.Point(122, 143);
            this.udOutBlood.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.udOutBlood.Name = "udOutBlood";
            this.udOutBlood.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.udOutBlood.ShowUpDownButtons = false;
            this.udOutBlood.Size = new System.Drawing.Size(73, 20);
            this.udOutBlood.TabIndex = 80;
            this.udOutBlood.Tag = "BLOOD";
            this.udOutBlood.ThousandsSeparator = true;
            this.udOutBlood.ValueChanged += new System.EventHandler(this.Value_Changed);
            // 
            // chkOutBlood
            // 
            this.chkOutBlood.Location = new System.Drawing.Point(12, 145);
            this.chkOutBlood.Name = "chkOutBlood";
            this.chkOutBlood.Size = new System.Drawing.Size(49, 18);
            this.chkOutBlood.TabIndex = 75;
            this.chkOutBlood.Tag = "BLOOD";
            this.chkOutBlood.Text = "Blood";
            this.chkOutBlood.CheckStateChanged += new System.EventHandler(this.chkOutBlood_CheckStateChanged);
            // 
            // udDrainage
            // 
            this.udDrainage.Enabled = false;
            this.udDrainage.Location = new System.Drawing.Point(122, 117);
            this.udDrainage.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.udDrainage.Name = "udDrainage";
            this.udDrainage.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.udDrainage.ShowUpDownButtons = false;
            this.udDrainage.Size = new System.Drawing.Size(73, 20);
            this.udDrainage.TabIndex = 65;
            this.udDrainage.Tag = "DRAINAGE";
            this.udDrainage.ThousandsSeparator = true;
            this.udDrainage.ValueChanged += new System.EventHandler(this.Value_Changed);
            // 
            // udOutOther
            // 
            this.udOutOther.Enabled = false;
            this.udOutOther.Location = new System.Drawing.Point(122, 169);
            this.udOutOther.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.udOutOther.Name = "udOutOther";
            this.udOutOther.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.udOutOther.ShowUpDownButtons = false;
            this.udOutOther.Size = new System.Drawing.Size(73, 20);
            this.udOutOther.TabIndex = 95;
            this.udOutOther.Tag = "OTHER";
            this.udOutOther.ThousandsSeparator = true;
            this.udOutOther.ValueChanged += new System.EventHandler(this.Value_Changed);
            // 
            // chkDrainage
            // 
            this.chkDrainage.Location = new System.Drawing.Point(12, 119);
            this.chkDrainage.Name = "chkDrainage";
            this.chkDrainage.Size = new System.Drawing.Size(65, 18);
            this.chkDrainage.TabIndex = 60;
            this.chkDrainage.Tag = "DRAINAGE";
            this.chkDrainage.Text = "Drainage";
            this.chkDrainage.CheckStateChanged += new System.EventHandler(this.chkDrainage_CheckStateChanged);
            // 
            // chkOutOther
            // 
            this.chkOutOther.Location = new System.Drawing.Point(12, 171);
            this.chkOutOther.Name = "chkOutOther";
            this.chkOutOther.Size = new System.Drawing.Size(49, 18);
            this.chkOutOther.TabIndex = 90;
            this.chkOutOther.Tag = "OTHER";
            this.chkOutOther.Text = "Other";
            this.chkOutOther.CheckStateChanged += new System.EventHandler(this.chkOutOther_CheckStateChanged);
            // 
            // udFeces
            // 
            this.udFeces.Enabled = false;
            this.udFeces.Location = new System.Drawing.Point(122, 91);
            this.udFeces.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.udFeces.Name = "udFeces";
            this.udFeces.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.udFeces.ShowUpDownButtons = false;
            this.udFeces.Size = new System.Drawing.Size(73, 20);
            this.udFeces.TabIndex = 50;
            this.udFeces.Tag = "FECES";
            this.udFeces.ThousandsSeparator = true;
            this.udFeces.ValueChanged += new System.EventHandler(this.Value_Changed);
            // 
            // udEmesis
            // 
            this.udEmesis.Enabled = false;
            this.udEmesis.Location = new System.Drawing.Point(122, 65);
            this.udEmesis.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.udEmesis.Name = "udEmesis";
            this.udEmesis.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.udEmesis.ShowUpDownButtons = false;
            this.udEmesis.Size = new System.Drawing.Size(73, 20);
            this.udEmesis.TabIndex = 35;
            this.udEmesis.Tag = "EMESIS";
            this.udEmesis.ThousandsSeparator = true;
            this.udEmesis.ValueChanged += new System.EventHandler(this.Value_Changed);
            // 
            // udNG
            // 
            this.udNG.Enabled = false;
            this.udNG.Location = new System.Drawing.Point(122, 39);
            this.udNG.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.udNG.Name = "udNG";
            this.udNG.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.udNG.ShowUpDownButtons = false;
            this.udNG.Size = new System.Drawing.Size(73, 20);
            this.udNG.TabIndex = 20;
            this.udNG.Tag = "N/G";
            this.udNG.ThousandsSeparator = true;
            this.udNG.ValueChanged += new System.EventHandler(this.Value_Changed);
            // 
            // udUrine
            // 
            this.udUrine.Enabled = false;
            this.udUrine.Location = new System.Drawing.Point(122, 13);
            this.udUrine.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.udUrine.Name = "udUrine";
            this.udUrine.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.udUrine.ShowUpDownButtons = false;
            this.udUrine.Size = new System.Drawing.Size(73, 20);
            this.udUrine.TabIndex = 5;
            this.udUrine.Tag = "URINE";
            this.udUrine.ThousandsSeparator = true;
            this.udUrine.ValueChanged += new System.EventHandler(this.Value_Changed);
            // 
            // chkFeces
            // 
            this.chkFeces.Location = new System.Drawing.Point(12, 93);
            this.chkFeces.Name = "chkFeces";
            this.chkFeces.Size = new System.Drawing.Size(48, 18);
            this.chkFeces.TabIndex = 45;
            this.chkFeces.Tag = "FECES";
            this.chkFeces.Text = "Feces";
            this.chkFeces.CheckStateChanged += new System.EventHandler(this.chkFeces_CheckStateChanged);
            // 
            // chkEmesis
            // 
            this.chkEmesis.Location = new System.Drawing.Point(12, 67);
            this.chkEmesis.Name = "chkEmesis";
            this.chkEmesis.Size = new System.Drawing.Size(54, 18);
            this.chkEmesis.TabIndex = 30;
            this.chkEmesis.Tag = "EMESIS";
            this.chkEmesis.Text = "Emesis";
            this.chkEmesis.CheckStateChanged += new System.EventHandler(this.chkEmesis_CheckStateChanged);
            // 
            // chkNG
            // 
            this.chkNG.Location = new System.Drawing.Point(12, 41);
            this.chkNG.Name = "chkNG";
            this.chkNG.Size = new System.Drawing.Size(41, 18);
            this.chkNG.TabIndex = 15;
            this.chkNG.Tag = "N/G";
            this.chkNG.Text = "N/G";
            this.chkNG.CheckStateChanged += new System.EventHandler(this.chkNG_CheckStateChanged);
            // 
            // chkUrine
            // 
            this.chkUrine.Location = new System.Drawing.Point(12, 15);
            this.chkUrine.Name = "chkUrine";
            this.chkUrine.Size = new System.Drawing.Size(47, 18);
            this.chkUrine.TabIndex = 1;
            this.chkUrine.Tag = "URINE";
            this.chkUrine.Text = "Urine";
            this.chkUrine.CheckStateChanged += new System.EventHandler(this.chkUrine_CheckStateChanged);
            // 
            // gbIVIntake
            // 
            this.gbIVIntake.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this.gbIVIntake.Controls.Add(this.spIVIntake);
            this.gbIVIntake.HeaderText = "IV Type and Value  (in milliliter(s))";
            this.gbIVIntake.Location = new System.Drawing.Point(239, 7);
            this.gbIVIntake.Name = "gbIVIntake";
            this.gbIVIntake.Size = new System.Drawing.Size(302, 181);
            this.gbIVIntake.TabIndex = 1;
            this.gbIVIntake.Text = "IV Type and Value  (in milliliter(s))";
            this.gbIVIntake.Visible = false;
            // 
            // spIVIntake
            // 
            this.spIVIntake.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spIVIntake.Location = new System.Drawing.Point(2, 18);
            this.spIVIntake.Name = "spIVIntake";
            // 
            // spIVIntake.PanelContainer
            // 
            this.spIVIntake.PanelContainer.Controls.Add(this.tbIVBlood);
            this.spIVIntake.PanelContainer.Controls.Add(this.tbPiggyBack);
            this.spIVIntake.PanelContainer.Controls.Add(this.tbAdmixture);
            this.spIVIntake.PanelContainer.Controls.Add(this.chkIVBlood);
            this.spIVIntake.PanelContainer.Controls.Add(this.udIVBlood);
            this.spIVIntake.PanelContainer.Controls.Add(this.chkAdmixture);
            this.spIVIntake.PanelContainer.Controls.Add(this.chkPiggyBack);
            this.spIVIntake.PanelContainer.Controls.Add(this.udAdmixture);
            this.spIVIntake.PanelContainer.Controls.Add(this.udPiggyBack);
            this.spIVIntake.PanelContainer.Size = new System.Drawing.Size(296, 142);
            this.spIVIntake.Size = new System.Drawing.Size(298, 161);
            this.spIVIntake.TabIndex = 10;
            // 
            // tbIVBlood
            // 
            this.tbIVBlood.Enabled = false;
            this.tbIVBlood.Location = new System.Drawing.Point(209, 107);
            this.tbIVBlood.Name = "tbIVBlood";
            this.tbIVBlood.NullText = "Comment";
            this.tbIVBlood.ShowNullText = true;
            this.tbIVBlood.Size = new System.Drawing.Size(100, 20);
            this.tbIVBlood.TabIndex = 40;
            this.tbIVBlood.Tag = "BLOOD";
            this.tbIVBlood.MouseHover += new System.EventHandler(this.textbox_MouseHover);
            // 
            // tbPiggyBack
            // 
            this.tbPiggyBack.Enabled = false;
            this.tbPiggyBack.Location = new System.Drawing.Point(208, 74);
            this.tbPiggyBack.Name = "tbPiggyBack";
            this.tbPiggyBack.NullText = "Comment";
            this.tbPiggyBack.ShowNullText = true;
            this.tbPiggyBack.Size = new System.Drawing.Size(100, 20);
            this.tbPiggyBack.TabIndex = 25;
            this.tbPiggyBack.Tag = "PIGGYBACK";
            this.tbPiggyBack.MouseHover += new System.EventHandler(this.textbox_MouseHover);
            // 
            // tbAdmixture
            // 
            this.tbAdmixture.Enabled = false;
            this.tbAdmixture.Location = new System.Drawing.Point(208, 41);
            this.tbAdmixture.Name = "tbAdmixture";
            this.tbAdmixture.NullText = "Comment";
            this.tbAdmixture.ShowNullText = true;
            this.tbAdmixture.Size = new System.Drawing.Size(100, 20);
            this.tbAdmixture.TabIndex = 10;
            this.tbAdmixture.Tag = "ADMIXTURE";
            this.tbAdmixture.MouseHover += new System.EventHandler(this.textbox_MouseHover);
            // 
            // chkIVBlood
            // 
            this.chkIVBlood.Location = new System.Drawing.Point(11, 109);
            this.chkIVBlood.Name = "chkIVBlood";
            this.chkIVBlood.Size = new System.Drawing.Size(96, 18);
            this.chkIVBlood.TabIndex = 30;
            this.chkIVBlood.Text = "Blood Products";
            this.chkIVBlood.CheckStateChanged += new System.EventHandler(this.chkIVBlood_CheckStateChanged);
            // 
            // udIVBlood
            // 
            this.udIVBlood.Enabled = false;
            this.udIVBlood.Location = new System.Drawing.Point(121, 107);
            this.udIVBlood.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.udIVBlood.Name = "udIVBlood";
            this.udIVBlood.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.udIVBlood.ShowUpDownButtons = false;
            this.udIVBlood.Size = new System.Drawing.Size(73, 20);
            this.udIVBlood.TabIndex = 35;
            this.udIVBlood.Tag = "BLOOD";
            this.udIVBlood.ThousandsSeparator = true;
            this.udIVBlood.ValueChanged += new System.EventHandler(this.Value_Changed);
            // 
            // chkAdmixture
            // 
            this.chkAdmixture.Location = new System.Drawing.Point(11, 43);
            this.chkAdmixture.Name = "chkAdmixture";
            this.chkAdmixture.Size = new System.Drawing.Size(72, 18);
            this.chkAdmixture.TabIndex = 1;
            this.chkAdmixture.Text = "Admixture";
            this.chkAdmixture.CheckStateChanged += new System.EventHandler(this.chkAdmixture_CheckStateChanged);
            // 
            // chkPiggyBack
            // 
            this.chkPiggyBack.Location = new System.Drawing.Point(11, 76);
            this.chkPiggyBack.Name = "chkPiggyBack";
            this.chkPiggyBack.Size = new System.Drawing.Size(71, 18);
            this.chkPiggyBack.TabIndex = 15;
            this.chkPiggyBack.Text = "PiggyBack";
            this.chkPiggyBack.CheckStateChanged += new System.EventHandler(this.chkPiggyBack_CheckStateChanged);
            // 
            // udAdmixture
            // 
            this.udAdmixture.Enabled = false;
            this.udAdmixture.Location = new System.Drawing.Point(121, 41);
            this.udAdmixture.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.udAdmixture.Name = "udAdmixture";
            this.udAdmixture.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.udAdmixture.ShowUpDownButtons = false;
            this.udAdmixture.Size = new System.Drawing.Size(73, 20);
            this.udAdmixture.TabIndex = 5;
            this.udAdmixture.Tag = "ADMIXTURE";
            this.udAdmixture.ThousandsSeparator = true;
            this.udAdmixture.ValueChanged += new System.EventHandler(this.Value_Changed);
            // 
            // udPiggyBack
            // 
            this.udPiggyBack.Enabled = false;
            this.udPiggyBack.Location = new System.Drawing.Point(121, 74);
            this.udPiggyBack.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.udPiggyBack.Name = "udPiggyBack";
            this.udPiggyBack.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.udPiggyBack.ShowUpDownButtons = false;
            this.udPiggyBack.Size = new System.Drawing.Size(73, 20);
            this.udPiggyBack.TabIndex = 20;
            this.udPiggyBack.Tag = "PIGGYBACK";
            this.udPiggyBack.ThousandsSeparator = true;
            this.udPiggyBack.ValueChanged += new System.EventHandler(this.Value_Changed);
            // 
            // IOInput
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(487, 284);
            this.Controls.Add(this.pnlValues);
            this.Controls.Add(this.pnlType);
            this.Controls.Add(this.pnlMain);
            this.Controls.Add(this.pnlButtons);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "IOInput";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Enter Patient Input/Output Values";
            this.Load += new System.EventHandler(this.IOInput_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pnlButtons)).EndInit();
            this.pnlButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pnlMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlType)).EndInit();
            this.pnlType.ResumeLayout(false);
            this.pnlType.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rbOutput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbIVIntake)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbIntake)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlDate)).EndInit();
            this.pnlDate.ResumeLayout(false);
            this.pnlDate.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dtpCaptureDate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlValues)).EndInit();
            this.pnlValues.ResumeLayout(false);
            this.pnlValues.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gbIntake)).EndInit();
            this.gbIntake.ResumeLayout(false);
            this.spIntake.PanelContainer.ResumeLayout(false);
            this.spIntake.PanelContainer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spIntake)).EndInit();
            this.spIntake.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tbOther)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbBlood)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbTFeed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbIrrigation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbOral)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udBlood)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkBlood)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udOther)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udTFeed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udOral)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udIrrigation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkOther)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkTFeed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkOral)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkIrrigation)).EndInit();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gbOutput)).EndInit();
            this.gbOutput.ResumeLayout(false);
            this.spOutput.PanelContainer.ResumeLayout(false);
            this.spOutput.PanelContainer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spOutput)).EndInit();
            this.spOutput.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tbUrine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbNG)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbEmesis)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbFeces)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbOutOther)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbDrainage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbOutBlood)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udOutBlood)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkOutBlood)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udDrainage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udOutOther)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkDrainage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkOutOther)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udFeces)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udEmesis)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udNG)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udUrine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkFeces)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkEmesis)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkNG)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkUrine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbIVIntake)).EndInit();
            this.gbIVIntake.ResumeLayout(false);
            this.spIVIntake.PanelContainer.ResumeLayout(false);
            this.spIVIntake.PanelContainer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spIVIntake)).EndInit();
            this.spIVIntake.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tbIVBlood)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbPiggyBack)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbAdmixture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkIVBlood)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udIVBlood)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkAdmixture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPiggyBack)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udAdmixture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udPiggyBack)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Telerik.WinControls.UI.RadPanel pnlButtons;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private Telerik.WinControls.UI.RadPanel pnlMain;
        private Telerik.WinControls.UI.RadPanel pnlType;
        private Telerik.WinControls.UI.RadPanel pnlDate;
        private Telerik.WinControls.UI.RadDateTimePicker dtpCaptureDate;
        private Telerik.WinControls.UI.RadPanel pnlValues;
        private Telerik.WinControls.UI.RadRadioButton rbOutput;
        private Telerik.WinControls.UI.RadRadioButton rbIVIntake;
        private Telerik.WinControls.UI.RadRadioButton rbIntake;
        private Telerik.WinControls.UI.RadGroupBox gbIntake;
        private Telerik.WinControls.UI.RadSpinEditor udOther;
        private Telerik.WinControls.UI.RadSpinEditor udTFeed;
        private Telerik.WinControls.UI.RadSpinEditor udOral;
        private Telerik.WinControls.UI.RadSpinEditor udIrrigation;
        private Telerik.WinControls.UI.RadCheckBox chkOther;
        private Telerik.WinControls.UI.RadCheckBox chkTFeed;
        private Telerik.WinControls.UI.RadCheckBox chkOral;
        private Telerik.WinControls.UI.RadCheckBox chkIrrigation;
        private Telerik.WinControls.UI.RadGroupBox gbIVIntake;
        private Telerik.WinControls.UI.RadSpinEditor udPiggyBack;
        private Telerik.WinControls.UI.RadSpinEditor udAdmixture;
        private Telerik.WinControls.UI.RadCheckBox chkPiggyBack;
        private Telerik.WinControls.UI.RadCheckBox chkAdmixture;
        private Telerik.WinControls.UI.RadGroupBox gbOutput;
        private Telerik.WinControls.UI.RadSpinEditor udFeces;
        private Telerik.WinControls.UI.RadSpinEditor udEmesis;
        private Telerik.WinControls.UI.RadSpinEditor udNG;
        private Telerik.WinControls.UI.RadSpinEditor udUrine;
        private Telerik.WinControls.UI.RadCheckBox chkFeces;
        private Telerik.WinControls.UI.RadCheckBox chkEmesis;
        private Telerik.WinControls.UI.RadCheckBox chkNG;
        private Telerik.WinControls.UI.RadCheckBox chkUrine;
        private Telerik.WinControls.UI.RadSpinEditor udDrainage;
        private Telerik.WinControls.UI.RadSpinEditor udOutOther;
        private Telerik.WinControls.UI.RadCheckBox chkDrainage;
        private Telerik.WinControls.UI.RadCheckBox chkOutOther;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripStatusLabel lblVolumeTotal;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ToolStripDropDownButton btnActivityLog;
        private Telerik.WinControls.UI.RadScrollablePanel spIntake;
        private Telerik.WinControls.UI.RadScrollablePanel spOutput;
        private Telerik.WinControls.UI.RadSpinEditor udOutBlood;
        private Telerik.WinControls.UI.RadCheckBox chkOutBlood;
        private System.Windows.Forms.DateTimePicker dateTimePicker1;
        private Telerik.WinControls.UI.RadSpinEditor udBlood;
        private Telerik.WinControls.UI.RadCheckBox chkBlood;
        private Telerik.WinControls.UI.RadScrollablePanel spIVIntake;
        private Telerik.WinControls.UI.RadCheckBox chkIVBlood;
        private Telerik.WinControls.UI.RadSpinEditor udIVBlood;
        private Telerik.WinControls.UI.RadTextBox tbOral;
        private Telerik.WinControls.UI.RadTextBox tbTFeed;
        private Telerik.WinControls.UI.RadTextBox tbIrrigation;
        private Telerik.WinControls.UI.RadTextBox tbOther;
        private Telerik.WinControls.UI.RadTextBox tbBlood;
        private Telerik.WinControls.UI.RadTextBox tbIVBlood;
        private Telerik.WinControls.UI.RadTextBox tbPiggyBack;
        private Telerik.WinControls.UI.RadTextBox tbAdmixture;
        private Telerik.WinControls.UI.RadTextBox tbEmesis;
        private Telerik.WinControls.UI.RadTextBox tbFeces;
        private Telerik.WinControls.UI.RadTextBox tbOutOther;
        private Telerik.WinControls.UI.RadTextBox tbDrainage;
        private Telerik.WinControls.UI.RadTextBox tbOutBlood;
        private Telerik.WinControls.UI.RadTextBox tbUrine;
        private Telerik.WinControls.UI.RadTextBox tbNG;
    }
}
