/*
 * Exception type that only passes its message string to the base Exception.
 */
using System;

namespace CaldaNix.Internal.XDR
{
    public class XDRException : Exception
    {
        public XDRException(string msg) : base(msg)
        {
        }
    }
}
