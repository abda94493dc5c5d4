// Stand-in for Microsoft XML's COM object MSXML2.XMLHTTP, which does not run under Mono.
// Only the members that ipchang_HttpHtml calls. The request always runs on a background thread
// (the caller asks for async and polls readyState); user and password are not used.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace MSXML2
{
    public interface XMLHTTP
    {
        void open(string bstrMethod, string bstrUrl, bool varAsync, string bstrUser, string bstrPassword);
        void setRequestHeader(string bstrHeader, string bstrValue);
        void send(string varBody);
        int readyState { get; }
        string responseText { get; }
    }

    public class XMLHTTPClass : XMLHTTP
    {
        private string method;
        private string url;
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private volatile int state;
        private string text = "";

        public int readyState { get { return state; } }

        public string responseText { get { return text; } }

        public void open(string bstrMethod, string bstrUrl, bool varAsync, string bstrUser, string bstrPassword)
        {
            method = bstrMethod;
            url = bstrUrl;
            // This stub moves straight from 1 here to 4 at the end of Request, whereas the real
            // XMLHTTP also passes through 2 and 3 while sending and receiving.
            state = 1;
        }

        public void setRequestHeader(string bstrHeader, string bstrValue)
        {
            headers[bstrHeader] = bstrValue;
        }

        public void send(string varBody)
        {
            new Thread(() => Request(varBody)) { IsBackground = true }.Start();
        }

        private void Request(string body)
        {
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = method;
                foreach (KeyValuePair<string, string> header in headers)
                {
                    if (header.Key.Equals("Accept", StringComparison.OrdinalIgnoreCase))
                    {
                        req.Accept = header.Value;
                    }
                    else if (header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        req.ContentType = header.Value;
                    }
                    else
                    {
                        req.Headers[header.Key] = header.Value;
                    }
                }
                if (body != null && method.ToUpperInvariant() != "GET")
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(body);
                    using (Stream reqStream = req.GetRequestStream())
                    {
                        reqStream.Write(bytes, 0, bytes.Length);
                    }
                }
                HttpWebResponse resp;
                try
                {
                    resp = (HttpWebResponse)req.GetResponse();
                }
                catch (WebException e) when (e.Response != null)
                {
                    resp = (HttpWebResponse)e.Response;
                }
                using (resp)
                {
                    string contentType = resp.ContentType ?? "";
                    int i = contentType.IndexOf("charset=", StringComparison.OrdinalIgnoreCase);
                    Encoding encoding = i < 0 ? Encoding.UTF8 : Encoding.GetEncoding(contentType.Substring(i + 8).Split(';')[0].Trim(' ', '"'));
                    using (StreamReader reader = new StreamReader(resp.GetResponseStream(), encoding))
                    {
                        text = reader.ReadToEnd();
                    }
                }
            }
            catch (Exception)
            {
                text = "";
            }
            state = 4;
        }
    }
}
