// Stand-in for the Aliyun.OSS.SDK object storage client, which no registry here serves, over a
// storage that lives in a local folder (%LocalAppData%\OssStandIn\<endpoint>\<bucket>\<key>): only
// the members the cloud disk calls. Uploads (whole or in parts), ranged downloads, metadata (size,
// MD5 ETag, CRC-64) and the resumable checkpoints do real work on the files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Aliyun.OSS.Util;

namespace Aliyun.OSS
{
    public class OssClient
    {
        private readonly string root;
        private readonly string endpoint;

        /// <summary>
        /// accessKeyId and accessKeySecret are ignored in this stub; the SDK signs each request
        /// with them.
        /// </summary>
        public OssClient(string endpoint, string accessKeyId, string accessKeySecret)
        {
            this.endpoint = endpoint;
            root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "OssStandIn", endpoint);
        }

        private string ObjectPath(string bucketName, string key)
        {
            return Path.Combine(root, bucketName, key.Replace('/', Path.DirectorySeparatorChar));
        }

        private string UploadFolder(string uploadId)
        {
            return Path.Combine(root, ".uploads", uploadId);
        }

        /// <summary>
        /// Returns nothing in this stub, where the SDK returns a PutObjectResult carrying the new
        /// object's ETag.
        /// </summary>
        public void PutObject(string bucketName, string key, string fileToUpload)
        {
            string path = ObjectPath(bucketName, key);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.Copy(fileToUpload, path, true);
        }

        public OssObject GetObject(string bucketName, string key)
        {
            return GetObject(new GetObjectRequest(bucketName, key));
        }

        public OssObject GetObject(GetObjectRequest request)
        {
            // A missing object or bucket throws the file system's FileNotFoundException or
            // DirectoryNotFoundException here, where the SDK throws an OssException for the absent
            // key.
            byte[] data = File.ReadAllBytes(ObjectPath(request.BucketName, request.Key));
            // A negative start is read as 0 here, so SetRange(-1, 99) gives the first 100 bytes;
            // OSS reads a range with no start as that many bytes from the object's end.
            long start = Math.Max(0, request.RangeStart);
            long end = request.RangeEnd < 0 ? data.Length - 1 : Math.Min(request.RangeEnd, data.Length - 1);
            return new OssObject { Content = new MemoryStream(data, (int)start, (int)Math.Max(0, end - start + 1)) };
        }

