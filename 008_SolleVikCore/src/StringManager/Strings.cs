/*
 * Static read-only properties that each return one fixed English message. No getter holds state.
 * Messages containing braces are format strings, and the caller supplies their numbered
 * placeholders.
 */
namespace SolleVik.StringManager
{
    /// <summary>
    /// Messages of the library. The resource table the library was built with is not shipped, so
    /// these are short messages of our own, with the same format placeholders the callers fill in.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// Messages without placeholders are complete as returned and need no formatting.
        /// </summary>
        public static string DataSource_NoMultiPart { get { return "The shape has more than one part."; } }
        public static string DataSource_NotClosed { get { return "The shape is not closed."; } }
        public static string Database_CannotGroup { get { return "The shapes cannot be grouped."; } }
        public static string Database_IsNotClosed { get { return "The polygon is not closed."; } }
        /// <summary>
        /// This message and its float, integer and string siblings each take one argument in {0}.
        /// Used unformatted, they show the braces as literal text.
        /// </summary>
        public static string Expression_Bool { get { return "Expression of type {0} cannot be read as boolean."; } }
        public static string Expression_IfInvalid { get { return "IIF needs three arguments."; } }
        public static string Expression_InvalidParams { get { return "Invalid arguments for {0}."; } }
        public static string Expression_NotRelationalOp { get { return "{0} is not a relational operator."; } }
        /// <summary>
        /// Three placeholders in order, {0}, {1} and {2}. A string.Format call with fewer than
        /// three arguments throws a FormatException.
        /// </summary>
        public static string Expression_OpIncompatible { get { return "{0}: operator {1} does not apply to {2}."; } }
        public static string Expression_ParseError { get { return "Expression error {0}."; } }
        public static string Expression_WrongArgs { get { return "Wrong arguments for {0}."; } }
        public static string Expression_WrongFloat { get { return "Expression of type {0} cannot be read as float."; } }
        public static string Expression_WrongForBool { get { return "Operator {0} does not apply to booleans."; } }
        public static string Expression_WrongInt { get { return "Expression of type {0} cannot be read as integer."; } }
        public static string Expression_WrongString { get { return "Expression of type {0} cannot be read as string."; } }
        public static string Layer_WrongExpression { get { return "The expression is not valid for this layer."; } }
        public static string MapShape_WrongCorner { get { return "Wrong corner."; } }
        /// <summary>
        /// The text ends with a space so that text appended after it reads as a separate word.
        /// </summary>
        public static string Progress_SelectingLayer { get { return "Selecting layer "; } }
        public static string Symbols_InvalidFile { get { return "Not a symbols file."; } }
        public static string Symbols_VersionMismatch { get { return "The symbols file version is not supported."; } }
        public static string Thresholds_NullExpression { get { return "No field or expression given."; } }
        public static string Thresholds_Calculating { get { return "Reading values..."; } }
        public static string Thresholds_CalculatingRanges { get { return "Calculating ranges..."; } }
        /// <summary>
        /// A plain message with no placeholder, so it can be used directly as an exception message.
        /// </summary>
        public static string Vector_OutOfBounds { get { return "Index out of bounds."; } }
    }
}
