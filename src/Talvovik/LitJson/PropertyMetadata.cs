/*
 * Describes one member: its reflection info, whether it is a field, and its type.
 */
using System;
using System.Reflection;

namespace Talvovik.LitJson
{
    internal struct PropertyMetadata
    {
        public MemberInfo Info;
        public bool IsField;
        public Type Type;
    }
}
