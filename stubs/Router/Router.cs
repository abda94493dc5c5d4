// Stand-in for the home router's web admin page that ipchang_HttpHtml talks to.
// Usage: Router.exe <prefix on 127.0.0.1, e.g. http://127.0.0.1:8080/> <user:password>
// JSON requests (the router's JSON API) need no credentials; every other request needs the
// Basic credentials, in the Authorization header or in a cookie "Authorization=Basic <base64>", else 401.
// It answers a GB2312 HTML page showing the request's method, path and body.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

public static class Router
{
    public static void Main(string[] args)
    {
        Start(args[0], args[1]);
        Console.WriteLine("router stand-in listening on " + args[0]);
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(string prefix, string credentials)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        string basic = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials));
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                Answer(context, basic);
            }
        }) { IsBackground = true }.Start();
        return listener;
    }

    private static void Answer(HttpListenerContext context, string basic)
    {
        HttpListenerRequest req = context.Request;
        HttpListenerResponse resp = context.Response;
        string body;
        using (StreamReader reader = new StreamReader(req.InputStream, req.ContentEncoding))
        {
            body = reader.ReadToEnd();
        }
        bool json = (req.ContentType ?? "").StartsWith("application/json");
        bool allowed = json || req.Headers["Authorization"] == basic
            || (req.Headers["Cookie"] ?? "").Contains("Authorization=" + basic);
        if (!allowed)
        {
            resp.StatusCode = 401;
            resp.AddHeader("WWW-Authenticate", "Basic realm=\"router\"");
            resp.Close();
            return;
        }
        Encoding gb2312 = Encoding.GetEncoding("gb2312");
        string html = "<html><head><title>路由器管理页面</title></head><body>"
            + WebUtility.HtmlEncode(req.HttpMethod + " " + req.Url.AbsolutePath + " " + body) + "</body></html>";
        resp.ContentType = "text/html; charset=gb2312";
        byte[] bytes = gb2312.GetBytes(html);
        resp.OutputStream.Write(bytes, 0, bytes.Length);
        resp.Close();
    }
}
