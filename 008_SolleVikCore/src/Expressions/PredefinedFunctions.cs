/*
 * Evaluates built-in numeric functions and a shape-type text function inside the expression
 * engine. MathExpression stores one MathFunction code at construction. Its AsFloat and AsInteger
 * getters first run CheckParameters, which checks the argument count and types for that code. They
 * then dispatch on the code to System.Math or plain casts, and hand any code a getter does not
 * list to the base Function. ExpressionType reports Integer only for Trunc and Round and Float for
 * every other code, while ShapeExpr returns a string built from the type ID of its
 * ExpressionSolver's ShapeItem.
 */
using System;

namespace SolleVik.Core.Expressions
{
    public class MathExpression : Function
    {
        /// <summary>
        /// Fixed at construction; it selects the branch in every getter and the argument rule in
        /// CheckParameters.
        /// </summary>
        MathFunction Operator;

        public override double AsFloat
        {
            get
            {
                // Validation runs on every read, so a wrongly shaped call is reported when it is
                // evaluated, not when it is built.
                CheckParameters();

                switch (Operator)
                {
                    case MathFunction.Abs:
                        return Math.Abs((double)Param(0).AsFloat);

                    case MathFunction.ArcTan:
                        return Math.Atan((double)Param(0).AsFloat);

                    case MathFunction.Cos:
                        return Math.Cos((double)Param(0).AsFloat);

                    case MathFunction.Exp:
                        return Math.Exp((double)Param(0).AsFloat);

                    case MathFunction.Frac:
                        // Subtracts the value truncated toward zero, so the sign follows the
                        // argument: 2.75 gives 0.75 and -2.75 gives -0.75.
                        return (double)Param(0).AsFloat - (int)Param(0).AsFloat;

                    case MathFunction.Int:
                        // Truncates toward zero rather than flooring: -2.7 gives -2.
                        return (int)Param(0).AsFloat;

                    case MathFunction.Ln:
                        // Natural logarithm; Math.Log yields negative infinity for 0 and NaN for
                        // negative arguments.
                        return Math.Log((double)Param(0).AsFloat);

                    case MathFunction.Pi:
                        return Math.PI;

                    case MathFunction.Sin:
                        return Math.Sin((double)Param(0).AsFloat);

                    case MathFunction.Sqr:
                        // Squares the argument, e.g. 3 gives 9; this is not the square root, which
                        // Sqrt handles.
                        double Arg = (double)Param(0).AsFloat;
                        return Arg * Arg;

                    case MathFunction.Sqrt:
                        return Math.Sqrt((double)Param(0).AsFloat);

                    case MathFunction.Power:
                        // Computed with Math.Pow: a zero base with a positive exponent gives 0, and a
                        // negative base with a non-integer exponent gives NaN.
                        return Math.Pow((double)Param(0).AsFloat, (double)Param(1).AsFloat);

                    default:
                        // Trunc, Round and any code not listed here fall back to base.AsFloat.
                        return base.AsFloat;
                }
            }
        }

        public override int AsInteger
        {
            get
            {
                CheckParameters();

                switch (Operator)
                {
                    case MathFunction.Trunc:
                        return (int)Param(0).AsFloat;

                    case MathFunction.Round:
                        // Math.Round without a MidpointRounding argument rounds halves to even:
                        // 2.5 gives 2 and 3.5 gives 4.
                        return (int)Math.Round((double)Param(0).AsFloat);

                    case MathFunction.Abs:
                        // Unlike the other branches, this reads the argument through AsInteger,
                        // not AsFloat.
                        return Math.Abs((int)Param(0).AsInteger);

                    default:
                        return base.AsInteger;

                }
            }
        }

        public override ExpressionType ExpressionType
        {
            get
            {
                // Abs is reported as Float even though AsInteger also handles it.
                switch (Operator)
                {
                    case MathFunction.Trunc:
                    case MathFunction.Round:
                        return ExpressionType.Integer;

                    default:
                        return ExpressionType.Float;
                }
            }
        }

        private void CheckParameters()
        {
            Boolean ok = true;

            switch (Operator)
            {
                case MathFunction.ArcTan:
                case MathFunction.Cos:
                case MathFunction.Exp:
                case MathFunction.Frac:
                case MathFunction.Int:
                case MathFunction.Ln:
                case MathFunction.Round:
                case MathFunction.Sin:
                case MathFunction.Sqr:
                case MathFunction.Sqrt:
                case MathFunction.Trunc:
                case MathFunction.Abs:
                    // Each of these takes exactly one argument whose ExpressionType is Float or
                    // orders after it in the enum.
                    ok = ParameterCount == 1 && Param(0).ExpressionType >= ExpressionType.Float;
                    break;
                case MathFunction.Power:
                    ok = ParameterCount == 2 && Param(0).ExpressionType >= ExpressionType.Float && Param(1).ExpressionType >= ExpressionType.Float;
                    break;
                case MathFunction.Pi:
                    // Pi takes no arguments.
                    ok = ParameterCount == 0;
                    break;
                // Any other function falls here and is rejected.
                default:
                    ok = false;
                    break;
            }
            // On failure the message names the function code, formatted into
            // Expression_InvalidParams.
            if (!ok)
                Globals.GisError(String.Format(StringManager.Strings.Expression_InvalidParams, Operator));
        }

        public MathExpression(ParameterCollection aParameters, MathFunction aOperator)
            : base(aParameters)
        {
            Operator = aOperator;
        }

    }

    public class ShapeExpr : Function
    {
        public Layer Layer
        {
            get { return _Layer; }
            set { _Layer = value; }
        }
        public override string AsString
        {
            get
            {
                // Yields the ShapeItem's type ID in parentheses, e.g. "(3)" for a TypeID of 3;
                // none of the expression's parameters are read.
                return "(" + _Solver.ShapeItem.TypeID.ToString() + ")";
            }
        }

        public override ExpressionType ExpressionType
        {
            get
            {
                return ExpressionType.String;
            }
        }

        private Layer _Layer;
        private ExpressionSolver _Solver;

        public ShapeExpr(ParameterCollection Parameters, Layer layer, ExpressionSolver solver)
            : base(Parameters)
        {
            _Layer = layer;
            _Solver = solver;
        }
    }
}
