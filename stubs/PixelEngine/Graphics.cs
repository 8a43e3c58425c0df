// Stand-in for the studio's engine (PixelEngine): images, colours, fonts, scenes, the sprite batch
// and the object pool. Nothing is drawn; a draw made with a shader prints "draw WxH" with the
// size of the frame buffer drawn to and the uniforms set on the shader.
using System;
using System.Collections.Generic;
using System.Text;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;

namespace PixelEngine
{
	public class PixImage
	{
		public Texture2D Texture { get; private set; }
		public int Width { get; set; }
		public int Height { get; set; }

		public virtual int ActualWidth { get { return Texture.Width; } }
		public virtual int ActualHeight { get { return Texture.Height; } }

		public PixImage(Texture2D texture)
		{
			Texture = texture;
			Width = texture.Width;
			Height = texture.Height;
		}

		public PixImage(PixImage image) : this(image.Texture) { }
	}

	public struct PixColor
	{
		public static readonly PixColor Black = new PixColor(0, 0, 0, 1);
		public static readonly PixColor White = new PixColor(1, 1, 1, 1);
		public static readonly PixColor Yellow = new PixColor(1, 1, 0, 1);
		public static readonly PixColor Transparent = new PixColor(0, 0, 0, 0);

		public float R, G, B, A;

		public PixColor(float r, float g, float b, float a)
		{
			R = r;
			G = g;
			B = b;
			A = a;
		}

		/// <summary>
		/// Hue in degrees, saturation and value from 0 to 1.
		/// </summary>
		public static PixColor FromHSV(float hue, float saturation, float value)
		{
			Func<float, float> channel = n =>
			{
				float k = (n + hue / 60) % 6;
				return value - value * saturation * Math.Clamp(Math.Min(k, 4 - k), 0, 1);
			};
			return new PixColor(channel(5), channel(3), channel(1), 1);
		}
	}

	public class PixFont
	{
		Font font;

		public float Spacing { get; set; }

		public PixFont(Font font)
		{
			this.font = font;
		}

		public void MeasureString(StringBuilder text, ref float width, ref float height)
		{
			width = font.GetTextWidth(text.ToString()) + Spacing * Math.Max(text.Length - 1, 0);
			height = font.Size;
		}
	}

	public class SpriteBatch
	{
		GraphicsContext graphics;
		ShaderProgram shader;

		/// <summary>
		/// A null shader draws images as they are.
		/// </summary>
		public SpriteBatch(GraphicsContext graphics, ShaderProgram shader)
		{
			this.graphics = graphics;
			this.shader = shader;
		}

		public void Begin(bool blend) { }

		public void Draw(PixImage image, float x, float y, float depth, PixColor color, float scale)
		{
			if (shader != null)
			{
				FrameBuffer target = graphics.GetFrameBuffer();
				Console.WriteLine("draw " + target.Width + "x" + target.Height + shader.SetUniforms());
			}
		}

		public void End() { }
	}

	public class PixScene
	{
		public float CameraX { get; set; }
		public float CameraY { get; set; }

		/// <summary>
		/// Draws at a position in the scene, seen through its camera.
		/// </summary>
		public void DrawImage(PixImage image, float x, float y, float depth, PixColor color, float scale) { }

		/// <summary>
		/// Draws at a position on the screen.
		/// </summary>
		public void DrawImageAbsolute(PixImage image, float x, float y, float depth, PixColor color, float scale) { }
	}

	public class PixPixelScene : PixScene { }

	public interface IInitializable
	{
		void Initialize();
	}

	/// <summary>
	/// Reuses released objects; each obtained object is initialized first.
	/// </summary>
	public class ObjectPool<T> where T : IInitializable, new()
	{
		Stack<T> free = new Stack<T>();

		public T ObtainObject()
		{
			T item = free.Count > 0 ? free.Pop() : new T();
			item.Initialize();
			return item;
		}

		public void ReleaseObject(T item)
		{
			free.Push(item);
		}
	}
}
