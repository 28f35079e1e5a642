/*
 * Defines a JSON value container that also acts as a list and an ordered dictionary. It exposes
 * tests for each JSON kind, typed getters and setters, and serialization either to a string or
 * through a JsonWriter.
 */
using System.Collections;
using System.Collections.Specialized;


namespace  LitJson {
    public interface IJsonWrapper : IList, ICollection, IDictionary, IEnumerable, IOrderedDictionary {
        bool IsArray { get; }
        bool IsBoolean { get; }
        bool IsDouble { get; }
        bool IsInt { get; }
        bool IsLong { get; }
        bool IsObject { get; }
        bool IsString { get; }

        bool GetBoolean ();
        double GetDouble ();
        int GetInt ();
        JsonType GetJsonType ();
        long GetLong ();
        string GetString ();

        void SetBoolean (bool val);
        void SetDouble (double val);
        void SetInt (int val);
        void SetJsonType (JsonType type);
        void SetLong (long val);
        void SetString (string val);

        string ToJson ();
        void ToJson (JsonWriter writer);
    }
}
