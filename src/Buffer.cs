/*
 * Wraps one OpenGL buffer object holding vertex or index data and fills it from the CPU side.
 * Between BeginEdit and EndEdit, the Set, Position, Normal, TexCoord and Point/Line/Triangle/Quad
 * calls seek a BinaryWriter over a MemoryStream to CurrentIndex times the element size and write
 * there, while the caller advances CurrentIndex itself. EndEdit then uploads the stream with
 * GL.BufferData and drops it. Count and Size record what the last non-empty EndEdit committed.
 * Serialization reads the bytes back from the GPU, and the deserialization constructor uploads
 * them into a newly generated buffer object, so both need a current GL context.
 */
using System;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Permissions;

// http://stackoverflow.com/questions/3761376/c-how-to-pinpoint-an-exception-during-deserialization

namespace RenderStack
{
	[AssetType]
	[Serializable()]	
	public class Buffer : GenericAsset, IDisposable, ISerializable
	{
		#region Attributes

		// format
		BufferTarget bufferTarget;
		BufferUsageHint bufferUsageHint;
		DrawElementsType drawElementsType;

		// write only properties		
		VertexFormat vertexFormat = new VertexFormat();
		/// <summary>
		/// Holds 0xFFFFFFFF until GL.GenBuffers writes a real buffer name in a constructor.
		/// </summary>
		uint bufferObject = 0xFFFFFFFF;
		/// <summary>
		/// Number of vertices or indices committed by the last EndEdit that wrote anything; an
		/// empty edit leaves it unchanged.
		/// </summary>
		uint count;																			// last index written, this indexes vertex or indices	
		/// <summary>
		/// Public write cursor counted in elements, not bytes; the Set and index methods write at
		/// it but never advance it, so callers add 1 per vertex, or the number of indices they
		/// wrote.
		/// </summary>
		public uint CurrentIndex;														// index of the vertex or index being currently filled
		BeginMode beginMode;

		// computed
		int stride;
		/// <summary>
		/// Byte size committed by the last non-empty EndEdit, computed as CurrentIndex times
		/// stride.
		/// </summary>
		long size;
		int lastBufferDataSize;

		// auxiliary
		[NonSerialized()]
		MemoryStream memoryStream;
		/// <summary>
		/// The stream and writer exist only between BeginEdit and EndEdit and are excluded from
		/// serialization; a write outside that window hits a null writer.
		/// </summary>
		[NonSerialized()]
		BinaryWriter writer;

		#endregion

		#region Properties

		public VertexFormat VertexFormat { get { return vertexFormat; } }

		public BufferTarget BufferTarget { get { return bufferTarget; } }
		public uint BufferObject { get { return bufferObject; } }

		public DrawElementsType DrawElementsType { get { return drawElementsType; } }
		public uint Count { get { return count; } }
		public BeginMode BeginMode { get { return beginMode; } }

		public long Size { get { return size; } }

		#endregion
				
		// from http://stackoverflow.com/questions/3761376/c-how-to-pinpoint-an-exception-during-deserialization
		protected Buffer(SerializationInfo info, StreamingContext context)
        {
			// Every scalar was stored as a string, so enums are parsed back by name and numbers
			// with Parse; the keys must match those written in GetObjectData.
			bufferTarget = (BufferTarget)Enum.Parse(typeof(BufferTarget), info.GetString("bufferTarget"));
			bufferUsageHint = (BufferUsageHint)Enum.Parse(typeof(BufferUsageHint), info.GetString("bufferUsageHint"));

			drawElementsType = (DrawElementsType)Enum.Parse(typeof(DrawElementsType), info.GetString("drawElementsType"));
			count = uint.Parse(info.GetString("count"));
			beginMode = (BeginMode)Enum.Parse(typeof(BeginMode), info.GetString("beginMode"));
			stride = int.Parse(info.GetString("stride"));
			size = long.Parse(info.GetString("size"));
			CurrentIndex = uint.Parse(info.GetString("CurrentIndex"));
			vertexFormat = (VertexFormat)info.GetValue("vertexFormat", typeof(VertexFormat));

			int bufferSize = int.Parse(info.GetString("bufferSize"));	// informational
			byte[] data = (byte[])info.GetValue("bufferData", typeof(byte[]));
			// The data goes to a new buffer object, left bound to the target.
			GL.GenBuffers(1, out bufferObject);
			Use();
			// Uploads the whole serialized array; the parsed bufferSize takes no part in the
			// upload.
			GL.BufferData<byte>(BufferTarget, (IntPtr)data.Length, data, bufferUsageHint);
		}

