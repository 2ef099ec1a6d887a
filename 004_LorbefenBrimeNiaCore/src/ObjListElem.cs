/*
 * Singly linked list node that carries an object id, a level number and a rectangle, and chains to
 * the following node through Next.
 */
using Lorbefen;

namespace Lorbefen.BrimeNia.Core
{
    public class ObjListElem
    {
        int _oid = 0;
        int _level = 0;
        /// <summary>
        /// Each node starts with its own freshly constructed rectangle rather than one shared with
        /// other nodes.
        /// </summary>
        RectReal _r = new RectReal();
        /// <summary>
        /// Null marks the end of the chain.
        /// </summary>
        ObjListElem _next = null;

        /// <summary>
        /// Oid στοιχείου
        /// </summary>
        public int Oid
        {
            get { return _oid; }
            set { _oid = value; }
        }
        /// <summary>
        /// teriekomeno orthogonio
        /// </summary>
        public RectReal R
        {
            get { return _r; }
            set { _r = value; }
        }
        /// <summary>
        /// Επίπεδο επιπέδου το οποίο βρίσκεται
        /// </summary>
        public int Level
        {
            get { return _level; }
            set { _level = value; }
        }
        public ObjListElem Next
        {
            get { return _next; }
            set { _next = value; }
        }
    }
}
