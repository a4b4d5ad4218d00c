using System;

using RenderStack;
using Xunit;

public class NinePatchTests : GLTest
{
	[Fact]
	public void PlacedGridHasFixedBorders()
	{
		NinePatch ninePatch = new NinePatch("ninepatch.png");
		Assert.Equal(100, ninePatch.Texture.Width);

		// nine quads, row r and column c from the vertex below-left at 4r+c, each two triangles
		uint[] indices = ReadBack<uint>(ninePatch.Mesh.IndexBuffer(MeshMode.PolygonFill));
		Assert.Equal(54, indices.Length);
		for (uint quad = 0; quad < 9; quad++)
		{
			uint d = quad / 3 * 4 + quad % 3;
			Assert.Equal(new uint[] { d + 4, d + 5, d + 1, d + 4, d + 1, d }, new ArraySegment<uint>(indices, (int)quad * 6, 6));
		}

		ninePatch.Place(10, 20, 0, 200, 100);
		float[] x = { 10, 40, 180, 210 };
		float[] y = { 20, 50, 90, 120 };
		// v is u read from the top row down
		float[] u = { 0, 0.3f, 0.7f, 1 };
		float[] vertices = ReadBack<float>(ninePatch.Mesh.VertexBuffer);
		Assert.Equal(16 * 5, vertices.Length);
		for (int j = 0; j < 4; j++)
		{
			for (int i = 0; i < 4; i++)
			{
				float[] expected = { x[i], y[j], 0, u[i], u[3 - j] };
				for (int k = 0; k < 5; k++)
				{
					Assert.Equal(expected[k], vertices[(j * 4 + i) * 5 + k], 4);
				}
			}
		}
	}
}
