// Stand-in for the Sbatman.Serialize library's Packet: a small typed-value serializer with its own binary format (not wire-compatible with the original).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Sbatman.Serialize
{
	/// <summary>
	///     An ordered list of typed values that can be written to and read back from a byte array.
	/// </summary>
	public class Packet : IDisposable
	{
		private enum Tag : byte
		{
			String, Bool, Short, Int, Long, UShort, UInt, ULong, Float, Double, Decimal, TimeSpan, DateTime, Guid,
			Packet, Bytes, CompressedBytes, StringList, FloatList, Null
		}

		/// <summary>A byte array that is written compressed; it is handed back uncompressed.</summary>
		private sealed class CompressedBytes
		{
			public byte[] Data;
		}

		private List<object> _Objects;

		public Packet(ushort type, int initialSize)
		{
			Type = type;
			_Objects = new List<object>(Math.Max(0, initialSize / 8));
		}

		public ushort Type { get; }

		public void Add(string value) { _Objects.Add(value); }
		public void Add(bool value) { _Objects.Add(value); }
		public void Add(short value) { _Objects.Add(value); }
		public void Add(int value) { _Objects.Add(value); }
		public void Add(long value) { _Objects.Add(value); }
		public void Add(ushort value) { _Objects.Add(value); }
		public void Add(uint value) { _Objects.Add(value); }
		public void Add(ulong value) { _Objects.Add(value); }
		public void Add(float value) { _Objects.Add(value); }
		public void Add(double value) { _Objects.Add(value); }
		public void Add(decimal value) { _Objects.Add(value); }
		public void Add(TimeSpan value) { _Objects.Add(value); }
		public void Add(DateTime value) { _Objects.Add(value); }
		public void Add(Guid value) { _Objects.Add(value); }
		public void Add(Packet value) { _Objects.Add(value); }

		public void Add(byte[] data, bool compress)
		{
			_Objects.Add(compress ? new CompressedBytes { Data = data } : (object) data);
		}

		/// <summary>
		///     Adds a value of any type this packet can write (the ones of the Add overloads, byte[], List&lt;string&gt;, List&lt;float&gt;).
		/// </summary>
		public void AddObject(object value)
		{
			GetTag(value);
			_Objects.Add(value);
		}

		/// <summary>
		///     The values in the order they were added, typed as added.
		/// </summary>
		public object[] GetObjects()
		{
			var objects = new object[_Objects.Count];
			for (var i = 0; i < objects.Length; i++)
				objects[i] = _Objects[i] is CompressedBytes c ? c.Data : _Objects[i];
			return objects;
		}

		public Packet Copy()
		{
			var data = ToByteArray();
			return FromByteArray(ref data);
		}

		public byte[] ToByteArray()
		{
			using (var stream = new MemoryStream())
			{
				using (var writer = new BinaryWriter(stream))
					Write(writer);
				return stream.ToArray();
			}
		}

		public static Packet FromByteArray(ref byte[] data)
		{
			using (var reader = new BinaryReader(new MemoryStream(data)))
				return Read(reader);
		}

		public void Dispose()
		{
			_Objects.Clear();
		}

		private void Write(BinaryWriter writer)
		{
			writer.Write(Type);
			writer.Write(_Objects.Count);
			foreach (var value in _Objects)
			{
				var tag = GetTag(value);
				writer.Write((byte) tag);
				switch (tag)
				{
					case Tag.String: writer.Write((string) value); break;
					case Tag.Bool: writer.Write((bool) value); break;
					case Tag.Short: writer.Write((short) value); break;
					case Tag.Int: writer.Write((int) value); break;
					case Tag.Long: writer.Write((long) value); break;
					case Tag.UShort: writer.Write((ushort) value); break;
					case Tag.UInt: writer.Write((uint) value); break;
					case Tag.ULong: writer.Write((ulong) value); break;
					case Tag.Float: writer.Write((float) value); break;
					case Tag.Double: writer.Write((double) value); break;
					case Tag.Decimal: writer.Write((decimal) value); break;
					case Tag.TimeSpan: writer.Write(((TimeSpan) value).Ticks); break;
					case Tag.DateTime: writer.Write(((DateTime) value).ToBinary()); break;
					case Tag.Guid: writer.Write(((Guid) value).ToByteArray()); break;
					case Tag.Packet: ((Packet) value).Write(writer); break;
					case Tag.Bytes: WriteBytes(writer, (byte[]) value); break;
					case Tag.CompressedBytes: WriteBytes(writer, Compress(((CompressedBytes) value).Data)); break;
					case Tag.StringList:
						var strings = (List<string>) value;
						writer.Write(strings.Count);
						foreach (var s in strings) writer.Write(s);
						break;
					case Tag.FloatList:
						var floats = (List<float>) value;
						writer.Write(floats.Count);
						foreach (var f in floats) writer.Write(f);
						break;
				}
			}
		}

		private static Packet Read(BinaryReader reader)
		{
			var packet = new Packet(reader.ReadUInt16(), 0);
			var count = reader.ReadInt32();
			for (var i = 0; i < count; i++)
			{
				object value;
				switch ((Tag) reader.ReadByte())
				{
					case Tag.String: value = reader.ReadString(); break;
					case Tag.Bool: value = reader.ReadBoolean(); break;
					case Tag.Short: value = reader.ReadInt16(); break;
					case Tag.Int: value = reader.ReadInt32(); break;
					case Tag.Long: value = reader.ReadInt64(); break;
					case Tag.UShort: value = reader.ReadUInt16(); break;
					case Tag.UInt: value = reader.ReadUInt32(); break;
					case Tag.ULong: value = reader.ReadUInt64(); break;
					case Tag.Float: value = reader.ReadSingle(); break;
					case Tag.Double: value = reader.ReadDouble(); break;
					case Tag.Decimal: value = reader.ReadDecimal(); break;
					case Tag.TimeSpan: value = new TimeSpan(reader.ReadInt64()); break;
					case Tag.DateTime: value = DateTime.FromBinary(reader.ReadInt64()); break;
					case Tag.Guid: value = new Guid(reader.ReadBytes(16)); break;
					case Tag.Packet: value = Read(reader); break;
					case Tag.Bytes: value = ReadBytes(reader); break;
					case Tag.CompressedBytes: value = new CompressedBytes { Data = Decompress(ReadBytes(reader)) }; break;
					case Tag.StringList:
						var stringCount = reader.ReadInt32();
						var strings = new List<string>(stringCount);
						for (var j = 0; j < stringCount; j++) strings.Add(reader.ReadString());
						value = strings;
						break;
					case Tag.FloatList:
						var floatCount = reader.ReadInt32();
						var floats = new List<float>(floatCount);
						for (var j = 0; j < floatCount; j++) floats.Add(reader.ReadSingle());
						value = floats;
						break;
					case Tag.Null: value = null; break;
					default: throw new InvalidDataException("Unknown value tag in packet data");
				}
				packet._Objects.Add(value);
			}
			return packet;
		}

		private static Tag GetTag(object value)
		{
			switch (value)
			{
				case string _: return Tag.String;
				case bool _: return Tag.Bool;
				case short _: return Tag.Short;
				case int _: return Tag.Int;
				case long _: return Tag.Long;
				case ushort _: return Tag.UShort;
				case uint _: return Tag.UInt;
				case ulong _: return Tag.ULong;
				case float _: return Tag.Float;
				case double _: return Tag.Double;
				case decimal _: return Tag.Decimal;
				case TimeSpan _: return Tag.TimeSpan;
				case DateTime _: return Tag.DateTime;
				case Guid _: return Tag.Guid;
				case Packet _: return Tag.Packet;
				case byte[] _: return Tag.Bytes;
				case CompressedBytes _: return Tag.CompressedBytes;
				case List<string> _: return Tag.StringList;
				case List<float> _: return Tag.FloatList;
				case null: return Tag.Null;
				default: throw new NotSupportedException("A packet cannot hold a value of type " + value.GetType().FullName);
			}
		}

		private static void WriteBytes(BinaryWriter writer, byte[] data)
		{
			writer.Write(data.Length);
			writer.Write(data);
		}

		private static byte[] ReadBytes(BinaryReader reader)
		{
			return reader.ReadBytes(reader.ReadInt32());
		}

		private static byte[] Compress(byte[] data)
		{
			using (var output = new MemoryStream())
			{
				using (var deflate = new DeflateStream(output, CompressionLevel.Optimal))
					deflate.Write(data, 0, data.Length);
				return output.ToArray();
			}
		}

		private static byte[] Decompress(byte[] data)
		{
			using (var deflate = new DeflateStream(new MemoryStream(data), CompressionMode.Decompress))
			using (var output = new MemoryStream())
			{
				deflate.CopyTo(output);
				return output.ToArray();
			}
		}
	}
}
