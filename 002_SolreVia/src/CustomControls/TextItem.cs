/*
 * Text item whose content is expected to be a RichTextBox. Text and foreground are held in fields
 * until that editor exists and are copied into it whenever the content is set. A double-click
 * makes the editor writable and focuses it, and IsEdit then makes BoardItem leave the mouse to the
 * editor. Losing keyboard focus ends editing, makes the editor read-only again and reports text,
 * colour, font size and font family to the board. Changing the foreground or the font size reports
 * as well.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace SolreVia.CustomControls
{
    /// <summary>
    /// 板书上的文字（内容为 RichTextBox "PART_TextItem"）：双击编辑，编辑后通知所在的 DesignerCanvas
    /// </summary>
    public class TextItem : BoardItem
    {
        private string textContent = string.Empty;
        private Brush itemForeground = Brushes.Black;

        public TextItem()
        {
            Id = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// 是否正在编辑文字
        /// </summary>
        public bool IsEdit { get; private set; }

        public string TextContent
        {
            // With an editor present the text is read back from its document, with the trailing
            // line break of the last paragraph trimmed. Otherwise the stored field is returned.
            get { return Editor == null ? textContent : new TextRange(Editor.Document.ContentStart, Editor.Document.ContentEnd).Text.TrimEnd('\r', '\n'); }
            set
            {
                // Null is stored as an empty string, so the getter never returns null without an
                // editor.
                textContent = value ?? string.Empty;
                if (Editor != null)
                {
                    Editor.Document = new FlowDocument(new Paragraph(new Run(textContent)));
                }
            }
        }

        public Brush ItemForeground
        {
            get { return itemForeground; }
            set
            {
                itemForeground = value;
                if (Editor != null)
                {
                    Editor.Foreground = value;
                }
                NotifyUpdate();
            }
        }

        private RichTextBox Editor
        {
            get { return Content as RichTextBox; }
        }

        protected override int SelectCode
        {
            get { return 0; }
        }

        protected override bool IsEditing
        {
            get { return IsEdit; }
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            if (Editor != null)
            {
                // Each new editor starts read-only with the stored colour and text, and a
                // lost-focus handler that ends editing is attached to it.
                Editor.IsReadOnly = true;
                Editor.Foreground = itemForeground;
                Editor.Document = new FlowDocument(new Paragraph(new Run(textContent)));
                Editor.LostKeyboardFocus += (sender, e) => EndEdit();
            }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == FontSizeProperty)
            {
                NotifyUpdate();
            }
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (Editor != null)
            {
                IsEdit = true;
                Editor.IsReadOnly = false;
                Editor.Focus();
            }
        }

        private void EndEdit()
        {
            IsEdit = false;
            Editor.IsReadOnly = true;
            NotifyUpdate();
        }

        private void NotifyUpdate()
        {
            if (Board != null && Board.M_TextItemUpdate != null && Editor != null)
            {
                // Font size is truncated to an integer, so 14.7 is reported as 14.
                Board.M_TextItemUpdate(Id, TextContent, itemForeground, (int)Editor.FontSize, Editor.FontFamily);
            }
        }
    }
}
