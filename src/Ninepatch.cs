/*
 * Draws a texture stretched to a rectangle while keeping its border cells unstretched, using a 4x4
 * vertex grid split into nine quads. The constructor loads the image from res/, sets up a
 * position-plus-texcoord vertex format and writes the 54 fixed indices once. Place then rewrites
 * all 16 vertices for a given origin and size, so it has to run before the mesh holds any vertices
 * to draw.
 */
using System;

using OpenTK.Graphics.OpenGL;

namespace RenderStack
{
	/// <summary>
	/// Ninepatch is used a texture stretcher that don't stretch the border
	/// </summary>
	[Experimental]
	public class NinePatch
	{
		private Texture texture;
		private Mesh mesh;

		public Texture Texture { get { return texture; } }
		public Mesh Mesh { get { return mesh; } }

		public NinePatch(string ninepatchFile)
		{
			Image image = new Image("res/" + ninepatchFile);
			texture = new Texture(image);

			mesh = new Mesh(BufferUsageHint.DynamicDraw);
			mesh.VertexBuffer.VertexFormat.Add(new Attribute(VertexUsage.Position, VertexAttribPointerType.Float, 0, 3));
			mesh.VertexBuffer.VertexFormat.Add(new Attribute(VertexUsage.TexCoord, VertexAttribPointerType.Float, 0, 2));
			
			mesh.FindOrCreateIndexBuffer(MeshMode.PolygonFill, BufferTarget.ElementArrayBuffer, BufferUsageHint.DynamicDraw, DrawElementsType.UnsignedInt, BeginMode.Triangles);

			Buffer indexBuffer = mesh.IndexBuffer(MeshMode.PolygonFill);

			// Vertex k sits at column k % 4 and row k / 4 of the grid Place writes, so Quad(4, 5,
			// 1, 0) covers the bottom-left cell.
			indexBuffer.BeginEdit();

			// bottom row
			indexBuffer.Quad(4, 5, 1, 0);
			// Each Quad writes six indices without moving the cursor, so the cursor is stepped by
			// 6 by hand.
			indexBuffer.CurrentIndex += 6;
			indexBuffer.Quad(5, 6, 2, 1);
			indexBuffer.CurrentIndex += 6;
			indexBuffer.Quad(6, 7, 3, 2);
			indexBuffer.CurrentIndex += 6;
			
			// middle row
			indexBuffer.Quad(8, 9, 5, 4);
			indexBuffer.CurrentIndex += 6;
			indexBuffer.Quad(9, 10, 6, 5);
			indexBuffer.CurrentIndex += 6;
			indexBuffer.Quad(10, 11, 7, 6);
			indexBuffer.CurrentIndex += 6;

			// up rows
			indexBuffer.Quad(12, 13, 9, 8);
			indexBuffer.CurrentIndex += 6;
			indexBuffer.Quad(13, 14, 10, 9);
			indexBuffer.CurrentIndex += 6;
			indexBuffer.Quad(14, 15, 11, 10);
			indexBuffer.CurrentIndex += 6;

			// commit
			indexBuffer.EndEdit();
		}

		public void Place(float x0, float y0, float z0, float width, float height)
		{

			Buffer buffer = mesh.VertexBuffer;
			Attribute positionAttribute = buffer.VertexFormat.FindAttribute(VertexUsage.Position, 0);
			Attribute texCoordAttribute = buffer.VertexFormat.FindAttribute(VertexUsage.TexCoord, 0);

			buffer.BeginEdit();

			// The border is 30% of the texture in UV and 0.3 times texture.Width or Height in
			// position units; for example, x0 0, width 200 and texture width 64 give x = 0, 19.2,
			// 180.8, 200. A width below 0.6 times texture.Width makes the inner columns cross.
			float border = 0.30f;
			float[] u = new float[] { 0, border, (1 - border), 1 };
			float[] x = new float[] {x0, x0 + border * texture.Width, x0 + width - border * texture.Width, x0 + width};

			float[] v = new float[] { 0, border, (1 - border), 1 };
			float[] y = new float[] {y0, y0 + border * texture.Height, y0 + height - border * texture.Height, y0 + height};
			
			
			for(int j = 0; j < 4; j++)
			{
				for (int i = 0; i < 4; i++)
				{
					buffer.Set(positionAttribute, x[i], y[j], z0);
					// v is read reversed, so the row at y0 gets v = 1 and the top row gets v = 0.
					buffer.Set(texCoordAttribute, u[i], v[3 - j]);

					buffer.CurrentIndex++;
				}
			}

			buffer.EndEdit();
		}
	}
}
