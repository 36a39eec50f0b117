/*
 * A patient cover-sheet list built on `TvcListView`. Clicking a row clears the detail text and
 * calls `GetDetail` with the row index so subclasses can fill `DetailView`. `ShowDetail` then
 * opens a modal report through `VCPrinter` when the detail pane is hidden and there is text.
 * `InitializeComponent` rebuilds the inherited layout and adds `DetailView` to a detail pane that
 * starts collapsed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CSS_Patient;
using CIA_CSS;
using RENSAVIO.Common;
using RENSAVIO.Common.VueCentric;
using vcActiveForms;

namespace RENSAVIO.ActiveForms
{
	[Guid("DFA62059-5D63-45e3-BFC3-438220A7A21B"),
    ProgId("RENSAVIO.ActiveForms.vcCover"),
    ProvideProperty("Cover vcActiveForms Component","vcCover")]
    public class TvcCover : TvcListView, IvcCover

	{


		const string MODULE_NAME = "TvcCover";
		
		

		public TvcCover()		
		{
            // The TvcListView constructor already runs this class's InitializeComponent.
		}

		public bool FAllowPrint = false;
        public string FDetailTitle = null;
        #region Events

        /// <summary>
        /// An empty hook: subclasses write the chosen row's details into `DetailView`.
        /// </summary>
        public virtual void GetDetail(int index2)
        {

        }
        #endregion

        #region Properties
        public virtual bool AllowPrint
        {

            get
            {
                return FAllowPrint;
            }
            set
            {
                FAllowPrint = value;
            }
        }

        public virtual string DetailTitle
        {
            get
            {
                return FDetailTitle;
            }
            set
            {
                FDetailTitle = value;
            }
        }
        /// <summary>
        /// The getter reports whether `Panel2` is expanded. The setter expands or collapses it and
        /// re-runs `AdjustView`.
        /// </summary>
        public virtual bool DetailPane
        {
            get
            {
                return !Splitter.Panel2Collapsed;
            }
            set
            {
                Splitter.Panel2Collapsed = !value;
                AdjustView();
                
            }
        }
        #endregion

        protected override void UpdateDisplay()
        {
            DataNeedsUpdate = false;
            // A patient handle of 0 clears the status text instead of refreshing the list.
            if (Context.Patient.Handle == 0)
                Status("");
            else
                base.UpdateDisplay();
            	// Runs after either branch, so the detail text is always emptied.
            	DetailView.Clear();

        }
        protected virtual void ShowDetail()
        {
            // A report is shown only when the pane is hidden and `DetailView` has at least one
            // line.
            if (!DetailPane && DetailView.Lines.Length > 0)
            {
                try
                {
                    VCPrinter.ModalReportBox(@DetailView.Text, @FDetailTitle, @FAllowPrint, "@PATIENT", "@PATIENT");
                }
                catch (Exception e)
                {
                    // Printer failures are reported in a message box and not passed on to the
                    // caller.
                    MessageBox.Show("VCPrinter Error: " + e.Message);
                }
            }


        }

        public virtual void Committed()
        {
            // Only flags the data as needing a refresh; nothing is reloaded here.
            DataNeedsUpdate = true;
        }
        public virtual string Pending(bool Silent)
        {
            // Returns "" for any `Silent` value.
            return "";
        }
        public virtual void Canceled()
        {

        }
        public System.Windows.Forms.RichTextBox DetailView;

		#region Component Designer generated code

        /// <summary>
        /// Runs in two passes over the inherited layout. The second pass adds `DetailView` to
        /// `panel3` and sets `Panel2Collapsed`, so the detail pane starts hidden.
        /// </summary>
        protected override void InitializeComponent() 
		{
            this.components = new System.ComponentModel.Container();
            this.Splitter = new System.Windows.Forms.SplitContainer();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pnlStatus = new System.Windows.Forms.Label();
            this.lvItems = new System.Windows.Forms.ListView();
            this.mnuRefresh = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.refreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panel3 = new System.Windows.Forms.Panel();
            this.gboxCaptionFrame.SuspendLayout();
            this.Splitter.Panel1.SuspendLayout();
            this.Splitter.Panel2.SuspendLayout();
            this.Splitter.SuspendLayout();
            this.panel1.SuspendLayout();
            this.mnuRefresh.SuspendLayout();
            this.SuspendLayout();
            // 
            // gboxCaptionFrame
            // 
            this.gboxCaptionFrame.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.gboxCaptionFrame.Controls.Add(this.Splitter);
            // 
            // pnlCaptionBar
            // 
            this.pnlCaptionBar.Text = "ListView Form";
            // 
            // Splitter
            // 
            this.Splitter.BackColor = System.Drawing.Color.RosyBrown;
            this.Splitter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Splitter.Location = new System.Drawing.Point(0, 0);
            this.Splitter.Name = "Splitter";
            this.Splitter.Panel1.Controls.Add(this.panel1);
            this.Splitter.Panel2.Controls.Add(this.panel3);
            this.Splitter.Size = new System.Drawing.Size(592, 389);
            this.Splitter.SplitterDistance = 276;
            this.Splitter.TabIndex = 9;
            this.Splitter.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.Splitter_SplitterMoved);
            // 
            // panel1
            // 
            this.panel1.AutoSize = true;
            this.panel1.Controls.Add(this.pnlStatus);
            this.panel1.Controls.Add(this.lvItems);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(276, 389);
            this.panel1.TabIndex = 7;
            // 
            // pnlStatus
            // 
            this.pnlStatus.BackColor = System.Drawing.SystemColors.Control;
            this.pnlStatus.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlStatus.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlStatus.Location = new System.Drawing.Point(0, 0);
            this.pnlStatus.Name = "pnlStatus";
            this.pnlStatus.Size = new System.Drawing.Size(276, 21);
            this.pnlStatus.TabIndex = 7;
            this.pnlStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.pnlStatus.Visible = false;
            this.pnlStatus.Click += new System.EventHandler(this.pnlStatus_Click);
            // 
            // lvItems
            // 
            this.lvItems.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.lvItems.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lvItems.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lvItems.ContextMenuStrip = this.mnuRefresh;
            this.lvItems.GridLines = true;
            this.lvItems.HideSelection = false;
            this.lvItems.HotTracking = true;
            this.lvItems.HoverSelection = true;
            this.lvItems.Location = new System.Drawing.Point(0, 0);
            this.lvItems.MultiSelect = false;
            this.lvItems.Name = "lvItems";
            this.lvItems.Scrollable = false;
            this.lvItems.Size = new System.Drawing.Size(276, 389);
            this.lvItems.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.lvItems.TabIndex = 6;
            this.lvItems.UseCompatibleStateImageBehavior = false;
            this.lvItems.View = System.Windows.Forms.View.Details;
            this.lvItems.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(this.lvItems_DrawItem);
            this.lvItems.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvItems_ColumnClick);
            this.lvItems.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lvItems_KeyUp);
            // 
            // mnuRefresh
            // 
            this.mnuRefresh.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.refreshToolStripMenuItem});
            this.mnuRefresh.Name = "contextMenuStrip1";
            this.mnuRefresh.ShowImageMargin = false;
            this.mnuRefresh.Size = new System.Drawing.Size(99, 26);
            this.mnuRefresh.Click += new System.EventHandler(this.mnuRefresh_Click);
            // 
            // refreshToolStripMenuItem
            // 
            this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
            this.refreshToolStripMenuItem.Size = new System.Drawing.Size(98, 22);
            this.refreshToolStripMenuItem.Text = "Refresh";
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.SystemColors.Control;
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(312, 389);
            this.panel3.TabIndex = 9;
            // 
            // vcListView
            // 
            this.Caption = "ListView Form";
            this.Name = "vcListView";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.VCListView_Paint);
            this.Controls.SetChildIndex(this.pnlCaptionBar, 0);
            this.Controls.SetChildIndex(this.gboxCaptionFrame, 0);
            this.gboxCaptionFrame.ResumeLayout(false);
            this.Splitter.Panel1.ResumeLayout(false);
            this.Splitter.Panel1.PerformLayout();
            this.Splitter.Panel2.ResumeLayout(false);
            this.Splitter.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.mnuRefresh.ResumeLayout(false);

            DetailView = new System.Windows.Forms.RichTextBox();
            this.Splitter.Panel1.SuspendLayout();
            this.Splitter.Panel2.SuspendLayout();
            this.Splitter.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.gboxCaptionFrame.SuspendLayout();
            // 
            // Splitter
            // 
            this.Splitter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.Splitter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Splitter.Panel2Collapsed = true;
            this.Splitter.Size = new System.Drawing.Size(641, 392);
            this.Splitter.SplitterDistance = 545;
            // 
            // panel1
            // 
            this.panel1.Size = new System.Drawing.Size(639, 390);
            // 
            // pnlStatus
            // 
            this.pnlStatus.AccessibleDescription = "";
            this.pnlStatus.Location = new System.Drawing.Point(0, 0);
            this.pnlStatus.Size = new System.Drawing.Size(639, 19);
            this.pnlStatus.Text = "Retrieving ...";
            // 
            // lvItems
            // 
            this.lvItems.FullRowSelect = true;
            this.lvItems.Size = new System.Drawing.Size(710, 390);
            this.lvItems.Click += new System.EventHandler(this.lvItems_Click);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.DetailView);
            this.panel3.Size = new System.Drawing.Size(295, 387);
            // 
            // gboxCaptionFrame
            // 
            this.gboxCaptionFrame.Size = new System.Drawing.Size(641, 392);
            // 
            // pnlCaptionBar
            // 
            this.pnlCaptionBar.Size = new System.Drawing.Size(641, 23);
            this.pnlCaptionBar.Text = "Cover Form";
            // 
            // DetailView
            // 
            this.DetailView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DetailView.Location = new System.Drawing.Point(0, 0);
            this.DetailView.Name = "DetailView";
            this.DetailView.Size = new System.Drawing.Size(295, 387);
            this.DetailView.TabIndex = 0;
            this.DetailView.Text = "";
            this.Caption = "Cover Form";
            this.DataNeedsUpdate = false;
            this.FormLayout = "545:545:545;545:545";
            this.Name = "vcCover";
            this.Size = new System.Drawing.Size(641, 415);
            this.Splitter.Panel1.ResumeLayout(false);
            this.Splitter.Panel1.PerformLayout();
            this.Splitter.Panel2.ResumeLayout(false);
            this.Splitter.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.gboxCaptionFrame.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region Methods
        protected virtual void lvItems_Click(object sender, System.EventArgs e)
        {
            DetailView.Clear();
            // Lets the cleared detail view repaint before `GetDetail` fills it.
            Application.DoEvents();
            try
            {
                // `SelectedItems` is a collection, not null. A missing focused item or a throwing
                // `GetDetail` lands in the empty catch, and `ShowDetail` still runs afterwards.
                if (lvItems.SelectedItems == null)
                    return;
                int Row = lvItems.FocusedItem.Index;
                if (Row > -1)
                    GetDetail(Row);
            }
            catch
            {
            }

            ShowDetail();

        }
        #endregion

    #region IvcCover Members

    public virtual TXOrientation Orientation {
        get{
            throw new Exception("The method or operation is not implemented."); 
        }
        set{
            throw new Exception("The method or operation is not implemented."); 
        }
    }
        
        #endregion
    }
}
