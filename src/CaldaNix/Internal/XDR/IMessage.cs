/*
 * Contract for XDR messages: each one writes itself to and reads itself from a binary stream, and
 * carries a sub-message flag that Serializer toggles.
 */
using System.IO;

namespace CaldaNix.Internal.XDR
{
    public abstract class IMessage
    {
        public abstract void Save(BinaryWriter Stream);
        public abstract void Load(BinaryReader Stream);

        public abstract void SetSubMessageFlag(bool bSubMsgFlag);
        public abstract bool GetSubMessageFlag();
    }
}
