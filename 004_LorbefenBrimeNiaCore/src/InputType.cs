/*
 * Bit flags naming kinds of input, each member one distinct bit.
 */
using System;

namespace Lorbefen.BrimeNia.Core
{
    [Flags]
    public enum InputType
    {
		None = 1 << 0,
		PointValue = 1 << 1,
		FloatValue = 1 << 2,
		StringValue = 1 << 3,
		PointList = 1 << 4
	}
}
