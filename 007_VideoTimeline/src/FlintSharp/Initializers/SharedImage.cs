/*
 * Holds no state; its only member is an empty parameterless constructor.
 */
namespace VideoTimeline.FlintSharp.Initializers
{
    public class SharedImage
    {
        public SharedImage()
        {
        }
    }
}
