// Stand-in for the DevExpress XPO mapping attributes (Size, Indexed, Key, Association, Delayed,
// ValueConverter, NonPersistent): the object store reads them when it builds a table.
using System;

namespace DevExpress.Xpo
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class SizeAttribute : Attribute
    {
        public const int Unlimited = -1;
        public int Size { get; private set; }
        public SizeAttribute(int size) { Size = size; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class IndexedAttribute : Attribute
    {
        public bool Unique { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class KeyAttribute : Attribute
    {
        public bool AutoGenerate { get; private set; }
        public KeyAttribute() { }
        public KeyAttribute(bool autoGenerate) { AutoGenerate = autoGenerate; }
    }

    /// <summary>Pairs a reference property with the collection on the other side that carries the same name.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class AssociationAttribute : Attribute
    {
        public string Name { get; private set; }
        public Type ElementType { get; private set; }
        public AssociationAttribute(string name) { Name = name; }
        public AssociationAttribute(string name, Type elementType) { Name = name; ElementType = elementType; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class DelayedAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Class)]
    public sealed class NonPersistentAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class ValueConverterAttribute : Attribute
    {
        public Type ConverterType { get; private set; }
        public ValueConverterAttribute(Type converterType) { ConverterType = converterType; }
    }
}
