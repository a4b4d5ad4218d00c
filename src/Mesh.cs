using System.Collections.Generic;

using OpenTK.Graphics.OpenGL;

namespace RenderStack
{
	/// <summary>
	/// One vertex buffer and one index buffer for each mesh mode.
	/// </summary>
	public class Mesh
	{
		#region Attributes

		Buffer vertexBuffer;
		Dictionary<MeshMode, Buffer> indexBuffers = new Dictionary<MeshMode, Buffer>();

		#endregion

		#region Properties

		public Buffer VertexBuffer { get { return vertexBuffer; } }

		#endregion

		#region Methods

		// constructor
		public Mesh(BufferUsageHint usageHint)
		{
			vertexBuffer = new Buffer(BufferTarget.ArrayBuffer, usageHint);
		}

		// The buffer is made on the first call for a mode; later calls return it as it is.
		public Buffer FindOrCreateIndexBuffer(MeshMode mode, BufferTarget target, BufferUsageHint usageHint, DrawElementsType indexType, BeginMode beginMode)
		{
			Buffer buffer;
			if (!indexBuffers.TryGetValue(mode, out buffer))
			{
				buffer = new Buffer(target, usageHint, indexType, beginMode);
				indexBuffers.Add(mode, buffer);
			}
			return buffer;
		}

		public Buffer IndexBuffer(MeshMode mode)
		{
			return indexBuffers[mode];
		}

		#endregion
	}
}
