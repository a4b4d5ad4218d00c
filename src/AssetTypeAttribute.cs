namespace RenderStack
{
	/// <summary>
	/// Marks a class as an asset type. Attribute in this namespace is the vertex attribute, so
	/// this derives from System.Attribute.
	/// </summary>
	public class AssetTypeAttribute : System.Attribute
	{
	}
}
