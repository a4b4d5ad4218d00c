/*
 * Together with an index, picks an attribute out of a VertexFormat.
 */
namespace RenderStack
{
	public enum VertexUsage
	{
		Position,
		Normal,
		TexCoord
	}
}
