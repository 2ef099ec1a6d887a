/*
 * Implements IIF/IF(condition, then, else): each getter validates the three parameters, evaluates
 * the boolean condition and forwards the read to the chosen branch.
 */
using System;

namespace Lorbefen.BrimeNia.Core.Expressions
{
    public class Conditional : Function
    {
        public Conditional(ParameterCollection aParameters)
            : base(aParameters)
        {
        }

        void CheckParameters()
        {
            if (this.ParameterCount != 3 ||
                this.Param(0).ExpressionType != ExpressionType.Boolean)
                Globals.GisError(Lorbefen.BrimeNia.StringManager.Strings.Expression_IfInvalid);
        }

        /// <summary>
        /// Runs again on every read, ExpressionType included, so the type follows the branch chosen
        /// for the current row. BinaryOp reads types when it is built, so it evaluates the
        /// condition at parse time.
        /// </summary>
        Expression Rex()
        {
            CheckParameters();
            return this.Param(0).AsBoolean ? this.Param(1) : this.Param(2);
        }

        public override string AsString
        {
            get { return Rex().AsString; }
        }

        public override double AsFloat
        {
            get { return Rex().AsFloat; }
        }

        public override int AsInteger
        {
            get { return Rex().AsInteger; }
        }

        public override bool AsBoolean
        {
            get { return Rex().AsBoolean; }
        }

        public override ExpressionType ExpressionType
        {
            get { return Rex().ExpressionType; }
        }
    }
}
