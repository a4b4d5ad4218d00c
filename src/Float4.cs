namespace RenderStack
{
	/// <summary>
	/// Packed floats; GLExt pins X and sends Y, Z and W with it.
	/// </summary>
	public struct Float4
	{
		public float X;
		public float Y;
		public float Z;
		public float W;
	}
}
