/*
 * Polls the clock, pumping window messages and sleeping 10 ms per pass; zero or negative ms
 * returns at once.
 */
using System;
using System.Threading;
using System.Windows.Forms;

//延时: 等待 ms 毫秒, 其间窗体照常响应
public class Yanshi
{
    public void yanshi(double ms)
    {
        DateTime 结束 = DateTime.Now.AddMilliseconds(ms);
        while (DateTime.Now < 结束)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
    }
}
