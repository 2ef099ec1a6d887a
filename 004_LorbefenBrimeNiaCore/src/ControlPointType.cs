namespace Lorbefen.BrimeNia.Core
{
    /// <summary>
    /// Each value is a distinct bit, and None is 1 rather than 0. The other names are those part 007 uses
    /// for the same kinds: a shape's own adjust handles (Ycontrol, Smooth, ...) and a sizer's side handles
    /// are nodes; the move handle stands on the rotation point and the rotate handle is the end of its arm.
    /// </summary>
    public enum ControlPointType
    {
		None = 1 << 0,
		Node = 1 << 1,
		Move = 1 << 2,
		Rotate = 1 << 3,
		Segment = 1 << 4,
		Bezier = 1 << 5,
		INVALID = None, Invalid = None,
		Point = Node, ItemPoint = Node, MOVE_VERTEX = Node, Normal = Node, Scale = Node, Special = Node, Ycontrol = Node, ctBigSquare = Node,
		Smooth = Node, Custom = Node, Transformation = Node, IsInnerPoint = Node, MoveAndRotate = Node, SolidDiamond = Node, MoveShape = Node,
		MOVE_ITEM = Move, Translation = Move, RotationPoint = Move,
		Rotation = Rotate, RotationPointOrigin = Rotate, Translate = Rotate
	}
}
