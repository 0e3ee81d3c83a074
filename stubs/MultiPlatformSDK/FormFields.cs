// STAND-IN: form-field classes of the PDF form-field library replacement (see PDFDocument.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using Evrinex.MultiPlatformSDK.Embed.PDFDocuments;
using iTextSharp.text.pdf;

namespace Evrinex.MultiPlatformSDK.Embed.FormFields
{
    /// <summary>
    /// Form field types, numbered as the PDF library numbers them.
    /// </summary>
    public enum FieldTypes
    {
        CheckBox = AcroFields.FIELD_TYPE_CHECKBOX,
        RadioButton = AcroFields.FIELD_TYPE_RADIOBUTTON,
        TextBox = AcroFields.FIELD_TYPE_TEXT,
        ListBox = AcroFields.FIELD_TYPE_LIST,
        ComboBox = AcroFields.FIELD_TYPE_COMBO
    }

    /// <summary>
    /// Which field an object works on, and whether a write leaves it read-only.
    /// </summary>
    public class FieldMetadata
    {
        public string FieldName { get; set; }
        public bool ReadOnly { get; set; }
    }

    /// <summary>
    /// A form field of a document, named by its Metadata.
    /// </summary>
    public abstract class PDFField
    {
        protected readonly PDFDocument _document;

        protected PDFField(PDFDocument document)
        {
            _document = document;
            Metadata = new FieldMetadata();
        }

        public FieldMetadata Metadata { get; private set; }

        protected string Value
        {
            get { return _document.Fields.GetField(Metadata.FieldName) ?? string.Empty; }
        }

        /// <summary>
        /// Writes the value, then the read-only flag from Metadata.
        /// </summary>
        protected void Write(Action<AcroFields> write)
        {
            AcroFields fields = _document.Writable();
            write(fields);
            fields.SetFieldProperty(Metadata.FieldName, Metadata.ReadOnly ? "setfflags" : "clrfflags", PdfFormField.FF_READ_ONLY, null);
        }
    }

    public class PDFTextBoxField : PDFField
    {
        public PDFTextBoxField(PDFDocument document) : base(document)
        {
        }

        public string GetValue()
        {
            return Value;
        }

        public void Fill(string text)
        {
            Write(fields => fields.SetField(Metadata.FieldName, text));
        }
    }

    public class PDFRadioButtonField : PDFField
    {
        public PDFRadioButtonField(PDFDocument document) : base(document)
        {
        }

        /// <summary>
        /// Export value of the selected button.
        /// </summary>
        public string GetValue()
        {
            return Value;
        }

        public void SetState(string state)
        {
            Write(fields => fields.SetField(Metadata.FieldName, state));
        }
    }

    public class PDFCheckBoxField : PDFField
    {
        public PDFCheckBoxField(PDFDocument document) : base(document)
        {
        }

        /// <summary>
        /// The on-state name when checked, "Off" otherwise.
        /// </summary>
        public string GetValue()
        {
            return Value;
        }

        public void SetState(string state)
        {
            Write(fields => fields.SetField(Metadata.FieldName, state));
        }
    }

    public class PDFListBoxField : PDFField
    {
        public PDFListBoxField(PDFDocument document) : base(document)
        {
        }

        /// <summary>
        /// Items in list order: export value to display text.
        /// </summary>
        public Dictionary<string, string> GetItems()
        {
            AcroFields fields = _document.Fields;
            string[] exports = fields.GetListOptionExport(Metadata.FieldName) ?? new string[0];
            string[] displays = fields.GetListOptionDisplay(Metadata.FieldName) ?? exports;
            Dictionary<string, string> items = new Dictionary<string, string>();
            for (int i = 0; i < exports.Length; i++)
            {
                items[exports[i]] = i < displays.Length ? displays[i] : exports[i];
            }
            return items;
        }

        /// <summary>
        /// Display texts of the selected items.
        /// </summary>
        public string[] GetSelectedItems()
        {
            string[] selection = _document.Fields.GetListSelection(Metadata.FieldName) ?? new string[0];
            Dictionary<string, string> items = GetItems();
            return selection.Where(value => value.Length > 0)
                .Select(value => items.ContainsKey(value) ? items[value] : value).ToArray();
        }

        /// <summary>
        /// Selects the given items (export value to display text).
        /// </summary>
        public void SelectItems(Dictionary<string, string> items)
        {
            Write(fields => fields.SetListSelection(Metadata.FieldName, items.Keys.ToArray()));
        }
    }

    public class PDFComboBoxField : PDFField
    {
        public PDFComboBoxField(PDFDocument document) : base(document)
        {
        }

        public string GetSelectedItem()
        {
            return Value;
        }

        public void SelectItem(string exportValue, string displayText)
        {
            Write(fields => fields.SetField(Metadata.FieldName, exportValue, displayText));
        }
    }
}
