using System.Text;

namespace VideoTimeline
{
    public static class WebUtils
    {
        /// <summary>
        /// Escapes text for a JavaScript string literal (without the quotes): backslashes, both
        /// quote marks, line breaks, control characters and '&lt;' (so "&lt;/script" cannot end a page's script).
        /// addQuotes wraps the result in double quotes.
        /// </summary>
        public static string EncodeJsString(string s, bool addQuotes = false)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in s ?? string.Empty)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '\'': sb.Append("\\'"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ' || c == '<' || c > 126) sb.AppendFormat("\\u{0:x4}", (int)c);
                        else sb.Append(c);
                        break;
                }
            }
            return addQuotes ? "\"" + sb + "\"" : sb.ToString();
        }
    }
}
