/*
 * Holds one merge field's data: a name, a reflected PropertyInfo, display text and a position
 * index. It does nothing but store these values. ToString returns the description, so a list or
 * combo box bound to these objects shows that text.
 */
namespace Marketing
{
    using System;
    using System.Reflection;

    public class MergeFieldInfo
    {
        private int index;
        private PropertyInfo propertyInfo;
        private string name;
        private string description;

        public MergeFieldInfo()
        {
        }

        /// <summary>
        /// Passes -1 as Index, the value used whenever no position is supplied.
        /// </summary>
        public MergeFieldInfo(string name, PropertyInfo propInfo, string descr) : this(name, propInfo, descr, -1)
        {
        }

        public MergeFieldInfo(string name, PropertyInfo propInfo, string descr, int index)
        {
            this.Name = name;
            this.Description = descr;
            this.PropertyInfo = propInfo;
            this.Index = index;
        }

        /// <summary>
        /// A null Description makes ToString return null.
        /// </summary>
        public override string ToString() => 
            this.Description;

        public int Index
        {
            get => 
                this.index;
            set => 
                this.index = value;
        }

        /// <summary>
        /// Nothing here checks that a property was supplied, so this may be null.
        /// </summary>
        public PropertyInfo PropertyInfo
        {
            get => 
                this.propertyInfo;
            set => 
                this.propertyInfo = value;
        }

        public string Name
        {
            get => 
                this.name;
            set => 
                this.name = value;
        }

        public string Description
        {
            get => 
                this.description;
            set => 
                this.description = value;
        }
    }
}
