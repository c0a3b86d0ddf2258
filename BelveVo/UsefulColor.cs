/*
 * Stores a colour as its HTML code; Color converts that code on every read and has no setter, so
 * only HtmlColors is stored.
 */
using System;
using System.Drawing;

namespace BelveVo
{
    [Serializable]
    public class UsefulColor
    {
        //颜色对应的Html颜色代码
        public string HtmlColors
        {
            get;
            set;
        }

        //将Html颜色代码转换成对应的颜色
        public Color Color
        {
            get { return System.Drawing.ColorTranslator.FromHtml(HtmlColors); }
        }
    }
}
