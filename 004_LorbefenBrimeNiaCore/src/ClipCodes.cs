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
		Visible = 8
	}
}
