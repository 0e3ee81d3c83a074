using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;
using AcroFields = iTextSharp.text.pdf.AcroFields;
using PdfDictionary = iTextSharp.text.pdf.PdfDictionary;
using PdfName = iTextSharp.text.pdf.PdfName;
using PdfReader = iTextSharp.text.pdf.PdfReader;

namespace pDocProOriginatorDemo2
{
    /// <summary>
    /// Prints a page range of a PDF document to the default printer through
    /// System.Drawing.Printing. Rendering a PDF page is a renderer's work, which this class does
    /// not do: PdfPig reads each page, and the page's words are drawn at their positions, scaled
    /// to the printed page. The values of the form's fields, which are not part of the page's
    /// words, are drawn in their fields' boxes; a checked box or chosen radio button as "X".
    /// </summary>
    public class PdfPrint
    {
        private readonly string _pdfPath;
        private readonly int _fromPage;
        private readonly int _toPage;
        private readonly string _openPwd;

        private PdfDocument _document;
        private int _currentPage;
        // page, box in PDF units and text of each field value to draw
        private List<Tuple<int, iTextSharp.text.Rectangle, string>> _fieldValues;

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
            _fieldValues = ReadFieldValues();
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

        private List<Tuple<int, iTextSharp.text.Rectangle, string>> ReadFieldValues()
        {
            List<Tuple<int, iTextSharp.text.Rectangle, string>> values = new List<Tuple<int, iTextSharp.text.Rectangle, string>>();
            // the password is encoded as the form encodes it
            PdfReader reader = new PdfReader(_pdfPath, Encoding.ASCII.GetBytes(_openPwd ?? string.Empty));
            try
            {
                AcroFields fields = reader.AcroFields;
                foreach (string name in fields.Fields.Keys)
                {
                    AcroFields.Item item = fields.GetFieldItem(name);
                    int type = fields.GetFieldType(name);
                    bool button = type == AcroFields.FIELD_TYPE_CHECKBOX || type == AcroFields.FIELD_TYPE_RADIOBUTTON;
                    string value = type == AcroFields.FIELD_TYPE_LIST ? string.Join(", ", fields.GetListSelection(name))
                        : type == AcroFields.FIELD_TYPE_TEXT || type == AcroFields.FIELD_TYPE_COMBO ? fields.GetField(name) : null;
                    for (int i = 0; i < item.Size; i++)
                    {
                        // a button's widget shows its own state: on is any state but Off
                        PdfDictionary widget = item.GetWidget(i);
                        PdfName state = widget.GetAsName(PdfName.As);
                        string text = button ? (state != null && !PdfName.Off.Equals(state) ? "X" : null) : value;
                        if (!string.IsNullOrEmpty(text))
                        {
                            values.Add(Tuple.Create(item.GetPage(i), PdfReader.GetNormalizedRectangle(widget.GetAsArray(PdfName.Rect)), text));
                        }
                    }
                }
            }
            finally
            {
                reader.Close();
            }
            return values;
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
                using (Font font = FitFont(e.Graphics, word.Text, size, (float)word.BoundingBox.Width * scale))
                {
                    e.Graphics.DrawString(word.Text, font, Brushes.Black, (float)word.BoundingBox.Left * scale,
                        (float)(page.Height - first.StartBaseLine.Y) * scale - font.Size * 100f / 72f);
                }
            }
            // a field's value in the middle of the first line of its box, at most 16 points high
            foreach (Tuple<int, iTextSharp.text.Rectangle, string> value in _fieldValues.Where(value => value.Item1 == _currentPage))
            {
                iTextSharp.text.Rectangle box = value.Item2;
                float line = Math.Min(box.Height, 16f);
                using (Font font = FitFont(e.Graphics, value.Item3, Math.Max(1f, line * 0.7f * scale * 72f / 100f), box.Width * scale))
                {
                    // Mono's printer graphics draw nothing for a string given a layout rectangle
                    e.Graphics.DrawString(value.Item3, font, Brushes.Black, box.Left * scale,
                        ((float)page.Height - box.Top) * scale + (line * scale - font.Size * 100f / 72f) / 2f);
                }
            }
            _currentPage++;
            e.HasMorePages = _currentPage <= Math.Min(_toPage, _document.NumberOfPages);
        }

        /// <summary>
        /// The printer's font at the given size, made smaller where it is wider than the
        /// document's: the text keeps to its box.
        /// </summary>
        private static Font FitFont(Graphics graphics, string text, float size, float width)
        {
            using (Font font = new Font(FontFamily.GenericSansSerif, size, GraphicsUnit.Point))
            {
                size *= Math.Min(1f, width / graphics.MeasureString(text, font).Width);
            }
            return new Font(FontFamily.GenericSansSerif, size, GraphicsUnit.Point);
        }
    }
}
