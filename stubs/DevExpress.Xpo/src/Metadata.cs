// Stand-in for DevExpress.Xpo.Metadata (XPDictionary/ReflectionDictionary, XPClassInfo, XPMemberInfo,
// ValueConverter, ImageValueConverter): what the object store knows of each persistent class.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;

namespace DevExpress.Xpo.Metadata
{
    public abstract class ValueConverter
    {
        public abstract Type StorageType { get; }
        public abstract object ConvertToStorageType(object value);
        public abstract object ConvertFromStorageType(object value);
    }

    /// <summary>Keeps an Image as the bytes of a PNG.</summary>
    public class ImageValueConverter : ValueConverter
    {
        public override Type StorageType { get { return typeof(byte[]); } }

        public override object ConvertToStorageType(object value)
        {
            var image = value as Image;
            if (image == null) return null;
            using (var ms = new MemoryStream()) { image.Save(ms, System.Drawing.Imaging.ImageFormat.Png); return ms.ToArray(); }
        }

        public override object ConvertFromStorageType(object value)
        {
            var bytes = value as byte[];
            return bytes == null || bytes.Length == 0 ? null : Image.FromStream(new MemoryStream(bytes));
        }
    }

    public class XPDictionary
    {
        readonly Dictionary<Type, XPClassInfo> classes = new Dictionary<Type, XPClassInfo>();

        public XPClassInfo GetClassInfo(Type type)
        {
            lock (classes)
            {
                XPClassInfo ci;
                if (!classes.TryGetValue(type, out ci))
                {
                    if (!typeof(PersistentBase).IsAssignableFrom(type))
                        throw new DevExpress.Xpo.Exceptions.CannotResolveClassInfoException(type.FullName);
                    ci = new XPClassInfo(this, type);
                    classes.Add(type, ci);
                    ci.Build();
                }
                return ci;
            }
        }

        public XPClassInfo GetClassInfo(object obj) { return GetClassInfo(obj.GetType()); }
    }

    public class ReflectionDictionary : XPDictionary
    {
        /// <summary>Makes the classes known to the dictionary and gives the table each is kept in.</summary>
        public DevExpress.Xpo.DB.DBTable[] GetDataStoreSchema(params Type[] types) { return types.Select(t => new DevExpress.Xpo.DB.DBTable(GetClassInfo(t).TableName)).ToArray(); }
    }

    public class XPClassInfo
    {
        readonly XPDictionary dictionary;
        readonly List<XPMemberInfo> persistent = new List<XPMemberInfo>();
        readonly List<XPMemberInfo> collections = new List<XPMemberInfo>();

        internal XPClassInfo(XPDictionary dictionary, Type type) { this.dictionary = dictionary; ClassType = type; TableName = type.Name; }

        public Type ClassType { get; private set; }
        /// <summary>
        /// Always the short name of the class. XPO also lets a Persistent attribute on the class
        /// name another table, and that is not read here.
        /// </summary>
        public string TableName { get; private set; }
        public XPDictionary Dictionary { get { return dictionary; } }
        public XPMemberInfo KeyProperty { get; private set; }
        public ICollection<XPMemberInfo> PersistentProperties { get { return persistent; } }
        public ICollection<XPMemberInfo> CollectionProperties { get { return collections; } }
        /// <summary>Deleted rows stay with a GCRecord mark until PurgeDeletedObjects (XPObject and XPCustomObject).</summary>
        public bool DeferredDeletion { get { return !typeof(XPLiteObject).IsAssignableFrom(ClassType); } }

        public XPMemberInfo FindMember(string name) { return persistent.Concat(collections).FirstOrDefault(m => m.Name == name); }

        internal void Build()
        {
            // Only public properties are looked at, so public fields of a persistent class are
            // never mapped, unlike XPO, which persists public fields too.
            foreach (PropertyInfo pi in ClassType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (pi.GetIndexParameters().Length > 0 || pi.IsDefined(typeof(NonPersistentAttribute), true)) continue;
                bool ours = typeof(PersistentBase).IsAssignableFrom(pi.DeclaringType) && pi.DeclaringType.Assembly != typeof(PersistentBase).Assembly;
                bool key = pi.IsDefined(typeof(KeyAttribute), true);
                if (!ours && !key) continue;
                if (pi.IsDefined(typeof(AssociationAttribute), true) && typeof(XPBaseCollection).IsAssignableFrom(pi.PropertyType))
                {
                    collections.Add(new XPMemberInfo(this, pi));
                    continue;
                }
                if (!pi.CanRead || !pi.CanWrite) continue;
                var member = new XPMemberInfo(this, pi);
                if (member.StorageType == null) continue;
                if (key) KeyProperty = member;
                persistent.Add(member);
            }
            if (KeyProperty == null)
                throw new DevExpress.Xpo.Exceptions.KeyPropertyAbsentException(ClassType.FullName);
        }
    }

