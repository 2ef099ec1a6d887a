/*
 * Length units plus degrees; Meters shares m's value, so the two compare equal and m is also the
 * zero default.
 */
namespace SolleVik.Core
{
    public enum CoordUnits
    {
        m,
        km,
        dm,
        cm,
        mm,
        kmi,
        inch,
        ft,
        yd,
        mi,
        fath,
        ch,
        link,
        us_in,
        us_ft,
        us_yd,
        us_ch,
        us_mi,
        ind_yd,
        ind_ft,
        ind_ch,
        degrees,
        /// <summary>Metres (the same as m).</summary>
        Meters = m
    }
}
