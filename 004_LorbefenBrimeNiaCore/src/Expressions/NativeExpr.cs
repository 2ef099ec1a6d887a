/*
 * Exposes a database column value as an expression operand in string, float, integer or boolean
 * form. Each accessor first fetches the raw value. When an enumerator was supplied it reads
 * through the enumerator's current data; otherwise it reads the column's own Value. If an
 * identifier was given, that named member is read off the value through the reflector before
 * conversion. ExpressionType applies the same column-or-member choice to the declared type, so
 * callers can pick the matching accessor.
 */
using Lorbefen.BrimeNia.Core;
namespace Lorbefen.BrimeNia.Core.Expressions
{
    public class NativeExpr : Function
    {
        public override string AsString
        {
            get
            {
                // An unset column value yields an empty string without any conversion.
                var o = (this._Enumerator == null) ? this._Column.Value : this._Column.GetValue(this._Enumerator.EnumData);
                if (o == null)
                    return string.Empty;
                return (string.IsNullOrEmpty(this._Identifier)) ? System.Convert.ToString(o) : System.Convert.ToString(this._Reflector.GetValue(o, this._Identifier));
            }
        }

        public override double AsFloat
        {
            get
            {
                var o = (this._Enumerator == null) ? this._Column.Value : this._Column.GetValue(this._Enumerator.EnumData);
                if (o == null)
                    return 0;
                return (string.IsNullOrEmpty(this._Identifier)) ? System.Convert.ToDouble(o) : System.Convert.ToDouble(this._Reflector.GetValue(o, this._Identifier));
            }
        }
        public override int AsInteger
        {
            get
            {
                var o = (this._Enumerator == null) ? this._Column.Value : this._Column.GetValue(this._Enumerator.EnumData);
                if (o == null)
                    return 0;
                // Convert.ToInt32 rounds fractional values to the nearest even integer, so 2.5
                // gives 2 and 3.5 gives 4; strings that are not integers throw.
                return (string.IsNullOrEmpty(this._Identifier)) ? System.Convert.ToInt32(o) : System.Convert.ToInt32(this._Reflector.GetValue(o, this._Identifier));
            }
        }
        public override bool AsBoolean
        {
            get
            {
                var o = (this._Enumerator == null) ? this._Column.Value : this._Column.GetValue(this._Enumerator.EnumData);
                if (o == null)
                    return false;
                return (string.IsNullOrEmpty(this._Identifier)) ? System.Convert.ToBoolean(o) : System.Convert.ToBoolean(this._Reflector.GetValue(o, this._Identifier));
            }
        }

        public override ExpressionType ExpressionType
        {
            get
            {
                // Only the listed primitive types are classified; anything else, such as DateTime
                // or an unsigned integer, falls back to String.
                System.Type t = (string.IsNullOrEmpty(this._Identifier)) ? this._Column.DataType : this._Reflector.GetType(this._Column.DataType, this._Identifier);
                if (t == typeof(string) || t == typeof(char))
                    return ExpressionType.String;
                else if (t == typeof(byte) || t == typeof(short) || t == typeof(int) || t == typeof(long))
                    return ExpressionType.Integer;
                else if (t == typeof(float) || t == typeof(double) || t == typeof(decimal))
                    return ExpressionType.Float;
                else if (t == typeof(bool))
                    return ExpressionType.Boolean;
                return ExpressionType.String;
            }
        }
        private PropertyReflector _Reflector = new PropertyReflector();
        private IShapeEnumerator _Enumerator;
        private Layer _Layer;
        private DBColumn _Column;
        private string _Identifier;
        /// <summary>
        /// enumerator may be null, in which case every accessor reads the column's current Value.
        /// </summary>
        public NativeExpr(ParameterCollection parameters, Layer layer, DBColumn c, string identifier, IShapeEnumerator enumerator)
            : base(parameters)
        {
            this._Layer = layer;
            this._Column = c;
            this._Identifier = identifier;
            this._Enumerator = enumerator;
        }
    }
}
