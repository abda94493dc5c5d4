using System.Windows.Forms;

//swz 主窗体: Class_操作网页元素 操作的是它的 webBrowser1
public class swz : Form
{
    public WebBrowser webBrowser1 = new WebBrowser();

    public swz()
    {
        // Fills the form, so the browser resizes with the window.
        webBrowser1.Dock = DockStyle.Fill;
        Controls.Add(webBrowser1);
    }
}
