using System.Net;
using System.Net.Sockets;
using Xunit;

//ipchang_HttpHtml 保存静态状态 (CodeBase_type, boolcookie, yitongcookie): 测试逐个运行
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ipchang_HttpHtmlTests
{
    /// <summary>
    /// The static initializer runs once, so every test shares this router; its credentials must
    /// match the ones 新请求 sets.
    /// </summary>
    private static readonly string 路由器 = 启动路由器();

    private static string 空闲地址()
    {
        // Binding port 0 lets the OS pick a free port; the listener is stopped at once and only
        // the number is kept.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return "http://127.0.0.1:" + port + "/";
    }

    private static string 启动路由器()
    {
        string prefix = 空闲地址();
        Router.Start(prefix, "admin:admin123");
        return prefix;
    }

    private static ipchang_HttpHtml 新请求(bool cookie)
    {
        ipchang_HttpHtml.boolcookie = cookie;
        ipchang_HttpHtml.yitongcookie = new CookieContainer();
        return new ipchang_HttpHtml { Authorization = "admin:admin123", Refer = 路由器 };
    }

    [Fact]
    public void GET_带凭据_按gb2312解码()
    {
        string html = 新请求(false).Geturlxml("gb2312", 路由器 + "status.htm", "", false);
        Assert.Contains("<title>路由器管理页面</title>", html);
        Assert.Contains("GET /status.htm", html);
    }

    [Fact]
    public void POST_带凭据_送出表单()
    {
        string html = 新请求(false).Geturlxml("gb2312", 路由器 + "login.cgi", "user=admin&ip=1", true);
        Assert.Contains("<title>路由器管理页面</title>", html);
        // The router HTML-encodes its echo, so the & in "user=admin&ip=1" comes back as &amp;.
        Assert.Contains("POST /login.cgi user=admin&amp;ip=1", html);
    }

    [Fact]
    public void 凭据放在cookie里_GET和POST都被接受()
    {
        Assert.Contains("GET /a.htm", 新请求(true).Geturlxml("gb2312", 路由器 + "a.htm", "", false));
        Assert.Contains("POST /b.cgi x=1", 新请求(true).Geturlxml("gb2312", 路由器 + "b.cgi", "x=1", true));
    }

    [Fact]
    public void POST_不带密码_返回401消息()
    {
        ipchang_HttpHtml 请求 = 新请求(false);
        请求.bool带密码 = false;
        string html = 请求.Geturlxml("gb2312", 路由器 + "login.cgi", "user=admin", true);
        // With the password off, the router answers 401, and the test expects that status in the
        // returned text rather than an exception.
        Assert.Contains("401", html);
        Assert.DoesNotContain("路由器管理页面", html);
    }

    [Fact]
    public void XMLHTTP_JSON接口_两个静态方法()
    {
        string json = "{\"method\":\"get_status\"}";
        // The JSON's quotes come back as &quot; in the echo, so the expected text is encoded the
        // same way.
        Assert.Contains("POST /api " + WebUtility.HtmlEncode(json), ipchang_HttpHtml.XML_Geturlxml("POST", "utf-8", 路由器 + "api", json));
        Assert.Contains("<title>路由器管理页面</title>", ipchang_HttpHtml.Geturlxml("GET", "utf-8", 路由器 + "api/info", null));
    }

    [Fact]
    public void 无人监听的端口_返回错误消息而不抛出()
    {
        // A freshly released port has no listener, so the request fails; the test only requires a
        // non-empty message instead of a thrown exception.
        string html = 新请求(false).Geturlxml("gb2312", 空闲地址(), "", false);
        Assert.NotEqual("", html);
        Assert.DoesNotContain("路由器管理页面", html);
    }
}
