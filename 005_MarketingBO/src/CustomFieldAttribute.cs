using System;

namespace MarketingBO
{
    /// <summary>
    /// Marks a property of a layer's XPO storage class as one of the layer's custom fields
    /// (XpoLayerStorage and FileLayerStorage list them in Layer.CustomFields).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class CustomFieldAttribute : Attribute
    {
    }
}
