/*
 * Uploads matrix and float-vector uniforms to the currently bound GL program by pinning the
 * value's first float and passing that pointer to GL. The array overloads pass the array length as
 * the uniform count, so elements must lie contiguously as packed floats, and an empty array throws
 * on value[0]. Matrices are passed with transpose false.
 */
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

namespace RenderStack
{
	public static class GLExt
	{
		public static void Uniform(int location, ref Matrix4[] value)
		{
			unsafe
			{
				// Pinning stops the garbage collector from moving the array while GL reads through
				// the pointer.
				fixed(float* p = &value[0]._00)
				{
					GL.UniformMatrix4(location, value.Length, false, p);
				}
			}
		}

		public static void Uniform(int location, ref Matrix4 value)
		{
			unsafe
			{
				fixed(float* p = &value._00)
				{
					GL.UniformMatrix4(location, 1, false, p);
				}
			}
		}

		public static void Uniform(int location, ref Float4[] value)
		{
			unsafe
			{
				fixed(float* p = &value[0].X)
				{
					GL.Uniform4(location, value.Length, p);
				}
			}
		}

		public static void Uniform(int location, ref Float4 value)
		{
			unsafe
			{
				fixed(float* p = &value.X)
				{
					GL.Uniform4(location, 1, p);
				}
			}
		}

		public static void Uniform(int location, ref Float3[] value)
		{
			unsafe
			{
				fixed(float* p = &value[0].X)
				{
					GL.Uniform3(location, value.Length, p);
				}
			}
		}

		public static void Uniform(int location, ref Float3 value)
		{
			unsafe
			{
				fixed(float* p = &value.X)
				{
					GL.Uniform3(location, 1, p);
				}
			}
		}

		public static void Uniform(int location, ref Float2[] value)
		{
			unsafe
			{
				fixed(float* p = &value[0].X)
				{
					GL.Uniform2(location, value.Length, p);
				}
			}
		}

		public static void Uniform(int location, ref Float2 value)
		{
			unsafe
			{
				fixed(float* p = &value.X)
				{
					GL.Uniform2(location, 1, p);
				}
			}
		}
	}
}
