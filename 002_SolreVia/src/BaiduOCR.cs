/*
 * Sends an image to the OCR client and returns the recognized text with one line per recognized
 * line. The client is created once per instance from the two keys in the application config.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using Baidu.Aip.Ocr;
using Newtonsoft.Json.Linq;

namespace SolreVia
{
    /// <summary>
    /// 百度通用文字识别；应用的密钥设置在 SolreVia.exe.config
    /// </summary>
    public class BaiduOCR
    {
        private readonly Ocr client = new Ocr(ConfigurationManager.AppSettings["BaiduOcrApiKey"], ConfigurationManager.AppSettings["BaiduOcrSecretKey"]);

        /// <summary>
        /// 识别图片中的文字，每行一段；kind 为 "file" 时 source 是本地图片，否则是图片的地址
        /// </summary>
        public string GeneralBasicDemo(string kind, string source)
        {
            // A kind of "file" reads the local bytes; any other value, null included, sends source
            // as an image URL.
            JObject result = kind == "file" ? client.GeneralBasic(File.ReadAllBytes(source)) : client.GeneralBasicUrl(source);
            JToken words = result["words_result"];
            // A response without words_result is treated as a failure, and the service's error_msg
            // becomes the exception text.
            if (words == null)
            {
                throw new InvalidOperationException("文字识别失败：" + result.Value<string>("error_msg"));
            }
            // Lines keep the service's order; an empty result list yields an empty string.
            return string.Join(Environment.NewLine, words.Select(w => (string)w["words"]));
        }
    }
}
