/*
 * A COM-visible button component that fills the base panel with one docked `Button`. Its caption,
 * image file and glyph layout properties forward to that button, so they work only after the
 * constructor has run `InitializeComponent`.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using vcActiveForms;

namespace RENSAVIO.ActiveForms {
	[Guid("94C52FBC-701A-4692-B685-579D3AB107B8"),
    ProgId("RENSAVIO.ActiveForms.vcButton"),
    ProvideProperty("Button vcActiveForms Component","vcButton")]
    public class TvcButton : TvcBaseForm, IvcButton
	{

		private const string MODULE_NAME = "TvcButton";
        /// <summary>
        /// Starts as `Overlay`, but the button's `TextImageRelation` is only updated when `LAYOUT`
        /// is assigned.
        /// </summary>
        ImageTextLayout _layout = ImageTextLayout.Overlay;

		public TvcButton()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		public string Caption
		{            
            [Description("Caption text for button")]
			get		{	return Button.Text;		}
			set		{	Button.Text = value;	}
		}
		private string FImageFile;
		private Image FLoadedImage;
		private void SetLoadedImage(Image image)
		{
			Image old = FLoadedImage;
			Button.Image = image;
			FLoadedImage = image;
			if (old != null && old != image)
				old.Dispose();
		}
		/// <summary>
		/// A null value is stored but leaves the current image alone. An empty string clears the
		/// image. Any other value is loaded from disk. If loading throws (missing file, unreadable
		/// image), the image is cleared and the stored path becomes "".
		/// </summary>
		public string ImageFile 
		{
			get	{	return FImageFile;	}
			set
			{
				try
				{
					FImageFile = value;
					if (value != null)
					{
						if (value.Length ==0 )
							SetLoadedImage(null);
						else
							SetLoadedImage(Image.FromFile(value));
					}
					FImageFile = value;
				}
				catch
				{
					SetLoadedImage(null);
					FImageFile = "";
				}
			}
		}

		#region Button Design Code


		/// <summary>
		/// Public so that hosts can reach the inner button directly. It is created in
		/// `InitializeComponent`.
		/// </summary>
		public System.Windows.Forms.Button Button;

        private void InitializeComponent()
		{
            Button = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // Button
            // 
            this.Button.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Button.Location = new System.Drawing.Point(0, 0);
            this.Button.Name = "Button";
            this.Button.Size = new System.Drawing.Size(176, 86);
            this.Button.TabIndex = 0;
            this.Button.Text = "Button";
            // 
            // vcButton
            // 
            this.Controls.Add(this.Button);
            this.Name = MODULE_NAME;
            this.Size = new System.Drawing.Size(176, 86);
            this.ResumeLayout(false);

        }


        /// <summary>
        /// Layout Property -- Position of Glyph
        /// </summary>
        public ImageTextLayout LAYOUT
        {
            [Description("Layout for glyph position.")]

            get
            {
                return _layout;
            }
            set
            {
                _layout = value;
                // The getter returns the stored enum, while the button receives its converted
                // relation.
                Button.TextImageRelation = value.ToWinFormsRelation();
            }

        }
        #endregion

    }
}
