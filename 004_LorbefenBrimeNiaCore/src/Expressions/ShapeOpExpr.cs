/*
 * Expression nodes that read geometry from the shapes of a layer. ShapeExpr holds a layer and an
 * optional enumerator, and renders the current shape's index in parentheses. ShapeOpExpr expects a
 * ShapeExpr as its first parameter, copies that layer, and reports one measure or property of the
 * current shape, chosen by its operator. Both classes find the shape the same way: they use the
 * enumerator when one was supplied, and otherwise the layer's current row. ExpressionType tells
 * callers whether to read AsString or AsFloat.
 */
using System;
using Lorbefen.BrimeNia.StringManager;
namespace Lorbefen.BrimeNia.Core.Expressions
{
    public class ShapeOpExpr : Function
    {
        Layer _layer;
        ShapeOperator _operator;
        private IShapeEnumerator _enumerator;

        public override string AsString
        {
            get
            {
                switch (_operator)
                {
                    case ShapeOperator.Type:
                    case ShapeOperator.LayerName:
                    case ShapeOperator.PointsList:
                        // Only the three string operators load the shape here. A missing shape
                        // yields an empty string even for LayerName, which does not otherwise need
                        // the shape.
                        BaseShape shape = (_enumerator == null) ? _layer.CurrentRow.LoadShape() : _enumerator.LoadShape();
                        if (shape == null)
                            return String.Empty;
                        switch (_operator)
                        {
                            case ShapeOperator.Type:
                                return shape.ShapeIndex.ToString();

                            case ShapeOperator.LayerName:
                                return _layer.Name;

                            case ShapeOperator.PointsList:
                                return shape.Points.ToString();

                            default:
                                return String.Empty;
                        }
                    default:
                        // Numeric operators are formatted from AsFloat with the current culture,
                        // so an Area of 12.5 becomes "12.5" or "12,5" depending on the locale.
                        return this.AsFloat.ToString();
                }
            }
        }

        /// <summary>
        /// Copies both corners of the shape's bounding box, so the four extent operators share one
        /// lookup.
        /// </summary>
        private void CalcMaxMin(BaseShape shape, out PointReal emin, out PointReal emax)
        {

            emin = shape.Bounds.Emin;
            emax = shape.Bounds.Emax;           
        }

        public override double AsFloat
        {
            get
            {
                // The variable c only receives the centroid coordinates through the out arguments
                // below.
                PointReal emax, emin, c = new PointReal();
                BaseShape shape = (_enumerator == null) ?  _layer.CurrentRow.LoadShape() : _enumerator.LoadShape();
                // With no loaded shape, every numeric operator yields 0.0.
                if (shape == null)
                    return 0.0;

                switch (_operator)
                {
                    case ShapeOperator.Area:
                        return shape.Area;

                    case ShapeOperator.Perimeter:
                        return shape.Perimeter;
                     
                    case ShapeOperator.MaxExtentX:
                        CalcMaxMin(shape, out emin, out emax);
                        return emax.X;

                    case ShapeOperator.MaxExtentY:
                       CalcMaxMin(shape, out emin, out emax);
                        return emax.Y;

                    case ShapeOperator.MinExtentX:
                    CalcMaxMin(shape, out emin, out emax);
                        return emin.X;

                    case ShapeOperator.MinExtentY:
                        CalcMaxMin(shape, out emin, out emax);
                        return emin.Y;

                    case ShapeOperator.CentroidX:
                        // Centroid fills both coordinates, and each of the two centroid operators
                        // returns only the one it needs.
                        shape.Centroid(out c.X, out c.Y);
                        return c.X;

                    case ShapeOperator.CentroidY:
                        shape.Centroid(out c.X, out c.Y);
                        return c.Y;
                    
                    case ShapeOperator.Color:
                        return 0;
                       
                    case ShapeOperator.FillColor:
                        return 0;
                   
                }

                // The string operators Type, LayerName and PointsList have no case above, so they
                // reach this line and read as 0.0.
                return 0.0;
            }
        }

        public override int AsInteger
        {
            get
            {
                return 0;
            }
        }

        public override ExpressionType ExpressionType
        {
            get
            {
                // Keeps the same split between string and numeric operators as AsString, so the
                // two properties stay in agreement.
                switch (_operator)
                {
                    case ShapeOperator.Type:
                    case ShapeOperator.LayerName:
                    case ShapeOperator.PointsList:
                        return ExpressionType.String;
                    default:
                        return ExpressionType.Float;
                }
            }
        }

        /// <summary>
        /// Passes a null enumerator, so the shape always comes from the layer's current row.
        /// </summary>
        public ShapeOpExpr(ParameterCollection parameters, ShapeOperator op)
            : this(parameters, op, (IShapeEnumerator)null)
        {

        }

        public ShapeOpExpr(ParameterCollection parameters, ShapeOperator op, IShapeEnumerator enumerator)
            : base(parameters)
        {
            _operator = op;
            // The first parameter must be a ShapeExpr, or the cast throws InvalidCastException.
            // Its layer is copied now, so later assignments to that ShapeExpr's Layer property are
            // not seen here.
            Expression param0 = parameters[0];
            _layer = ((ShapeExpr)param0).Layer;
            _enumerator = enumerator;
        }
    }

    public class ShapeExpr : Function
    {
        /// <summary>
        /// When this is null, the shape index is read from the layer's current row instead.
        /// </summary>
        private IShapeEnumerator _enumerator;
        Layer _layer;
        public Layer Layer
        {
            get
            {
                return _layer;
            }
            set
            {
                _layer = value;
            }
        }

        public override string AsString
        {
            get
            {
                // A shape index of 7 renders as "(7)", whichever source it comes from.
                return _enumerator == null ? "(" + _layer.CurrentRow.ShapeIndex.ToString() + ")" : "(" + _enumerator.ShapeIndex.ToString() + ")";
           
            }
        }

        public override ExpressionType ExpressionType
        {
            get { return ExpressionType.String; }
        }

        public ShapeExpr(ParameterCollection Parameters, Layer layer, IShapeEnumerator enumerator)
            : base(Parameters)
        {
            _layer = layer;
            _enumerator = enumerator;
        }

        /// <summary>
        /// Passes a null enumerator, which makes AsString read the layer's current row.
        /// </summary>
        public ShapeExpr(ParameterCollection Parameters, Layer layer)
            : this(Parameters, layer, (IShapeEnumerator)null)
        {

        }
    }
}
