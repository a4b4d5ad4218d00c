/*
 * Checks that each GLExt.Uniform overload, for single values and arrays of Matrix4, Float4, Float3
 * and Float2, sends every float to its uniform in field order. Make fills each struct with the
 * next running numbers, so reading all uniforms back in the order they were made must give 1, 2, 3
 * and so on without a gap.
 */
using System.Runtime.InteropServices;

using OpenTK.Graphics.OpenGL;
using RenderStack;
using Xunit;

public class GLExtTests : GLTest
{
	// Every uniform takes part in the result, so the compiler keeps all of them.
	const string Source = @"#version 330
uniform mat4 ms[2];
uniform mat4 m;
uniform vec4 f4s[2];
uniform vec4 f4;
uniform vec3 f3s[2];
uniform vec3 f3;
uniform vec2 f2s[2];
uniform vec2 f2;
void main()
{
	gl_Position = ms[0] * ms[1] * m * (f4s[0] + f4s[1] + f4 + vec4(f3s[0] + f3s[1] + f3, f2.x) + vec4(f2s[0], f2s[1]));
}";

	/// <summary>
	/// Shared counter for Make; it ends one past the last number handed out.
	/// </summary>
	float next = 1;

	// A struct whose packed floats are the next numbers, in the order they lie.
	T Make<T>()
	{
		// Float count of the struct: 16 for Matrix4, 3 for Float3.
		float[] values = new float[Marshal.SizeOf(typeof(T)) / sizeof(float)];
		for (int i = 0; i < values.Length; i++) values[i] = next++;
		// Pinned so the array stays put while PtrToStructure copies from its address.
		GCHandle handle = GCHandle.Alloc(values, GCHandleType.Pinned);
		T value = (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
		handle.Free();
		return value;
	}

	[Fact]
	public void EveryOverloadReachesTheShader()
	{
		int shader = GL.CreateShader(ShaderType.VertexShader);
		GL.ShaderSource(shader, Source);
		GL.CompileShader(shader);
		int program = GL.CreateProgram();
		GL.AttachShader(program, shader);
		GL.LinkProgram(program);
		int linked;
		GL.GetProgram(program, GetProgramParameterName.LinkStatus, out linked);
		Assert.True(linked == 1, GL.GetShaderInfoLog(shader) + GL.GetProgramInfoLog(program));
		// GLExt.Uniform takes only a location, and GL uniform setters act on the program in use.
		GL.UseProgram(program);

		Matrix4[] ms = { Make<Matrix4>(), Make<Matrix4>() };
		GLExt.Uniform(GL.GetUniformLocation(program, "ms"), ref ms);
		Matrix4 m = Make<Matrix4>();
		GLExt.Uniform(GL.GetUniformLocation(program, "m"), ref m);
		Float4[] f4s = { Make<Float4>(), Make<Float4>() };
		GLExt.Uniform(GL.GetUniformLocation(program, "f4s"), ref f4s);
		Float4 f4 = Make<Float4>();
		GLExt.Uniform(GL.GetUniformLocation(program, "f4"), ref f4);
		Float3[] f3s = { Make<Float3>(), Make<Float3>() };
		GLExt.Uniform(GL.GetUniformLocation(program, "f3s"), ref f3s);
		Float3 f3 = Make<Float3>();
		GLExt.Uniform(GL.GetUniformLocation(program, "f3"), ref f3);
		Float2[] f2s = { Make<Float2>(), Make<Float2>() };
		GLExt.Uniform(GL.GetUniformLocation(program, "f2s"), ref f2s);
		Float2 f2 = Make<Float2>();
		GLExt.Uniform(GL.GetUniformLocation(program, "f2"), ref f2);

		// read back in the order the values were made
		float expected = 1;
		// Each name with the floats it holds; array elements are read one by one.
		var uniforms = new[] { ("ms[0]", 16), ("ms[1]", 16), ("m", 16), ("f4s[0]", 4), ("f4s[1]", 4), ("f4", 4), ("f3s[0]", 3), ("f3s[1]", 3), ("f3", 3), ("f2s[0]", 2), ("f2s[1]", 2), ("f2", 2) };
		foreach (var (name, size) in uniforms)
		{
			// Sixteen floats fit the largest, a mat4.
			float[] actual = new float[16];
			GL.GetUniform(program, GL.GetUniformLocation(program, name), actual);
			for (int i = 0; i < size; i++)
			{
				Assert.Equal(expected++, actual[i]);
			}
		}
		// Worked: 75 floats were made, so both counters end at 76 and none was skipped.
		Assert.Equal(next, expected);
	}
}