		// http://msdn.microsoft.com/en-us/library/system.runtime.serialization.iserializable.getobjectdata.aspx
		[SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
			info.AddValue("bufferTarget", bufferTarget.ToString());
			info.AddValue("bufferUsageHint", bufferUsageHint.ToString());
			info.AddValue("drawElementsType", drawElementsType.ToString());
			info.AddValue("count", count.ToString());			
			info.AddValue("beginMode", beginMode.ToString());
			info.AddValue("stride",	stride.ToString());
			info.AddValue("size", size.ToString());
			info.AddValue("CurrentIndex", CurrentIndex.ToString());
			info.AddValue("vertexFormat", vertexFormat);

			// persist buffer
			int bufferSize = 0;
			// Binding first makes the size query and the readback address this buffer; bufferSize
			// is the GPU allocation, while only size bytes, the committed length, are copied out.
			Use();
			GL.GetBufferParameter(BufferTarget, BufferParameterName.BufferSize, out bufferSize);
			byte[] data = new byte[bufferSize];
			GL.GetBufferSubData<byte>(BufferTarget, (IntPtr)0, (IntPtr)size, data);

			info.AddValue("bufferSize", bufferSize);	// informational
			info.AddValue("bufferData", data);			
		}

		#region Methods

		// http://msdn.microsoft.com/en-us/library/cfzx50yd.aspx

		public static int SizeOfType(DrawElementsType type)
		{
			// Byte width of one index: 1, 2 or 4. Any other type throws, so BeginEdit fails on an
			// unsupported index type.
			switch(type)
			{
				case DrawElementsType.UnsignedByte:
					return 1;
				case DrawElementsType.UnsignedInt:
					return 4;
				case DrawElementsType.UnsignedShort:
					return 2;
				default:
					throw new Exception("Invalid typeCode");				
			}	
		}

		// constructor
		public Buffer()
		{
			vertexFormat = new VertexFormat();
			bufferObject = 0xFFFFFFFF;
			// The target stays default(BufferTarget), which is neither ArrayBuffer nor
			// ElementArrayBuffer, so BeginEdit on a buffer made here throws.
			GL.GenBuffers(1, out bufferObject);
		}

		// constructor
		public Buffer(BufferTarget target, BufferUsageHint usageHint)
		{
			vertexFormat = new VertexFormat();
			bufferObject = 0xFFFFFFFF;
			bufferTarget = target;
			bufferUsageHint = usageHint;
			GL.GenBuffers(1, out bufferObject);
		}

		// constructor
		public Buffer(BufferTarget target, BufferUsageHint usageHint, DrawElementsType indexType, BeginMode beginMode)
		{
			vertexFormat = new VertexFormat();
			bufferObject = 0xFFFFFFFF;
			bufferTarget = target;
			bufferUsageHint = usageHint;
			drawElementsType = indexType;
			this.beginMode = beginMode;
			// SetIndex and BeginEdit read the index type set here to pick the width of each index.
			GL.GenBuffers(1, out bufferObject);
		}

		// destructor
		public void Dispose()
		{			
			// Deletes the GL buffer object; like every GL call here it needs the owning context
			// current on the calling thread.
			GL.DeleteBuffers(1, ref bufferObject);
		}

		// write access ======================================

		public void BeginEdit()
		{
			// compute stride
			if (BufferTarget == BufferTarget.ArrayBuffer)
			{
				stride = vertexFormat.Stride;
			}
			else if (BufferTarget == BufferTarget.ElementArrayBuffer)
			{
				stride = SizeOfType(DrawElementsType);
			}
			else throw new Exception("Invalid buffer stride exception");

			// creation
			CurrentIndex = 0;
			// A fresh stream each edit means an edit replaces the buffer contents instead of
			// patching them; gaps skipped by a Seek read back as zeros.
			memoryStream = new MemoryStream();
			writer = new BinaryWriter(memoryStream);
		}

		public void EndEdit()
		{			
			// compute and bind
			long newSize = CurrentIndex * stride;
			// An edit that wrote nothing returns here, keeping the previous Count, Size and GPU
			// data and leaving the stream in place.
			if (newSize == 0) return;
			// For the NinePatch index buffer, CurrentIndex ends at 54 and stride is 4, so size
			// becomes 216 bytes.
			count = CurrentIndex;
			size = newSize;
			GL.BindBuffer(BufferTarget, BufferObject);

			// upload
			byte[] array = memoryStream.ToArray();
			// The upload length is the furthest byte written into the stream, not the computed
			// size.
			GL.BufferData<byte>(BufferTarget, (IntPtr)array.Length, array, bufferUsageHint);
						
			// clear
			writer = null;
			// With the writer gone, any further write needs a new BeginEdit.
			memoryStream = null;
		}

		public void Use()
		{
			GL.BindBuffer(BufferTarget, BufferObject);
		}

		public void Set(Attribute attribute, params int[] values)
		{
			// Byte offset is vertex index times vertex stride plus attribute offset; for example,
			// CurrentIndex 3, stride 20 and offset 12 give byte 72, and the values are written one
			// after another from there.
			writer.Seek(((int)CurrentIndex * this.VertexFormat.Stride) + attribute.Offset, SeekOrigin.Begin);
			foreach (int value in values)
			{
				writer.Write(value);
			}
		}

		public void Set(Attribute attribute, params uint[] values)
		{
			writer.Seek(((int)CurrentIndex * this.VertexFormat.Stride) + attribute.Offset, SeekOrigin.Begin);
			foreach(uint value in values)
			{
				writer.Write(value);
			}
		}

