/*
 * Builds the two HTTP addresses the updater calls on its server: the version query for a product,
 * and a file download by mapping id. Each query value is percent-escaped, so characters such as &
 * or = stay inside their own parameter.
 */
using System;

namespace JaldeLia.Update.Common.Download
{
    public class GetFileUrl
    {
        /// <summary>
        /// 取得查询最新版本的地址
        /// </summary>
        public static string GetUpdateInfoUrl(string address, int port, string productCode, string showVersion)
        {
            // The ?? "" turns a null product code or version into an empty parameter, because
            // Uri.EscapeDataString throws on null.
            return string.Format("http://{0}:{1}/update/info?productCode={2}&version={3}", address, port,
                Uri.EscapeDataString(productCode ?? ""), Uri.EscapeDataString(showVersion ?? ""));
        }

        /// <summary>
        /// 取得更新文件的下载地址
        /// </summary>
        public static string GetFileDownloadUrl(string address, int port, string fileUrlMappingId)
        {
            return string.Format("http://{0}:{1}/file?id={2}", address, port, Uri.EscapeDataString(fileUrlMappingId));
        }
    }
}
