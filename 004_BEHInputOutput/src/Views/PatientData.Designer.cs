namespace BEHInputOutput.Views
{
    partial class PatientData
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn1 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn2 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.TableViewDefinition tableViewDefinition1 = new Telerik.WinControls.UI.TableViewDefinition();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PatientData));
            this.radSplitContainer1 = new Telerik.WinControls.UI.RadSplitContainer();
            this.splitPanel1 = new Telerik.WinControls.UI.SplitPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.grdPatientIOView = new Telerik.WinControls.UI.RadGridView();
            this.panel3 = new System.Windows.Forms.Panel();
            this.lblTotals = new System.Windows.Forms.Label();
            this.pnlLower = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.panel7 = new System.Windows.Forms.Panel();
            this.btnAddIO = new System.Windows.Forms.Button();
            this.pnlIntervals = new System.Windows.Forms.Panel();
            this.rbAdmission = new Telerik.WinControls.UI.RadRadioButton();
            this.rb24hrs = new Telerik.WinControls.UI.RadRadioButton();
            this.rb12hrs = new Telerik.WinControls.UI.RadRadioButton();
            this.rb8hrs = new Telerik.WinControls.UI.RadRadioButton();
            this.pnlLowerLeft = new System.Windows.Forms.Panel();
            this.panel8 = new System.Windows.Forms.Panel();
            this.panel6 = new System.Windows.Forms.Panel();
            this.lblInterval = new System.Windows.Forms.Label();
            this.pnlComponent = new System.Windows.Forms.Panel();
            this.tsApp = new System.Windows.Forms.ToolStrip();
            this.tsAppInfo = new System.Windows.Forms.ToolStripTextBox();
            this.tsAppMenu = new System.Windows.Forms.ToolStripDropDownButton();
            this.tsbSettings = new System.Windows.Forms.ToolStripButton();
            this.lblComponent = new System.Windows.Forms.Label();
            this.splitPanel2 = new Telerik.WinControls.UI.SplitPanel();
            this.pnlChartWF = new System.Windows.Forms.Panel();
            this.elementHost = new System.Windows.Forms.Integration.ElementHost();
            this.panel2 = new System.Windows.Forms.Panel();
            this.radProgressBar1 = new Telerik.WinControls.UI.RadProgressBar();
            this.button1 = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.cmGridTotals = new Telerik.WinControls.UI.RadContextMenu(this.components);
            this.mnuEnterIO = new Telerik.WinControls.UI.RadMenuItem();
            this.radMenuSeparatorItem1 = new Telerik.WinControls.UI.RadMenuSeparatorItem();
            this.mnuGridTotalRefresh = new Telerik.WinControls.UI.RadMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.radSplitContainer1)).BeginInit();
            this.radSplitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitPanel1)).BeginInit();
            this.splitPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdPatientIOView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdPatientIOView.MasterTemplate)).BeginInit();
            this.panel3.SuspendLayout();
            this.pnlLower.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel7.SuspendLayout();
            this.pnlIntervals.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rbAdmission)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rb24hrs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rb12hrs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rb8hrs)).BeginInit();
            this.pnlLowerLeft.SuspendLayout();
            this.panel6.SuspendLayout();
            this.pnlComponent.SuspendLayout();
            this.tsApp.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitPanel2)).BeginInit();
            this.splitPanel2.SuspendLayout();
            this.pnlChartWF.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radProgressBar1)).BeginInit();
            this.SuspendLayout();
            // 
            // radSplitContainer1
            // 
            this.radSplitContainer1.Controls.Add(this.splitPanel1);
            this.radSplitContainer1.Controls.Add(this.splitPanel2);
            this.radSplitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.radSplitContainer1.EnableCollapsing = true;
            this.radSplitContainer1.Location = new System.Drawing.Point(0, 0);
            this.radSplitContainer1.Name = "radSplitContainer1";
            this.radSplitContainer1.RootElement.MinSize = new System.Drawing.Size(25, 25);
            this.radSplitContainer1.Size = new System.Drawing.Size(663, 312);
            this.radSplitContainer1.SplitterWidth = 8;
            this.radSplitContainer1.TabIndex = 0;
            this.radSplitContainer1.TabStop = false;
            this.radSplitContainer1.UseSplitterButtons = true;
            // 
            // splitPanel1
            // 
            this.splitPanel1.Collapsed = true;
            this.splitPanel1.Controls.Add(this.panel1);
            this.splitPanel1.Controls.Add(this.pnlLower);
            this.splitPanel1.Location = new System.Drawing.Point(0, 0);
            this.splitPanel1.Name = "splitPanel1";
            this.splitPanel1.RootElement.MinSize = new System.Drawing.Size(25, 25);
            this.splitPanel1.Size = new System.Drawing.Size(202, 312);
            this.splitPanel1.SizeInfo.AutoSizeScale = new System.Drawing.SizeF(-0.1919575F, 0F);
            this.splitPanel1.SizeInfo.SplitterCorrection = new System.Drawing.Size(-128, 0);
            this.splitPanel1.TabIndex = 0;
            this.splitPanel1.TabStop = false;
            this.splitPanel1.Text = "splitPanel1";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.grdPatientIOView);
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 158);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(202, 154);
            this.panel1.TabIndex = 1;
            // 
            // grdPatientIOView
            // 
            this.grdPatientIOView.AutoSizeRows = true;
            this.grdPatientIOView.BackColor = System.Drawing.SystemColors.Control;
            this.grdPatientIOView.Cursor = System.Windows.Forms.Cursors.Default;
            this.grdPatientIOView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdPatientIOView.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.grdPatientIOView.ForeColor = System.Drawing.Color.Black;
            this.grdPatientIOView.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.grdPatientIOView.Location = new System.Drawing.Point(0, 19);
            // 
            // 
            // 
            this.grdPatientIOView.MasterTemplate.AllowColumnChooser = false;
            this.grdPatientIOView.MasterTemplate.AllowColumnReorder = false;
            this.grdPatientIOView.MasterTemplate.AllowColumnResize = false;
            this.grdPatientIOView.MasterTemplate.AllowDragToGroup = false;
            this.grdPatientIOView.MasterTemplate.AllowRowResize = false;
            this.grdPatientIOView.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            gridViewTextBoxColumn1.EnableExpressionEditor = false;
            gridViewTextBoxColumn1.HeaderText = "Type";
            gridViewTextBoxColumn1.HeaderTextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            gridViewTextBoxColumn1.Name = "colType";
            gridViewTextBoxColumn1.Width = 101;
            gridViewTextBoxColumn2.DataType = typeof(decimal);
            gridViewTextBoxColumn2.EnableExpressionEditor = false;
            gridViewTextBoxColumn2.FormatString = "{0:n0}";
            gridViewTextBoxColumn2.HeaderText = "Volume";
            gridViewTextBoxColumn2.Name = "colVolume";
            gridViewTextBoxColumn2.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            gridViewTextBoxColumn2.Width = 101;
            this.grdPatientIOView.MasterTemplate.Columns.AddRange(new Telerik.WinControls.UI.GridViewDataColumn[] {
            gridViewTextBoxColumn1,
            gridViewTextBoxColumn2});
            this.grdPatientIOView.MasterTemplate.EnableGrouping = false;
            this.grdPatientIOView.MasterTemplate.EnableSorting = false;
            this.grdPatientIOView.MasterTemplate.ShowFilteringRow = false;
            this.grdPatientIOView.MasterTemplate.ShowRowHeaderColumn = false;
            this.grdPatientIOView.MasterTemplate.ViewDefinition = tableViewDefinition1;
            this.grdPatientIOView.Name = "grdPatientIOView";
            this.grdPatientIOView.ReadOnly = true;
            this.grdPatientIOView.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.grdPatientIOView.ShowGroupPanel = false;
            this.grdPatientIOView.Size = new System.Drawing.Size(202, 135);
            this.grdPatientIOView.TabIndex = 2;
            this.grdPatientIOView.ViewCellFormatting += new Telerik.WinControls.UI.CellFormattingEventHandler(this.MasterTemplate_ViewCellFormatting);
            this.grdPatientIOView.ContextMenuOpening += new Telerik.WinControls.UI.ContextMenuOpeningEventHandler(this.grdPatientIOView_ContextMenuOpening);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.lblTotals);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(202, 19);
            this.panel3.TabIndex = 0;
            // 
            // lblTotals
            // 
            this.lblTotals.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTotals.Location = new System.Drawing.Point(0, 0);
            this.lblTotals.Name = "lblTotals";
            this.lblTotals.Size = new System.Drawing.Size(202, 19);
            this.lblTotals.TabIndex = 0;
            this.lblTotals.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlLower
            // 
            this.pnlLower.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlLower.Controls.Add(this.panel4);
            this.pnlLower.Controls.Add(this.pnlLowerLeft);
            this.pnlLower.Controls.Add(this.pnlComponent);
            this.pnlLower.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlLower.Location = new System.Drawing.Point(0, 0);
            this.pnlLower.Name = "pnlLower";
            this.pnlLower.Size = new System.Drawing.Size(202, 158);
            this.pnlLower.TabIndex = 1;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.panel7);
            this.panel4.Controls.Add(this.pnlIntervals);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Location = new System.Drawing.Point(0, 45);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(198, 109);
            this.panel4.TabIndex = 1;
            // 
            // panel7
            // 
            this.panel7.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel7.Controls.Add(this.btnAddIO);
            this.panel7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel7.Location = new System.Drawing.Point(103, 0);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(95, 109);
            this.panel7.TabIndex = 1;
            // 
            // btnAddIO
            // 
            this.btnAddIO.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnAddIO.Location = new System.Drawing.Point(0, 0);
            this.btnAddIO.Name = "btnAddIO";
            this.btnAddIO.Size = new System.Drawing.Size(91, 105);
            this.btnAddIO.TabIndex = 0;
            this.btnAddIO.Text = "Click To Enter I/O";
            this.btnAddIO.UseVisualStyleBackColor = true;
            this.btnAddIO.Click += new System.EventHandler(this.btnAddIO_Click);
            // 
            // pnlIntervals
            // 
            this.pnlIntervals.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.pnlIntervals.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlIntervals.Controls.Add(this.rbAdmission);
            this.pnlIntervals.Controls.Add(this.rb24hrs);
            this.pnlIntervals.Controls.Add(this.rb12hrs);
            this.pnlIntervals.Controls.Add(this.rb8hrs);
            this.pnlIntervals.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlIntervals.Location = new System.Drawing.Point(0, 0);
            this.pnlIntervals.Name = "pnlIntervals";
            this.pnlIntervals.Size = new System.Drawing.Size(103, 109);
            this.pnlIntervals.TabIndex = 0;
            // 
            // rbAdmission
            // 
            this.rbAdmission.Location = new System.Drawing.Point(19, 80);
            this.rbAdmission.Name = "rbAdmission";
            this.rbAdmission.Size = new System.Drawing.Size(72, 18);
            this.rbAdmission.TabIndex = 7;
            this.rbAdmission.Tag = "-1";
            this.rbAdmission.Text = "Admission";
            this.rbAdmission.CheckStateChanged += new System.EventHandler(this.rbInterval_CheckStateChanged);
            this.rbAdmission.ToolTipTextNeeded += new Telerik.WinControls.ToolTipTextNeededEventHandler(this.rbhrs_ToolTipTextNeeded);
            // 
            // rb24hrs
            // 
            this.rb24hrs.Location = new System.Drawing.Point(19, 55);
            this.rb24hrs.Name = "rb24hrs";
            this.rb24hrs.Size = new System.Drawing.Size(65, 18);
            this.rb24hrs.TabIndex = 6;
            this.rb24hrs.TabStop = false;
            this.rb24hrs.Tag = "24";
            this.rb24hrs.Text = "24 Hours";
            this.rb24hrs.CheckStateChanged += new System.EventHandler(this.rbInterval_CheckStateChanged);
            this.rb24hrs.ToolTipTextNeeded += new Telerik.WinControls.ToolTipTextNeededEventHandler(this.rbhrs_ToolTipTextNeeded);
            // 
            // rb12hrs
            // 
            this.rb12hrs.Location = new System.Drawing.Point(19, 32);
            this.rb12hrs.Name = "rb12hrs";
            this.rb12hrs.Size = new System.Drawing.Size(65, 18);
            this.rb12hrs.TabIndex = 5;
            this.rb12hrs.TabStop = false;
            this.rb12hrs.Tag = "12";
            this.rb12hrs.Text = "12 Hours";
            this.rb12hrs.CheckStateChanged += new System.EventHandler(this.rbInterval_CheckStateChanged);
            this.rb12hrs.ToolTipTextNeeded += new Telerik.WinControls.ToolTipTextNeededEventHandler(this.rbhrs_ToolTipTextNeeded);
            // 
            // rb8hrs
            // 
            this.rb8hrs.Location = new System.Drawing.Point(19, 8);
            this.rb8hrs.Name = "rb8hrs";
            this.rb8hrs.Size = new System.Drawing.Size(59, 18);
            this.rb8hrs.TabIndex = 4;
            this.rb8hrs.TabStop = false;
            this.rb8hrs.Tag = "8";
            this.rb8hrs.Text = "8 Hours";
            this.rb8hrs.CheckStateChanged += new System.EventHandler(this.rbInterval_CheckStateChanged);
            this.rb8hrs.ToolTipTextNeeded += new Telerik.WinControls.ToolTipTextNeededEventHandler(this.rbhrs_ToolTipTextNeeded);
            // 
            // pnlLowerLeft
            // 
            this.pnlLowerLeft.Controls.Add(this.panel8);
            this.pnlLowerLeft.Controls.Add(this.panel6);
            this.pnlLowerLeft.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlLowerLeft.Location = new System.Drawing.Point(0, 29);
            this.pnlLowerLeft.Name = "pnlLowerLeft";
            this.pnlLowerLeft.Size = new System.Drawing.Size(198, 16);
            this.pnlLowerLeft.TabIndex = 0;
            // 
            // panel8
            // 
            this.panel8.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel8.Location = new System.Drawing.Point(103, 0);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(95, 16);
            this.panel8.TabIndex = 1;
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.lblInterval);
            this.panel6.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel6.Location = new System.Drawing.Point(0, 0);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(103, 16);
            this.panel6.TabIndex = 0;
            // 
            // lblInterval
            // 
            this.lblInterval.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.lblInterval.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblInterval.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInterval.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblInterval.Location = new System.Drawing.Point(0, 0);
            this.lblInterval.Name = "lblInterval";
            this.lblInterval.Size = new System.Drawing.Size(103, 16);
            this.lblInterval.TabIndex = 1;
            this.lblInterval.Text = "Interval";
            this.lblInterval.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlComponent
            // 
            this.pnlComponent.AutoSize = true;
            this.pnlComponent.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.pnlComponent.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlComponent.Controls.Add(this.tsApp);
            this.pnlComponent.Controls.Add(this.lblComponent);
            this.pnlComponent.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlComponent.Location = new System.Drawing.Point(0, 0);
            this.pnlComponent.Name = "pnlComponent";
            this.pnlComponent.Size = new System.Drawing.Size(198, 29);
            this.pnlComponent.TabIndex = 2;
            // 
            // tsApp
            // 
            this.tsApp.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsApp.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsAppInfo,
            this.tsAppMenu,
            this.tsbSettings});
            this.tsApp.Location = new System.Drawing.Point(0, 0);
            this.tsApp.Name = "tsApp";
            this.tsApp.Size = new System.Drawing.Size(194, 25);
            this.tsApp.TabIndex = 1;
            this.tsApp.Text = "toolStrip1";
            this.tsApp.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tsApp_MouseDown);
            // 
            // tsAppInfo
            // 
            this.tsAppInfo.BackColor = System.Drawing.Color.SteelBlue;
            this.tsAppInfo.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.tsAppInfo.Name = "tsAppInfo";
            this.tsAppInfo.Size = new System.Drawing.Size(130, 25);
            this.tsAppInfo.Text = "Patient Intake/Output";
            // 
            // tsAppMenu
            // 
            this.tsAppMenu.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsAppMenu.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsAppMenu.Image = ((System.Drawing.Image)(resources.GetObject("tsAppMenu.Image")));
            this.tsAppMenu.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsAppMenu.Name = "tsAppMenu";
            this.tsAppMenu.Size = new System.Drawing.Size(29, 22);
            this.tsAppMenu.Text = "Tools";
            this.tsAppMenu.Visible = false;
            // 
            // tsbSettings
            // 
            this.tsbSettings.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsbSettings.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbSettings.Image = ((System.Drawing.Image)(resources.GetObject("tsbSettings.Image")));
            this.tsbSettings.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbSettings.Name = "tsbSettings";
            this.tsbSettings.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.tsbSettings.Size = new System.Drawing.Size(23, 22);
            this.tsbSettings.Text = "toolStripButton1";
            this.tsbSettings.ToolTipText = "Change user settings";
            this.tsbSettings.Visible = false;
            this.tsbSettings.Click += new System.EventHandler(this.tsbSettings_Click);
            // 
            // lblComponent
            // 
            this.lblComponent.AutoSize = true;
            this.lblComponent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblComponent.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.lblComponent.Location = new System.Drawing.Point(0, 0);
            this.lblComponent.Name = "lblComponent";
            this.lblComponent.Size = new System.Drawing.Size(120, 13);
            this.lblComponent.TabIndex = 0;
            this.lblComponent.Text = "Patient Intake/Output";
            this.lblComponent.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblComponent.Visible = false;
            // 
            // splitPanel2
            // 
            this.splitPanel2.Controls.Add(this.pnlChartWF);
            this.splitPanel2.Controls.Add(this.panel2);
            this.splitPanel2.Location = new System.Drawing.Point(0, 0);
            this.splitPanel2.Name = "splitPanel2";
            this.splitPanel2.RootElement.MinSize = new System.Drawing.Size(25, 25);
            this.splitPanel2.Size = new System.Drawing.Size(663, 312);
            this.splitPanel2.SizeInfo.AutoSizeScale = new System.Drawing.SizeF(0.1919575F, 0F);
            this.splitPanel2.SizeInfo.SplitterCorrection = new System.Drawing.Size(128, 0);
            this.splitPanel2.TabIndex = 1;
            this.splitPanel2.TabStop = false;
            this.splitPanel2.Text = "splitPanel2";
            // 
            // pnlChartWF
            // 
            this.pnlChartWF.Controls.Add(this.elementHost);
            this.pnlChartWF.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlChartWF.Location = new System.Drawing.Point(0, 0);
            this.pnlChartWF.Name = "pnlChartWF";
            this.pnlChartWF.Size = new System.Drawing.Size(663, 268);
            this.pnlChartWF.TabIndex = 2;
            // 
            // elementHost
            // 
            this.elementHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementHost.Location = new System.Drawing.Point(0, 0);
            this.elementHost.Name = "elementHost";
            this.elementHost.Size = new System.Drawing.Size(663, 268);
            this.elementHost.TabIndex = 0;
            this.elementHost.Child = null;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.radProgressBar1);
            this.panel2.Controls.Add(this.button1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 268);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(663, 44);
            this.panel2.TabIndex = 1;
            this.panel2.Visible = false;
            // 
            // radProgressBar1
            // 
            this.radProgressBar1.Location = new System.Drawing.Point(201, 10);
            this.radProgressBar1.Name = "radProgressBar1";
            this.radProgressBar1.Size = new System.Drawing.Size(175, 25);
            this.radProgressBar1.TabIndex = 1;
            this.radProgressBar1.Text = "radProgressBar1";
            // 
            // button1
            // 
            this.button1.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.button1.ImageIndex = 0;
            this.button1.ImageList = this.imageList1;
            this.button1.Location = new System.Drawing.Point(70, 8);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(116, 28);
            this.button1.TabIndex = 0;
            this.button1.Text = "button1";
            this.button1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button1.UseVisualStyleBackColor = true;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "plus-icon-green-clip-art-clkerm-vector-clip-art-0.png");
            this.imageList1.Images.SetKeyName(1, "minus_PNG64.png");
            // 
            // cmGridTotals
            // 
            this.cmGridTotals.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.mnuEnterIO,
            this.radMenuSeparatorItem1,
            this.mnuGridTotalRefresh});
            // 
            // mnuEnterIO
            // 
            this.mnuEnterIO.Name = "mnuEnterIO";
            this.mnuEnterIO.Text = "Enter I/O";
            this.mnuEnterIO.Click += new System.EventHandler(this.btnAddIO_Click);
            // 
            // radMenuSeparatorItem1
            // 
            this.radMenuSeparatorItem1.Name = "radMenuSeparatorItem1";
            this.radMenuSeparatorItem1.Text = "radMenuSeparatorItem1";
            this.radMenuSeparatorItem1.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // mnuGridTotalRefresh
            // 
            this.mnuGridTotalRefresh.Name = "mnuGridTotalRefresh";
            this.mnuGridTotalRefresh.Text = "Refresh";
            this.mnuGridTotalRefresh.Click += new System.EventHandler(this.mnuGridTotalRefresh_Click);
            // 
            // PatientData
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(663, 312);
            this.Controls.Add(this.radSplitContainer1);
            this.Name = "PatientData";
            this.Text = "Patient Intake/Output";
            this.Load += new System.EventHandler(this.PatientData_Load);
            this.Shown += new System.EventHandler(this.PatientData_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.radSplitContainer1)).EndInit();
            this.radSplitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitPanel1)).EndInit();
            this.splitPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdPatientIOView.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdPatientIOView)).EndInit();
            this.panel3.ResumeLayout(false);
            this.pnlLower.ResumeLayout(false);
            this.pnlLower.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel7.ResumeLayout(false);
            this.pnlIntervals.ResumeLayout(false);
            this.pnlIntervals.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rbAdmission)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rb24hrs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rb12hrs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rb8hrs)).EndInit();
            this.pnlLowerLeft.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.pnlComponent.ResumeLayout(false);
            this.pnlComponent.PerformLayout();
            this.tsApp.ResumeLayout(false);
            this.tsApp.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitPanel2)).EndInit();
            this.splitPanel2.ResumeLayout(false);
            this.pnlChartWF.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.radProgressBar1)).EndInit();
            this.ResumeLayout(false);
        }

        private Telerik.WinControls.UI.RadSplitContainer radSplitContainer1;
        private Telerik.WinControls.UI.SplitPanel splitPanel1;
        private Telerik.WinControls.UI.SplitPanel splitPanel2;
        private System.Windows.Forms.Panel panel2;
        private Telerik.WinControls.UI.RadGridView grdPatientIOView;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label lblTotals;
        private System.Windows.Forms.Panel pnlLower;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel pnlIntervals;
        private Telerik.WinControls.UI.RadRadioButton rb24hrs;
        private Telerik.WinControls.UI.RadRadioButton rb12hrs;
        private Telerik.WinControls.UI.RadRadioButton rb8hrs;
        private System.Windows.Forms.Panel pnlLowerLeft;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Label lblInterval;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.ImageList imageList1;
        private Telerik.WinControls.UI.RadContextMenu cmGridTotals;
        private Telerik.WinControls.UI.RadMenuItem mnuEnterIO;
        private Telerik.WinControls.UI.RadMenuSeparatorItem radMenuSeparatorItem1;
        private Telerik.WinControls.UI.RadMenuItem mnuGridTotalRefresh;
        private System.Windows.Forms.Button btnAddIO;
        private System.Windows.Forms.Panel pnlChartWF;
        private System.Windows.Forms.Integration.ElementHost elementHost;
        private System.Windows.Forms.Panel panel1;
        private Telerik.WinControls.UI.RadRadioButton rbAdmission;
        private System.Windows.Forms.Panel pnlComponent;
        private System.Windows.Forms.Label lblComponent;
        private System.Windows.Forms.ToolStrip tsApp;
        private System.Windows.Forms.ToolStripTextBox tsAppInfo;
        private System.Windows.Forms.ToolStripDropDownButton tsAppMenu;
        private Telerik.WinControls.UI.RadProgressBar radProgressBar1;
        private System.Windows.Forms.ToolStripButton tsbSettings;
    }
}
