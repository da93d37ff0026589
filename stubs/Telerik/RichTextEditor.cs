// Stand-in per Telerik UI for WinForms (non servito qui): l'editor di testo ricco sopra un RichTextBox. Il documento
// e il suo editor agiscono sulla selezione del RichTextBox (carattere e dimensione); interlinea e spaziatura dei
// paragrafi, che il RichTextBox non ha, restano quelle predefinite.
using System.ComponentModel;
using Telerik.WinForms.Documents.Model;

namespace Telerik.WinControls.UI
{
    public class RadRichTextEditor : RichTextBox, ISupportInitialize
    {
        public RadRichTextEditor()
        {
            Document = new RadDocument(this);
        }

        public RadDocument Document { get; }

        public bool IsReadOnly
        {
            get { return ReadOnly; }
            set { ReadOnly = value; }
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }
}

namespace Telerik.WinControls.RichTextEditor.UI
{
    public class FontFamily
    {
        public FontFamily(string pNome) { Source = pNome; }

        public string Source { get; }
    }
}

namespace Telerik.WinForms.Documents.Model
{
    using Telerik.WinControls.UI;

    public class DocumentSelection
    {
        private readonly RichTextBox _editor;

        internal DocumentSelection(RichTextBox pEditor) { _editor = pEditor; }

        public void SelectAll() { _editor.SelectAll(); }
        public void Clear() { _editor.Select(0, 0); }
    }

    public class RadDocument
    {
        internal RadDocument(RadRichTextEditor pEditor)
        {
            Editor = pEditor;
            Selection = new DocumentSelection(pEditor);
        }

        internal RadRichTextEditor Editor { get; }
        public DocumentSelection Selection { get; }
    }

    public class RadDocumentEditor
    {
        private readonly RichTextBox _editor;

        public RadDocumentEditor(RadDocument pDocumento) { _editor = pDocumento.Editor; }

        public void ChangeFontFamily(Telerik.WinControls.RichTextEditor.UI.FontFamily pFamiglia)
        {
            Font attuale = _editor.SelectionFont ?? _editor.Font;
            _editor.SelectionFont = new Font(pFamiglia.Source, attuale.Size, attuale.Style);
        }

        public void ChangeFontSize(double pDimensione)
        {
            Font attuale = _editor.SelectionFont ?? _editor.Font;
            _editor.SelectionFont = new Font(attuale.FontFamily, (float)pDimensione, attuale.Style);
        }

        /// <summary>
        /// Empty in this stub, unlike Telerik, where this method and the next one change the
        /// spacing of the selected paragraphs; a RichTextBox has no such setting, so these calls
        /// leave the text unchanged.
        /// </summary>
        public void ChangeParagraphLineSpacing(double pInterlinea) { }
        public void ChangeParagraphSpacingAfter(double pSpaziatura) { }
    }
}
