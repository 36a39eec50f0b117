/*
 * Reusable header-and-body panel: a top-docked header holds an icon, a bold title and Add, Edit
 * and Delete buttons anchored to the right, and pnlMain fills the rest. Resizing repositions the
 * buttons, HideButtons shows or hides them together, and disposal releases VCInit resources before
 * the designer components.
 */
using System;


using System.ComponentModel;


using System.Drawing;

using System.Runtime.InteropServices;

using System.Windows.Forms;

using RENSAVIO.Common;

using RENSAVIO.Common.Extensions;

using RENSAVIO.Common.Service;

using RENSAVIO.Common.Service.Interfaces.Logging ;



using RENSAVIO.Common.Enums;



namespace RENSAVIO.ActiveForms
{
  /// <summary>
  /// Carries a ProgId and Guid for COM registration.
  /// </summary>
  [global::System.Runtime.InteropServices.ProgId("RENSAVIO.ActiveForms.fenbebexBase")]
  [global::System.Runtime.InteropServices.Guid("E8EA8921-7600-4754-A2B6-8EC8A54C4843")]
  [ProvideProperty("FENBEBEX Base vcActiveForms Component", "fenbebexBase")]
  public class TFenbebexBase : TvcBaseForm
  {
    private const string MODULE_NAME = "TbgoBase";

    /// <summary>
    /// Backs HideButtons; it starts false, so the buttons show.
    /// </summary>
    private bool m_bHideButtons;
    public System.Windows.Forms.Panel pnlHeader;
    public System.Windows.Forms.PictureBox imgFenbebex;
    public System.Windows.Forms.Button btnDelete;
    public System.Windows.Forms.Button btnEdit;
    public System.Windows.Forms.Button btnAdd;
    public System.Windows.Forms.Label lblTitle;
    public System.Windows.Forms.Panel pnlMain;

    public TFenbebexBase()
    {
      InitializeComponent();
    }

    private void UserControl_Resize(object sender, System.EventArgs e)
    {
      // Packs the buttons right to left from the control's edge. At width 551, Delete moves to
      // 498, Edit to 450 and Add to 402, leaving no gaps between them.
      this.btnDelete.Left = this.Width - this.btnDelete.Width - 5;
      this.btnEdit.Left = this.btnDelete.Left - this.btnEdit.Width;
      this.btnAdd.Left = this.btnEdit.Left - this.btnAdd.Width;
    }

    private void imgFenbebex_MouseEnter(System.Object sender, System.EventArgs e)
    {
      this.toolTip1.Active = true;
    }

    /// <summary>
    /// Sets Visible on all three buttons together but leaves Enabled alone, and the designer starts
    /// every button disabled.
    /// </summary>
    public bool HideButtons
    {
      get { return m_bHideButtons; }
      set
      {
        m_bHideButtons = value;
        this.btnAdd.Visible = !m_bHideButtons;
        this.btnEdit.Visible = !m_bHideButtons;
        this.btnDelete.Visible = !m_bHideButtons;
      }
    }
    #region " Windows Form Designer generated code "

    //UserControl1 overrides dispose to clean up the component list.

    protected override void Dispose(bool disposing)

