/*
 * Kinds of token a JSON reader reports; None is 0, the default value.
 */
using System;



namespace Talvovik.LitJson
{
    public enum JsonToken
    {
        None,
        
        ObjectStart,
        PropertyName,
        ObjectEnd,
        ArrayStart,
        ArrayEnd,
        Int,
        Long,
        Double,
        String,
        Boolean,
        Null
    }
}
