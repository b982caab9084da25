// Stand-in for the FastDFS client library, which no registry here serves: only the members the
// updater's FastDownloadHelper calls. The tracker it is given is asked over HTTP, as the update
// server stand-in (stubs/UpdateServer) serves files, for the requested byte range of a stored file.
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace FastDFS.Client
{
    public class StorageNode
    {
        public string GroupName { get; set; }
        public IPEndPoint EndPoint { get; set; }
    }

    public static class ConnectionManager
    {
        internal static List<IPEndPoint> Trackers = new List<IPEndPoint>();

        public static void Initialize(List<IPEndPoint> trackers)
        {
            Trackers = trackers;
        }
    }

    public static class FastDFSClient
    {
        public static StorageNode GetStorageNode(string groupName)
        {
            return new StorageNode { GroupName = groupName, EndPoint = ConnectionManager.Trackers[0] };
        }

        public static byte[] DownloadFile(StorageNode node, string fileName, long offset, long length)
        {
            var request = (HttpWebRequest)WebRequest.Create(string.Format("http://{0}/file?id={1}", node.EndPoint, WebUtility.UrlEncode(fileName)));
            request.AddRange(offset, offset + length - 1);
            using (var response = request.GetResponse())
            using (var stream = response.GetResponseStream())
            using (var buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                return buffer.ToArray();
            }
        }
    }
}
