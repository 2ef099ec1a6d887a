/*
 * Holds enumeration state for an EnumeratorData subclass: an integer position and an integer list,
 * both settable by callers.
 */
using System.Collections.Generic;
using Lorbefen.BrimeNia.Core;

namespace VideoTimeline.MemCad
{
   public class MemoryCadEnumeratorData: EnumeratorData
    {
       /// <summary>
       /// Starts at -1, so no position is current until a caller sets one.
       /// </summary>
       int _CurrentIndex = -1;


       public MemoryCadEnumeratorData()
       {
       }



       public int CurrentIndex
       {
           get { return _CurrentIndex; }
           set { _CurrentIndex = value; }
       }

       List<int> _Ol = null;
       public System.Collections.Generic.List<int> Ol
       {
           get { return _Ol; }
           set { _Ol = value; }
       }
    }


}
