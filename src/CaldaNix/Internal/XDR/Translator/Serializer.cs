/*
 * Static helpers that read and write XDR fields on binary streams. Short, int and long values are
 * converted to network (big-endian) byte order. Strings carry a 4-byte big-endian byte-count
 * prefix, and nested messages are written with their sub-message flag set. Each Load call must be
 * made in the same order as the matching Save calls, because nothing in the stream marks field
 * boundaries.
 */
using System;
using System.IO;
using System.Net;
using System.Text;


namespace CaldaNix.Internal.XDR.Translator
{
    public sealed class Serializer
    {
        /// <summary>
        /// BinaryWriter writes a bool as one byte, with no padding to four bytes.
        /// </summary>
        public static void SaveBoolean(BinaryWriter stream, bool b)
        {
            stream.Write(b);
        }

        public static bool LoadBoolean(BinaryReader stream)
        {
            return stream.ReadBoolean();
        }




        public static void SaveSByte(BinaryWriter stream, sbyte b)
        {
            stream.Write(b);
        }

        public static sbyte LoadSByte(BinaryReader stream)
        {
            return stream.ReadSByte();
        }





        public static void SaveShort(BinaryWriter stream, short s)
        {
            // Example: on a little-endian host the short 1 is written as bytes 00 01.
            stream.Write(IPAddress.HostToNetworkOrder(s));
        }

        public static short LoadShort(BinaryReader stream)
        {
            return IPAddress.NetworkToHostOrder(stream.ReadInt16());
        }





        public static void SaveInt(BinaryWriter stream, int n)
        {
            stream.Write(IPAddress.HostToNetworkOrder(n));
        }

        public static int LoadInt(BinaryReader stream)
        {
            return IPAddress.NetworkToHostOrder(stream.ReadInt32());
        }






        public static void SaveLong(BinaryWriter stream, long l)
        {
            stream.Write(IPAddress.HostToNetworkOrder(l));
        }

        public static long LoadLong(BinaryReader stream)
        {
            return IPAddress.NetworkToHostOrder(stream.ReadInt64());
        }




        public static void SaveString(BinaryWriter stream, string strValue, string encodingType)
        {            
            if (null == strValue || strValue.Length == 0)
            {
                // A null or empty string is written as a zero length with no bytes. LoadString
                // reads that back as null, not as an empty string.
                stream.Write(0);
            }
            else if (encodingType.Length == 0)  // default character code
            {                             
                // The prefix is the encoded byte count, not the character count, so multi-byte
                // characters are counted per byte.
                stream.Write(IPAddress.HostToNetworkOrder(Encoding.Default.GetBytes(strValue).Length));
                stream.Write(Encoding.Default.GetBytes(strValue));
            }
            else
            {                
                // encodingType is a name passed to Encoding.GetEncoding. Only an empty name
                // selects Encoding.Default.
                stream.Write(IPAddress.HostToNetworkOrder(Encoding.GetEncoding(encodingType).GetBytes(strValue).Length));
                stream.Write(Encoding.GetEncoding(encodingType).GetBytes(strValue));
            }
            
        }

        public static string LoadString(BinaryReader stream, string encodingType)
        {
            Int32 iLength = IPAddress.NetworkToHostOrder(stream.ReadInt32());
            // A zero or negative length reads no bytes and returns null.
            if (iLength > 0)
            {
                byte[] bytes = stream.ReadBytes(iLength);

                if (encodingType.Length == 0)
                {                
                    return Encoding.Default.GetString(bytes);
                }
                else
                {               
                    return Encoding.GetEncoding(encodingType).GetString(bytes);
                }
            }
            return null;

        }





        public static void SaveMessage(BinaryWriter stream, IMessage Message)
        {
            // The caller's flag is saved, forced to true while the nested message writes itself,
            // and restored in finally even if Save throws.
            bool bSubMessage = Message.GetSubMessageFlag();

            Message.SetSubMessageFlag(true);

            try
            {
                Message.Save(stream);
            }
            finally
            {
                Message.SetSubMessageFlag(bSubMessage);
            }
        }

        public static void LoadMessage(BinaryReader stream, IMessage Message)
        {

            // Mirrors SaveMessage, so a nested message reads with the same flag state it was
            // written with.
            bool bSubMessage = Message.GetSubMessageFlag();

            Message.SetSubMessageFlag(true);

            try
            {
                Message.Load(stream);
            }
            finally
            {
                Message.SetSubMessageFlag(bSubMessage);
            }
        }
    }
}
