/*
 * Button with two look-related dependency properties that both re-run UpdateLook when they change.
 * That method sets the system highlight brush while IsSelect is true and lowers opacity to 0.4
 * while IsEnable is false. IsEnable changes only the appearance, not IsEnabled, so clicks still
 * arrive. TagEx stores extra data and has no effect on the look.
 */
using System.Windows;
using System.Windows.Controls;

namespace SolreVia.CustomControls
{
    /// <summary>
    /// 工具条和面板上的按钮：IsSelect 为选中状态（高亮显示），IsEnable 为可用的外观，TagEx 为附加数据
    /// </summary>
    public class PanelButton : Button
    {
        public static readonly DependencyProperty IsSelectProperty = DependencyProperty.Register("IsSelect", typeof(bool), typeof(PanelButton),
            new PropertyMetadata(false, (d, e) => ((PanelButton)d).UpdateLook()));

        public static readonly DependencyProperty IsEnableProperty = DependencyProperty.Register("IsEnable", typeof(bool), typeof(PanelButton),
            new PropertyMetadata(true, (d, e) => ((PanelButton)d).UpdateLook()));

        public static readonly DependencyProperty TagExProperty = DependencyProperty.Register("TagEx", typeof(object), typeof(PanelButton));

        public bool IsSelect
        {
            get { return (bool)GetValue(IsSelectProperty); }
            set { SetValue(IsSelectProperty, value); }
        }

        public bool IsEnable
        {
            get { return (bool)GetValue(IsEnableProperty); }
            set { SetValue(IsEnableProperty, value); }
        }

        public object TagEx
        {
            get { return GetValue(TagExProperty); }
            set { SetValue(TagExProperty, value); }
        }

        private void UpdateLook()
        {
            if (IsSelect)
            {
                Background = SystemColors.HighlightBrush;
            }
            else
            {
                // ClearValue rather than assigning a brush, so the background from the style or
                // template applies again after deselection.
                ClearValue(BackgroundProperty);
            }
            Opacity = IsEnable ? 1 : 0.4;
        }
    }
}
