namespace RenderStack
{
	/// <summary>
	/// 16 packed floats, _00 to _33 in this order; GLExt pins _00 and sends all of them with
	/// transpose false.
	/// </summary>
	public struct Matrix4
	{
		public float _00, _01, _02, _03;
		public float _10, _11, _12, _13;
		public float _20, _21, _22, _23;
		public float _30, _31, _32, _33;
	}
}
