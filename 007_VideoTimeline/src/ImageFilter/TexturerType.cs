/*
 * Names five texture kinds, numbered implicitly from 0 in this order.
 */
using AForge.Imaging.Filters;

namespace VideoTimeline.ImageFilter
{
    public enum TexturerType
    {
        TextileTexture,
        LabyrinthTexture,
        CloudsTexture,
        MarbleTexture,
        WoodTexture
    }
}
