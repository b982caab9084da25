namespace SolreVia.Common
{
    /// <summary>
    /// 图片文件扩展名（DragWindow 的别名所指）
    /// </summary>
    public class ImageFileExtension
    {
    }
}
