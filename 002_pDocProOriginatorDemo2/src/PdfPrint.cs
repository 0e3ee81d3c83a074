using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;

namespace pDocProOriginatorDemo2
{
    /// <summary>
    /// Prints a page range of a PDF document to the default printer through
    /// System.Drawing.Printing. Rendering a PDF page is a renderer's work, which this class does
    /// not do: PdfPig reads each page, and the page's words are drawn at their positions, scaled
    /// to the printed page.
    /// </summary>
    public class PdfPrint
    {
        private readonly string _pdfPath;
        private readonly int _fromPage;
        private readonly int _toPage;
        private readonly string _openPwd;

        private PdfDocument _document;
        private int _currentPage;

        public PdfPrint(string pdfPath, int fromPage, int toPage, string openPwd)
        {
            _pdfPath = pdfPath;
            _fromPage = fromPage;
            _toPage = toPage;
            _openPwd = openPwd;
        }

        /// <summary>
        /// Sends the pages to the default printer.
        /// </summary>
        public void Print()
        {
            ParsingOptions options = new ParsingOptions();
            if (!string.IsNullOrEmpty(_openPwd))
            {
                options.Password = _openPwd;
            }
            using (_document = PdfDocument.Open(_pdfPath, options))
            using (PrintDocument printDocument = new PrintDocument())
            {
                printDocument.DocumentName = Path.GetFileNameWithoutExtension(_pdfPath);
                printDocument.PrintController = new StandardPrintController();
                printDocument.PrintPage += PrintPage;
                _currentPage = Math.Max(1, _fromPage);
                printDocument.Print();
            }
        }

        private void PrintPage(object sender, PrintPageEventArgs e)
        {
            Page page = _document.GetPage(_currentPage);
            // PDF units are points (1/72 inch) from the bottom left; the printer's are 1/100 inch
            // from the top left.
            float scale = Math.Min(e.PageBounds.Width / (float)page.Width, e.PageBounds.Height / (float)page.Height);
            foreach (Word word in page.GetWords())
            {
                Letter first = word.Letters[0];
                float size = Math.Max(1f, (float)first.PointSize * scale * 72f / 100f);
                // the printer's font may be wider than the document's: keep each word in its box
                using (Font font = new Font(FontFamily.GenericSansSerif, size, GraphicsUnit.Point))
                {
                    float width = e.Graphics.MeasureString(word.Text, font).Width;
                    size *= Math.Min(1f, (float)word.BoundingBox.Width * scale / width);
                }
                using (Font font = new Font(FontFamily.GenericSansSerif, size, GraphicsUnit.Point))
                {
                    e.Graphics.DrawString(word.Text, font, Brushes.Black, (float)word.BoundingBox.Left * scale,
                        (float)(page.Height - first.StartBaseLine.Y) * scale - size * 100f / 72f);
                }
            }
            _currentPage++;
            e.HasMorePages = _currentPage <= Math.Min(_toPage, _document.NumberOfPages);
        }
    }
}
