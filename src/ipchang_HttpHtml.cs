using System;
using System.Text;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;

public class ipchang_HttpHtml
{
    /// <summary>
    /// Result slot written by the worker thread and read by Geturlxml once that thread stops; on
    /// failure it holds an exception message instead of page text.
    /// </summary>
    public string html = "";
    public string Authorization = "";
    public bool isPost = false;
    /// <summary>
    /// Kept between calls: a URL naming neither router address reuses whatever Referer the previous
    /// request chose.
    /// </summary>
    public string Refer = "http://192.168.1.1/";
    public string url = "";
    public string postData = "";
    /// <summary>
    /// Only the POST branch checks this flag; GetHtml sends credentials either way.
    /// </summary>
    public bool bool带密码 = true;

    public ipchang_HttpHtml()
    {
    }


    /// <summary>
    /// Static, so every instance decodes responses with the encoding name from the latest Geturlxml
    /// call.
    /// </summary>
    private static string CodeBase_type = "";


    // 声明 Win32 API 函数
    [DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]
    public static extern bool InternetSetCookie(
        string lpszUrlName,  // Cookie 的目标 URL
        string lpszCookieName,  // Cookie 名称
        string lpszCookieData);  // Cookie 值



    /// <summary>
    /// Shared by all instances, so cookies set by one response go out with later requests to the
    /// same host.
    /// </summary>
    public static CookieContainer yitongcookie = new CookieContainer();
    /// <summary>
    /// When true, credentials travel as a cookie in the shared container instead of an
    /// Authorization header.
    /// </summary>
    public static bool boolcookie = false;

    /// <summary>
    /// The caller's thread waits here, but it keeps pumping window messages every 10 ms so the form
    /// stays responsive during the request.
    /// </summary>
    public string Geturlxml(string CodeBase, string u_url, string data, bool b_ispost)
    {

        Application.DoEvents();
        string xiaotezheng = "";
        try
        {
            CodeBase_type = CodeBase;
            isPost = b_ispost;
            postData = data;
            url = u_url;
            Thread thread = new Thread(POSTHtml);
            // The worker runs in a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            while (thread.ThreadState != ThreadState.Stopped)
            {
                Application.DoEvents();
                Thread.Sleep(10);

            }
            // Safe to read only now, after the loop has seen the worker stop.
            xiaotezheng = html;

        }
        catch
        {
            xiaotezheng = "";
        }
        return xiaotezheng;
    }

    public void POSTHtml()
    {
        string xiaotezheng = "";
        if (isPost == false)
        {

            GetHtml();

        }
        else
        {

            HttpWebRequest req = null;
            HttpWebResponse resp = null;
            try
            {
                // Encoding.Default is the system ANSI code page, so the body bytes depend on the
                // machine's locale.
                Byte[] bytes = Encoding.Default.GetBytes(postData);
                req = (HttpWebRequest)WebRequest.Create(url);
                req.CookieContainer = yitongcookie;
                req.ContentType = "application/x-www-form-urlencoded";
                req.ServicePoint.ConnectionLimit = 300;

                int t1 = url.IndexOf("http://192.168.0.1");
                int t2 = url.IndexOf("http://192.168.1.1");
                if (t1 >= 0)
                {
                    Refer = "http://192.168.0.1/";
                }
                if (t2 >= 0)
                {
                    Refer = "http://192.168.1.1/";
                }
                req.Referer = Refer;
                req.Accept = "text/html, application/xhtml+xml, */*";
                req.UserAgent = " Mozilla/5.0 (compatible; MSIE 9.0; Windows NT 6.1; WOW64; Trident/5.0)";
                // This branch only runs when isPost is true, so the method is always POST here.
                req.Method = isPost ? "POST" : "GET";
                req.ContentLength = bytes.Length;
                req.Timeout = 40000;
                // Authorization is expected in "user:password" form, which Basic authentication
                // encodes as Base64.
                string credentials = Convert.ToBase64String(Encoding.Default.GetBytes(Authorization));

                if (bool带密码 == true)
                {
                    if (boolcookie == false)
                    {
                        req.Headers.Add("Authorization", "Basic " + credentials);
                    }
                    else
                    {
                        // The cookie is scoped to the Referer root, so it goes out only to URLs
                        // under that host.
                        req.CookieContainer.Add(new Uri(Refer), new Cookie("Cookie", "Authorization=Basic " + credentials));
                    }
                }


                // ContentLength was set above, so the written body must match it byte for byte.
                Stream reqStream = req.GetRequestStream();
                reqStream.Write(bytes, 0, bytes.Length);
                reqStream.Close();
                resp = (HttpWebResponse)req.GetResponse();
                Stream stream = resp.GetResponseStream();

                // Throws if CodeBase_type is not a known encoding name; the catch then stores that
                // message as the result.
                StreamReader sr = new StreamReader(stream, Encoding.GetEncoding(CodeBase_type));
                xiaotezheng = sr.ReadToEnd();
                sr.Close();
                stream.Close();
                req.Abort();
                resp.Close();

            }
            catch (Exception e)
            {
                // The message replaces the page, so callers cannot tell a failure from content
                // except by its text.
                xiaotezheng = e.Message;
            }
            html = xiaotezheng;
        }
    }

