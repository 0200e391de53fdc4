// Stand-in for Autodesk Revit's API (RevitAPI.dll, Autodesk.Revit.DB.ExtensibleStorage): NOT the real library.
// Schemas built by SchemaBuilder.Finish live for the session (Schema.Lookup finds them); an Entity set on an
// element (Element.SetEntity, inside a transaction) is read back by Element.GetEntity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public enum AccessLevel { Public = 1, Vendor = 2, Application = 3 }

    public class Field
    {
        internal Field(Schema schema, string name, Type valueType, string documentation) { Schema = schema; FieldName = name; ValueType = valueType; Documentation = documentation; }
        public Schema Schema { get; }
        public string FieldName { get; }
        public Type ValueType { get; }
        public string Documentation { get; }
    }

    public class Schema
    {
        static readonly Dictionary<Guid, Schema> schemas = new Dictionary<Guid, Schema>();
        readonly List<Field> fields = new List<Field>();

        internal Schema(SchemaBuilder b)
        {
            GUID = b.Guid; SchemaName = b.Name; Documentation = b.Documentation; VendorId = b.VendorId;
            ApplicationGUID = b.ApplicationGuid; ReadAccessLevel = b.ReadAccess; WriteAccessLevel = b.WriteAccess;
            fields.AddRange(b.Fields.Select(f => new Field(this, f.Name, f.ValueType, f.Documentation)));
        }

        public Guid GUID { get; }
        public string SchemaName { get; }
        public string Documentation { get; }
        public string VendorId { get; }
        public Guid ApplicationGUID { get; }
        public AccessLevel ReadAccessLevel { get; }
        public AccessLevel WriteAccessLevel { get; }
        public Field GetField(string fieldName) { return fields.FirstOrDefault(f => f.FieldName == fieldName); }
        public IList<Field> ListFields() { return fields.ToList(); }

        public static Schema Lookup(Guid guid) { Schema s; return schemas.TryGetValue(guid, out s) ? s : null; }
        public static IList<Schema> ListSchemas() { return schemas.Values.ToList(); }
        internal static void Register(Schema schema) { schemas.Add(schema.GUID, schema); }
    }

    public class FieldBuilder
    {
        internal FieldBuilder(string name, Type valueType) { Name = name; ValueType = valueType; }
        internal string Name { get; }
        internal Type ValueType { get; }
        internal string Documentation { get; private set; }
        public FieldBuilder SetDocumentation(string documentation) { Documentation = documentation; return this; }
    }

    public class SchemaBuilder
    {
        internal readonly List<FieldBuilder> Fields = new List<FieldBuilder>();
        public SchemaBuilder(Guid guid) { Guid = guid; }
        internal Guid Guid { get; }
        internal string Name { get; private set; }
        internal string Documentation { get; private set; }
        internal string VendorId { get; private set; }
        internal Guid ApplicationGuid { get; private set; }
        internal AccessLevel ReadAccess { get; private set; } = AccessLevel.Public;
        internal AccessLevel WriteAccess { get; private set; } = AccessLevel.Public;

        public SchemaBuilder SetReadAccessLevel(AccessLevel level) { ReadAccess = level; return this; }
        public SchemaBuilder SetWriteAccessLevel(AccessLevel level) { WriteAccess = level; return this; }
        public SchemaBuilder SetApplicationGUID(Guid guid) { ApplicationGuid = guid; return this; }
        public SchemaBuilder SetSchemaName(string name) { Name = name; return this; }
        public SchemaBuilder SetDocumentation(string documentation) { Documentation = documentation; return this; }
        public SchemaBuilder SetVendorId(string vendorId) { VendorId = vendorId; return this; }
        public FieldBuilder AddSimpleField(string fieldName, Type fieldType)
        {
            // Any Type is accepted as the field's value type in this stub, unlike Revit, which
            // throws an ArgumentException for types that extensible storage does not support.
            if (Fields.Any(f => f.Name == fieldName)) throw new Autodesk.Revit.Exceptions.ArgumentException("Field '" + fieldName + "' already exists.");
            FieldBuilder f = new FieldBuilder(fieldName, fieldType);
            Fields.Add(f);
            return f;
        }
        public Schema Finish()
        {
            // This stub checks only for a duplicate GUID, unlike Revit, which also refuses to
            // finish a builder that is not ready, for instance one with no schema name set.
            if (Schema.Lookup(Guid) != null) throw new Autodesk.Revit.Exceptions.InvalidOperationException("A schema with this GUID already exists.");
            Schema s = new Schema(this);
            Schema.Register(s);
            return s;
        }
    }

    public class Entity
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public Entity() { }
        public Entity(Schema schema) { Schema = schema; }
        public Schema Schema { get; }
        public bool IsValid() { return Schema != null; }

        public FieldType Get<FieldType>(Field field)
        {
            Check(field, typeof(FieldType));
            object v;
            if (values.TryGetValue(field.FieldName, out v)) return (FieldType)v;
            return typeof(FieldType) == typeof(string) ? (FieldType)(object)string.Empty : default(FieldType);
        }
        public FieldType Get<FieldType>(string fieldName) { return Get<FieldType>(Schema == null ? null : Schema.GetField(fieldName)); }
        public void Set<FieldType>(Field field, FieldType value) { Check(field, typeof(FieldType)); values[field.FieldName] = value; }
        public void Set<FieldType>(string fieldName, FieldType value) { Set(Schema == null ? null : Schema.GetField(fieldName), value); }

        /// <summary>
        /// Check never consults ReadAccessLevel or WriteAccessLevel, so any caller can read and
        /// write any entity in this stub, unlike Revit, which rejects access to Vendor or
        /// Application schemas from a caller whose vendor id or application GUID does not match.
        /// </summary>
        void Check(Field field, Type type)
        {
            if (!IsValid()) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The entity is not valid.");
            if (field == null || field.Schema != Schema) throw new Autodesk.Revit.Exceptions.ArgumentException("The field does not belong to the entity's schema.");
            if (field.ValueType != type) throw new Autodesk.Revit.Exceptions.ArgumentException("The field holds " + field.ValueType.Name + ", not " + type.Name + ".");
        }

        internal Entity Copy()
        {
            Entity e = new Entity(Schema);
            foreach (var kv in values) e.values[kv.Key] = kv.Value;
            return e;
        }
    }
}
