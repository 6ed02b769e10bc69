// Stand-in for UnityEngine.Networking.NetworkReader (UNet HLAPI): reads what NetworkWriter wrote, packed integers included.
using System;

namespace UnityEngine.Networking {
    /// <summary>
    /// Reads little-endian values from a fixed byte array and throws IndexOutOfRangeException past
    /// its end; a string is a 16-bit byte length followed by UTF-8 bytes.
    /// </summary>
    public class NetworkReader {
        readonly byte[] buffer;
        int position;

        public NetworkReader(byte[] buffer) { this.buffer = buffer; }

        public byte ReadByte() {
            if (position >= buffer.Length) {
                throw new IndexOutOfRangeException("ReadByte out of range: position " + position + " of " + buffer.Length);
            }
            return buffer[position++];
        }

        public bool ReadBoolean() { return ReadByte() != 0; }

        public string ReadString() {
            byte[] utf8 = new byte[ReadUInt16()];
            for (int i = 0; i < utf8.Length; i++) {
                utf8[i] = ReadByte();
            }
            return System.Text.Encoding.UTF8.GetString(utf8);
        }

        public ushort ReadUInt16() { return (ushort)(ReadByte() | ReadByte() << 8); }

        public uint ReadUInt32() { return ReadByte() | (uint)ReadByte() << 8 | (uint)ReadByte() << 16 | (uint)ReadByte() << 24; }

        public float ReadSingle() { return BitConverter.ToSingle(BitConverter.GetBytes(ReadUInt32()), 0); }

        public uint ReadPackedUInt32() {
            byte a0 = ReadByte();
            if (a0 < 241) {
                return a0;
            }
            byte a1 = ReadByte();
            if (a0 <= 248) {
                return (uint)(240 + 256 * (a0 - 241) + a1);
            }
            byte a2 = ReadByte();
            if (a0 == 249) {
                return (uint)(2288 + 256 * a1 + a2);
            }
            byte a3 = ReadByte();
            if (a0 == 250) {
                return a1 | (uint)a2 << 8 | (uint)a3 << 16;
            }
            return a1 | (uint)a2 << 8 | (uint)a3 << 16 | (uint)ReadByte() << 24;
        }
    }
}
