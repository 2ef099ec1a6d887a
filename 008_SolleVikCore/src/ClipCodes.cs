using System;

namespace SolleVik.Core
{
    /// <summary>
    /// Single-bit values, so codes can be OR-combined and tested with HasFlag.
    /// </summary>
    [Flags]
    public enum ClipCodes
    {
		First = 1,
		Second = 2,
		NotVisible = 4,
		Visible = 8,
		/// <summary>The first point is not kept (nothing of the segment is visible).</summary>
		CodeC1Excluded = NotVisible,
		/// <summary>The second point was moved onto the clip edge.</summary>
		CodeC2Excluded = Second
	}
}
