/*
 * Parser states (Condition) and grammar symbols (ParserToken) for a JSON parser.
 */
using System;



namespace Talvovik.LitJson
{
    internal enum Condition
    {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }
    
    internal enum ParserToken
    {
        /// <summary>
        /// Starts at 65536, so every symbol lies above any char value (0 to 65535) and the two can
        /// share one int range.
        /// </summary>
        None = 65536,
        Number,
        True,
        False,
        Null,
        CharSeq,
        Char,
        Text,
        Object,
        ObjectPrime,
        Pair,
        PairRest,
        Array,
        ArrayPrime,
        Value,
        ValueRest,
        String,
        End,
        Epsilon
    }
}
