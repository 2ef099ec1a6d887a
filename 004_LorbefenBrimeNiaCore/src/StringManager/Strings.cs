/*
 * Provides fixed English message texts as read-only static properties, each returning a constant
 * string; Symbols, for example, reports Symbols_InvalidFile and Symbols_VersionMismatch through
 * Globals.GisError. Texts containing {0}, {1} or {2} are composite format strings for
 * String.Format, so a caller passes one argument per placeholder.
 */
namespace Lorbefen.BrimeNia.StringManager
{
    /// <summary>
    /// The library's message texts (its resource table is not in the sources; these texts are our own).
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// The shape messages carry no placeholders and can be shown as they are.
        /// </summary>
        public static string DataSource_NoMultiPart { get { return "The shape has more than one part."; } }
        public static string DataSource_NotClosed { get { return "The shape is not closed."; } }
        public static string Database_LayerNotFound { get { return "Layer not found."; } }
        /// <summary>
        /// Takes one argument, the expression type at {0}; the float, integer and string variants
        /// below follow the same pattern.
        /// </summary>
        public static string Expression_Bool { get { return "Expression of type {0} cannot be read as boolean."; } }
        public static string Expression_ErrThirdParam { get { return "Wrong third parameter."; } }
        public static string Expression_IfInvalid { get { return "IIF needs a boolean condition and two values of one type."; } }
        public static string Expression_InvalidParams { get { return "Invalid parameters for {0}."; } }
        public static string Expression_NotRelationalOp { get { return "{0} is not a relational operator."; } }
        /// <summary>
        /// Takes three arguments: a leading context at {0}, the operator at {1} and what it was
        /// applied to at {2}.
        /// </summary>
        public static string Expression_OpIncompatible { get { return "{0}: operator {1} does not apply to {2}."; } }
        /// <summary>
        /// {0} receives the parse error detail.
        /// </summary>
        public static string Expression_ParseError { get { return "Expression parse error: {0}"; } }
        public static string Expression_WrongArgs { get { return "Wrong arguments."; } }
        public static string Expression_WrongFloat { get { return "Expression of type {0} cannot be read as float."; } }
        public static string Expression_WrongForBool { get { return "Operator {0} cannot compare boolean values."; } }
        public static string Expression_WrongInt { get { return "Expression of type {0} cannot be read as integer."; } }
        public static string Expression_WrongString { get { return "Expression of type {0} cannot be read as string."; } }
        /// <summary>
        /// {0} identifies the layer whose extent is being updated.
        /// </summary>
        public static string Layer_UpdatingExtension { get { return "Updating the extent of layer {0}"; } }
        public static string Layer_WrongExpression { get { return "Wrong layer expression."; } }
        /// <summary>
        /// The ReshapeAction texts are short labels without placeholders.
        /// </summary>
        public static string ReshapeAction_Delete { get { return "Delete point"; } }
        public static string ReshapeAction_Edit { get { return "Edit"; } }
        public static string ReshapeAction_Info { get { return "Reshape"; } }
        public static string ReshapeAction_Insert { get { return "Insert point"; } }
        public static string ReshapeAction_MoveCenterRot { get { return "Move the rotation centre"; } }
        public static string ReshapeAction_MoveTo { get { return "Move point"; } }
        public static string ReshapeAction_SelVertex { get { return "Select a vertex"; } }
        public static string Symbols_InvalidFile { get { return "Not a symbols file."; } }
        public static string Symbols_VersionMismatch { get { return "Symbols file version mismatch."; } }
        public static string Thresholds_Calculating { get { return "Calculating thresholds"; } }
        public static string Thresholds_CalculatingRanges { get { return "Calculating ranges"; } }
        public static string Thresholds_NullExpression { get { return "The thematic has no expression."; } }
        /// <summary>
        /// Has no placeholder, so the offending index is not part of the message.
        /// </summary>
        public static string Vector_OutOfBounds { get { return "Vector index out of bounds."; } }
    }
}
