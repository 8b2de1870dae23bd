/*
 * JSON value kinds, plus a wrapper interface that acts as both a list and an ordered dictionary.
 * It exposes kind checks, typed getters and setters, and output as a string or to a JsonWriter.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using LitJson;

namespace Talvovik.LitJson
{
    public enum JsonType : int
    {
        /// <summary>
        /// None is 0, so an unset JsonType reads as None.
        /// </summary>
        None,
        
        Object,
        Array,
        String,
        Int,
        Long,
        Double,
        Boolean
    }
    
    /// <summary>
    /// Combines IList and IOrderedDictionary so one wrapper can hold either a JSON array or an
    /// object.
    /// </summary>
    public interface IJsonWrapper : IList, IOrderedDictionary
    {
        bool IsArray   { get; }
        bool IsBoolean { get; }
        bool IsDouble  { get; }
        bool IsInt     { get; }
        bool IsLong    { get; }
        bool IsObject  { get; }
        bool IsString  { get; }
        
        bool   GetBoolean ();
        double GetDouble ();
        int    GetInt ();
        long   GetLong ();
        string GetString ();
        
        void SetBoolean  (bool val);
        void SetDouble   (double val);
        void SetInt      (int val);
        void SetJsonType (JsonType type);
        void SetLong     (long val);
        void SetString   (string val);
        
        string ToJson ();
        void   ToJson (JsonWriter writer);
    }
}
