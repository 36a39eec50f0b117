/*
 * Shows report text in a plain Windows Forms box: read-only fixed-width text with Close and, when
 * allowed, Print. Printing puts the header and footer on each page, the host replacing parameters
 * such as @PATIENT in them, and starts a new page at each page-break mark.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using RENSAVIO.Common.VueCentric;

namespace RENSAVIO.Common
{
    public static class VCPrinter
    {
        /// <summary>
        /// Always modal, with no page-break mark and an 80-column width.
        /// </summary>
        public static void ModalReportBox(string text, string title, bool allowPrint, string header, string footer)
            => CreateReportBox(text, title, null, allowPrint, true, header, footer);

        /// <summary>
        /// Items are joined with the platform newline, so each item becomes one line of the report.
        /// </summary>
        public static void ModalReportBox(ArrayList text, string title, bool allowPrint, string header, string footer)
            => ModalReportBox(string.Join(Environment.NewLine, text.ToArray()), title, allowPrint, header, footer);

        /// <summary>
        /// A null text becomes "" so that the Replace and Split calls in ReportBox have a string to
        /// work on.
        /// </summary>
        public static void CreateReportBox(string text, string title, string pageBreak, bool allowPrint, bool modal, string header, string footer)
            => _show(new ReportBox(text ?? "", title, pageBreak, allowPrint, header, footer, 80), modal);

        public static PrintService VCPrintService() => new PrintService();

        public class PrintService
        {
            /// <summary>
            /// An empty pageBreak is passed as null, since string.Replace throws on an empty search
            /// string and every line would contain "".
            /// </summary>
            public void Preview(string text, string title, string header, string footer, string pageBreak, int width, bool allowPrint, bool modal)
                => _show(new ReportBox(text ?? "", title, string.IsNullOrEmpty(pageBreak) ? null : pageBreak, allowPrint, header, footer, width), modal);
        }

        /// <summary>
        /// A modeless box is left open to close itself; a modal box is disposed once ShowDialog
        /// returns, because closing a dialog does not dispose it.
        /// </summary>
        private static void _show(ReportBox box, bool modal)
        {
            if (!modal) {
                box.Show();
                return;
            }
            using (box) box.ShowDialog();
        }

        private class ReportBox : Form
        {
            private readonly string _text, _pageBreak, _header, _footer;

            public ReportBox(string text, string title, string pageBreak, bool allowPrint, string header, string footer, int width)
            {
                _text = text;
                _pageBreak = pageBreak;
                _header = header;
                _footer = footer;
                Text = title;
                Font = new Font(FontFamily.GenericMonospace, 9);
                StartPosition = FormStartPosition.CenterScreen;
                // The client area is wide enough for width 'W' characters of the monospaced font
                // plus 40 pixels; for 80 that is eighty W's. Its height is fixed at 500.
                ClientSize = new Size(TextRenderer.MeasureText(new string('W', width), Font).Width + 40, 500);
                // Right-to-left flow puts Close, added first, at the right edge and Print to its
                // left.
                var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
                // Its DialogResult ends a modal ShowDialog, and CancelButton below makes Esc press
                // it.
                var close = new Button { Text = "Close", DialogResult = DialogResult.Cancel };
                buttons.Controls.Add(close);
                if (allowPrint) {
                    var print = new Button { Text = "Print..." };
                    print.Click += (s, e) => _print();
                    buttons.Controls.Add(print);
                }
                // On screen the page-break marks are dropped, and "\r\n" is cut to "\n" before
                // each "\n" becomes Environment.NewLine, so no line end is doubled.
                var box = new TextBox { Multiline = true, ReadOnly = true, WordWrap = false, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill,
                    Text = (pageBreak == null ? text : text.Replace(pageBreak, "")).Replace("\r\n", "\n").Replace("\n", Environment.NewLine) };
                Controls.Add(box);
                // The Fill text box is added before the Bottom panel, so the panel claims its
                // strip first and the text does not run under the buttons.
                Controls.Add(buttons);
                CancelButton = close;
                // Puts the caret at the start with nothing selected once the form is shown.
                Shown += (s, e) => box.Select(0, 0);
            }

            private void _print()
            {
                // Parameters are replaced only at print time, by the session; an empty header or
                // footer prints as "".
                var header = string.IsNullOrEmpty(_header) ? "" : Context.Session.ReplaceParams(_header);
                var footer = string.IsNullOrEmpty(_footer) ? "" : Context.Session.ReplaceParams(_footer);
                // The queue holds the unaltered text, marks included, and is drained across
                // PrintPage calls, so each page resumes where the last one stopped.
                var lines = new Queue<string>(_text.Replace("\r", "").Split('\n'));
                using (var doc = new PrintDocument { DocumentName = Text })
                using (var dlg = new PrintDialog { Document = doc, UseEXDialog = true }) {
                    doc.PrintPage += (s, e) => {
                        var h = Font.GetHeight(e.Graphics);
                        // The body starts two line heights below the top margin, under the header
                        // line.
                        var y = e.MarginBounds.Top + 2 * h;
                        e.Graphics.DrawString(header, Font, Brushes.Black, e.MarginBounds.Left, e.MarginBounds.Top);
                        // A page ends when the next line would come within two line heights of the
                        // bottom margin, which keeps the footer clear; with h = 15 and a bottom
                        // margin at 1000, drawing goes on while y is below 970.
                        while (lines.Count > 0 && y + 2 * h < e.MarginBounds.Bottom) {
                            var line = lines.Dequeue();
                            // A line holding the mark is taken from the queue without being drawn,
                            // and it ends the page.
                            if (_pageBreak != null && line.Contains(_pageBreak)) break;
                            e.Graphics.DrawString(line, Font, Brushes.Black, e.MarginBounds.Left, y);
                            y += h;
                        }
                        e.Graphics.DrawString(footer, Font, Brushes.Black, e.MarginBounds.Left, e.MarginBounds.Bottom - h);
                        // While any line remains, PrintPage is raised again for another page.
                        e.HasMorePages = lines.Count > 0;
                    };
                    // Nothing prints unless the user confirms the dialog; the using blocks dispose
                    // both the document and the dialog.
                    if (dlg.ShowDialog(this) == DialogResult.OK) doc.Print();
                }
            }
        }
    }
}
