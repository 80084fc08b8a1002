using System;
using System.IO;
using System.Net;
using System.Text;

namespace IMClient.OA.tools
{
    /// <summary>
    /// 会话的cookie：登录时服务器设置，之后每个请求都带上
    /// </summary>
    class HttpClientContext
    {
        public CookieContainer Cookies = new CookieContainer();
    }

    class HttpClient
    {
        /// <summary>
        /// One context serves the whole process, so the login cookie reaches every request made
        /// with it.
        /// </summary>
        private static HttpClientContext httpClientContext = new HttpClientContext();

        private String url;
        private HttpClientContext context;

        public HttpClient(String url, HttpClientContext context)
        {
            this.url = url;
            this.context = context;
        }

        public static HttpClientContext getHttpClientContext()
        {
            return httpClientContext;
        }

        public HttpWebRequest CreateRequest(String method)
        {
            // A new request is made for each call, because an HttpWebRequest cannot be sent twice.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            // Cookies set by responses are stored back into this shared container.
            request.CookieContainer = context.Cookies;
            return request;
        }

        public void SaveAsFile(String path)
        {
            using (WebResponse response = CreateRequest("GET").GetResponse())
            using (Stream stream = response.GetResponseStream())
            using (FileStream file = File.Create(path))
            {
                stream.CopyTo(file);
            }
        }

        public static String ReadString(HttpWebRequest request)
        {
            // GetResponse throws on error status codes, so callers get an exception rather than
            // the error body.
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        public String Get()
        {
            return ReadString(CreateRequest("GET"));
        }

        public String Post(String contentType, String body)
        {
            HttpWebRequest request = CreateRequest("POST");
            request.ContentType = contentType;
            // The body is sent as UTF-8, but the content type names no charset.
            byte[] data = Encoding.UTF8.GetBytes(body);
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
            }
            return ReadString(request);
        }
    }
}
