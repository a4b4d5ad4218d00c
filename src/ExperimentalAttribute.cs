namespace RenderStack
{
	/// <summary>
	/// Marks a class whose surface may still change.
	/// </summary>
	public class ExperimentalAttribute : System.Attribute
	{
	}
}
