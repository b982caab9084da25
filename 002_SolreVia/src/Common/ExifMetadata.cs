using System;
using System.Windows.Media.Imaging;

namespace SolreVia.Common
{
    /// <summary>
    /// 照片的 EXIF 信息（照片幻灯片的占位文字用）；没有时为空
    /// </summary>
    public static class ExifMetadata
    {
        private const string Exif = "/app1/ifd/exif/subifd:{uint=";

        private static object Query(BitmapMetadata metadata, string query)
        {
            try
            {
                return metadata.GetQuery(query);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// EXIF 的有理数（低 32 位分子，高 32 位分母）
        /// </summary>
        private static double? Rational(BitmapMetadata metadata, string tag)
        {
            object value = Query(metadata, Exif + tag + "}");
            if (value == null)
            {
                return null;
            }
            ulong raw = Convert.ToUInt64(value);
            uint denominator = (uint)(raw >> 32);
            return denominator == 0 ? (double?)null : (uint)raw / (double)denominator;
        }

        private static string Number(BitmapMetadata metadata, string tag)
        {
            object value = Query(metadata, Exif + tag + "}");
            return value == null ? string.Empty : value.ToString();
        }

        public static string GetManufacturer(BitmapMetadata metadata)
        {
            return metadata.CameraManufacturer ?? string.Empty;
        }

        public static string GetModel(BitmapMetadata metadata)
        {
            return metadata.CameraModel ?? string.Empty;
        }

        public static string GetDateTaken(BitmapMetadata metadata)
        {
            return metadata.DateTaken ?? string.Empty;
        }

        public static string GetDimensions(BitmapMetadata metadata, System.Drawing.Image image)
        {
            return image.Width + " x " + image.Height;
        }

        public static string GetExposureTime(BitmapMetadata metadata)
        {
            double? seconds = Rational(metadata, "33434");
            return seconds == null ? string.Empty : seconds < 1 ? "1/" + Math.Round(1 / seconds.Value) + " 秒" : seconds + " 秒";
        }

        public static string GetIsoSpeed(BitmapMetadata metadata)
        {
            string iso = Number(metadata, "34855");
            return iso == string.Empty ? iso : "ISO-" + iso;
        }

        public static string GetResolution(BitmapMetadata metadata)
        {
            object x = Query(metadata, "/app1/ifd/{uint=282}");
            object y = Query(metadata, "/app1/ifd/{uint=283}");
            if (x == null || y == null)
            {
                return string.Empty;
            }
            ulong rx = Convert.ToUInt64(x), ry = Convert.ToUInt64(y);
            return string.Format("{0} x {1} dpi", (uint)rx / Math.Max(1u, (uint)(rx >> 32)), (uint)ry / Math.Max(1u, (uint)(ry >> 32)));
        }

        public static string GetColourRepresentation(BitmapMetadata metadata)
        {
            string space = Number(metadata, "40961");
            return space == string.Empty ? space : space == "1" ? "sRGB" : "未校准";
        }

        public static string GetMeteringMode(BitmapMetadata metadata)
        {
            switch (Number(metadata, "37383"))
            {
                case "1": return "平均";
                case "2": return "中央重点平均";
                case "3": return "点";
                case "4": return "多点";
                case "5": return "图案";
                case "6": return "局部";
                case "": return string.Empty;
                default: return "其他";
            }
        }

        public static string GetFlashMode(BitmapMetadata metadata)
        {
            string flash = Number(metadata, "37385");
            if (flash == string.Empty)
            {
                return flash;
            }
            return (Convert.ToInt32(flash) & 1) == 1 ? "闪光灯已开启" : "闪光灯未开启";
        }

        public static string GetFocalLength(BitmapMetadata metadata)
        {
            double? length = Rational(metadata, "37386");
            return length == null ? string.Empty : Math.Round(length.Value, 1) + " 毫米";
        }

        public static string GetAperture(BitmapMetadata metadata)
        {
            double? fNumber = Rational(metadata, "33437");
            return fNumber == null ? string.Empty : "f/" + Math.Round(fNumber.Value, 1);
        }
    }
}
