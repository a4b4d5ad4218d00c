/*
 * Shares one small float tolerance, Epsilon, set to 0.000001.
 */
namespace RenderStack
{
	public static class Constants
	{
		public static float Epsilon = 0.000001f;
	}
}
