/*
 * The caption bar of TvcCaptionedForm: a label that paints its background as a linear gradient from
 * GradientColorOne to GradientColorTwo in GradientMode when ShowGradient is set, and a 3D border of
 * the style BorderStyle.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace RENSAVIO.ActiveForms
{
    /// <summary>
    /// Paints the label's background as a linear gradient between two colours when ShowGradient is
    /// on, otherwise as a plain label, and in both cases draws a 3D border over it. Each property
    /// setter stores its field and invalidates the control, so the next paint picks up the change.
    /// </summary>
    public class LabelGradient : Label
    {
        private Color FGradientColorOne = SystemColors.ActiveCaption;
        private Color FGradientColorTwo = SystemColors.Control;
        private LinearGradientMode FGradientMode = LinearGradientMode.Horizontal;
        private bool FShowGradient;
        private Border3DStyle FBorderStyle = Border3DStyle.Flat;

        public Color GradientColorOne
        {
            get { return FGradientColorOne; }
            set { FGradientColorOne = value; Invalidate(); }
        }

        public Color GradientColorTwo
        {
            get { return FGradientColorTwo; }
            set { FGradientColorTwo = value; Invalidate(); }
        }

        public LinearGradientMode GradientMode
        {
            get { return FGradientMode; }
            set { FGradientMode = value; Invalidate(); }
        }

        public bool ShowGradient
        {
            get { return FShowGradient; }
            set { FShowGradient = value; Invalidate(); }
        }

        /// <summary>
        /// Hides Label.BorderStyle with a Border3DStyle; this value only drives the border drawn in
        /// OnPaintBackground.
        /// </summary>
        public new Border3DStyle BorderStyle
        {
            get { return FBorderStyle; }
            set { FBorderStyle = value; Invalidate(); }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // A gradient brush cannot be built on a zero-width or zero-height rectangle, so a
            // collapsed label falls back to the plain background.
            if (FShowGradient && Width > 0 && Height > 0)
                using (var brush = new LinearGradientBrush(ClientRectangle, FGradientColorOne, FGradientColorTwo, FGradientMode))
                    e.Graphics.FillRectangle(brush, ClientRectangle);
            else
                base.OnPaintBackground(e);
            // Drawn last so the border lies over whichever background was painted.
            ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, FBorderStyle);
        }
    }
}
