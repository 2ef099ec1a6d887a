// Stand-in for Microsoft.Ajax.Utilities: Minifier.MinifyJavaScript and the CodeSettings part 007 sets,
// handing the work on to NUglify.
using NUglify;

namespace Microsoft.Ajax.Utilities
{
    public enum OutputMode { SingleLine, MultipleLines }

    public class CodeSettings
    {
        public bool CollapseToLiteral { get; set; } = true;
        public bool CombineDuplicateLiterals { get; set; } // NUglify has no such setting
        public OutputMode OutputMode { get; set; }
        public bool RemoveUnneededCode { get; set; } = true;
        public bool StripDebugStatements { get; set; } = true;
        public bool MinifyCode { get; set; } = true;
    }

    public class Minifier
    {
        public string MinifyJavaScript(string source)
        {
            return MinifyJavaScript(source, new CodeSettings());
        }

        public string MinifyJavaScript(string source, CodeSettings settings)
        {
            NUglify.JavaScript.CodeSettings s = new NUglify.JavaScript.CodeSettings
            {
                CollapseToLiteral = settings.CollapseToLiteral,
                OutputMode = settings.OutputMode == OutputMode.SingleLine ? NUglify.OutputMode.SingleLine : NUglify.OutputMode.MultipleLines,
                RemoveUnneededCode = settings.RemoveUnneededCode,
                StripDebugStatements = settings.StripDebugStatements,
                MinifyCode = settings.MinifyCode,
            };
            UglifyResult result = Uglify.Js(source, s);
            // Errors that NUglify reports in the result are dropped here, unlike AjaxMin's
            // Minifier, which keeps them in its ErrorList.
            return result.Code;
        }
    }
}
