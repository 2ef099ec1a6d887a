/*
 * Holds the values from one parsed input as a plain mutable record: an InputType command, a
 * string, a double, a point, a Vector and four flags. Each property reads and writes its own
 * backing field with no checks, so callers decide which values matter for a given command.
 */
using SolleVik.Core;

namespace SolleVik.Core
{
    public class ParsedData
    {
        private InputType _command;

        public InputType Command
        {
            get { return _command; }
            set { _command = value; }
        }
        /// <summary>
        /// Nothing initialises this field, so it stays null until set.
        /// </summary>
        private string _stringValue;

        public string StringValue
        {
            get { return _stringValue; }
            set { _stringValue = value; }
        }
        private double _floatValue;

        public double FloatValue
        {
            get { return _floatValue; }
            set { _floatValue = value; }
        }
        private bool _IsAngle;

        public bool IsAngle
        {
            get { return _IsAngle; }
            set { _IsAngle = value; }
        }

        /// <summary>
        /// Set independently of IsAngle; nothing here keeps the two flags consistent.
        /// </summary>
        private bool _IsAngle2;

        public bool IsAngle2
        {
            get { return _IsAngle2; }
            set { _IsAngle2 = value; }
        }
        
        private bool _IsPolar;

        public bool IsPolar
        {
            get { return _IsPolar; }
            set { _IsPolar = value; }
        }
        private bool _IsRelative;

        public bool IsRelative
        {
            get { return _IsRelative; }
            set { _IsRelative = value; }
        }

        /// <summary>
        /// Starts as PointReal(0,0), so reading it before any point is assigned returns that value.
        /// </summary>
        private PointReal _PointValue = new PointReal(0,0);

        public PointReal PointValue
        {
            get { return _PointValue; }
            set { _PointValue = value; }
        }
        /// <summary>
        /// Built with argument 5 when the object is created; the setter replaces the stored value
        /// outright.
        /// </summary>
        private Vector _Vector = new Vector(5);

        public Vector Vector
        {
            get { return _Vector; }
            set { _Vector = value; }
        }


    }
}