    {
      // Only on Dispose: the finalizer thread must not reach the host at shutdown.
      if (disposing)
      {
        VCInit.ReleaseAll();
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    public System.Windows.Forms.ToolTip toolTip1;
    private System.ComponentModel.IContainer components;

    //NOTE: The following procedure is required by the Windows Form Designer
    //It can be modified using the Windows Form Designer.
    //Do not modify it using the code editor.
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      var resources = new System.ComponentModel.ComponentResourceManager(typeof(TFenbebexBase));
      this.pnlHeader = new System.Windows.Forms.Panel();
      this.btnDelete = new System.Windows.Forms.Button();
      this.btnEdit = new System.Windows.Forms.Button();
      this.btnAdd = new System.Windows.Forms.Button();
      this.lblTitle = new System.Windows.Forms.Label();
      this.imgFenbebex = new System.Windows.Forms.PictureBox();
      this.pnlMain = new System.Windows.Forms.Panel();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.pnlHeader.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)this.imgFenbebex).BeginInit();
      this.SuspendLayout();
      // 
      // pnlHeader
      // 
      this.pnlHeader.Controls.Add(this.btnDelete);
      this.pnlHeader.Controls.Add(this.btnEdit);
      this.pnlHeader.Controls.Add(this.btnAdd);
      this.pnlHeader.Controls.Add(this.lblTitle);
      this.pnlHeader.Controls.Add(this.imgFenbebex);
      this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnlHeader.Location = new System.Drawing.Point(0, 0);
      this.pnlHeader.Name = "pnlHeader";
      this.pnlHeader.Size = new System.Drawing.Size(551, 38);
      this.pnlHeader.TabIndex = 0;
      // 
      // btnDelete
      // 
      this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
      this.btnDelete.Enabled = false;
      this.btnDelete.Location = new System.Drawing.Point(500, 9);
      this.btnDelete.Name = "btnDelete";
      this.btnDelete.Size = new System.Drawing.Size(48, 23);
      this.btnDelete.TabIndex = 4;
      this.btnDelete.Text = "Delete";
      this.btnDelete.UseVisualStyleBackColor = true;
      // 
      // btnEdit
      // 
      this.btnEdit.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
      this.btnEdit.Enabled = false;
      this.btnEdit.Location = new System.Drawing.Point(446, 9);
      this.btnEdit.Name = "btnEdit";
      this.btnEdit.Size = new System.Drawing.Size(48, 23);
      this.btnEdit.TabIndex = 3;
      this.btnEdit.Text = "Edit";
      this.btnEdit.UseVisualStyleBackColor = true;
      // 
      // btnAdd
      // 
      this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
      this.btnAdd.Enabled = false;
      this.btnAdd.Location = new System.Drawing.Point(392, 9);
      this.btnAdd.Name = "btnAdd";
      this.btnAdd.Size = new System.Drawing.Size(48, 23);
      this.btnAdd.TabIndex = 2;
      this.btnAdd.Text = "Add";
      this.btnAdd.UseVisualStyleBackColor = true;
      // 
      // lblTitle
      // 
      this.lblTitle.AutoSize = true;
      this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblTitle.Location = new System.Drawing.Point(41, 3);
      this.lblTitle.Name = "lblTitle";
      this.lblTitle.Size = new System.Drawing.Size(120, 17);
      this.lblTitle.TabIndex = 1;
      this.lblTitle.Text = "FENBEBEX Base Title";
      // 
      // imgFenbebex
      // 
      this.imgFenbebex.Image = ((System.Drawing.Image)(resources.GetObject("imgFenbebex.Image")));
      this.imgFenbebex.InitialImage = ((System.Drawing.Image)(resources.GetObject("imgFenbebex.InitialImage")));
      this.imgFenbebex.Location = new System.Drawing.Point(3, 3);
      this.imgFenbebex.Name = "imgFenbebex";
      this.imgFenbebex.Size = new System.Drawing.Size(32, 32);
      this.imgFenbebex.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.imgFenbebex.TabIndex = 0;
      this.imgFenbebex.TabStop = false;
      this.imgFenbebex.MouseEnter += this.imgFenbebex_MouseEnter;
      // 
      // pnlMain
      // 
      this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
      this.pnlMain.Location = new System.Drawing.Point(0, 38);
      this.pnlMain.Name = "pnlMain";
      this.pnlMain.Size = new System.Drawing.Size(551, 305);
      this.pnlMain.TabIndex = 1;
      // 
      // toolTip1
      // 
      this.toolTip1.AutoPopDelay = 5000;
      this.toolTip1.InitialDelay = 300;
      this.toolTip1.IsBalloon = true;
      this.toolTip1.ReshowDelay = 100;
      this.toolTip1.ShowAlways = true;
      this.toolTip1.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
      // 
      // TFenbebexBase
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.SystemColors.ButtonFace;
      this.Controls.Add(this.pnlMain);
      this.Controls.Add(this.pnlHeader);
      this.DoubleBuffered = true;
      this.Name = "fenbebexBase";
      this.Size = new System.Drawing.Size(551, 343);
      this.Resize += this.UserControl_Resize;
      this.pnlHeader.ResumeLayout(false);
      this.pnlHeader.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)this.imgFenbebex).EndInit();
      this.ResumeLayout(false);
    }
    #endregion
  }
}