		public void Set(Attribute attribute, params float[] values)
		{
			writer.Seek(((int)CurrentIndex * this.VertexFormat.Stride) + attribute.Offset, SeekOrigin.Begin);
			foreach (float value in values)
			{
				writer.Write(value);
			}
		}

		public void Set(Attribute attribute, Vector2 value)
		{
			writer.Seek(((int)CurrentIndex * this.VertexFormat.Stride) + attribute.Offset, SeekOrigin.Begin);
			writer.Write(value.X);
			writer.Write(value.Y);
		}

		public void Set(Attribute attribute, Vector3 value)
		{
			writer.Seek(((int)CurrentIndex * this.VertexFormat.Stride) + attribute.Offset, SeekOrigin.Begin);
			writer.Write(value.X);
			writer.Write(value.Y);
			writer.Write(value.Z);
		}

		public void Set(Attribute attribute, Vector4 value)
		{
			writer.Seek(((int)CurrentIndex * this.VertexFormat.Stride) + attribute.Offset, SeekOrigin.Begin);
			writer.Write(value.X);
			writer.Write(value.Y);
			writer.Write(value.Z);
			writer.Write(value.W);
		}

		public void Position(Vector3 value)
		{
			// Takes the first position attribute; the overloads with an index pick another
			// attribute of the same usage.
			Attribute attribute = this.VertexFormat.FindAttribute(VertexUsage.Position, 0);
			Set(attribute, value);
		}

		public void Position(Vector3 value, int index)
		{
			Attribute attribute = this.VertexFormat.FindAttribute(VertexUsage.Position, index);
			Set(attribute, value);
		}

		public void Normal(Vector3 value)
		{
			Attribute attribute = this.VertexFormat.FindAttribute(VertexUsage.Normal, 0);
			Set(attribute, value);
		}

		public void Normal(Vector3 value, int index)
		{
			Attribute attribute = this.VertexFormat.FindAttribute(VertexUsage.Normal, index);
			Set(attribute, value);
		}

		public void TexCoord(Vector2 value)
		{
			Attribute attribute = this.VertexFormat.FindAttribute(VertexUsage.TexCoord, 0);
			Set(attribute, value);
		}

		public void TexCoord(Vector2 value, int index)
		{
			Attribute attribute = this.VertexFormat.FindAttribute(VertexUsage.TexCoord, index);
			Set(attribute, value);
		}

		/// <summary>
		/// indexPosition counts indices and is scaled by the type width; for example, position 7 of
		/// an UnsignedShort buffer lands at byte 14. Byte and short values that do not fit throw
		/// ArgumentOutOfRangeException instead of being truncated.
		/// </summary>
		void SetIndex(uint indexPosition, uint indexValue)
		{
			switch (drawElementsType)
			{				
				case DrawElementsType.UnsignedByte:
				{
					if (indexValue > 0xFF) throw new ArgumentOutOfRangeException();
					byte value = (byte)indexValue;					
					writer.Seek((int)indexPosition, SeekOrigin.Begin);
					writer.Write(value);
					break;
				}
				case DrawElementsType.UnsignedInt:
				{
					if (indexValue > 0xFFFFFFFF) throw new ArgumentOutOfRangeException();
					writer.Seek((int)indexPosition * 4, SeekOrigin.Begin);
					writer.Write(indexValue);
					break;
				}
				case DrawElementsType.UnsignedShort:
				{
					if (indexValue > 0xFFFF) throw new ArgumentOutOfRangeException();
					ushort value = (ushort)indexValue;
					writer.Seek((int)indexPosition * 2, SeekOrigin.Begin);
					writer.Write(value);
					break;
				}
				default:
					// Any other index type is rejected.
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Writes at CurrentIndex without moving it; the caller adds 1, and Line and Triangle
		/// likewise leave the step of 2 or 3 to the caller.
		/// </summary>
		public void Point(uint index0)
		{
			SetIndex(CurrentIndex, index0);
		}

		public void Line(uint index0, uint index1)
		{
			SetIndex(CurrentIndex, index0);
			SetIndex(CurrentIndex + 1, index1);
		}

		public void Triangle(uint index0, uint index1, uint index2)
		{
			SetIndex(CurrentIndex, index0);
			SetIndex(CurrentIndex + 1, index1);
			SetIndex(CurrentIndex + 2, index2);
		}

		/// <summary>
		/// Splits the quad into triangles (0,1,2) and (0,2,3), writing six indices from
		/// CurrentIndex; for example, Quad(4, 5, 1, 0) writes 4, 5, 1, 4, 1, 0, and the caller must
		/// add 6.
		/// </summary>
		public void Quad(uint index0, uint index1, uint index2, uint index3)
		{
			SetIndex(CurrentIndex, index0);
			SetIndex(CurrentIndex + 1, index1);
			SetIndex(CurrentIndex + 2, index2);
			SetIndex(CurrentIndex + 3, index0);
			SetIndex(CurrentIndex + 4, index2);
			SetIndex(CurrentIndex + 5, index3);
		}

		#endregion
	}
}