        public ObjectMetadata GetObjectMetadata(string bucketName, string key)
        {
            string path = ObjectPath(bucketName, key);
            byte[] data = File.ReadAllBytes(path);
            ObjectMetadata metadata = new ObjectMetadata
            {
                ContentLength = data.Length,
                ContentType = HttpUtils.GetContentType(key, path),
                Crc64 = Crc64.Compute(data, 0, data.Length).ToString()
            };
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(data);
                metadata.ContentMd5 = Convert.ToBase64String(hash);
                metadata.ETag = BitConverter.ToString(hash).Replace("-", "");
            }
            return metadata;
        }

        public InitiateMultipartUploadResult InitiateMultipartUpload(InitiateMultipartUploadRequest request)
        {
            string uploadId = Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(UploadFolder(uploadId));
            return new InitiateMultipartUploadResult { UploadId = uploadId };
        }

        public UploadPartResult UploadPart(UploadPartRequest request)
        {
            byte[] data = new byte[request.PartSize.Value];
            int read = 0, count;
            while (read < data.Length && (count = request.InputStream.Read(data, read, data.Length - read)) > 0)
            {
                read += count;
            }
            File.WriteAllBytes(Path.Combine(UploadFolder(request.UploadId), request.PartNumber.Value.ToString()), data.Take(read).ToArray());
            ulong crc = Crc64.Compute(data, 0, read);
            UploadPartResult result = new UploadPartResult
            {
                PartETag = new PartETag(request.PartNumber.Value, crc.ToString("X16"), crc.ToString(), read)
            };
            result.ResponseMetadata["x-oss-hash-crc64ecma"] = crc.ToString();
            return result;
        }

        public CompleteMultipartUploadResult CompleteMultipartUpload(CompleteMultipartUploadRequest request)
        {
            string path = ObjectPath(request.BucketName, request.Key);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream target = File.Create(path))
            {
                // Parts are joined from the files UploadPart saved, in part-number order; the
                // request's ETags and Metadata are not checked here, whereas OSS rejects a listed
                // part whose ETag doesn't match.
                foreach (PartETag part in request.PartETags.OrderBy(p => p.PartNumber))
                {
                    byte[] data = File.ReadAllBytes(Path.Combine(UploadFolder(request.UploadId), part.PartNumber.ToString()));
                    target.Write(data, 0, data.Length);
                }
            }
            Directory.Delete(UploadFolder(request.UploadId), true);
            return new CompleteMultipartUploadResult { Location = string.Format("http://{0}.{1}/{2}", request.BucketName, endpoint, request.Key) };
        }

        public void AbortMultipartUpload(AbortMultipartUploadRequest request)
        {
            // An unknown upload id is silently ignored in this stub; OSS answers it with a
            // NoSuchUpload error.
            if (Directory.Exists(UploadFolder(request.UploadId)))
            {
                Directory.Delete(UploadFolder(request.UploadId), true);
            }
        }
    }

    public class OssObject
    {
        public Stream Content { get; set; }
    }

    public class ObjectMetadata
    {
        public ObjectMetadata()
        {
            HttpMetadata = new Dictionary<string, object>();
        }

        public long ContentLength { get; set; }
        public string ContentType { get; set; }
        public string ContentMd5 { get; set; }
        public string ETag { get; set; }
        public string Crc64 { get; set; }
        public IDictionary<string, object> HttpMetadata { get; private set; }

        public void AddHeader(string key, object value)
        {
            HttpMetadata[key] = value;
        }
    }

    public class PartETag
    {
        public PartETag(int partNumber, string eTag, string crc64, long length)
        {
            PartNumber = partNumber;
            ETag = eTag;
            Crc64 = crc64;
            Length = length;
        }

        public int PartNumber { get; set; }
        public string ETag { get; set; }
        public string Crc64 { get; set; }
        public long Length { get; set; }
    }

    public class InitiateMultipartUploadRequest
    {
        public InitiateMultipartUploadRequest(string bucketName, string key, ObjectMetadata metadata)
        {
            BucketName = bucketName;
            Key = key;
            ObjectMetadata = metadata;
        }

        public string BucketName { get; private set; }
        public string Key { get; private set; }
        public ObjectMetadata ObjectMetadata { get; private set; }
    }

    public class InitiateMultipartUploadResult
    {
        public string UploadId { get; set; }
    }

    public class UploadPartRequest
    {
        public UploadPartRequest(string bucketName, string key, string uploadId)
        {
            BucketName = bucketName;
            Key = key;
            UploadId = uploadId;
        }

        public string BucketName { get; private set; }
        public string Key { get; private set; }
        public string UploadId { get; private set; }
        public Stream InputStream { get; set; }
        public long? PartSize { get; set; }
        public int? PartNumber { get; set; }
    }

    public class UploadPartResult
    {
        public UploadPartResult()
        {
            ResponseMetadata = new Dictionary<string, string>();
        }

        public PartETag PartETag { get; set; }
        public IDictionary<string, string> ResponseMetadata { get; private set; }
    }

    public class CompleteMultipartUploadRequest
    {
        public CompleteMultipartUploadRequest(string bucketName, string key, string uploadId)
        {
            BucketName = bucketName;
            Key = key;
            UploadId = uploadId;
            PartETags = new List<PartETag>();
        }

        public string BucketName { get; private set; }
        public string Key { get; private set; }
        public string UploadId { get; private set; }
        public IList<PartETag> PartETags { get; private set; }
        public ObjectMetadata Metadata { get; set; }
    }

    public class CompleteMultipartUploadResult
    {
        public string Location { get; set; }
    }

    public class AbortMultipartUploadRequest
    {
        public AbortMultipartUploadRequest(string bucketName, string key, string uploadId)
        {
            BucketName = bucketName;
            Key = key;
            UploadId = uploadId;
        }

        public string BucketName { get; private set; }
        public string Key { get; private set; }
        public string UploadId { get; private set; }
    }

    public class GetObjectRequest
    {
        public GetObjectRequest(string bucketName, string key)
        {
            BucketName = bucketName;
            Key = key;
            RangeStart = RangeEnd = -1;
        }

        public string BucketName { get; private set; }
        public string Key { get; private set; }
        public long RangeStart { get; private set; }
        public long RangeEnd { get; private set; }

        /// <summary>
        /// The bytes from start to end, both included.
        /// </summary>
        public void SetRange(long start, long end)
        {
            RangeStart = start;
            RangeEnd = end;
        }
    }

    public class DownloadObjectRequest
    {
        public DownloadObjectRequest(string bucketName, string key, string downloadFile)
        {
            BucketName = bucketName;
            Key = key;
            DownloadFile = downloadFile;
            MatchingETagConstraints = new List<string>();
        }

        public string BucketName { get; private set; }
        public string Key { get; private set; }
        public string DownloadFile { get; private set; }
        public long? PartSize { get; set; }
        public int ParallelThreadCount { get; set; }
        public string CheckpointDir { get; set; }
        public IList<string> MatchingETagConstraints { get; private set; }

        public GetObjectRequest ToGetObjectRequest()
        {
            return new GetObjectRequest(BucketName, Key);
        }
    }

    /// <summary>
    /// A resumable upload's checkpoint: its upload id and parts, kept in a file of the checkpoint folder.
    /// </summary>
    public class ResumableContext
    {
        public ResumableContext(string bucketName, string key, string checkpointDir)
        {
            CheckpointFile = Path.Combine(checkpointDir, Uri.EscapeDataString(bucketName + "_" + key) + ".ucp");
            PartContextList = new List<ResumablePartContext>();
        }

        public string CheckpointFile { get; private set; }
        public string UploadId { get; set; }
        public string ContentMd5 { get; set; }
        public List<ResumablePartContext> PartContextList { get; set; }

        protected virtual string[] Header
        {
            get { return new[] { UploadId ?? "", ContentMd5 ?? "" }; }
            set
            {
                UploadId = value[0] == "" ? null : value[0];
                ContentMd5 = value[1];
            }
        }

        /// <summary>
        /// Reads the checkpoint; false when there is none.
        /// </summary>
        public bool Load()
        {
            if (!File.Exists(CheckpointFile))
            {
                return false;
            }
            string[] lines = File.ReadAllLines(CheckpointFile);
            Header = lines[0].Split('\t');
            PartContextList = lines.Skip(1).Select(ResumablePartContext.Parse).ToList();
            return true;
        }

        /// <summary>
        /// Removes the checkpoint, once the transfer is done.
        /// </summary>
        public void Clear()
        {
            if (File.Exists(CheckpointFile))
            {
                File.Delete(CheckpointFile);
            }
        }

        /// <summary>
        /// Writes the checkpoint.
        /// </summary>
        public void Dump()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(CheckpointFile));
            File.WriteAllLines(CheckpointFile, new[] { string.Join("\t", Header) }.Concat(PartContextList.Select(p => p.ToString())));
        }
    }

    /// <summary>
    /// A resumable download's checkpoint, which also records the object it was made for.
    /// </summary>
    public class ResumableDownloadContext : ResumableContext
    {
        public ResumableDownloadContext(string bucketName, string key, string checkpointDir)
            : base(bucketName, key, checkpointDir + Path.DirectorySeparatorChar + "download")
        {
        }

        public string ETag { get; set; }
        public string Crc64 { get; set; }

        protected override string[] Header
        {
            get { return new[] { UploadId ?? "", ContentMd5 ?? "", ETag ?? "", Crc64 ?? "" }; }
            set
            {
                base.Header = value;
                ETag = value[2];
                Crc64 = value[3];
            }
        }
    }

    public class ResumablePartContext
    {
        public int PartId { get; set; }
        public long Position { get; set; }
        public long Length { get; set; }
        public bool IsCompleted { get; set; }
        public PartETag PartETag { get; set; }
        public ulong Crc64 { get; set; }

        public override string ToString()
        {
            return string.Join("\t", PartId, Position, Length, IsCompleted, Crc64,
                PartETag == null ? "" : PartETag.PartNumber + "|" + PartETag.ETag + "|" + PartETag.Crc64 + "|" + PartETag.Length);
        }

        internal static ResumablePartContext Parse(string line)
        {
            string[] f = line.Split('\t');
            string[] e = f[5].Split('|');
            return new ResumablePartContext
            {
                PartId = int.Parse(f[0]),
                Position = long.Parse(f[1]),
                Length = long.Parse(f[2]),
                IsCompleted = bool.Parse(f[3]),
                Crc64 = ulong.Parse(f[4]),
                PartETag = f[5] == "" ? null : new PartETag(int.Parse(e[0]), e[1], e[2], long.Parse(e[3]))
            };
        }
    }
}
