namespace Shared
{
    /// <summary>One end of a ConnectionPair: an input or an output.</summary>
    internal class Handle
    {
        internal Handle(bool isInput)
        {
            IsInput = isInput;
        }

        internal bool IsInput { get; }
    }
}