    public class XPMemberInfo
    {
        readonly PropertyInfo property;
        readonly XPClassInfo owner;

        internal XPMemberInfo(XPClassInfo owner, PropertyInfo property)
        {
            this.owner = owner;
            this.property = property;
            var conv = (ValueConverterAttribute)property.GetCustomAttributes(typeof(ValueConverterAttribute), true).FirstOrDefault();
            if (conv != null) Converter = (ValueConverter)Activator.CreateInstance(conv.ConverterType);
            var key = (KeyAttribute)property.GetCustomAttributes(typeof(KeyAttribute), true).FirstOrDefault();
            IsKey = key != null;
            IsAutoGenerate = key != null && key.AutoGenerate;
            var assoc = (AssociationAttribute)property.GetCustomAttributes(typeof(AssociationAttribute), true).FirstOrDefault();
            if (assoc != null) AssociationName = assoc.Name;
            var size = (SizeAttribute)property.GetCustomAttributes(typeof(SizeAttribute), true).FirstOrDefault();
            Size = size != null ? size.Size : 100;
            Type t = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            if (Converter != null) StorageType = Converter.StorageType;
            else if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(DateTime) || t == typeof(Guid) || t == typeof(decimal) || t == typeof(byte[]) || t == typeof(TimeSpan))
                StorageType = property.PropertyType;
            else if (typeof(PersistentBase).IsAssignableFrom(t)) StorageType = t;
        }

        public string Name { get { return property.Name; } }
        public PropertyInfo Property { get { return property; } }
        public XPClassInfo Owner { get { return owner; } }
        public Type MemberType { get { return property.PropertyType; } }
        /// <summary>The type the value is stored as: the property type, or the converter's storage type.</summary>
        public Type StorageType { get; private set; }
        public ValueConverter Converter { get; private set; }
        public bool IsKey { get; private set; }
        public bool IsAutoGenerate { get; private set; }
        public bool IsPublic { get { return property.GetGetMethod() != null; } }
        public bool IsDelayed { get { return property.IsDefined(typeof(DelayedAttribute), true); } }
        public bool IsAssociationList { get { return typeof(XPBaseCollection).IsAssignableFrom(property.PropertyType); } }
        public string AssociationName { get; private set; }
        public int Size { get; private set; }
        public IndexedAttribute Indexed { get { return (IndexedAttribute)property.GetCustomAttributes(typeof(IndexedAttribute), true).FirstOrDefault(); } }

        /// <summary>The class info of a referenced persistent class, or null for a plain value.</summary>
        public XPClassInfo ReferenceType
        {
            get { return StorageType != null && typeof(PersistentBase).IsAssignableFrom(StorageType) ? owner.Dictionary.GetClassInfo(StorageType) : null; }
        }

        public bool HasAttribute(Type attributeType) { return property.IsDefined(attributeType, true); }
        public Attribute FindAttributeInfo(Type attributeType) { return (Attribute)property.GetCustomAttributes(attributeType, true).FirstOrDefault(); }

        public object GetValue(object obj) { return property.GetValue(obj, null); }
        public void SetValue(object obj, object value) { property.SetValue(obj, value, null); }

        /// <summary>The element class of an association collection.</summary>
        public Type CollectionElementType
        {
            get
            {
                var a = (AssociationAttribute)property.GetCustomAttributes(typeof(AssociationAttribute), true).First();
                return a.ElementType ?? (property.PropertyType.IsGenericType ? property.PropertyType.GetGenericArguments()[0] : null);
            }
        }

        public override string ToString() { return Name; }
    }
}

namespace DevExpress.Xpo.Exceptions
{
    public class InvalidPropertyPathException : Exception { public InvalidPropertyPathException(string message) : base(message) { } }
    public class CannotResolveClassInfoException : Exception { public CannotResolveClassInfoException(string type) : base("Cannot resolve class info for " + type) { } }
    public class KeyPropertyAbsentException : Exception { public KeyPropertyAbsentException(string type) : base("The " + type + " class has no key property.") { } }
}
