using System;

namespace Lorbefen.BrimeNia.Core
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
		/// <summary>The first point was moved onto the clip border (same as First).</summary>
		V0_CLIP = First,
		/// <summary>The second point was moved onto the clip border (same as Second).</summary>
		V1_CLIP = Second
	}
}
