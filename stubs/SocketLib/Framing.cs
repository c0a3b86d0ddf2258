// Stand-in for the outside socket library SocketLib, which is not in the repository: only the
// members the update client and the update server stand-in call.
//
// A packet is [Int32 length of the whole packet][Int32 command][items]; an Int32 or Int64 item is
// its little-endian bytes, a string or byte array is its Int32 length then its bytes, an object is
// a byte array of its XML, passed through the given extra handling (compression).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;

namespace SocketLib
{
    /// <summary>
    /// The command a packet made from an object of the class carries.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PacketCommandAttribute : Attribute
    {
        public PacketCommandAttribute(int command)
        {
            Command = command;
        }

        public int Command { get; private set; }
    }
}

namespace SocketLib.Share
{
    public delegate byte[] RDataExtraHandle(byte[] data);

    public delegate byte[] FDataExtraHandle(byte[] data);

    public class BufferFormatV2
    {
        private readonly MemoryStream body = new MemoryStream();
        private readonly BinaryWriter writer;

        public BufferFormatV2(int command)
        {
            writer = new BinaryWriter(body);
            writer.Write(command);
        }

        public void AddItem(int value)
        {
            writer.Write(value);
        }

        public void AddItem(long value)
        {
            writer.Write(value);
        }

        public void AddItem(string value)
        {
            AddItem(Encoding.UTF8.GetBytes(value));
        }

        public void AddItem(byte[] value)
        {
            writer.Write(value.Length);
            writer.Write(value);
        }

        public byte[] Finish()
        {
            writer.Flush();
            var packet = new byte[4 + body.Length];
            BitConverter.GetBytes(packet.Length).CopyTo(packet, 0);
            body.ToArray().CopyTo(packet, 4);
            return packet;
        }

        /// <summary>
        /// A packet holding one object, its command from the object's class.
        /// </summary>
        public static byte[] FormatFCA(object obj, FDataExtraHandle extra)
        {
            var command = obj.GetType().GetCustomAttribute<PacketCommandAttribute>().Command;
            var xml = new MemoryStream();
            new XmlSerializer(obj.GetType()).Serialize(xml, obj);
            var format = new BufferFormatV2(command);
            format.AddItem(extra == null ? xml.ToArray() : extra(xml.ToArray()));
            return format.Finish();
        }
    }

    /// <summary>
    /// Reads the items of one packet in order; each read is false when the packet holds no more.
    /// </summary>
    public class ReadBytesV2
    {
        private readonly byte[] data;
        private readonly RDataExtraHandle extra;
        private int position;

        public ReadBytesV2(byte[] data, RDataExtraHandle extra)
        {
            this.data = data;
            this.extra = extra;
        }

        public int Length
        {
            get { return data.Length; }
        }

        private bool Take(int count, out int at)
        {
            at = position;
            if (count < 0 || position + count > data.Length)
            {
                return false;
            }
            position += count;
            return true;
        }

        public bool ReadInt32(out int value)
        {
            int at;
            bool ok = Take(4, out at);
            value = ok ? BitConverter.ToInt32(data, at) : 0;
            return ok;
        }

        public bool ReadInt64(out long value)
        {
            int at;
            bool ok = Take(8, out at);
            value = ok ? BitConverter.ToInt64(data, at) : 0;
            return ok;
        }

        public bool ReadByteArray(out byte[] value)
        {
            int length, at;
            value = null;
            if (!ReadInt32(out length) || !Take(length, out at))
            {
                return false;
            }
            value = new byte[length];
            Array.Copy(data, at, value, 0, length);
            return true;
        }

        public bool ReadString(out string value)
        {
            byte[] bytes;
            bool ok = ReadByteArray(out bytes);
            value = ok ? Encoding.UTF8.GetString(bytes) : null;
            return ok;
        }

        public bool ReadObject<T>(out T value)
        {
            byte[] bytes;
            value = default(T);
            if (!ReadByteArray(out bytes))
            {
                return false;
            }
            try
            {
                value = (T)new XmlSerializer(typeof(T)).Deserialize(new MemoryStream(extra == null ? bytes : extra(bytes)));
                return true;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Gathers the bytes received and hands out each whole packet once it has come.
    /// </summary>
    public class ZYNetBufferReadStreamV2
    {
        private readonly int capacity;
        private readonly List<byte> buffer = new List<byte>();

        public ZYNetBufferReadStreamV2(int capacity)
        {
            this.capacity = capacity;
        }

        public void Write(byte[] data)
        {
            buffer.AddRange(data);
        }

        public bool Read(out byte[] packet)
        {
            packet = null;
            if (buffer.Count < 4)
            {
                return false;
            }
            int length = BitConverter.ToInt32(buffer.GetRange(0, 4).ToArray(), 0);
            if (length < 8 || length > capacity)
            {
                // Not a packet: what has come is dropped.
                buffer.Clear();
                return false;
            }
            if (buffer.Count < length)
            {
                return false;
            }
            packet = buffer.GetRange(0, length).ToArray();
            buffer.RemoveRange(0, length);
            return true;
        }
    }
}
