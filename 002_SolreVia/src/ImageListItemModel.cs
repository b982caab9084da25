/*
 * Holds three image models shown together as one entry of the image list.
 */
namespace SolreVia
{
    public class ImageListItemModel
    {
        public ImageItemModel FirstModel { get; set; }

        public ImageItemModel SecondModel { get; set; }

        public ImageItemModel ThirdModel { get; set; }
    }
}
