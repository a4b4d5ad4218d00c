using System.Drawing;
using System.Drawing.Imaging;

using OpenTK.Graphics.OpenGL;

namespace RenderStack
{
	/// <summary>
	/// A GL 2D texture holding one image.
	/// </summary>
	public class Texture
	{
		#region Attributes

		int textureObject;
		int width;
		int height;

		#endregion

		#region Properties

		// size in pixels
		public int Width { get { return width; } }
		public int Height { get { return height; } }

		#endregion

		#region Methods

		// constructor: uploads the image, leaving the texture bound
		public Texture(Image image)
		{
			Bitmap bitmap = image.Bitmap;
			width = bitmap.Width;
			height = bitmap.Height;

			textureObject = GL.GenTexture();
			GL.BindTexture(TextureTarget.Texture2D, textureObject);

			BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, width, height, 0, OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, data.Scan0);
			bitmap.UnlockBits(data);

			// There are no mipmaps, so the default minifying filter would leave it incomplete.
			GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear);
		}

		#endregion
	}
}
