using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace IMClient.OA.tools
{
    /// <summary>
    /// Progress is reported after each chunk. Params is the uploader's own dictionary, passed on
    /// without copying.
    /// </summary>
    public class UploadEventArgs : EventArgs
    {
        public long BytesSend { get; set; }
        public long BytesTotal { get; set; }
        public Dictionary<String, String> Params { get; set; }
    }

    public class UploadFinishEventArgs : EventArgs
    {
        public Dictionary<String, String> Params { get; set; }
        public String Result { get; set; }
    }

    /// <summary>
    /// 以multipart/form-data上传文件，每发送4096字节报告一次进度
    /// </summary>
    class FileUpload
    {
        public Dictionary<String, String> Params = new Dictionary<String, String>();
        public event EventHandler<UploadEventArgs> UploadEvent;
        public event EventHandler<UploadFinishEventArgs> UploadFinishEvent;

        public String Upload_Request(String url, String filePath, String fileName)
        {
            // The hex tick count makes the boundary differ from call to call; it must not occur
            // inside the file bytes.
            String boundary = "----" + DateTime.Now.Ticks.ToString("x");
            // The body has only one part, named "file"; Params are not sent in it.
            byte[] head = Encoding.UTF8.GetBytes("--" + boundary + "\r\nContent-Disposition: form-data; name=\"file\"; filename=\""
                + fileName + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
            byte[] tail = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");

            HttpWebRequest request = new HttpClient(url, HttpClient.getHttpClientContext()).CreateRequest("POST");
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            using (FileStream file = File.OpenRead(filePath))
            {
                // This must equal the bytes written below, for example 150 + 10000 + 50 = 10200.
                request.ContentLength = head.Length + file.Length + tail.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(head, 0, head.Length);
                    byte[] buffer = new byte[4096];
                    long sent = 0;
                    int read;
                    while ((read = file.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        stream.Write(buffer, 0, read);
                        sent += read;
                        // This fires once per read of up to 4096 bytes. A 10000-byte file reports
                        // 4096, 8192 and 10000; an empty file reports nothing.
                        UploadEvent?.Invoke(this, new UploadEventArgs { BytesSend = sent, BytesTotal = file.Length, Params = Params });
                    }
                    stream.Write(tail, 0, tail.Length);
                }
            }
            // The response is read only after the request stream has closed. The finish event runs
            // on the calling thread.
            String result = HttpClient.ReadString(request);
            UploadFinishEvent?.Invoke(this, new UploadFinishEventArgs { Params = Params, Result = result });
            return result;
        }
    }
}
