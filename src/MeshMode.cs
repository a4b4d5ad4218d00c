/*
 * Keys the index buffers a Mesh holds, one buffer per mode.
 */
namespace RenderStack
{
	public enum MeshMode
	{
		PolygonFill
	}
}
