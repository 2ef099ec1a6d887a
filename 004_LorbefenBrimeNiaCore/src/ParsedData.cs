/*
 * Holds one parsed input value: the kind of command, its text, number, point and vector values,
 * and flags for angle, polar and relative input. Every property is a plain get/set over its field,
 * with no checks or conversion, so callers decide which values apply to a given Command.
 */
namespace Lorbefen.BrimeNia.Core
{
	public class ParsedData
	{
        private InputType _command;                                          
        private string _stringValue;                                               
        private double _floatValue;                                           
        private bool _isAngle;                                                
        private bool _isAngle2;
        private bool _isPolar;                                               
        private bool _isRelative;                                            
        /// <summary>
        /// PointValue and Vector start as objects that are not null, so readers can use them before
        /// anything assigns them. The other fields start at their type defaults: a null string,
        /// zero and false.
        /// </summary>
        private PointReal _pointValue = new PointReal(0,0);                                          
        private Vector _vector = new Vector(5);                                                  

        public InputType Command
        {
            get { return _command; }
			set { _command = value; }
        }

        public string StringValue
        {
            get { return _stringValue; }
			set { _stringValue = value; }
        }

        public double FloatValue
        {
            get { return _floatValue; }
			set { _floatValue = value; }
        }

        public bool IsAngle
        {
            get { return _isAngle; }
			set { _isAngle = value; }
        }

        public bool IsAngle2
        {
            get { return _isAngle2; }
			set {_isAngle2 = value; }
        }

        public bool IsPolar
        {
            get { return _isPolar; }
			set { _isPolar = value; }
        }

        public bool IsRelative
        {
            get { return _isRelative; }
			set { _isRelative = value; }
        }

        public PointReal PointValue
        {
            get { return _pointValue; }
			set { _pointValue = value; }
        }

        public Vector Vector
        {
            get { return _vector; }
			set { _vector = value; }
        }
	}
}
