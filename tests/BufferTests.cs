/*
 * Exercises Buffer through its edit cycle: BeginEdit, then writes at CurrentIndex, then a move of
 * CurrentIndex past what was written, then EndEdit, after which ReadBack shows what GL holds. The
 * tests check that vertex values land at their attribute offsets and that index writes work in
 * each element width. They also check that a binary-formatter round trip makes a new GL buffer,
 * and they cover the exceptions and the empty-edit case.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

using OpenTK;
using OpenTK.Graphics.OpenGL;
using RenderStack;
using Xunit;

using Buffer = RenderStack.Buffer;
using Attribute = RenderStack.Attribute;

public class BufferTests : GLTest
{
	/// <summary>
	/// Starts the edit here, so each caller can write indices straight away and must end with
	/// EndEdit.
	/// </summary>
	static Buffer IndexBuffer(DrawElementsType type)
	{
		Buffer buffer = new Buffer(BufferTarget.ElementArrayBuffer, BufferUsageHint.StaticDraw, type, BeginMode.Triangles);
		buffer.BeginEdit();
		return buffer;
	}

	[Fact]
	public void VertexBufferUploadsEachValueAtItsOffset()
	{
		Buffer buffer = new Buffer(BufferTarget.ArrayBuffer, BufferUsageHint.StaticDraw);
		buffer.VertexFormat.Add(new Attribute(VertexUsage.Position, VertexAttribPointerType.Float, 0, 3));
		buffer.VertexFormat.Add(new Attribute(VertexUsage.Normal, VertexAttribPointerType.Float, 0, 3));
		buffer.VertexFormat.Add(new Attribute(VertexUsage.TexCoord, VertexAttribPointerType.Float, 0, 2));
		// Index 1 keeps these three apart from the index-0 attributes of the same usage; the
		// asserts show Position, Normal and TexCoord fill the index-0 ones.
		Attribute color = new Attribute(VertexUsage.Position, VertexAttribPointerType.Float, 1, 4);
		buffer.VertexFormat.Add(color);
		Attribute id = new Attribute(VertexUsage.TexCoord, VertexAttribPointerType.Int, 1, 1);
		buffer.VertexFormat.Add(id);
		Attribute flags = new Attribute(VertexUsage.Normal, VertexAttribPointerType.UnsignedInt, 1, 1);
		buffer.VertexFormat.Add(flags);
		// Worked: 3 + 3 + 2 + 4 floats and two 4-byte integers make 14 fields of 4 bytes, 56 in
		// all.
		Assert.Equal(56, buffer.VertexFormat.Stride);

		buffer.BeginEdit();
		for (int v = 0; v < 2; v++)
		{
			buffer.Position(new Vector3(v, 1, 2));
			buffer.Normal(new Vector3(0, v, 1));
			buffer.TexCoord(new Vector2(0.5f, v));
			buffer.Set(color, new Vector4(v, 0.25f, 0.75f, 1));
			buffer.Set(id, -v);
			buffer.Set(flags, 7u + (uint)v);
			// Moving CurrentIndex on makes the next writes land one stride further.
			buffer.CurrentIndex++;
		}
		buffer.EndEdit();

		Assert.Equal(2u, buffer.Count);
		Assert.Equal(2 * 56, buffer.Size);
		byte[] data = ReadBack<byte>(buffer);
		// second vertex: 56 bytes in, attributes at 0, 12, 24, 32, 48 and 52
		Assert.Equal(1f, BitConverter.ToSingle(data, 56));
		// Normal's Y, which is v, sits 4 bytes into Normal at 12.
		Assert.Equal(1f, BitConverter.ToSingle(data, 56 + 16));
		// TexCoord's second value, v, sits at 24 + 4.
		Assert.Equal(1f, BitConverter.ToSingle(data, 56 + 28));
		// Color's Z lies 8 bytes into color at 32.
		Assert.Equal(0.75f, BitConverter.ToSingle(data, 56 + 40));
		Assert.Equal(-1, BitConverter.ToInt32(data, 56 + 48));
		Assert.Equal(8u, BitConverter.ToUInt32(data, 56 + 52));
		Assert.Equal(2f, BitConverter.ToSingle(data, 8));

		buffer.Dispose();
		// Dispose gives the GL name back, so GL no longer knows it as a buffer.
		Assert.False(GL.IsBuffer(buffer.BufferObject));
	}

	[Fact]
	public void IndexBufferWritesPointsLinesTrianglesAndQuads()
	{
		foreach (DrawElementsType type in new[] { DrawElementsType.UnsignedByte, DrawElementsType.UnsignedShort, DrawElementsType.UnsignedInt })
		{
			Buffer buffer = IndexBuffer(type);
			buffer.Point(9);
			// Each shape moves CurrentIndex on by the indices it wrote: 1, 2, 3 and 6.
			buffer.CurrentIndex += 1;
			buffer.Line(1, 2);
			buffer.CurrentIndex += 2;
			buffer.Triangle(3, 4, 5);
			buffer.CurrentIndex += 3;
			buffer.Quad(10, 11, 12, 13);
			// A quad takes six indices as two triangles that share its first and third corners: 10
			// 11 12 and 10 12 13.
			buffer.CurrentIndex += 6;
			buffer.EndEdit();

			uint[] expected = { 9, 1, 2, 3, 4, 5, 10, 11, 12, 10, 12, 13 };
			int size = Buffer.SizeOfType(type);
			byte[] data = ReadBack<byte>(buffer);
			Assert.Equal(12u, buffer.Count);
			Assert.Equal(12 * size, data.Length);
			for (int i = 0; i < expected.Length; i++)
			{
				// Each element is read at its own width, i times 1, 2 or 4 bytes.
				uint value = size == 1 ? data[i] : size == 2 ? BitConverter.ToUInt16(data, i * 2) : BitConverter.ToUInt32(data, i * 4);
				Assert.Equal(expected[i], value);
			}
			buffer.Dispose();
		}
	}

	[Fact]
	public void SaveAndRestoreKeepFieldsDataAndFormat()
	{
		Buffer buffer = IndexBuffer(DrawElementsType.UnsignedShort);
		buffer.Triangle(4, 5, 6);
		buffer.CurrentIndex += 3;
		buffer.EndEdit();
		Buffer vertices = new Buffer(BufferTarget.ArrayBuffer, BufferUsageHint.StaticDraw);
		vertices.VertexFormat.Add(new Attribute(VertexUsage.Position, VertexAttribPointerType.Float, 0, 3));
		vertices.VertexFormat.Add(new Attribute(VertexUsage.TexCoord, VertexAttribPointerType.Float, 0, 2));
		vertices.BeginEdit();
		vertices.TexCoord(new Vector2(0.5f, 2));
		vertices.CurrentIndex++;
		vertices.EndEdit();

		// another buffer bound to the target is neither saved nor overwritten
		Buffer other = IndexBuffer(DrawElementsType.UnsignedByte);
		other.Quad(1, 2, 3, 4);
		other.CurrentIndex += 6;
		other.EndEdit();
		BinaryFormatter formatter = new BinaryFormatter();
		MemoryStream stream = new MemoryStream();
		formatter.Serialize(stream, new[] { buffer, vertices });
		// Binding other just before Deserialize shows whether the restore writes into the buffer
		// that is bound.
		other.Use();
		stream.Position = 0;
		Buffer[] restored = (Buffer[])formatter.Deserialize(stream);

		Assert.Equal(BufferTarget.ElementArrayBuffer, restored[0].BufferTarget);
		Assert.Equal(DrawElementsType.UnsignedShort, restored[0].DrawElementsType);
		Assert.Equal(BeginMode.Triangles, restored[0].BeginMode);
		Assert.Equal(3u, restored[0].Count);
		Assert.Equal(6, restored[0].Size);
		Assert.Equal(3u, restored[0].CurrentIndex);
		Assert.True(GL.IsBuffer(restored[0].BufferObject));
		// The restore makes a fresh GL buffer rather than reusing the saved name.
		Assert.NotEqual(buffer.BufferObject, restored[0].BufferObject);
		// The three 16-bit indices 4, 5 and 6, low byte first.
		Assert.Equal(new byte[] { 4, 0, 5, 0, 6, 0 }, ReadBack<byte>(restored[0]));
		Assert.Equal(new byte[] { 1, 2, 3, 1, 3, 4 }, ReadBack<byte>(other));
		// Stride is 5 floats, 20 bytes, and TexCoord follows the 12-byte Position.
		Assert.Equal(20, restored[1].VertexFormat.Stride);
		Assert.Equal(12, restored[1].VertexFormat.FindAttribute(VertexUsage.TexCoord, 0).Offset);
		// Position was never set and reads back as zeros.
		Assert.Equal(new float[] { 0, 0, 0, 0.5f, 2 }, ReadBack<float>(restored[1]));
	}

	[Fact]
	public void ErrorPaths()
	{
		// 256 does not fit in one byte and 65536 does not fit in 16 bits.
		Assert.Throws<ArgumentOutOfRangeException>(() => IndexBuffer(DrawElementsType.UnsignedByte).Point(256));
		Assert.Throws<ArgumentOutOfRangeException>(() => IndexBuffer(DrawElementsType.UnsignedShort).Point(65536));
		Assert.Throws<Exception>(() => Buffer.SizeOfType((DrawElementsType)0));
		// BeginEdit throws for a uniform-buffer target.
		Assert.Throws<Exception>(() => new Buffer(BufferTarget.UniformBuffer, BufferUsageHint.StaticDraw).BeginEdit());

		// an empty edit keeps what the last one uploaded
		Buffer buffer = IndexBuffer(DrawElementsType.UnsignedInt);
		buffer.Point(1);
		buffer.CurrentIndex++;
		buffer.EndEdit();
		buffer.BeginEdit();
		buffer.EndEdit();
		// Count stays 1 and the 4-byte index 1 remains.
		Assert.Equal(1u, buffer.Count);
		Assert.Equal(new byte[] { 1, 0, 0, 0 }, ReadBack<byte>(buffer));
	}
}
