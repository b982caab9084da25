namespace SolreVia.CustomControls
{
    /// <summary>
    /// 设计元素（DragWindow 的别名所指；板书元素见 DesignerItem）
    /// </summary>
    public class DesignItem
    {
    }

    /// <summary>
    /// 旋转装饰（DragWindow 的别名所指；图片的旋转见 DesignerItem.Rotate）
    /// </summary>
    public class RotateAdorner
    {
    }
}
