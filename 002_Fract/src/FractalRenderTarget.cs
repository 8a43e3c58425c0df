/*
 * Holds an RGBA texture that can be rendered into, wrapped as a PixImage so its contents can be
 * drawn through the current PixScene. The constructor builds both, and the two draw methods differ
 * only in the scene call used and in scale.
 */
using PixelEngine;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;

namespace Fract
{
	public class FractalRenderTarget
	{
		Sce.PlayStation.Core.Graphics.Texture2D renderTarget;

		PixelEngine.PixImage renderImage;

		/// <summary>
		/// Width and Height are read from the wrapped image that the constructor sets up.
		/// </summary>
		public int Width {
			get {
				return renderImage.Width;
			}
		}

		public int Height {
			get {
				return renderImage.Height;
			}
		}

		public Sce.PlayStation.Core.Graphics.Texture2D RenderTarget {
			get {
				return renderTarget;
			}
			private set {
				renderTarget = value;
			}
		}

		public FractalRenderTarget (int width, int height)
		{
			// The false argument requests no mipmaps, and the Renderable option lets the texture
			// be used as a render target.
			RenderTarget = new Sce.PlayStation.Core.Graphics.Texture2D (
				width, height, false,
				Sce.PlayStation.Core.Graphics.PixelFormat.Rgba,
				Sce.PlayStation.Core.Graphics.PixelBufferOption.Renderable
			);
			RenderTarget.SetFilter (Sce.PlayStation.Core.Graphics.TextureFilterMode.Linear);
			RenderTarget.SetWrap (Sce.PlayStation.Core.Graphics.TextureWrapMode.ClampToEdge);

			// The image wraps this same texture, so drawing it shows whatever was last rendered
			// into RenderTarget.
			renderImage = new PixImage (RenderTarget);
		}

		/// <summary>
		/// Scale is enlarged by 0.7%, so 2 becomes 2.014. The cast throws if the current scene is
		/// not a PixScene.
		/// </summary>
		public void Draw (float xOffset, float yOffset, float depth, PixelEngine.PixColor color, float scale) {
			
			((PixelEngine.PixScene)PixelEngine.PixGame.Instance.Scene).DrawImage (renderImage, xOffset, yOffset, depth,
				color, scale * 1.007f);
			
		}

		/// <summary>
		/// Unlike Draw, this passes scale on unchanged.
		/// </summary>
		public void DrawAbsolute (float xOffset, float yOffset, float depth, PixelEngine.PixColor color, float scale) {
			
			((PixelEngine.PixScene)PixelEngine.PixGame.Instance.Scene).DrawImageAbsolute (renderImage, xOffset, yOffset, depth,
				color, scale);
			
		}
	}
}
