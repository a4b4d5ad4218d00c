using System;
using System.Globalization;

using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace RenderStack.Example
{
	/// <summary>
	/// Builds a nine-patch from res/FILE, places it and prints what GL holds.
	/// Arguments: FILE [x0 y0 width height]
	/// </summary>
	static class Program
	{
		static void Main(string[] args)
		{
			// NinePatch reads res/ from the current folder: the output one holds it
			Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
			string file = args.Length > 0 ? args[0] : "ninepatch.png";
			float[] place = { 10, 20, 200, 100 };
			for (int i = 1; i < args.Length && i <= place.Length; i++)
			{
				place[i - 1] = float.Parse(args[i], CultureInfo.InvariantCulture);
			}

			using (GameWindow window = new GameWindow(64, 64))
			{
				window.MakeCurrent();
				NinePatch ninePatch = new NinePatch(file);
				ninePatch.Place(place[0], place[1], 0, place[2], place[3]);

				Console.WriteLine("texture: {0} x {1}", ninePatch.Texture.Width, ninePatch.Texture.Height);
				Console.WriteLine("indices: {0}", ninePatch.Mesh.IndexBuffer(MeshMode.PolygonFill).Count);

				// read the vertices back from GL: x y z u v each
				Buffer buffer = ninePatch.Mesh.VertexBuffer;
				buffer.Use();
				float[] data = new float[buffer.Size / sizeof(float)];
				GL.GetBufferSubData(BufferTarget.ArrayBuffer, IntPtr.Zero, (IntPtr)buffer.Size, data);
				for (int i = 0; i < buffer.Count; i++)
				{
					int k = i * 5;
					Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "vertex {0,2}: {1} {2} {3} {4} {5}", i, data[k], data[k + 1], data[k + 2], data[k + 3], data[k + 4]));
				}
			}
		}
	}
}
