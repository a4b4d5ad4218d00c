using System.Drawing;

namespace RenderStack
{
	/// <summary>
	/// An image file loaded into a bitmap.
	/// </summary>
	public class Image
	{
		Bitmap bitmap;

		public Bitmap Bitmap { get { return bitmap; } }

		// constructor
		public Image(string path)
		{
			bitmap = new Bitmap(path);
		}
	}
}
