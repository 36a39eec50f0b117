namespace BEHInputOutput.Views
{
    partial class ChartFormWF
    {
        /// <summary>
        /// Creates the controls the chart view reads: the type, data and totals grids on top, the
        /// clinical range list and the chart and grid options bottom left, the chart bottom right,
        /// and the cell, type and range context menus; and hooks up their handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Telerik.WinControls.UI.GridViewTextBoxColumn colCR = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn col24 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend1 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.Series series1 = new System.Windows.Forms.DataVisualization.Charting.Series();
            this.pnlToolStrip = new System.Windows.Forms.Panel();
            this.tsApp = new System.Windows.Forms.ToolStrip();
            this.tsAppInfo = new System.Windows.Forms.ToolStripTextBox();
            this.tsbSettings = new System.Windows.Forms.ToolStripButton();
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.lblClinicalRangeBanner = new System.Windows.Forms.Label();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.pnlType = new System.Windows.Forms.Panel();
            this.grdType = new Telerik.WinControls.UI.RadGridView();
            this.pnlTotals = new System.Windows.Forms.Panel();
            this.grdTotals = new Telerik.WinControls.UI.RadGridView();
            this.pnlData = new System.Windows.Forms.Panel();
            this.grdData = new Telerik.WinControls.UI.RadGridView();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.pnlChart = new System.Windows.Forms.Panel();
            this.pnlChartGroup = new Telerik.WinControls.UI.RadPanel();
            this.cht = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.lblNoChartData = new System.Windows.Forms.Label();
            this.pnlBottomLeft = new System.Windows.Forms.Panel();
            this.scBottomLeft = new Telerik.WinControls.UI.RadSplitContainer();
            this.splCriteriaRangePane = new Telerik.WinControls.UI.SplitPanel();
            this.pnlCriteriaRange = new Telerik.WinControls.UI.RadPanel();
            this.pnlDates = new Telerik.WinControls.UI.RadPanel();
            this.lstDates = new System.Windows.Forms.ListBox();
            this.splChartOptionsPane = new Telerik.WinControls.UI.SplitPanel();
            this.pnlChartOptions = new Telerik.WinControls.UI.RadPanel();
            this.cbChartValues = new Telerik.WinControls.UI.RadCheckBox();
            this.cbChart3D = new Telerik.WinControls.UI.RadCheckBox();
            this.cbChartGrid = new Telerik.WinControls.UI.RadCheckBox();
            this.cbChartZoom = new Telerik.WinControls.UI.RadCheckBox();
            this.pnlGridOptions = new Telerik.WinControls.UI.RadPanel();
            this.tsGridGrouping = new Telerik.WinControls.UI.RadToggleSwitch();
            this.pnlHideEmpty = new Telerik.WinControls.UI.RadPanel();
            this.cbSparseGrid = new Telerik.WinControls.UI.RadCheckBox();
            this.pnlGridInterval = new Telerik.WinControls.UI.RadGroupBox();
            this.rbGridInterval10 = new Telerik.WinControls.UI.RadRadioButton();
            this.rbGridInterval30 = new Telerik.WinControls.UI.RadRadioButton();
            this.rbGridInterval60 = new Telerik.WinControls.UI.RadRadioButton();
            this.mnuCell = new Telerik.WinControls.UI.RadContextMenu(this.components);
            this.mnuAdd = new Telerik.WinControls.UI.RadMenuItem();
            this.mnuSeparator = new Telerik.WinControls.UI.RadMenuSeparatorItem();
            this.mnuEdit = new Telerik.WinControls.UI.RadMenuItem();
            this.mnuEIE = new Telerik.WinControls.UI.RadMenuItem();
            this.mnuCellType = new Telerik.WinControls.UI.RadContextMenu(this.components);
            this.mnuAddType = new Telerik.WinControls.UI.RadMenuItem();
            this.mnuCR = new Telerik.WinControls.UI.RadContextMenu(this.components);
            this.mnuCRResetDefault = new Telerik.WinControls.UI.RadMenuItem();
            this.radThemeManager1 = new Telerik.WinControls.RadThemeManager();
            ((System.ComponentModel.ISupportInitialize)(this.cht)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlToolStrip
            // 
            this.pnlToolStrip.Controls.Add(this.tsApp);
            this.pnlToolStrip.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlToolStrip.Name = "pnlToolStrip";
            this.pnlToolStrip.Size = new System.Drawing.Size(800, 25);
            // 
            // tsApp
            // 
            this.tsApp.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsApp.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.tsAppInfo, this.tsbSettings });
            this.tsApp.Name = "tsApp";
            this.tsApp.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tsApp_MouseDown);
            // 
            // tsAppInfo
            // 
            this.tsAppInfo.BackColor = System.Drawing.Color.SteelBlue;
            this.tsAppInfo.ForeColor = System.Drawing.Color.White;
            this.tsAppInfo.Name = "tsAppInfo";
            this.tsAppInfo.ReadOnly = true;
            this.tsAppInfo.Size = new System.Drawing.Size(160, 25);
            this.tsAppInfo.Text = "Intake/Output Chart";
            // 
            // tsbSettings
            // 
            this.tsbSettings.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsbSettings.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbSettings.Name = "tsbSettings";
            this.tsbSettings.Text = "Settings";
            this.tsbSettings.ToolTipText = "Change user settings";
            this.tsbSettings.Click += new System.EventHandler(this.tsbSettings_Click);
            // 
            // pnlHeader
            // 
            this.pnlHeader.Controls.Add(this.lblClinicalRangeBanner);
            this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new System.Drawing.Size(800, 20);
            // 
            // lblClinicalRangeBanner
            // 
            this.lblClinicalRangeBanner.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.lblClinicalRangeBanner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblClinicalRangeBanner.Name = "lblClinicalRangeBanner";
            this.lblClinicalRangeBanner.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.pnlData);
            this.pnlTop.Controls.Add(this.pnlTotals);
            this.pnlTop.Controls.Add(this.pnlType);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(800, 150);
            // 
            // pnlType
            // 
            this.pnlType.Controls.Add(this.grdType);
            this.pnlType.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlType.Name = "pnlType";
            this.pnlType.Size = new System.Drawing.Size(90, 150);
            // 
            // grdType
            // 
            this.grdType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdType.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            this.grdType.MasterTemplate.ShowRowHeaderColumn = false;
            this.grdType.Name = "grdType";
            this.grdType.ReadOnly = true;
            this.grdType.ShowGroupPanel = false;
            this.grdType.Click += new System.EventHandler(this.grdType_Click);
            this.grdType.ContextMenuOpening += new Telerik.WinControls.UI.ContextMenuOpeningEventHandler(this.grdType_ContextMenuOpening);
            this.grdType.RowFormatting += new Telerik.WinControls.UI.RowFormattingEventHandler(this.grdType_RowFormatting);
            this.grdType.SelectionChanging += new Telerik.WinControls.UI.GridViewSelectionCancelEventHandler(this.grdType_SelectionChanging);
            // 
            // pnlTotals
            // 
            this.pnlTotals.Controls.Add(this.grdTotals);
            this.pnlTotals.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlTotals.Name = "pnlTotals";
            this.pnlTotals.Size = new System.Drawing.Size(190, 150);
            // 
            // grdTotals
            // 
            colCR.DataType = typeof(decimal);
            colCR.FormatString = "{0:n0}";
            colCR.HeaderText = "Clinical Range";
            colCR.Name = "colCR";
            colCR.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            col24.DataType = typeof(decimal);
            col24.FormatString = "{0:n0}";
            col24.HeaderText = "Last 24 hrs";
            col24.Name = "col24";
            col24.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.grdTotals.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdTotals.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            this.grdTotals.MasterTemplate.Columns.AddRange(new Telerik.WinControls.UI.GridViewDataColumn[] { colCR, col24 });
            this.grdTotals.MasterTemplate.ShowRowHeaderColumn = false;
            this.grdTotals.Name = "grdTotals";
            this.grdTotals.ReadOnly = true;
            this.grdTotals.ShowGroupPanel = false;
            this.grdTotals.Click += new System.EventHandler(this.grdTotals_Click);
            this.grdTotals.ToolTipTextNeeded += new Telerik.WinControls.ToolTipTextNeededEventHandler(this.grdTotals_ToolTipTextNeeded);
            this.grdTotals.RowFormatting += new Telerik.WinControls.UI.RowFormattingEventHandler(this.grdTotals_RowFormatting);
            this.grdTotals.SelectionChanging += new Telerik.WinControls.UI.GridViewSelectionCancelEventHandler(this.grdTotals_SelectionChanging);
            // 
            // pnlData
            // 
            this.pnlData.Controls.Add(this.grdData);
            this.pnlData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlData.Name = "pnlData";
            // 
            // grdData
            // 
            this.grdData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdData.MasterTemplate.ShowRowHeaderColumn = false;
            this.grdData.Name = "grdData";
            this.grdData.ReadOnly = true;
            this.grdData.ShowGroupPanel = false;
            this.grdData.Click += new System.EventHandler(this.grdData_Click);
            this.grdData.ContextMenuOpening += new Telerik.WinControls.UI.ContextMenuOpeningEventHandler(this.grdData_ContextMenuOpening);
            this.grdData.ToolTipTextNeeded += new Telerik.WinControls.ToolTipTextNeededEventHandler(this.grdData_ToolTipTextNeeded);
            this.grdData.RowFormatting += new Telerik.WinControls.UI.RowFormattingEventHandler(this.grdData_RowFormatting);
            this.grdData.DataBindingComplete += new Telerik.WinControls.UI.GridViewBindingCompleteEventHandler(this.grdData_DataBindingComplete);
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.pnlChart);
            this.pnlBottom.Controls.Add(this.pnlBottomLeft);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBottom.Name = "pnlBottom";
            // 
            // pnlChart
            // 
            this.pnlChart.Controls.Add(this.pnlChartGroup);
            this.pnlChart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlChart.Name = "pnlChart";
            // 
            // pnlChartGroup
            // 
            this.pnlChartGroup.Controls.Add(this.cht);
            this.pnlChartGroup.Controls.Add(this.lblNoChartData);
            this.pnlChartGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlChartGroup.Name = "pnlChartGroup";
            // 
            // cht
            // 
            chartArea1.Name = "ChartArea1";
            this.cht.ChartAreas.Add(chartArea1);
            legend1.Name = "Legend1";
            this.cht.Legends.Add(legend1);
            series1.ChartArea = "ChartArea1";
            series1.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Column;
            series1.Legend = "Legend1";
            series1.Name = "Volume";
            series1.XValueMember = "ChartDate";
            series1.XValueType = System.Windows.Forms.DataVisualization.Charting.ChartValueType.DateTime;
            series1.YValueMembers = "Volume";
            this.cht.Series.Add(series1);
            this.cht.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cht.Name = "cht";
            this.cht.GetToolTipText += new System.EventHandler<System.Windows.Forms.DataVisualization.Charting.ToolTipEventArgs>(this.cht_GetToolTipText);
            this.cht.MouseUp += new System.Windows.Forms.MouseEventHandler(this.cht_MouseUp);
            // 
            // lblNoChartData
            // 
            this.lblNoChartData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblNoChartData.Name = "lblNoChartData";
            this.lblNoChartData.Text = "Click a row of the grid to chart it";
            this.lblNoChartData.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlBottomLeft
            // 
            this.pnlBottomLeft.Controls.Add(this.scBottomLeft);
            this.pnlBottomLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlBottomLeft.Name = "pnlBottomLeft";
            this.pnlBottomLeft.Size = new System.Drawing.Size(200, 300);
            // 
            // scBottomLeft
            // 
            this.scBottomLeft.Controls.Add(this.splCriteriaRangePane);
            this.scBottomLeft.Controls.Add(this.splChartOptionsPane);
            this.scBottomLeft.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scBottomLeft.Name = "scBottomLeft";
            this.scBottomLeft.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.scBottomLeft.SplitterWidth = 4;
            // 
            // splCriteriaRangePane
            // 
            this.splCriteriaRangePane.Controls.Add(this.pnlCriteriaRange);
            this.splCriteriaRangePane.Name = "splCriteriaRangePane";
            this.splCriteriaRangePane.Size = new System.Drawing.Size(200, 120);
            // 
            // pnlCriteriaRange
            // 
            this.pnlCriteriaRange.Controls.Add(this.pnlDates);
            this.pnlCriteriaRange.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlCriteriaRange.Name = "pnlCriteriaRange";
            this.pnlCriteriaRange.Text = "Clinical Range";
            // 
            // pnlDates
            // 
            this.pnlDates.Controls.Add(this.lstDates);
            this.pnlDates.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlDates.Name = "pnlDates";
            this.pnlDates.Padding = new System.Windows.Forms.Padding(4);
            this.pnlDates.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnlDates_MouseDown);
            this.pnlDates.ToolTipTextNeeded += new Telerik.WinControls.ToolTipTextNeededEventHandler(this.pnlDates_ToolTipTextNeeded);
            // 
            // lstDates
            // 
            this.lstDates.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstDates.IntegralHeight = false;
            this.lstDates.Name = "lstDates";
            this.lstDates.Click += new System.EventHandler(this.lstDates_Click);
            // 
            // splChartOptionsPane
            // 
            this.splChartOptionsPane.Controls.Add(this.pnlGridInterval);
            this.splChartOptionsPane.Controls.Add(this.pnlHideEmpty);
            this.splChartOptionsPane.Controls.Add(this.pnlGridOptions);
            this.splChartOptionsPane.Controls.Add(this.pnlChartOptions);
            this.splChartOptionsPane.Name = "splChartOptionsPane";
            // 
            // pnlChartOptions
            // 
            this.pnlChartOptions.Controls.Add(this.cbChartZoom);
            this.pnlChartOptions.Controls.Add(this.cbChartGrid);
            this.pnlChartOptions.Controls.Add(this.cbChart3D);
            this.pnlChartOptions.Controls.Add(this.cbChartValues);
            this.pnlChartOptions.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlChartOptions.Name = "pnlChartOptions";
            this.pnlChartOptions.Size = new System.Drawing.Size(200, 44);
            // 
            // cbChartValues
            // 
            this.cbChartValues.Location = new System.Drawing.Point(4, 2);
            this.cbChartValues.Name = "cbChartValues";
            this.cbChartValues.Size = new System.Drawing.Size(90, 20);
            this.cbChartValues.Text = "Values";
            this.cbChartValues.ToggleStateChanged += new Telerik.WinControls.UI.StateChangedEventHandler(this.cbChartValues_ToggleStateChanged);
            // 
            // cbChart3D
            // 
            this.cbChart3D.Location = new System.Drawing.Point(100, 2);
            this.cbChart3D.Name = "cbChart3D";
            this.cbChart3D.Size = new System.Drawing.Size(90, 20);
            this.cbChart3D.Text = "3D";
            this.cbChart3D.ToggleStateChanged += new Telerik.WinControls.UI.StateChangedEventHandler(this.cbChart3D_ToggleStateChanged);
            // 
            // cbChartGrid
            // 
            this.cbChartGrid.Checked = true;
            this.cbChartGrid.Location = new System.Drawing.Point(4, 22);
            this.cbChartGrid.Name = "cbChartGrid";
            this.cbChartGrid.Size = new System.Drawing.Size(90, 20);
            this.cbChartGrid.Text = "Gridlines";
            this.cbChartGrid.ToggleStateChanged += new Telerik.WinControls.UI.StateChangedEventHandler(this.cbChartGrid_ToggleStateChanged);
            // 
            // cbChartZoom
            // 
            this.cbChartZoom.Location = new System.Drawing.Point(100, 22);
            this.cbChartZoom.Name = "cbChartZoom";
            this.cbChartZoom.Size = new System.Drawing.Size(90, 20);
            this.cbChartZoom.Text = "Zoom";
            this.cbChartZoom.ToggleStateChanged += new Telerik.WinControls.UI.StateChangedEventHandler(this.cbChartZoom_ToggleStateChanged);
            // 
            // pnlGridOptions
            // 
            this.pnlGridOptions.Controls.Add(this.tsGridGrouping);
            this.pnlGridOptions.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlGridOptions.Name = "pnlGridOptions";
            this.pnlGridOptions.Size = new System.Drawing.Size(200, 26);
            // 
            // tsGridGrouping
            // 
            this.tsGridGrouping.Location = new System.Drawing.Point(4, 2);
            this.tsGridGrouping.Name = "tsGridGrouping";
            this.tsGridGrouping.OffText = "Grouping off";
            this.tsGridGrouping.OnText = "Grouping on";
            this.tsGridGrouping.Size = new System.Drawing.Size(110, 22);
            this.tsGridGrouping.Value = true;
            this.tsGridGrouping.ValueChanged += new System.EventHandler(this.tsGridGrouping_ValueChanged);
            // 
            // pnlHideEmpty
            // 
            this.pnlHideEmpty.Controls.Add(this.cbSparseGrid);
            this.pnlHideEmpty.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlHideEmpty.Name = "pnlHideEmpty";
            this.pnlHideEmpty.Size = new System.Drawing.Size(200, 24);
            // 
            // cbSparseGrid
            // 
            this.cbSparseGrid.Location = new System.Drawing.Point(4, 2);
            this.cbSparseGrid.Name = "cbSparseGrid";
            this.cbSparseGrid.Size = new System.Drawing.Size(190, 20);
            this.cbSparseGrid.Text = "Hide empty columns";
            this.cbSparseGrid.ToggleStateChanged += new Telerik.WinControls.UI.StateChangedEventHandler(this.cbSparseGrid_ToggleStateChanged);
            // 
            // pnlGridInterval
            // 
            this.pnlGridInterval.Controls.Add(this.rbGridInterval10);
            this.pnlGridInterval.Controls.Add(this.rbGridInterval30);
            this.pnlGridInterval.Controls.Add(this.rbGridInterval60);
            this.pnlGridInterval.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlGridInterval.HeaderText = "Interval (minutes)";
            this.pnlGridInterval.Name = "pnlGridInterval";
            this.pnlGridInterval.Size = new System.Drawing.Size(200, 44);
            // 
            // rbGridInterval10
            // 
            this.rbGridInterval10.Location = new System.Drawing.Point(6, 18);
            this.rbGridInterval10.Name = "rbGridInterval10";
            this.rbGridInterval10.Size = new System.Drawing.Size(50, 20);
            this.rbGridInterval10.Tag = "10";
            this.rbGridInterval10.Text = "10";
            this.rbGridInterval10.CheckStateChanged += new System.EventHandler(this.rbInterval_CheckStateChanged);
            // 
            // rbGridInterval30
            // 
            this.rbGridInterval30.Location = new System.Drawing.Point(62, 18);
            this.rbGridInterval30.Name = "rbGridInterval30";
            this.rbGridInterval30.Size = new System.Drawing.Size(50, 20);
            this.rbGridInterval30.Tag = "30";
            this.rbGridInterval30.Text = "30";
            this.rbGridInterval30.CheckStateChanged += new System.EventHandler(this.rbInterval_CheckStateChanged);
            // 
            // rbGridInterval60
            // 
            this.rbGridInterval60.Location = new System.Drawing.Point(118, 18);
            this.rbGridInterval60.Name = "rbGridInterval60";
            this.rbGridInterval60.Size = new System.Drawing.Size(50, 20);
            this.rbGridInterval60.Tag = "60";
            this.rbGridInterval60.Text = "60";
            this.rbGridInterval60.CheckStateChanged += new System.EventHandler(this.rbInterval_CheckStateChanged);
            // 
            // mnuCell
            // 
            this.mnuCell.Items.AddRange(new Telerik.WinControls.RadItem[] { this.mnuAdd, this.mnuSeparator, this.mnuEdit, this.mnuEIE });
            // 
            // mnuAdd
            // 
            this.mnuAdd.Name = "mnuAdd";
            this.mnuAdd.Text = "Add";
            this.mnuAdd.Click += new System.EventHandler(this.mnuAdd_Click);
            // 
            // mnuSeparator
            // 
            this.mnuSeparator.Name = "mnuSeparator";
            // 
            // mnuEdit
            // 
            this.mnuEdit.Name = "mnuEdit";
            this.mnuEdit.Text = "Edit";
            // 
            // mnuEIE
            // 
            this.mnuEIE.Name = "mnuEIE";
            this.mnuEIE.Text = "Mark as EIE";
            // 
            // mnuCellType
            // 
            this.mnuCellType.Items.AddRange(new Telerik.WinControls.RadItem[] { this.mnuAddType });
            // 
            // mnuAddType
            // 
            this.mnuAddType.Name = "mnuAddType";
            this.mnuAddType.Text = "Add";
            this.mnuAddType.Click += new System.EventHandler(this.mnuAddType_Click);
            // 
            // mnuCR
            // 
            this.mnuCR.Items.AddRange(new Telerik.WinControls.RadItem[] { this.mnuCRResetDefault });
            // 
            // mnuCRResetDefault
            // 
            this.mnuCRResetDefault.Name = "mnuCRResetDefault";
            this.mnuCRResetDefault.Text = "Reset to default range";
            this.mnuCRResetDefault.Click += new System.EventHandler(this.mnuCRResetDefault_Click);
            // 
            // ChartFormWF
            // 
            this.Controls.Add(this.pnlBottom);
            this.Controls.Add(this.pnlTop);
            this.Controls.Add(this.pnlHeader);
            this.Controls.Add(this.pnlToolStrip);
            this.Name = "ChartFormWF";
            this.Size = new System.Drawing.Size(800, 500);
            ((System.ComponentModel.ISupportInitialize)(this.cht)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
