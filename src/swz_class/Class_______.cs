/*
 * Finds elements in the current HTML document of a WinForms WebBrowser and either sets an
 * attribute on one or clicks one. The click method picks the top document or a frame, then tries
 * outer-HTML matching, href/src substring matching, exact text matching, and finally lookup by
 * name, id or input type through GetElement_Name_id_type. Each public method catches every
 * exception and returns a bool, so false is the only sign that an element was not found or a call
 * failed.
 */
using System;
using System.Windows.Forms;

public class Class_操作网页元素
{
    public bool set_向网页元素赋值(swz form_webbrowser, string str_元素id, string str_赋值类型, string str_值)
    {
        bool result = false;
        try
        {
            // GetElementById returns null for an unknown id, so Focus throws; the catch leaves
            // result false.
            form_webbrowser.webBrowser1.Document.GetElementById(str_元素id).Focus();
            // The attribute named by str_赋值类型, for example "value", is set after the element has
            // focus.
            form_webbrowser.webBrowser1.Document.GetElementById(str_元素id).SetAttribute(str_赋值类型, str_值);
            result = true;

        }
        catch
        {

        }

        return result;
    }

    public bool set_点击网页元素(swz form_webbrowser, string[] str_框架, string str_元素类型, string str_元素识别码, string str_元素识别码2)
    {
        Yanshi yanshi = new Yanshi();
        
        bool result = false;

        try
        {
            HtmlDocument doc = null;

            // Lower-casing lets a caller pass "InnerText" and still match the "innertext" branch
            // below.
            str_元素类型 = str_元素类型.ToLower();
            //如果终点操作为框架
            if (str_框架 != null)
            {
                // A non-null str_框架 must hold at least two entries, because the frame is looked up
                // by its second entry.
                if (str_框架[0] == "name")
                {
                    doc = form_webbrowser.webBrowser1.Document.Window.Frames[str_框架[1]].Document;
                }
                else
                {
                    doc = form_webbrowser.webBrowser1.Document.Window.Frames[str_框架[1]].Document;
                }
            }
            else
            {
                doc = form_webbrowser.webBrowser1.Document;
            }

            // Outer-HTML mode returns here and never reaches the later searches.
            if (str_元素类型 == "outerhtml")
            {
                HtmlElement element2 = get_OuterHtml_HtmlElement(doc, str_元素识别码, str_元素识别码2);
                //如果网页中确实存在此
                if (element2 != null)
                {
                    result = true;
                    element2.InvokeMember("click");
                }
                return result;
            }

            HtmlElementCollection collections = doc.All;
            // For href and src, the inner scan does not use item, so the first pass over the outer
            // loop already covers every a or img tag.
            foreach (HtmlElement item in collections)
            {
                Application.DoEvents();
                try
                {
                    if (str_元素类型 == "href" || str_元素类型 == "src")
                    {
                        string tagName = "a";
                        if (str_元素类型 == "src")
                        {
                            tagName = "img";
                        }
                        HtmlElementCollection elements = doc.GetElementsByTagName(tagName);
                        for (int i = 0; i < elements.Count; i++)
                        {
                            // This is a substring test, so an identifier "login" matches an href
                            // of "/user/login.php".
                            string ss = elements[i].GetAttribute(str_元素类型).Trim();
                            Application.DoEvents();
                            if (ss.IndexOf(str_元素识别码) >= 0)
                            {
                                elements[i].InvokeMember("click");
                                Application.DoEvents();

                                yanshi.yanshi(1000);
                                result = true;
                                return result;
                            }
                        }
                    }
                    //innertext和innertext都是文本
                    else if (str_元素类型 == "innertext" 
                        || str_元素类型 == "innerhtml"
                        || str_元素类型 == "title")
                    {

                        // Unlike href and src, text is compared for an exact match after trimming.
                        string text = item.GetAttribute(str_元素类型).Trim();
                        if (text == str_元素识别码)
                        {

                            yanshi.yanshi(1000);
                            item.InvokeMember("click");
                            Application.DoEvents();
                            yanshi.yanshi(1000);
                            result = true;
                            return result;
                        }
                    }
                }
                catch
                {
                }
            }
            // This is reached only if no earlier search matched. A null result makes InvokeMember
            // throw, and the catch then leaves result false.
            HtmlElement element1 = GetElement_Name_id_type(doc, str_元素类型, str_元素识别码);
            element1.InvokeMember("click");
            Application.DoEvents();

            result = true;
        }
        catch
        {
        }
        
        return result;
    }

    public HtmlElement GetElement_Name_id_type(HtmlDocument doc,
        string str_元素类型, string str_元素识别码)
    {
        try
        {
            HtmlElement res = null;
            if (str_元素类型 == "name")
            {
                // doc.All is indexed here by the given string.
                res = doc.All[str_元素识别码];
            }
            else if (str_元素类型 == "id")
            {
                res = doc.GetElementById(str_元素识别码);

            }
            else if (str_元素类型 == "type")
            {
                var inputs = doc.GetElementsByTagName("input");
                foreach (HtmlElement item in inputs)
                {
                    // The loop does not stop at a match, so with two type="submit" inputs the
                    // second one is returned.
                    if (item.GetAttribute("type") == str_元素识别码)
                    {
                        res = item;
                    }
                }
            }
            return res;
        }
        catch { }
        return null;
    }

    private HtmlElement get_OuterHtml_HtmlElement(HtmlDocument doc, string outhtml, string outhtml2)
    {
        try
        {
            HtmlElementCollection collections = doc.All;
            foreach (HtmlElement item in collections)
            {
                string ss = item.OuterHtml;
                // outhtml must begin within the first 20 characters, near the opening tag, and
                // outhtml2 must appear past index 0. For example, outhtml `id="ok"` at index 7 in
                // `<input id="ok" value="Go">` passes when outhtml2 is "Go".
                if (ss.IndexOf(outhtml) >= 0 && ss.IndexOf(outhtml) < 20 && ss.IndexOf(outhtml2) > 0)
                {
                    return item;
                }
            }
        }
        catch { }
        return null;
    }
}
