/*
 * Declares the reflection metadata for a mapped member, the exporter, importer and wrapper-factory
 * delegates, the parse-context conditions, and the token kinds a JSON reader reports.
 */
using System;
using System.Reflection;


namespace LitJson
{
    /// <summary>
    /// Describes one mapped member: the reflected field or property, whether it is a field, and the
    /// type of its value.
    /// </summary>
    internal struct PropertyMetadata {
        public MemberInfo Info;
        public bool       IsField;
        public Type       Type;
    }


internal delegate void ExporterFunc (object obj, JsonWriter writer);
public delegate void ExporterFunc<T> (T obj, JsonWriter writer);


internal delegate object ImporterFunc (object input);
public delegate TValue ImporterFunc<TJson, TValue> (TJson input);


    public delegate IJsonWrapper WrapperFactory();


    internal enum Condition {
        InArray, 
        InObject, 
        NotAProperty, 
        Property, 
        Value
    }


    public enum JsonToken {
        None, 
        ObjectStart,  // {
        PropertyName, // Element Key
        ObjectEnd,    // }
        ArrayStart,   // [
        ArrayEnd,     // ]
        Int, 
        Long, 
        Double, 
        String, 
        Boolean, 
        Null
    }
}
