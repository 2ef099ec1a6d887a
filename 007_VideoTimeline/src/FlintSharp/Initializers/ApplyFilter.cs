/*
 * Holds an empty class whose only member is a parameterless constructor.
 */
using Lorbefen.BrimeNia.Core;

using VideoTimeline.FlintSharp.Particles;

namespace VideoTimeline.FlintSharp.Initializers
{
    public class ApplyFilter
    {


        public ApplyFilter()  
        {
        }
 

    }
}
