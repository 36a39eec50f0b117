/*
 * Provides a docked, captioned list panel that fills a ListView with rows fetched by an
 * asynchronous RPC, a derived pane that lists user sessions and updates itself from login and
 * logout events, and the shared form interfaces. Setting DataNeedsUpdate either invalidates the
 * form, so that VCListView_Paint runs UpdateDisplay on the next paint, or runs UpdateDisplay at
 * once. UpdateDisplay aborts any pending call, clears the rows and starts GetList, then keeps the
 * returned handle in AsyncHandle. Replies and errors whose handle does not match AsyncHandle are
 * dropped. A match clears the handle, fills ItemList and rebuilds the rows through RefreshList and
 * AddRow. FormLayout saves and restores the splitter position, sort column and column widths as
 * one delimited string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using RENSAVIO.Common;
using RENSAVIO.Common.VueCentric;

using CIA_CSS;

namespace RENSAVIO.ActiveForms
{
	#region Components

	#region TvcListView
	/// <summary>
	/// TvcListView
	/// </summary>
	[System.Runtime.InteropServices.Guid("21575D57-3C1F-40c6-A6FE-94D5CCF9126D")]
	[System.Runtime.InteropServices.ProgId("RENSAVIO.ActiveForms.vcListView")]
	[System.ComponentModel.ProvideProperty("ListView vcActiveForms Component", "vcListView")]
	public class TvcListView : RENSAVIO.ActiveForms.TvcCaptionedForm, vcActiveForms.IvcListView, CIA_CSS.ICSS_SessionEvents
	{
		private const string MODULE_NAME =  "TvcListView";

		#region Local data

		/// <summary>
		/// Back colour that lvItems_DrawItem gives to items still drawn in the list's own back
		/// colour; read and written as an OLE colour through AlternateColor.
		/// </summary>
		protected Color FAlternateColor;
		/// <summary>
		/// Column count set by Setup. It decides how many pieces AddRow splits off each row,
		/// divides the width in RefreshList and bounds the indexes StrToCol accepts.
		/// </summary>
		protected int FColCount;
		protected vcActiveForms.TXOrientation FOrientation = vcActiveForms.TXOrientation.Horizontal;
		protected string FDataName;
		/// <summary>
		/// When true, a pending update waits for the next paint instead of running at once. The
		/// constructor sets it to true before asking for data, so no RPC starts inside the
		/// constructor.
		/// </summary>
		protected bool FDeferUpdate;
		protected bool FDataNeedsUpdate;
		/// <summary>
		/// Handle of the call in flight, or 0 when there is none. Every result and error callback
		/// compares against it, so replies from an aborted or superseded call are ignored.
		/// </summary>
		protected int AsyncHandle;
		/// <summary>
		/// Zero-based sort column, or -1. It is set by Setup, column clicks and FormLayout, and
		/// written back out by the FormLayout getter.
		/// </summary>
		protected int HeaderSortColumn;
		/// <summary>
		/// Raw row strings from the last reply. AddRow stores each row's index in ItemList as a
		/// trailing subitem.
		/// </summary>
		public ArrayList ItemList;
		public System.Windows.Forms.SplitContainer Splitter;
		public System.Windows.Forms.Panel panel1;
		public System.Windows.Forms.Label pnlStatus;
		public System.Windows.Forms.ListView lvItems;
		public System.Windows.Forms.Panel panel3;
		protected System.Windows.Forms.ContextMenuStrip mnuRefresh;
		protected System.Windows.Forms.ToolStripMenuItem refreshToolStripMenuItem;
		protected System.ComponentModel.IContainer components;

        #endregion

        #region Construction/Destuction

        /// <summary>
        /// TvcListView inherits from TvcCaptionedForm where all the Caption stuff is specified.
        /// </summary>
		public TvcListView()
		{
            InitializeComponent();

            //Set defaults
			FAlternateColor = Color.White;
			FDeferUpdate = true;

            // The list has no items yet, so this creates an empty list.
            ItemList = new System.Collections.ArrayList(this.lvItems.Items.Count);
            pnlStatus.Height = pnlCaptionBar.Height;
            pnlStatus.Left = 2;
            pnlStatus.Top = this.Left;
            pnlStatus.Width = lvItems.Width - (this.Left * 2);

			// Runs while FDeferUpdate is true, so it only invalidates; the first paint then starts
			// the fetch.
			AdjustView();
            DataNeedsUpdate = true;
		}

		/// <summary>
		/// Cancels any call still outstanding when the object is finalized.
		/// </summary>
		~TvcListView() 
		{
			AsyncAbort();
		}

        #endregion

		#region Component Designer generated code

        protected virtual void InitializeComponent()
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
            // 
            // Splitter.Panel1
            // 
            this.Splitter.Panel1.Controls.Add(this.panel1);
            // 
            // Splitter.Panel2
            // 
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
            this.lvItems.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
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
            this.lvItems.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(lvItems_ColumnClick);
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
            // TvcListView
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
            this.ResumeLayout(false);

        }

        #endregion

        #region Properties and methods

        /// <summary>
        /// Set up List
        /// </summary>
        public virtual void Setup(string mainTitle, string helpFileName, string[] headers, int sortBy)
		{
			this.Caption = mainTitle;
			// The data name appears in every status message, for example "Retrieving User
			// Pane...".
			FDataName = mainTitle;
			HelpFile = helpFileName;
			FColCount = headers.Length;
			// Clear removes the columns as well as the items, so a second Setup call replaces the
			// old headers.
			lvItems.Clear();
			string strCol;

            for (int i = 0; i < FColCount; i++)
            {
                strCol = headers[i];
                // Only the text before the first U delimiter of each header becomes the column
                // title.
                System.Windows.Forms.ColumnHeader colHeader = lvItems.Columns.Add(strCol.Piece(RENSAVIO.Common.MFunctions.U));
                colHeader.TextAlign = HorizontalAlignment.Left;
            }

			// sortBy is one-based and signed. For example, -3 gives HeaderSortColumn 2 with
			// descending order, while 0 gives -1 with ascending order.
			HeaderSortColumn = System.Math.Abs(sortBy) -1;
			if (sortBy < 0)
			{
				lvItems.Sorting = System.Windows.Forms.SortOrder.Descending;
			}
			else
			{
				lvItems.Sorting = System.Windows.Forms.SortOrder.Ascending;
			}
		}

		public virtual bool DeferUpdate
		{	//DeferUpdate was false
			get { return FDeferUpdate; }
			set
			{	//Occurs in Project loop: Active window refresh
				// Re-assigning DataNeedsUpdate below runs its setter again, so turning deferral
				// off while an update is pending starts UpdateDisplay at once.
				FDeferUpdate = value;
				//Ensure update occurs if needed
				DataNeedsUpdate = FDataNeedsUpdate;
			}
		}

		public virtual string FormLayout
		{
			get
			{
				int col;
				FColCount = lvItems.Columns.Count;
				// Produces "splitter:height:width;sortColumn:order;0:w0;1:w1..." where order is -1
				// for none, 0 for ascending and 1 for descending. With three columns, the loop
				// below writes widths for columns 0 and 1 only.
				string Layout = Splitter.SplitterDistance + ":" + lvItems.ClientSize.Height + ":" + lvItems.ClientSize.Width + ";" + HeaderSortColumn
					+ ":" + (lvItems.Sorting == SortOrder.None ? -1 : (lvItems.Sorting == SortOrder.Ascending ? 0:1));
				for (col = 0; col < FColCount-1; col++)
				{
					Layout += ";" + col + ":" + lvItems.Columns[col].Width;
				}
				return Layout;
			}
			set
			{
				// Sized from the current FColCount, which is not re-read from the columns here.
				int[] colSizes = new int[FColCount];
				int OldRes;
				int NewRes;
				int OldRes2;
				int NewRes2;
				string strLayout = value.Piece(";");

				// OldRes ends up as the saved list height and NewRes as the saved width, each
				// defaulting to the current value. Because both scaling arguments are 0, these two
				// reads are never scaled.
				OldRes2 = lvItems.ClientSize.Height;
				NewRes2 = lvItems.ClientSize.Width;
				OldRes = StrToSize(strLayout, 2, OldRes2, 0, 0);
				NewRes = StrToSize(strLayout, 3, NewRes2, 0, 0);

				if (FOrientation == vcActiveForms.TXOrientation.Horizontal)
				{
					// Scales the saved splitter distance by current width over saved width. A
					// saved distance of 276 with a saved width of 276 and a current width of 552
					// gives 552. Vertical orientation scales by height instead.
					Splitter.SplitterDistance = StrToSize(strLayout,1,Splitter.SplitterDistance,NewRes,NewRes2);
				}
				else
				{
					Splitter.SplitterDistance = StrToSize(strLayout,1,Splitter.SplitterDistance,OldRes,OldRes2);
				}

				try 
				{
					// Any non-numeric or out-of-range index makes StrToCol throw. The empty catch
					// then leaves the remaining columns at their current widths.
					strLayout = value.Piece(";", 2);
					HeaderSortColumn = StrToCol(strLayout,1);

					for (int i = 0; i < FColCount; i++)
					{
						// Section i+3 holds "columnIndex:width". The width is scaled by current
						// width over saved width and defaults to this.Width when absent or
						// negative.
						strLayout = value.Piece(";", i + 3);
						colSizes[i] = StrToCol(strLayout,1);
						lvItems.Columns[colSizes[i]].Width = StrToSize(strLayout,2,this.Width,NewRes,NewRes2);
					}

					this.PerformLayout();
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Orientation only chooses which saved dimension scales the splitter in FormLayout, and
		/// whether Splitter_SplitterMoved relays the list.
		/// </summary>
		public virtual vcActiveForms.TXOrientation Orientation
		{
			get	{return FOrientation;}
			set	{FOrientation = value;}
		}

		protected virtual void UpdateDisplay()
		{
			// The flag is cleared first because Status pumps messages. A paint handled during that
			// pump then finds no pending update and cannot start a second fetch.
			FDataNeedsUpdate = false;
			AsyncAbort();
			lvItems.Items.Clear();
			Status("Retrieving " + FDataName + "...");
			try
			{
				// If GetList throws, the message goes after the U delimiter. Status then shows
				// only the prefix and keeps the message in AccessibleDescription.
				AsyncHandle = GetList();
			}
			catch (Exception E)
			{
				Status("Error Retrieving " + FDataName + "..." + RENSAVIO.Common.MFunctions.U + E.Message);
			}
		}

		public virtual void AsyncAbort()
		{
			if (AsyncHandle!=0)
			{
				// Resetting the handle to 0 makes any late reply from the aborted call fail the
				// handle check.
				RpcClient.AbortAsyncRpc(AsyncHandle);
				AsyncHandle = 0;
			}
		}

        protected virtual void RefreshList()
        {
            lvItems.Items.Clear();
            lvItems.BeginUpdate();
            // AddRow skips rows that are empty or formatted to empty, so the item count can be
            // lower than ItemList.Count.
            for (int i = 0; i < ItemList.Count; i++)
                AddRow(i);

            if (lvItems.Items.Count == 0)
                Status("No " + FDataName + " Found");
            else
                Status("");

            // No ListViewItemSorter is set here, so the sort follows lvItems.Sorting on item text,
            // which is the first column.
            lvItems.Sort();
            for (int i = 0; i < lvItems.Columns.Count; i++)
            {
                // Splits the list's own width evenly, so every column shows: a width of 592 with
                // 5 columns gives 118 pixels per column.
                lvItems.Columns[i].Width = lvItems.ClientSize.Width / FColCount;
            }
            lvItems.EndUpdate();
            lvItems.Width++;
            Application.DoEvents();
        }

        /// <summary>
        /// Hook that turns a raw row into U-delimited column text. Returning an empty string drops
        /// the row.
        /// </summary>
        protected virtual string FormatData(string data)
        {
            return data;
        }

        protected virtual void AddRow(int listIndex)
        {
            string ColTxt;
            string RowTxt;

            // ToString is called on every entry, so a null entry in ItemList throws here.
            RowTxt = ItemList[listIndex].ToString();
            if (!String.IsNullOrEmpty(RowTxt))
                RowTxt = FormatData(RowTxt);

            if (!String.IsNullOrEmpty(RowTxt))
            {
                // The item is created with the whole row and its text is then replaced by the
                // first piece. With three columns and pieces A, B and C, the item shows A and gets
                // subitems B and C, then the ItemList index as one extra subitem.
                ListViewItem item = lvItems.Items.Add(RowTxt);
                for (int i = 0; i < FColCount; i++)
                {
                    ColTxt = RowTxt.Piece(RENSAVIO.Common.MFunctions.U, i + 1);

                    if (i == 0)
                        item.Text = ColTxt;
                    else
                        item.SubItems.Add(ColTxt);
                }
                //Keep a reference back to the list
                item.SubItems.Add(listIndex.ToString());
            }
        }

		public override void AdjustView()
		{
			base.AdjustView();
			// Frame caption style drops the splitter border; every other style uses a single
			// border.
			switch (CaptionStyle)
			{
				case vcActiveForms.TXCaptionStyle.Frame: Splitter.BorderStyle = System.Windows.Forms.BorderStyle.None; break;
				default: Splitter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle; break;
			}
        }

        public virtual void Status(string text)
        {
            // Text before the first U delimiter is shown, and everything after it is kept in
            // AccessibleDescription. An empty string hides the label. DoEvents repaints the label
            // before long work continues.
            pnlStatus.Text = text.Piece(MFunctions.U);
            pnlStatus.AccessibleDescription = text.Piece(MFunctions.U, 2, Int32.MaxValue);
            pnlStatus.Visible = (!String.IsNullOrEmpty(text));
            Application.DoEvents();
        }

		#endregion

		#region Local helpers
		/// <summary>
		/// Reads the pos-th colon-separated piece. Anything non-numeric becomes -1, and only
		/// indexes 0 through FColCount-1 pass without throwing.
		/// </summary>
		protected virtual int StrToCol(string value,int pos) // throws Exception
		{
			int colPos = RENSAVIO.Common.Utility.StrToIntDef(value.Piece(":", pos), -1);
			if (colPos < 0 || colPos >= FColCount)
			{
				throw new Exception("Invalid column index");
			}
			return colPos;
		}

		/// <summary>
		/// A negative or non-numeric piece returns defaultSize unscaled. Otherwise, when the two
		/// resolutions differ, the size is scaled with multiplication before division: 200 with
		/// OldRes 400 and NewRes 600 gives 300.
		/// </summary>
		protected static int StrToSize(string value,int pos,int defaultSize,int OldRes,int NewRes)
		{
			int size = RENSAVIO.Common.Utility.StrToIntDef(value.Piece(":", pos), -1);

            if (size < 0)
                size = defaultSize;
            else
            {
                if (OldRes != NewRes)
                    size = (size * NewRes) / OldRes;
            }

			return size;
		}
		#endregion

		#region ICSS_SessionEvents Members

		/// <summary>
		/// Callback-based path: stale handles are ignored.
		/// </summary>
		public virtual void RPCCallback(int Handle, string Data)
		{
			if (AsyncHandle != Handle)
				return;

			AsyncHandle = 0;
			ItemList.Clear();
            Utility.CommaTextToList(Data, ItemList);     //data comes in as comma-text, one row per item
            RefreshList();
		}

		/// <summary>
		/// Any event type starting with "REFRESH" marks the data stale. The fetch then runs now or
		/// on the next paint, depending on DeferUpdate.
		/// </summary>
		public virtual void EventCallback(string EventType, string EventStub)
		{
			if (EventType == null)
				return;
			if (EventType.StartsWith("REFRESH"))
				DataNeedsUpdate = true;
		}

		public virtual void RPCCallbackError(int Handle, int ErrorCode, string ErrorText)
		{
			if (Handle == AsyncHandle)
			{
				AsyncHandle = 0;
				Status("Error Retrieving " + FDataName + "..." + RENSAVIO.Common.MFunctions.U + ErrorText);
			}
        }

        /// <summary>
        /// Override hooks for the default GetList. A null or empty name makes GetList log and throw
        /// NotImplementedException, which UpdateDisplay shows in the status label.
        /// </summary>
        protected virtual string getRpcName() => null;

        protected virtual object[] getRpcArguments() => new object[0];

        /// <summary>
        /// List-based path: each string is one row with no comma split, and the same stale-handle
        /// check applies.
        /// </summary>
        protected virtual void handleRpcResult(int handle, System.Collections.Generic.IList<string> data)
        {
            if (AsyncHandle != handle)
                return;

            AsyncHandle = 0;
            ItemList.Clear();

            foreach (var record in data)
                ItemList.Add(record);
            RefreshList();
        }

        protected virtual void handleRpcError(int handle, int errorCode, string errorText)
        {
            if (handle == AsyncHandle)
            {
                AsyncHandle = 0;
                Status("Error Retrieving " + FDataName + "..." + MFunctions.U + errorText);
            }
        }

        /// <summary>
        /// Passes handleRpcResult and handleRpcError as the completion callbacks and returns the
        /// handle that UpdateDisplay stores in AsyncHandle.
        /// </summary>
        public virtual int GetList()
        {
            string rpcName = getRpcName();
            if (String.IsNullOrEmpty(rpcName))
            {
                NotImplementedException e = new NotImplementedException("The RPC is null (getRpcName and/or GetList have not been overridden.");
                RENSAVIO.Common.Service.Logging.LogService.Error(e, null);
                throw e;
            }

            return RpcClient.CallListAsync(rpcName,
                                           getRpcArguments(),
                                           handleRpcResult,
                                           handleRpcError);
        }
        #endregion

        #region IvcListView Members
        /// <summary>
        /// Gets and sets if needs refreshing.  
        /// This will kick off refreshing the window based on if it is the active window or not.
        /// </summary>
        public virtual bool DataNeedsUpdate
		{	//DataNeedsUpdate was false
			get { return FDataNeedsUpdate; }
			// Setting false only clears the flag. Setting true either invalidates, so the paint
			// handler fetches, or fetches immediately.
			set
			{	//DataNeedsUpdate set to false in UpdateDisplay
				//Occurs when form is displayed
				FDataNeedsUpdate = value;
				if (FDataNeedsUpdate)
				{
					if (FDeferUpdate)
						//Will repaint form - which checks if data needs updating...
						this.Invalidate();
					else
						UpdateDisplay();
				}
			}
		}
		#endregion

		#region EventHandlers

		/// <summary>
		/// A click anywhere on the context menu strip refreshes the list.
		/// </summary>
		protected virtual void mnuRefresh_Click(object sender, System.EventArgs e)
		{
			UpdateDisplay();
		}

		protected virtual void lvItems_KeyUp(object sender,System.Windows.Forms.KeyEventArgs e)
		{
			// Raises this control's own KeyUp with the list's key arguments; then an unshifted F5
			// refetches.
			base.OnKeyUp(e);
			if (e.KeyCode == System.Windows.Forms.Keys.F5 && (!e.Shift))
				UpdateDisplay();
		}

		#endregion
		#region IvcListView Members

		public virtual int AlternateColor
		{
			get
			{
				try
				{
					return ColorTranslator.ToOle(FAlternateColor);
				}
				catch (System.Exception E)
				{
					MessageBox.Show("TvcListView AlternateColor get failed: " + E.Message);
					return 0;
				}
			}
			set
			{
				try
				{
					// Conversion failures are reported in a message box and leave the previous
					// colour in place.
					FAlternateColor = ColorTranslator.FromOle(value);
				}
				catch (System.Exception E)
				{
					MessageBox.Show("TvcListView AlternateColor set failed: " + E.Message);
				}
			}
		}

        #endregion
        protected virtual void lvItems_DrawItem(object sender,System.Windows.Forms.DrawListViewItemEventArgs e)
        {   
            // Only items still in the list's default back colour are recoloured, and items with
            // index -1 are skipped.
            if (e.Item.BackColor == lvItems.BackColor)
                if (e.Item.Index != -1)
                    e.Item.BackColor = FAlternateColor;
        }

        protected virtual void Splitter_SplitterMoved(object sender,System.Windows.Forms.SplitterEventArgs e)
        {
            // Relays the list only in vertical orientation and only when something is selected.
            if (FOrientation != vcActiveForms.TXOrientation.Vertical || lvItems.SelectedItems.Count <= 0)
                return;
            lvItems.PerformLayout();
        }

        protected virtual void pnlStatus_Click(object sender, System.EventArgs e)
        {
            // Shows the detail kept in AccessibleDescription under the visible status text.
            if (!String.IsNullOrEmpty(pnlStatus.Text))
                Utility.ShowError(pnlStatus.AccessibleDescription, pnlStatus.Text);
        }

        protected virtual void lvItems_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
        {
            // Only records the clicked column; lvItems.Sorting is left unchanged.
            HeaderSortColumn = e.Column;
        }

        protected virtual void VCListView_Paint(System.Object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // This is where a deferred update actually runs.
            if (FDataNeedsUpdate)
                UpdateDisplay();
        }
    }
	#endregion

	#region TvcUserPane
	/// <summary>
	/// TvcUserPane
	/// </summary>
	[System.Runtime.InteropServices.Guid("11EA3668-9545-4d9d-9CE7-77FF95B7901D")]
	[System.Runtime.InteropServices.ProgId("RENSAVIO.ActiveForms.vcUserPane")]
	[System.ComponentModel.ProvideProperty("UserPane vcActiveForms Component", "vcUserPane")]
	public class TvcUserPane : RENSAVIO.ActiveForms.TvcListView, vcActiveForms.IvcUserPane
	{
		private const string MODULE_NAME = "TvcUserPane";

		#region Local data

		/// <summary>
		/// Empty means all sessions, tracked through LOGIN and LOGOUT. Otherwise the pane tracks
		/// subscribers of this event type, through SUBSCRIBE and UNSUBSCRIBE with that type
		/// appended.
		/// </summary>
		string FEventType;
		private System.Windows.Forms.ToolBarButton btnSelectAll;
		private System.Windows.Forms.ToolBarButton btnToggle;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.ToolBar ToolBar;
		private System.Windows.Forms.ToolBarButton ToolButton1;
		private System.Windows.Forms.ToolBarButton ToolButton2;
		private System.Windows.Forms.ToolBarButton ToolButton3;
		private System.Windows.Forms.ToolBarButton ToolButton4;
		private System.Windows.Forms.ToolBarButton ToolButton5;
		private System.ComponentModel.IContainer components = null;


		#endregion

		#region Construction/Destruction

		public TvcUserPane()
		{
			// This call is required by the Win Form Designer.
			InitializeComponent();
			// Caption is "User Pane" at this point, so status messages name it. sortBy 0 gives
			// ascending order with HeaderSortColumn -1. The designer code has already set
			// DataNeedsUpdate to false, so nothing is fetched until it is set true again.
			Setup(Caption, "", new string[] { "User", "Station", "Session", "Process", "Login Time" }, 0);
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.ToolBar = new System.Windows.Forms.ToolBar();
			this.ToolButton1 = new System.Windows.Forms.ToolBarButton();
			this.ToolButton2 = new System.Windows.Forms.ToolBarButton();
			this.ToolButton3 = new System.Windows.Forms.ToolBarButton();
			this.ToolButton4 = new System.Windows.Forms.ToolBarButton();
			this.ToolButton5 = new System.Windows.Forms.ToolBarButton();
			this.btnToggle = new System.Windows.Forms.ToolBarButton();
			this.btnSelectAll = new System.Windows.Forms.ToolBarButton();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.Splitter.Panel1.SuspendLayout();
			this.Splitter.Panel2.SuspendLayout();
			this.Splitter.SuspendLayout();
			this.panel1.SuspendLayout();
			this.gboxCaptionFrame.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.ToolBar);
			this.panel1.Controls.SetChildIndex(this.pnlStatus, 0);
			this.panel1.Controls.SetChildIndex(this.ToolBar, 0);
			this.panel1.Controls.SetChildIndex(this.lvItems, 0);
			// 
			// pnlStatus
			// 
			this.pnlStatus.AccessibleDescription = "";
			this.pnlStatus.Location = new System.Drawing.Point(0, 0);
			this.pnlStatus.Size = new System.Drawing.Size(274, 23);
			this.pnlStatus.Text = "Retrieving ...";
			// 
			// lvItems
			// 
			this.lvItems.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
			this.lvItems.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvItems.Location = new System.Drawing.Point(0, 23);
			this.lvItems.Size = new System.Drawing.Size(274, 336);
			// 
			// panel3
			// 
			this.panel3.Size = new System.Drawing.Size(310, 387);
			// 
			// pnlCaptionBar
			// 
			this.pnlCaptionBar.Text = "User Pane";
			// 
			// ToolBar
			// 
			this.ToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.ToolButton1,
            this.ToolButton2,
            this.ToolButton3,
            this.ToolButton4,
            this.ToolButton5,
            this.btnToggle,
            this.btnSelectAll});
			this.ToolBar.ButtonSize = new System.Drawing.Size(70, 25);
			this.ToolBar.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.ToolBar.DropDownArrows = true;
			this.ToolBar.ImageList = this.imageList1;
			this.ToolBar.Location = new System.Drawing.Point(0, 359);
			this.ToolBar.Name = "ToolBar";
			this.ToolBar.ShowToolTips = true;
			this.ToolBar.Size = new System.Drawing.Size(274, 28);
			this.ToolBar.TabIndex = 8;
			this.ToolBar.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
			// 
			// ToolButton1
			// 
			this.ToolButton1.Enabled = false;
			this.ToolButton1.Name = "ToolButton1";
			this.ToolButton1.Visible = false;
			// 
			// ToolButton2
			// 
			this.ToolButton2.Enabled = false;
			this.ToolButton2.Name = "ToolButton2";
			this.ToolButton2.Visible = false;
			// 
			// ToolButton3
			// 
			this.ToolButton3.Enabled = false;
			this.ToolButton3.Name = "ToolButton3";
			this.ToolButton3.Visible = false;
			// 
			// ToolButton4
			// 
			this.ToolButton4.Enabled = false;
			this.ToolButton4.Name = "ToolButton4";
			this.ToolButton4.Visible = false;
			// 
			// ToolButton5
			// 
			this.ToolButton5.Enabled = false;
			this.ToolButton5.Name = "ToolButton5";
			this.ToolButton5.Visible = false;
			// 
			// btnToggle
			// 
			this.btnToggle.ImageIndex = 1;
			this.btnToggle.Name = "btnToggle";
			this.btnToggle.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.btnToggle.Text = "&Toggle";
			// 
			// btnSelectAll
			// 
			this.btnSelectAll.ImageIndex = 0;
			this.btnSelectAll.Name = "btnSelectAll";
			this.btnSelectAll.Text = "&All";
			this.btnSelectAll.ToolTipText = "Select All";
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.TransparentColor = System.Drawing.Color.Olive;
			// 
			// TvcUserPane
			// 
			this.Caption = "User Pane";
			this.DataNeedsUpdate = false;
			this.Name = "vcUserPane";
			this.Splitter.Panel1.ResumeLayout(false);
			this.Splitter.Panel1.PerformLayout();
			this.Splitter.Panel2.ResumeLayout(false);
			this.Splitter.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.gboxCaptionFrame.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region IvcListView Members

		public new vcActiveForms.TXOrientation Orientation
		{
			// Hides the base property and throws when used through this type. Calls made through
			// the base type, and FormLayout's own reads of FOrientation, still use the base value.
			get	{throw new System.Exception("The method or operation is not implemented.");}
			set	{throw new System.Exception("The method or operation is not implemented.");}
		}
		#endregion

		#region ICSS_SessionEvents Members

		public override void RPCCallback(int Handle, string Data)
		{
			base.RPCCallback(Handle, Data);
		}

		public override void EventCallback(string EventType, string EventStub)
		{
			int i = -1;

			// The session is the stub's first U-delimited piece. The event type is compared only
			// up to its first '.', so "SUBSCRIBE.X" matches "SUBSCRIBE".
			string Sess = EventStub.Piece(RENSAVIO.Common.MFunctions.U);
			string ET = EventType.Piece(".");

			if (Sess.Length == 0) return;
			// A login or subscribe adds the stub only when no row already holds that session. A
			// logout or unsubscribe blanks the entry and removes its row.
			if (ET == "LOGIN" || ET == "SUBSCRIBE")
			{
                if (!IsSessionInList(Sess, 2, ref i))
                    AddRow(ItemList.Add(EventStub));
			}
			else if (ET == "LOGOUT" || ET == "UNSUBSCRIBE")
			{
				if (IsSessionInList(Sess,2,ref i))
				{
                    // The entry is blanked rather than removed so ItemList positions don't shift.
                    // AddRow skips blank entries, so a refresh does not bring the row back.
                    ItemList[int.Parse(lvItems.Items[i].SubItems[FColCount].Text)] = "";
                    lvItems.Items[i].Remove();
                }
			}
		}

		public override void RPCCallbackError(int Handle, int ErrorCode, string ErrorText)
		{
			base.RPCCallbackError(Handle, ErrorCode, ErrorText);
		}

		/// <summary>
		/// Returns whether the child's PreProcessMessage handled the message. The message is passed
		/// as a copy, so any change the child makes is not visible to the caller.
		/// </summary>
		private static bool WantChildKey(Control child, Message message)
		{
			return child.PreProcessMessage(ref message);
		}
		#endregion

		#region IvcUserPane Members

		public string EventType
		{
			get { return FEventType; }
			set
			{
				// Drops the subscriptions for the old type before storing the new one, then
				// subscribes under the new type. Reversing the order would leave the old
				// subscriptions in place. Setting the type does not refetch the list.
				UpdateEvent(true);
				FEventType = value;
				UpdateEvent(false);
			}
		}

		public override int GetList()
		{
			// With no event type, the first RPC runs without an argument; otherwise the second RPC
			// runs with FEventType as its argument. Both pass this object to VCInit.CallRPCAsync.
			if (string.IsNullOrEmpty(FEventType))
				return VCInit.CallRPCAsync("CIANBRPC GETSESSN", this, null);
			else
				return VCInit.CallRPCAsync("CIANBEVT GETSUBSC", this, FEventType);
		}

		protected override string FormatData(string data)
		{
            // Reorders raw pieces 5, 2, 1 and 7, then piece 6 converted through
            // DateFunctions.HODateToDate, to match the five headers from User to Login Time.
            return data.Piece(MFunctions.U, 5) + MFunctions.U + data.Piece(MFunctions.U, 2) + MFunctions.U + data.Piece(MFunctions.U, 1) + MFunctions.U + data.Piece(MFunctions.U, 7) + MFunctions.U + DateFunctions.HODateToDate(data.Piece(MFunctions.U, 6)).ToString();
		}

		private void DoSubscribe(string eventType, bool unsubscribe)
		{
			if (unsubscribe)
				VCInit.VCSession().EventUnsubscribe(eventType, this);
			else
				VCInit.VCSession().EventSubscribe(eventType, this);
		}

		private void UpdateEvent(bool unsubscribe)
		{
			if (string.IsNullOrEmpty(FEventType))
			{	//No EventType - set up subscribe event
				// The names subscribed here are the ones EventCallback recognises, including the
				// "SUBSCRIBE." and "UNSUBSCRIBE." prefixes split off at the dot.
				DoSubscribe("LOGIN", unsubscribe);
				DoSubscribe("LOGOUT", unsubscribe);
			}
			else
			{	//EventType set - subscribe
				DoSubscribe("SUBSCRIBE." + FEventType, unsubscribe);
				DoSubscribe("UNSUBSCRIBE." + FEventType, unsubscribe);
			}
		}

		private void btnSelectAllClick(object sender)
		{
			// When sent by btnToggle, each item's selection is inverted; any other sender selects
			// every item.
			for (int i = 0; i < lvItems.Items.Count; i++)
			{
				if (sender == btnToggle)
					lvItems.Items[i].Selected = !lvItems.Items[i].Selected;
				else
					lvItems.Items[i].Selected = true;
			}
		}
		
		/// <summary>
		/// Linear search for the first row whose given subitem equals the session. value receives
		/// that row's index and is left unchanged when nothing matches. A subitem index past the
		/// row's subitems throws.
		/// </summary>
		private bool IsSessionInList(string sessionID, int subitem,ref int value) 
		{
			for (int i = 0; i < lvItems.Items.Count; i++ )
			{
				if (lvItems.Items[i].SubItems[subitem].Text == sessionID)
				{
					value = i;
					return true;
				}
			}
			return false;
		}
		#endregion
	}
	#endregion

	#endregion

	#region Utility classes

	#region Enums
	/// <summary>
	/// ImageTextLayout
	/// </summary>
	[System.Runtime.InteropServices.Guid("EBCE00E9-42A4-40DA-A252-757CB69CF778")]
	[ComVisibleAttribute(true)]
	public enum ImageTextLayout
	{
		/// <summary>
		/// The values after Overlay are separate bits.
		/// </summary>
		[Description("Text is overlayed onto the image.")]
		Overlay = 0,
		[Description("Image appears at the top.")]
		ImageAboveText = 1,
		[Description("Image appears at the bottom.")]
		TextAboveImage = 2,
		[Description("Image appears on the left.")]
		ImageBeforeText = 4,
		[Description("Image appears on the right.")]
		TextBeforeImage = 8,
	}

	#endregion
	#endregion
}
namespace vcActiveForms
{
    using RENSAVIO.ActiveForms;
	#region Interfaces

	#region IvcBaseForm
	/// <summary>
    /// Form controlled access interface
	/// </summary>
	[Guid("5A7E1BA7-C179-4e94-8309-48BE661F6171")]
	public interface IvcBaseForm
	{
		/// <summary>
		/// Setup assigns this on TvcListView from its helpFileName argument.
		/// </summary>
		string HelpFile { get; set; }
	}

	#endregion

	#region IvcButton

	/// <summary>
    /// Button interface
	/// </summary>
	[Guid("966B6639-6AD5-40c9-8868-A3AC3E49EBB6")]
	public interface IvcButton : IvcBaseForm
	{

		string Caption {set; get;}

		string ImageFile {set; get;}
	}
	#endregion

	#region IvcButtonForm
	/// <summary>
    /// Button form controlled access interface
	/// </summary>
	[Guid("C6A1298E-66A3-4147-B17C-6A37201AB8DA")]
	public interface IvcButtonForm : IvcBaseForm
	{
		string Caption { set; get;}
	}
	#endregion	

	#region IvcCaptionedForm
	/// <summary>
    /// Captioned form controlled access interface
	/// </summary>
	[Guid("9226C751-7E74-4bd9-AAA4-D132B55AF8C9")]
	public interface IvcCaptionedForm : IvcBaseForm
	{
		System.Windows.Forms.Border3DStyle BorderStyler { set; get;}
		string Caption { set; get;}
		int CaptionColor1 { set; get;}
		int CaptionColor2 { set; get;}
		TXCaptionStyle CaptionStyle { set; get;}
		/// <summary>
		/// TvcListView implements this by setting the splitter border from CaptionStyle.
		/// </summary>
		void AdjustView();
	}
	#endregion

	#region IvcContainedForm
	/// <summary>
    /// Container form controlled access interface
	/// </summary>
	[Guid("4549DDC9-EA84-4637-BC4B-A047DAC573C0")]
	public interface IvcContainedForm : IvcCaptionedForm,IvcBaseForm
    {
        System.Windows.Forms.Form CreateContainedForm(ContainedFormClass containedFormClass);

        /// <summary>
        /// TvcListView reads and writes this in its colon and semicolon layout format.
        /// </summary>
        string FormLayout { set; get;}
	}
	#endregion

	#region IvcCover
	/// <summary>
    /// Cover sheet generic form interface
	/// </summary>
	[Guid("0A2E3123-97AE-452b-BF06-EA8997FD934E")]
	public interface IvcCover: IvcListView,IvcCaptionedForm,IvcBaseForm
	{
		/// <summary>
		/// Cover Sheet close - committed
		/// </summary>
		void Committed();
		/// <summary>
		/// Cover Sheet close - cancelled
		/// </summary>
		void Canceled();
		/// <summary>
		/// Cover Sheet processing check - only close when pending is empty string
		/// </summary>
		string Pending(bool Silent);
		/// <summary>
		/// Cover Sheet view orientation: horizontal or vertical
		/// </summary>
		TXOrientation Orientation {set; get;}
		/// <summary>
		/// Cover Sheet allow printing of current selection
		/// </summary>
		bool AllowPrint {set; get;}
		/// <summary>
		/// Cover Sheet turn on/off read-only info pane
		/// </summary>
		bool DetailPane {set; get;}
		/// <summary>
		/// Cover Sheet read-only text (not changeable by person)
		/// </summary>
		string DetailTitle {set; get;}
		/// <summary>
		/// Cover Sheet get text for side pane
		/// </summary>
		void GetDetail(int index2);
	}
	#endregion

	#endregion
}
