namespace Marketing.Properties
{
    /// <summary>The program's text resources, declared in code (there is no .resx), as the callers read them.</summary>
    internal static class Resources
    {
        /// <summary>The street view page FormStreetView fills: [Latitud], [Longitud], [FrameWidth], [FrameHeight].</summary>
        internal const string StreetView =
            "<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>Street View</title></head>\n" +
            "<body style=\"margin:0\"><iframe width=\"[FrameWidth]\" height=\"[FrameHeight]\" frameborder=\"0\" " +
            "src=\"https://maps.google.com/maps?layer=c&amp;cbll=[Latitud],[Longitud]&amp;cbp=11,0,0,0,0&amp;output=svembed\"></iframe></body></html>";
    }
}
