/*
 * Declares a property attribute that records a numeric range, a step size and whether the value is
 * fractional. The filter parameter classes attach it to each tunable property: integer hue and
 * levels ranges step by 1, and fractional ranges step by 0.1.
 */
using System;

namespace VideoTimeline.ImageFilter
{
     [AttributeUsage(AttributeTargets.Property)]
    
    public class FilterRangeAttribute : Attribute
    {
        double _Min;
        double _Max;
        double _Increment;
        bool _IsFloat;

        /// <summary>
        /// Without arguments the range is -1.0 to 1.0 with a fractional step of 0.1.
        /// </summary>
        public FilterRangeAttribute()
            : this(-1.0, 1.0, 0.1,true)
        {

        }

        public FilterRangeAttribute(double min, double max,double increment, bool isfloat)
        {
            this.Min = min;
            this.Max = max;
            this.Increment = increment;
            this.IsFloat = isfloat;
        }

        public double Min
        {
            get { return _Min; }
            set { _Min = value; }
        }

        public double Max
        {
            get { return _Max; }
            set { _Max = value; }
        }

        public double Increment
        {
            get { return _Increment; }
            set { _Increment = value; }
        }

        public bool IsFloat
        {
            get { return _IsFloat; }
            set { _IsFloat = value; }
        }
    }
}
