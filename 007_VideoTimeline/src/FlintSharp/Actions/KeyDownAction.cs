/*
 * Declares a class that has only an empty constructor, with no state and no behavior.
 */
using VideoTimeline.FlintSharp.Emitters;
using VideoTimeline.FlintSharp.Particles;
using VideoTimeline.FlintSharp.Zones;
using VideoTimeline.FlintSharp;
namespace VideoTimeline.FlintSharp.Actions
{
	public class KeyDownAction
	{
		#region Con/Des
		public KeyDownAction()
		{
		}
		#endregion


	}
}
