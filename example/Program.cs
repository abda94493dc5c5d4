/*
 * Sends three requests to the router whose address and user:password come from the command line
 * and prints each reply; the last uses the static method with a JSON body.
 */
using System;

//用法: example.exe <路由器地址, 如 http://127.0.0.1:8080/> <用户:密码>
public static class Program
{
    public static void Main(string[] args)
    {
        // args[0] must end with a slash, because page names are appended to it directly.
        ipchang_HttpHtml 请求 = new ipchang_HttpHtml { Authorization = args[1], Refer = args[0] };
        Console.WriteLine(请求.Geturlxml("gb2312", args[0] + "status.htm", "", false));
        Console.WriteLine(请求.Geturlxml("gb2312", args[0] + "login.cgi", "user=admin&save=1", true));
        Console.WriteLine(ipchang_HttpHtml.XML_Geturlxml("POST", "utf-8", args[0] + "api", "{\"method\":\"get_status\"}"));
    }
}
