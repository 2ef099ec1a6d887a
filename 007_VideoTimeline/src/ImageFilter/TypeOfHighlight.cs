/*
 * Names ten highlight styles, stored as a byte with explicit values 0 to 9.
 */
using AForge.Imaging.Filters;

namespace VideoTimeline.ImageFilter
{
    public enum TypeOfHighlight : byte { WaterGlint = 0, RainbowFlare = 1, FalseSun = 2, SeaUrchin = 3, OddOrb = 4, Saturn = 5, TNT = 6, HardHexSum = 7, SixWayMist = 8, Venus = 9 }
}
