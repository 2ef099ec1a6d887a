namespace VideoTimeline.ImageFilter
{
    /// <summary>
    /// Key types available in ChromaKey 
    /// </summary>
    public enum ChromaKeyType
    {
        /// <summary>
        /// KeyCustom needs a colour supplied by the caller; the other values use fixed keys or
        /// none.
        /// </summary>
        KeyNone,
        KeyGreen,
        KeyBlue,
        KeyCustom
    }



}
