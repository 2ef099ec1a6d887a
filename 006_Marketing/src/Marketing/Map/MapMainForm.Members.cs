namespace Marketing.Map
{
    // Members of MapMainForm that the map's dialogs call.
    public partial class MapMainForm
    {
        /// <summary>Called as a map dialog closes: the map is repainted, so what the dialog changed shows.</summary>
        public void AfterAnyDialogClosed()
        {
            RepaintViewports(true);
        }
    }
}
