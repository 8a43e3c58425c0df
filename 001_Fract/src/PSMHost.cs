using PixelEngine;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;

namespace Fract
{
	/// <summary>
	/// Hosts the game on the device: its screen gives the game's size, and each Update runs one
	/// frame of 1/60 s.
	/// </summary>
	public class PSMHost : IGameHost
	{
		const float FrameSeconds = 1f / 60f;

		PixGame game;
		SpriteBatch imageBatch;

		public GraphicsContext GraphicsContext { get; private set; }

		public int ScreenWidth { get { return GraphicsContext.Screen.Width; } }
		public int ScreenHeight { get { return GraphicsContext.Screen.Height; } }

		public PSMHost()
		{
			GraphicsContext = new GraphicsContext();
			imageBatch = new SpriteBatch(GraphicsContext, null);
		}

		/// <summary>
		/// Hands the game this host, then loads its content.
		/// </summary>
		public void StartGame(PixGame game)
		{
			this.game = game;
			game.GameHost = this;
			game.LoadContent();
		}

		public void ClearScreen(PixColor color)
		{
			GraphicsContext.SetClearColor(color.R, color.G, color.B, color.A);
			GraphicsContext.Clear();
		}

		public void BeginDrawImages(bool blend)
		{
			imageBatch.Begin(blend);
		}

		public void EndDrawImages()
		{
			imageBatch.End();
		}

		public void Update()
		{
			PixGameBase.InputManager.Update(GamePad.GetData(0), Touch.GetData(0), FrameSeconds);
			game.Update(FrameSeconds);
			game.Draw();
			GraphicsContext.SwapBuffers();
		}
	}
}
