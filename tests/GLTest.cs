using System;

using OpenTK;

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
}
