namespace RenderStack
{
	/// <summary>
	/// Packed floats; GLExt pins X and sends Y and Z with it.
	/// </summary>
	public struct Float3
	{
		public float X;
		public float Y;
		public float Z;
	}
}
