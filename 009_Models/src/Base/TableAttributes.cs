using System;

namespace Models.Base
{
    /// <summary>
    /// Names the key column of the table a model maps to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PrimaryKeyAttribute : Attribute
    {
        public PrimaryKeyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>
    /// Names the master table (and its schema) that a detail model belongs to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class MasterTableAttribute : Attribute
    {
        public MasterTableAttribute(string name, string schema)
        {
            Name = name;
            Schema = schema;
        }

        public string Name { get; }
        public string Schema { get; }
    }

    /// <summary>
    /// Names the column of a detail model that points at its master table's key.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class MasterTableForeignKeyAttribute : Attribute
    {
        public MasterTableForeignKeyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
