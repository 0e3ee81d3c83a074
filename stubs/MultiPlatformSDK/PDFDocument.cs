// STAND-IN: a small replacement for the PDF form-field library that the originator form
// imports, with only the members the form calls. iTextSharp.LGPLv2.Core reads and writes the
// PDF; a wrong or missing open password throws its "Bad user password" exception.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Evrinex.MultiPlatformSDK.Embed.FormFields;
using iTextSharp.text.pdf;

namespace Evrinex.MultiPlatformSDK.Embed.PDFDocuments
{
    /// <summary>
    /// A PDF document whose form fields are read and filled.
    /// </summary>
    public class PDFDocument
    {
        private readonly PdfReader _reader;
        private readonly byte[] _password;
        private MemoryStream _output;
        private PdfStamper _stamper;

        public PDFDocument(byte[] pdfBytes) : this(pdfBytes, string.Empty)
        {
        }

        public PDFDocument(byte[] pdfBytes, string openPassword)
        {
            _password = Encoding.ASCII.GetBytes(openPassword ?? string.Empty);
            _reader = _password.Length == 0 ? new PdfReader(pdfBytes) : new PdfReader(pdfBytes, _password);
        }

        /// <summary>
        /// Names of the form fields of the given type.
        /// </summary>
        public List<string> GetFieldList(FieldTypes fieldType)
        {
            List<string> names = new List<string>();
            AcroFields fields = Fields;
            foreach (string name in fields.Fields.Keys)
            {
                if (fields.GetFieldType(name) == (int)fieldType)
                {
                    names.Add(name);
                }
            }
            return names;
        }

        /// <summary>
        /// The document with the filled fields.
        /// </summary>
        public byte[] GetBytes()
        {
            Writable();
            _stamper.Close();
            _stamper = null;
            return _output.ToArray();
        }

        internal AcroFields Fields
        {
            get { return _stamper != null ? _stamper.AcroFields : _reader.AcroFields; }
        }

        /// <summary>
        /// Fields for writing; the first write opens the document for changes.
        /// </summary>
        internal AcroFields Writable()
        {
            if (_stamper == null)
            {
                _output = new MemoryStream();
                _stamper = new PdfStamper(_reader, _output);
                // a protected document stays protected as it was
                if (_reader.IsEncrypted())
                {
                    _stamper.SetEncryption(_reader.ComputeUserPassword() ?? _password, _password, _reader.Permissions, _reader.GetCryptoMode());
                }
            }
            return _stamper.AcroFields;
        }
    }
}
