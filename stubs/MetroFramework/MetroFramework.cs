// Stand-in for the MetroFramework UI library, which no registry here serves: only the types and
// members the updater's Form1 uses, each a thin subclass of the matching WinForms control.
using System.ComponentModel;
using System.Windows.Forms;

namespace MetroFramework
{
    public enum MetroThemeStyle { Default, Light, Dark }

    public enum MetroColorStyle { Default, Black, White, Silver, Blue, Green, Lime, Teal, Orange, Brown, Pink, Magenta, Purple, Red, Yellow }

    public enum MetroLabelSize { Small, Medium, Tall }

    public enum MetroButtonWeight { Light, Regular, Bold }

    public static class MetroMessageBox
    {
        /// <summary>
        /// The height argument is ignored and a standard WinForms message box is shown, unlike
        /// MetroFramework, which draws its own styled box at that height.
        /// </summary>
        public static DialogResult Show(IWin32Window owner, string message, string title, MessageBoxButtons buttons, int height)
        {
            return MessageBox.Show(owner, message, title, buttons);
        }
    }
}

namespace MetroFramework.Forms
{
    public enum MetroFormShadowType { None, Flat, DropShadow, SystemShadow, AeroShadow }

    public class MetroForm : Form
    {
        public MetroThemeStyle Theme { get; set; }
        public MetroColorStyle Style { get; set; }
        public MetroFormShadowType ShadowType { get; set; }
        public bool ApplyImageInvert { get; set; }

        public bool Resizable
        {
            get { return FormBorderStyle == FormBorderStyle.Sizable; }
            set { FormBorderStyle = value ? FormBorderStyle.Sizable : FormBorderStyle.FixedSingle; }
        }
    }
}

namespace MetroFramework.Controls
{
    public class MetroTabControl : TabControl
    {
        public MetroThemeStyle Theme { get; set; }
        public bool UseSelectable { get; set; }
    }

    public class MetroTabPage : TabPage
    {
        public MetroThemeStyle Theme { get; set; }
        public bool HorizontalScrollbarBarColor { get; set; }
        public bool HorizontalScrollbarHighlightOnWheel { get; set; }
        public int HorizontalScrollbarSize { get; set; }
        public bool VerticalScrollbarBarColor { get; set; }
        public bool VerticalScrollbarHighlightOnWheel { get; set; }
        public int VerticalScrollbarSize { get; set; }
    }

    public class MetroButton : Button
    {
        public MetroThemeStyle Theme { get; set; }
        public MetroColorStyle Style { get; set; }
        public MetroButtonWeight FontWeight { get; set; }
        public bool Highlight { get; set; }
        public bool UseSelectable { get; set; }
    }

    public class MetroLabel : Label
    {
        public MetroThemeStyle Theme { get; set; }
        public MetroLabelSize FontSize { get; set; }
    }

    public class MetroCheckBox : CheckBox
    {
        public MetroThemeStyle Theme { get; set; }
        public bool UseSelectable { get; set; }
    }

    public class MetroProgressBar : ProgressBar
    {
        public MetroThemeStyle Theme { get; set; }
    }
}

namespace MetroFramework.Components
{
    public class MetroStyleManager : Component, ISupportInitialize
    {
        public MetroStyleManager(IContainer container)
        {
            container.Add(this);
        }

        public ContainerControl Owner { get; set; }
        public MetroThemeStyle Theme { get; set; }
        public MetroColorStyle Style { get; set; }

        /// <summary>
        /// Both calls do nothing here, and Theme and Style are only stored, whereas
        /// MetroFramework's style manager applies them to its owner's controls.
        /// </summary>
        public void BeginInit() { }

        public void EndInit() { }
    }

    public class MetroStyleExtender : Component
    {
        public MetroStyleExtender(IContainer container)
        {
            container.Add(this);
        }

        public MetroThemeStyle Theme { get; set; }
    }
}
