// Stand-in for the HTML Renderer library (System.Drawing.Html): only the member MapMainForm uses,
// the list of assemblies whose embedded resources HTML content may reference.
using System.Collections.Generic;
using System.Reflection;

namespace System.Drawing.Html
{
    public static class HtmlRenderer
    {
        public static List<Assembly> References { get; } = new List<Assembly>();
    }
}
