// Stand-in for UnityEngine.Networking.NetworkWriter (UNet HLAPI): little-endian serializer with UNet's packed integers.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking {
    public class NetworkWriter {
        readonly List<byte> bytes = new List<byte>();

        public byte[] ToArray() { return bytes.ToArray(); }

        public void Write(byte value) { bytes.Add(value); }

        public void Write(bool value) { Write((byte)(value ? 1 : 0)); }

        public void Write(byte[] buffer, int count) {
            for (int i = 0; i < count; i++) {
                Write(buffer[i]);
            }
        }

        /// <summary>
        /// A null string throws here, whereas UNet's writer writes null as a zero length.
        /// </summary>
        public void Write(string value) {
            byte[] utf8 = System.Text.Encoding.UTF8.GetBytes(value);
            Write((ushort)utf8.Length);
            Write(utf8, utf8.Length);
        }

        public void Write(ushort value) {
            Write((byte)value);
            Write((byte)(value >> 8));
        }

        public void Write(uint value) {
            Write((byte)value);
            Write((byte)(value >> 8));
            Write((byte)(value >> 16));
            Write((byte)(value >> 24));
        }

        public void Write(float value) { Write(BitConverter.ToUInt32(BitConverter.GetBytes(value), 0)); }

        public void WritePackedUInt32(uint value) {
            if (value <= 240) {
                Write((byte)value);
            } else if (value <= 2287) {
                Write((byte)((value - 240) / 256 + 241));
                Write((byte)((value - 240) % 256));
            } else if (value <= 67823) {
                Write((byte)249);
                Write((byte)((value - 2288) / 256));
                Write((byte)((value - 2288) % 256));
            } else if (value <= 16777215) {
                Write((byte)250);
                Write((byte)value);
                Write((byte)(value >> 8));
                Write((byte)(value >> 16));
            } else {
                Write((byte)251);
                Write(value);
            }
        }
    }
}
