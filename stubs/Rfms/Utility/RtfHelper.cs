// Stand-in for the RFMS library (Rfms.Utility): notes between HTML and RTF. Paragraphs, line breaks, bold, italic and
// underline are kept; other HTML tags are dropped and other RTF control words skipped.
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Rfms.Utility
{
    public static class RtfHelper
    {
        /// <summary>
        /// An HTML tag's RTF when it opens and when it closes.
        /// </summary>
        private static readonly Dictionary<string, string[]> TAGS = new Dictionary<string, string[]>
        {
            { "b", new[] { @"\b ", @"\b0 " } }, { "strong", new[] { @"\b ", @"\b0 " } },
            { "i", new[] { @"\i ", @"\i0 " } }, { "em", new[] { @"\i ", @"\i0 " } },
            { "u", new[] { @"\ul ", @"\ulnone " } }, { "br", new[] { @"\line ", "" } }, { "p", new[] { "", @"\par " } }
        };

        /// <summary>
        /// An RTF control word's HTML.
        /// </summary>
        private static readonly Dictionary<string, string> WORDS = new Dictionary<string, string>
        {
            { "b", "<b>" }, { "b0", "</b>" }, { "i", "<i>" }, { "i0", "</i>" }, { "ul", "<u>" }, { "ulnone", "</u>" }, { "line", "<br>" }
        };

        public static string HtmlToRtf(string html)
        {
            StringBuilder rtf = new StringBuilder(@"{\rtf1\ansi ");
            foreach (Match match in Regex.Matches(html ?? "", @"<(/?)(\w+)[^>]*>|[^<]+"))
            {
                string[] words;
                if (!match.Groups[2].Success)
                {
                    foreach (char c in WebUtility.HtmlDecode(match.Value))
                    {
                        rtf.Append((c == '\\' || c == '{' || c == '}') ? "\\" + c : (c > 127) ? @"\u" + (int)c + "?" : c.ToString());
                    }
                }
                else if (TAGS.TryGetValue(match.Groups[2].Value.ToLowerInvariant(), out words))
                {
                    rtf.Append(words[(match.Groups[1].Value == "/") ? 1 : 0]);
                }
            }
            return rtf.Append("}").ToString();
        }

        public static string RtfToHtml(string rtf)
        {
            StringBuilder html = new StringBuilder();
            StringBuilder paragraph = new StringBuilder();
            foreach (Match match in Regex.Matches(rtf ?? "", @"\\u(-?\d+)\??|\\([a-z]+)(-?\d+)? ?|\\([\\{}])|[{}]|[^\\{}]+"))
            {
                string markup;
                if (match.Groups[1].Success)
                {
                    paragraph.Append(WebUtility.HtmlEncode(((char)int.Parse(match.Groups[1].Value)).ToString()));
                }
                else if (match.Groups[2].Success && match.Groups[2].Value == "par")
                {
                    html.Append("<p>").Append(paragraph).Append("</p>");
                    paragraph.Clear();
                }
                else if (match.Groups[2].Success && WORDS.TryGetValue(match.Groups[2].Value + match.Groups[3].Value, out markup))
                {
                    paragraph.Append(markup);
                }
                else if (match.Groups[4].Success || (!match.Groups[2].Success && match.Value != "{" && match.Value != "}"))
                {
                    paragraph.Append(WebUtility.HtmlEncode(match.Groups[4].Success ? match.Groups[4].Value : match.Value));
                }
            }
            return html.Append(paragraph).ToString();
        }
    }
}
