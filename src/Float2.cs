namespace RenderStack
{
	/// <summary>
	/// Packed floats; GLExt pins X and sends Y with it.
	/// </summary>
	public struct Float2
	{
		public float X;
		public float Y;
	}
}
