// Stand-in for Lidgren.Network's NetBuffer: a growing byte buffer with a write end and a read
// position. Values are written little-endian; a string is its UTF-8 byte count (Int32) and bytes.
using System;
using System.Buffers.Binary;
using System.Text;

namespace Lidgren.Network
{
    public class NetBuffer
    {
        private byte[] data = new byte[16];
        private int length;
        private int position;

        /// <summary>The bytes written so far (the first LengthBytes of them).</summary>
        public byte[] Data
        {
            get { return data; }
        }

        public int LengthBytes
        {
            get { return length; }
        }

        private Span<byte> Append(int count)
        {
            if (length + count > data.Length)
                Array.Resize(ref data, Math.Max(data.Length * 2, length + count));
            var span = new Span<byte>(data, length, count);
            length += count;
            return span;
        }

        private ReadOnlySpan<byte> Take(int count)
        {
            if (position + count > length)
                throw new InvalidOperationException("Trying to read past the buffer size");
            var span = new ReadOnlySpan<byte>(data, position, count);
            position += count;
            return span;
        }

        public void Write(bool source)
        {
            // A bool takes a whole byte here, while Lidgren's NetBuffer packs it into a single
            // bit, so message sizes and offsets differ from the real buffer.
            Write(source ? (byte)1 : (byte)0);
        }

        public void Write(byte source)
        {
            Append(1)[0] = source;
        }

        public void Write(ushort source)
        {
            BinaryPrimitives.WriteUInt16LittleEndian(Append(2), source);
        }

        public void Write(int source)
        {
            BinaryPrimitives.WriteInt32LittleEndian(Append(4), source);
        }

        public void Write(long source)
        {
            BinaryPrimitives.WriteInt64LittleEndian(Append(8), source);
        }

        public void Write(byte[] source)
        {
            source.CopyTo(Append(source.Length));
        }

        /// <summary>A null string is written as an empty one.</summary>
        public void Write(string source)
        {
            var bytes = Encoding.UTF8.GetBytes(source ?? string.Empty);
            // The byte count is a fixed four-byte Int32 here; Lidgren writes it as a
            // variable-length integer.
            Write(bytes.Length);
            bytes.CopyTo(Append(bytes.Length));
        }

        public bool ReadBoolean()
        {
            return ReadByte() != 0;
        }

        public byte ReadByte()
        {
            return Take(1)[0];
        }

        public ushort ReadUInt16()
        {
            return BinaryPrimitives.ReadUInt16LittleEndian(Take(2));
        }

        public int ReadInt32()
        {
            return BinaryPrimitives.ReadInt32LittleEndian(Take(4));
        }

        public long ReadInt64()
        {
            return BinaryPrimitives.ReadInt64LittleEndian(Take(8));
        }

        public string ReadString()
        {
            int count = ReadInt32();
            return Encoding.UTF8.GetString(Take(count));
        }
    }
}
