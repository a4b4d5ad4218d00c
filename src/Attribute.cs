using System;

using OpenTK.Graphics.OpenGL;

namespace RenderStack
{
	/// <summary>
	/// One vertex attribute, found by usage and index; VertexFormat.Add sets its Offset.
	/// </summary>
	[Serializable]
	public class Attribute
	{
		#region Attributes

		VertexUsage usage;
		VertexAttribPointerType type;
		int index;
		int dimension;
		int offset;

		#endregion

		#region Properties

		public VertexUsage Usage { get { return usage; } }
		public int Index { get { return index; } }
		// byte offset inside the vertex
		public int Offset { get { return offset; } set { offset = value; } }
		// byte size: dimension times the size of the type
		public int Size { get { return dimension * SizeOfType(type); } }

		#endregion

		#region Methods

		// constructor
		public Attribute(VertexUsage usage, VertexAttribPointerType type, int index, int dimension)
		{
			this.usage = usage;
			this.type = type;
			this.index = index;
			this.dimension = dimension;
		}

		public static int SizeOfType(VertexAttribPointerType type)
		{
			switch(type)
			{
				case VertexAttribPointerType.Byte:
				case VertexAttribPointerType.UnsignedByte:
					return 1;
				case VertexAttribPointerType.Short:
				case VertexAttribPointerType.UnsignedShort:
				case VertexAttribPointerType.HalfFloat:
					return 2;
				case VertexAttribPointerType.Int:
				case VertexAttribPointerType.UnsignedInt:
				case VertexAttribPointerType.Float:
					return 4;
				case VertexAttribPointerType.Double:
					return 8;
				default:
					throw new Exception("Invalid typeCode");
			}
		}

		#endregion
	}
}
