/*
 * Expression node that reads one column of the shape item currently assigned to the solver and
 * converts it on demand. Nothing is cached: every AsString, AsFloat, AsInteger or AsBoolean read
 * looks up _Column.FieldName in _Solver.ShapeItem. Callers must set the solver's ShapeItem first,
 * as AreaRenderer.Draw and LabelCreator do. ExpressionType comes from the column's declared
 * DataType, and that type drives how RelationalOp compares it.
 */
using System;
using SolleVik.DataAccess;


namespace SolleVik.Core.Expressions
{
    /// <summary>
    /// Gets the value of a field in a shape.
    /// </summary>
    public class CustomFieldExpr : Function
    {
        private ExpressionSolver _Solver;
        private Layer _Layer;
        private CustomField _Column; 

        public CustomFieldExpr(ParameterCollection parameters, Layer layer, CustomField c, ExpressionSolver solver) 
            : base(parameters)
        {
            _Layer = layer;
            _Column = c;
            _Solver = solver;
        }

        public override string AsString
        {
            get
            {
                // DBNull and null both end as an empty string; any other value goes through
                // Convert.ToString.
                object val = _Solver.ShapeItem[_Column.FieldName];
                if (val is DBNull) return !Convert.IsDBNull(val) ? Convert.ToString(val) : string.Empty;
                else return val != null ? Convert.ToString(val) : string.Empty;
            }
        }

        public override double AsFloat
        {
            get
            {
                object val = _Solver.ShapeItem[_Column.FieldName];
                if (val is DBNull) return !Convert.IsDBNull(val) ? Convert.ToDouble(val) : 0;
                else return val != null ? Convert.ToDouble(val) : 0;
            }
        }
       
        public override int AsInteger
        {
            get
            {
                object val = _Solver.ShapeItem[_Column.FieldName];
                // Convert.ToInt32 rounds fractional values to the nearest even integer (2.5 gives
                // 2, 3.5 gives 4), and an Int64 column value outside the Int32 range throws
                // OverflowException.
                if (val is DBNull) return !Convert.IsDBNull(val) ? Convert.ToInt32(val) : 0;
                else return val != null ? Convert.ToInt32(val) : 0;
            }
        }
            
        public override bool AsBoolean
        {
            get
            {
                object val = _Solver.ShapeItem[_Column.FieldName];
                // DBNull or null reads as false; numbers are true when non-zero, and strings must
                // be "True" or "False" in any letter case.
                if (val is DBNull) return !Convert.IsDBNull(val) ? Convert.ToBoolean(val) : false;
                else return val != null ? Convert.ToBoolean(val) : false;
            }
        }

        public override ExpressionType ExpressionType
        {
            get
            {
                // byte through Int64 count as Integer, and float, double and decimal count as
                // Float; any type not listed, such as DateTime, is treated as String.
                Type t = _Column.DataType;
                if (t == typeof(string) || t == typeof(char)) return ExpressionType.String;
                if (t == typeof(byte) || t == typeof(Int16) || t == typeof(Int32) || t == typeof(Int64)) return ExpressionType.Integer;
                if (t == typeof(float) || t == typeof(double) || t == typeof(decimal)) return ExpressionType.Float;
                if (t == typeof(bool)) return ExpressionType.Boolean;
                return ExpressionType.String; // avoit undefined.
            }
        }
    }
}
