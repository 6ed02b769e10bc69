/*
 * Static helpers that serialize int arrays, float arrays and SyncTransform.MySyncList contents
 * with UNET's NetworkWriter and NetworkReader. Every format is a 16-bit count followed by the
 * elements. Ints are written as packed (variable-length) unsigned 32-bit values, floats as plain
 * singles, and list items through the list's own SerializeItem and DeserializeItem. Each numbered
 * writer variant writes the same bytes as its base writer, so one reader per element type decodes
 * the output of any of them. Readers and writers must be paired on the same type, since the stream
 * carries no type tag.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Runtime.InteropServices;
using UnityEngine.Networking;
using Utils;

namespace Unity
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class GeneratedNetworkCode
    {
        /// <summary>
        /// Reads a count written by one of the _WriteArrayInt32 methods, then that many packed
        /// values. A zero count, including the one written for a null array, yields an empty array,
        /// so null comes back as empty.
        /// </summary>
        public static int[] _ReadArrayInt32_None(NetworkReader reader)
        {
            int count = reader.ReadUInt16();
            if (count == 0)
            {
                return new int[0];
            }
            int[] array = new int[count];
            for (int i = 0; i < count; i++)
            {
                // The writer casts each int to uint, so casting back restores negatives: -1 is
                // sent as 4294967295 and read back as -1.
                array[i] = (int)reader.ReadPackedUInt32();
            }
            return array;
        }

        /// <summary>
        /// Null is written as count 0. Arrays must hold at most 65535 elements, since both the
        /// count and the loop counter are 16-bit.
        /// </summary>
        public static void _WriteArrayInt32_None(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            writer.Write((ushort)value.Length);
            for (ushort i = 0; i < value.Length; i++)
            {
                // Packing favors small non-negative numbers; a negative int becomes a large
                // unsigned value and so takes the longest form.
                writer.WritePackedUInt32((uint)value[i]);
            }
        }

        /// <summary>
        /// Same output as _WriteArrayInt32_None, read by _ReadArrayInt32_None.
        /// </summary>
        public static void _WriteArrayInt32_None_1(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            writer.Write((ushort)value.Length);
            for (ushort i = 0; i < value.Length; i++)
            {
                writer.WritePackedUInt32((uint)value[i]);
            }
        }

        /// <summary>
        /// Identical to _WriteArrayInt32_None.
        /// </summary>
        public static void _WriteArrayInt32_None_2(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            writer.Write((ushort)value.Length);
            for (ushort i = 0; i < value.Length; i++)
            {
                writer.WritePackedUInt32((uint)value[i]);
            }
        }

        /// <summary>
        /// Identical to _WriteArrayInt32_None.
        /// </summary>
        public static void _WriteArrayInt32_None_3(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            writer.Write((ushort)value.Length);
            for (ushort i = 0; i < value.Length; i++)
            {
                writer.WritePackedUInt32((uint)value[i]);
            }
        }

        /// <summary>
        /// Float counterpart of _ReadArrayInt32_None: a 16-bit count, then 4-byte singles read in
        /// order; a zero count gives an empty array.
        /// </summary>
        public static float[] _ReadArraySingle_None(NetworkReader reader)
        {
            int count = reader.ReadUInt16();
            if (count == 0)
            {
                return new float[0];
            }
            float[] array = new float[count];
            for (int i = 0; i < count; i++)
            {
                array[i] = reader.ReadSingle();
            }
            return array;
        }

        /// <summary>
        /// Writes each float unpacked, so n floats cost 2 + 4n bytes; 3 floats, for example, take
        /// 14 bytes. Null becomes count 0, and the 65535-element limit applies here too.
        /// </summary>
        public static void _WriteArraySingle_None(NetworkWriter writer, float[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            writer.Write((ushort)value.Length);
            for (ushort i = 0; i < value.Length; i++)
            {
                writer.Write(value[i]);
            }
        }

        /// <summary>
        /// Same bytes as _WriteArraySingle_None; decoded by _ReadArraySingle_None.
        /// </summary>
        public static void _WriteArraySingle_None_1(NetworkWriter writer, float[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            writer.Write((ushort)value.Length);
            for (ushort i = 0; i < value.Length; i++)
            {
                writer.Write(value[i]);
            }
        }

        /// <summary>
        /// Identical to _WriteArraySingle_None.
        /// </summary>
        public static void _WriteArraySingle_None_2(NetworkWriter writer, float[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            writer.Write((ushort)value.Length);
            for (ushort i = 0; i < value.Length; i++)
            {
                writer.Write(value[i]);
            }
        }

        /// <summary>
        /// Identical to _WriteArraySingle_None.
        /// </summary>
        public static void _WriteArraySingle_None_3(NetworkWriter writer, float[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            writer.Write((ushort)value.Length);
            for (ushort i = 0; i < value.Length; i++)
            {
                writer.Write(value[i]);
            }
        }

        /// <summary>
        /// Identical to _WriteArraySingle_None.
        /// </summary>
        public static void _WriteArraySingle_None_4(NetworkWriter writer, float[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            writer.Write((ushort)value.Length);
            for (ushort i = 0; i < value.Length; i++)
            {
                writer.Write(value[i]);
            }
        }

        /// <summary>
        /// Identical to _WriteArraySingle_None.
        /// </summary>
        public static void _WriteArraySingle_None_5(NetworkWriter writer, float[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            writer.Write((ushort)value.Length);
            for (ushort i = 0; i < value.Length; i++)
            {
                writer.Write(value[i]);
            }
        }

        /// <summary>
        /// Identical to _WriteArraySingle_None.
        /// </summary>
        public static void _WriteArraySingle_None_6(NetworkWriter writer, float[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            writer.Write((ushort)value.Length);
            for (ushort i = 0; i < value.Length; i++)
            {
                writer.Write(value[i]);
            }
        }

        /// <summary>
        /// Identical to _WriteArraySingle_None.
        /// </summary>
        public static void _WriteArraySingle_None_7(NetworkWriter writer, float[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            writer.Write((ushort)value.Length);
            for (ushort i = 0; i < value.Length; i++)
            {
                writer.Write(value[i]);
            }
        }

        /// <summary>
        /// Identical to _WriteArraySingle_None.
        /// </summary>
        public static void _WriteArraySingle_None_8(NetworkWriter writer, float[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            writer.Write((ushort)value.Length);
            for (ushort i = 0; i < value.Length; i++)
            {
                writer.Write(value[i]);
            }
        }

        /// <summary>
        /// Identical to _WriteArraySingle_None.
        /// </summary>
        public static void _WriteArraySingle_None_9(NetworkWriter writer, float[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            writer.Write((ushort)value.Length);
            for (ushort i = 0; i < value.Length; i++)
            {
                writer.Write(value[i]);
            }
        }

        /// <summary>
        /// Identical to _WriteArraySingle_None.
        /// </summary>
        public static void _WriteArraySingle_None_10(NetworkWriter writer, float[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            writer.Write((ushort)value.Length);
            for (ushort i = 0; i < value.Length; i++)
            {
                writer.Write(value[i]);
            }
        }

        /// <summary>
        /// Replaces the list's contents: the list is cleared first, then refilled with count items
        /// that the list decodes itself, in the order they were written.
        /// </summary>
        public static void _ReadStructMySyncList_SyncTransform(NetworkReader reader, SyncTransform.MySyncList instance)
        {
            ushort count = reader.ReadUInt16();
            instance.Clear();
            for (ushort i = 0; i < count; i++)
            {
                instance.AddInternal(instance.DeserializeItem(reader));
            }
        }

        /// <summary>
        /// Mirrors the reader: writes the list's count, then each item in index order through
        /// SerializeItem.
        /// </summary>
        public static void _WriteStructMySyncList_SyncTransform(NetworkWriter writer, SyncTransform.MySyncList value)
        {
            ushort count = value.Count;
            writer.Write(count);
            for (ushort i = 0; i < count; i++)
            {
                value.SerializeItem(writer, value.GetItem(i));
            }
        }
    }
}