    /// <summary>
    /// Same request setup as the POST branch, but with a 60-second timeout instead of 40, and with
    /// no body.
    /// </summary>
    public void GetHtml()
    {
        HttpWebRequest req = null;
        HttpWebResponse resp = null;
        try
        {
            req = (HttpWebRequest)WebRequest.Create(url);
            int t1 = url.IndexOf("http://192.168.0.1");
            int t2 = url.IndexOf("http://192.168.1.1");
            if (t1 >= 0)
            {
                Refer = "http://192.168.0.1/";
            }
            if (t2 >= 0)
            {
                Refer = "http://192.168.1.1/";
            }

            req.CookieContainer = yitongcookie;
            req.ContentType = "application/x-www-form-urlencoded";
            req.ServicePoint.ConnectionLimit = 300;
            req.Referer = Refer;
            req.Accept = "text/html, application/xhtml+xml, */*";
            req.Timeout = 60000;
            req.UserAgent = "Mozilla/5.0 (compatible; MSIE 9.0; Windows NT 6.1; WOW64; Trident/5.0)";
            req.Method = "GET";


            // Sent on every call, even if Authorization is empty.
            string credentials = Convert.ToBase64String(Encoding.Default.GetBytes(Authorization));
            if (boolcookie == false)
            {
                req.Headers.Add("Authorization", "Basic " + credentials);
            }
            else
            {
                req.CookieContainer.Add(new Uri(Refer), new Cookie("Cookie", "Authorization=Basic " + credentials));
            }


            resp = (HttpWebResponse)req.GetResponse();
            Stream stream = resp.GetResponseStream();

            StreamReader sr = new StreamReader(stream, Encoding.GetEncoding(CodeBase_type));
            html = sr.ReadToEnd();
            sr.Close();
            stream.Close();
            req.Abort();
            resp.Close();

        }
        catch (Exception e)
        {
            html = e.Message;
        }
    }


    /// <summary>
    /// Sends the request asynchronously and polls readyState until it reaches 4 (done), giving up
    /// after 6000 polls of at least 10 ms, about 60 seconds.
    /// </summary>
    public static string XML_Geturlxml(string type,string CodeBase, string url, string data)
    {
        string xiaotezheng = "";
        try
        {

            MSXML2.XMLHTTP http = new MSXML2.XMLHTTPClass();

            http.open(type, url, true, null, null);
            http.setRequestHeader("Accept", "*/*");
            http.setRequestHeader("Accept-Language", "zh-cn");
            http.setRequestHeader("Content-Type", "application/json");
            http.send(data);
            int i = 0;
            while (http.readyState != 4)
            {
                Application.DoEvents();
                Thread.Sleep(10);
                i++;
                if (i > 6000)
                {
                    break;
                }
            }
            // After a timeout this may read a partial or empty response; any error leaves the
            // empty string.
            xiaotezheng = http.responseText;



        }
        catch (Exception e) //捕获HTTP请求中的错误
        {

        }
        return xiaotezheng;

    }

    /// <summary>
    /// Loads the response in a hidden WebBrowser and returns the outer HTML of its body; exceptions
    /// reach the caller.
    /// </summary>
    public string postweb(string strUrl, string strData, string refer)
    {
        try
        {
            WebBrowser wb = new WebBrowser();
            wb.ScriptErrorsSuppressed = true;
            string headers = "";

            if (refer != "")
            {
                // Each header must end in CRLF because Navigate takes them as one raw block.
                headers = headers + "Referer:" + refer + "\r\n";
            }
            headers += "User-Agent: Mozilla/5.0 (compatible; MSIE 9.0; Windows NT 6.1; WOW64; Trident/5.0)\r\n";
            headers = headers + "Authorization:Basic " + Convert.ToBase64String(Encoding.Default.GetBytes(Authorization)) + "\r\n";

            ASCIIEncoding encoding = new ASCIIEncoding();
            // ASCII encoding turns characters outside ASCII into '?', and the body always ends
            // with a space and CRLF.
            byte[] postsj = encoding.GetBytes(strData + " \r\n");  
            wb.Navigate(strUrl, null, postsj, headers);

            Yanshi yanshi = new Yanshi();
            yanshi.yanshi(500.0);
            // This loop has no time limit: it pumps messages until the page reports Complete.
            while (wb.ReadyState != WebBrowserReadyState.Complete)
            {
                Application.DoEvents();
            }
            return wb.Document.Body.OuterHtml;
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// Does the same work as XML_Geturlxml; the type argument is the HTTP method passed to open.
    /// </summary>
    public static string Geturlxml(string type, string CodeBase, string url, string data)
    {

        string xiaotezheng = "";
        try
        {

            MSXML2.XMLHTTP http = new MSXML2.XMLHTTPClass();

            http.open(type, url, true, null, null);
            http.setRequestHeader("Accept", "*/*");
            http.setRequestHeader("Accept-Language", "zh-cn");
            http.setRequestHeader("Content-Type", "application/json");
            http.send(data);
            int i = 0;
            while (http.readyState != 4)
            {
                Application.DoEvents();
                Thread.Sleep(10);
                i++;
                if (i > 6000)
                {
                    break;
                }
            }
            xiaotezheng = http.responseText;



        }
        catch (Exception e) //捕获HTTP请求中的错误
        {

        }
        return xiaotezheng;
    }
}
