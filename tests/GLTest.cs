using System;
using System.Runtime.InteropServices;

using OpenTK;
using OpenTK.Graphics.OpenGL;

using Buffer = RenderStack.Buffer;

/// <summary>
/// Each test gets its own window, whose GL context is current on the test's thread.
/// </summary>
public abstract class GLTest : IDisposable
{
	GameWindow window = new GameWindow(64, 64);

	protected GLTest()
	{
		window.MakeCurrent();
	}

	public void Dispose()
	{
		window.Dispose();
	}

	// what GL holds for the buffer, as elements of T
	protected static T[] ReadBack<T>(Buffer buffer) where T : struct
	{
		buffer.Use();
		T[] data = new T[buffer.Size / Marshal.SizeOf(typeof(T))];
		GL.GetBufferSubData(buffer.BufferTarget, IntPtr.Zero, (IntPtr)buffer.Size, data);
		return data;
	}
}
