using System;

namespace MarketingBO.MapXpo
{
    /// <summary>The XPO classes that keep one layer's shapes and its R-tree pages.</summary>
    public class LayerTypeInfo
    {
        public Type ShapeType;
        public Type RTreePageType;

        public LayerTypeInfo(Type shapeType, Type rtreePageType)
        {
            ShapeType = shapeType;
            RTreePageType = rtreePageType;
        }
    }
}
