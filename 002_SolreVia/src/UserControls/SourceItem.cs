/*
 * A list entry carrying one pushed resource; while the left button is held and the mouse moves, it
 * starts a copy drag with itself as the data under the "NDragDropFormat" format. Entries without
 * itemJson never start a drag.
 */
using System.Windows.Controls;
using System.Windows.Input;
using SolreVia.Common;

namespace SolreVia.UserControls
{
    /// <summary>
    /// 资源列表中的一项（手机推送的图片或视频），可拖到板书上
    /// </summary>
    public class SourceItem : ContentControl
    {
        public SourcesJson itemJson { get; set; }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.LeftButton == MouseButtonState.Pressed && itemJson != null)
            {
                System.Windows.DragDrop.DoDragDrop(this, new System.Windows.DataObject("NDragDropFormat", this), System.Windows.DragDropEffects.Copy);
            }
        }
    }
}
