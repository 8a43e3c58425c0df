// Stand-in for the console's GPU (Sce.PlayStation.Core.Graphics): a 960x544 screen, textures and
// frame buffers that know their sizes, and shaders that know their uniforms and the values set to
// them. Nothing is drawn; the engine stand-in prints each draw made with a shader.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Sce.PlayStation.Core.Graphics
{
	public enum PixelFormat { Rgba }

	public enum PixelBufferOption { None, Renderable }

	public enum TextureFilterMode { Linear }

	public enum TextureWrapMode { ClampToEdge }

	public class Texture2D
	{
		public int Width { get; private set; }
		public int Height { get; private set; }

		public Texture2D(int width, int height, bool mipmap, PixelFormat format, PixelBufferOption option = PixelBufferOption.None)
		{
			Width = width;
			Height = height;
		}

		public void SetFilter(TextureFilterMode mode) { }

		public void SetWrap(TextureWrapMode mode) { }
	}

	public class DepthBuffer { }

	public class FrameBuffer
	{
		public int Width { get; private set; }
		public int Height { get; private set; }

		public void SetColorTarget(Texture2D texture, int level)
		{
			Width = texture.Width;
			Height = texture.Height;
		}

		public void SetDepthTarget(DepthBuffer buffer) { }
	}

	public class GraphicsContext
	{
		FrameBuffer current;

		public FrameBuffer Screen { get; private set; }

		public GraphicsContext()
		{
			Screen = new FrameBuffer();
			Screen.SetColorTarget(new Texture2D(960, 544, false, PixelFormat.Rgba), 0);
			current = Screen;
		}

		public FrameBuffer GetFrameBuffer()
		{
			return current;
		}

		public void SetFrameBuffer(FrameBuffer buffer)
		{
			current = buffer;
		}

		public void SetViewport(int x, int y, int width, int height) { }

		public void SetClearColor(float r, float g, float b, float a) { }

		public void Clear() { }

		public void SwapBuffers() { }
	}

	/// <summary>
	/// Reads the uniform names from the Cg sources (.vcg, .fcg) beside the .cgx path, "/Application/"
	/// being the program's folder; a name the shader lacks has index -1 and is never set.
	/// </summary>
	public class ShaderProgram
	{
		List<string> names = new List<string>();
		string[] values;

		public ShaderProgram(string fileName)
		{
			string path = Path.Combine(AppContext.BaseDirectory, fileName.Replace("/Application/", ""));
			foreach (string extension in new[] { ".vcg", ".fcg" })
				foreach (Match match in Regex.Matches(File.ReadAllText(Path.ChangeExtension(path, extension)), @"\buniform\s+\w+\s+(\w+)"))
					if (!names.Contains(match.Groups[1].Value))
						names.Add(match.Groups[1].Value);
			values = new string[names.Count];
		}

		public int FindUniform(string name)
		{
			return names.IndexOf(name);
		}

		public void SetUniformValue(int index, int value)
		{
			Set(index, value.ToString(CultureInfo.InvariantCulture));
		}

		public void SetUniformValue(int index, ref Vector2 value)
		{
			Set(index, Format(value.X, value.Y));
		}

		public void SetUniformValue(int index, ref Vector3 value)
		{
			Set(index, Format(value.X, value.Y, value.Z));
		}

		void Set(int index, string value)
		{
			if (index >= 0)
				values[index] = value;
		}

		static string Format(params float[] components)
		{
			return "(" + string.Join(", ", components.Select(c => c.ToString(CultureInfo.InvariantCulture))) + ")";
		}

		/// <summary>
		/// " Name=value" for each uniform that has been set, in the order the shader declares them.
		/// </summary>
		internal string SetUniforms()
		{
			return string.Concat(names.Select((name, i) => values[i] == null ? "" : " " + name + "=" + values[i]));
		}
	}
}
