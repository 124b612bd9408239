// Stand-in for Castle ActiveRecord's mapping attributes (Castle ActiveRecord is served by no registry).
// Only the attributes and members the entities use; ActiveRecordStarter turns them into NHibernate mappings.
using System;

namespace Castle.ActiveRecord
{
    /// <summary>Native: identity for a number key, assigned for a string key.</summary>
    public enum PrimaryKeyType
    {
        Native, Identity, Assigned
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActiveRecordAttribute : Attribute
    {
        public ActiveRecordAttribute(string table)
        {
            Table = table;
        }

        public string Table { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
        public PrimaryKeyAttribute()
        {
        }

        public PrimaryKeyAttribute(PrimaryKeyType generator)
        {
            Generator = generator;
        }

        public PrimaryKeyAttribute(PrimaryKeyType generator, string column)
        {
            Generator = generator;
            Column = column;
        }

        public PrimaryKeyType Generator { get; set; }
        public string Column { get; set; }
        public int Length { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyAttribute : Attribute
    {
        public PropertyAttribute()
        {
            Insert = true;
            Update = true;
        }

        public PropertyAttribute(string column) : this()
        {
            Column = column;
        }

        public string Column { get; set; }
        public int Length { get; set; }
        public bool NotNull { get; set; }
        public bool Insert { get; set; }
        public bool Update { get; set; }
    }

    /// <summary>A column of a composite key class; on an entity property it maps like Property.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class KeyPropertyAttribute : PropertyAttribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class CompositeKeyAttribute : Attribute
    {
    }
}
