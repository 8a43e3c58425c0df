/*
 * Starts the game: on LoadContent it restores saved fractal presets or falls back to the built-in
 * ones, then loads the sprite sheet, font, sounds and button mappings, creates the shared
 * renderer, registers three game states and enters the first. Other code reaches these through the
 * static Instance and the Renderer property. Update and Draw only pass through to the base class.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PixelEngine;
using Microsoft.Xna.Framework; 
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Audio;

namespace Fract
{
	public class FractGame : PixGame
	{
		/// <summary>
		/// Casts the base singleton with "as", so this is null when the running game is not a
		/// FractGame.
		/// </summary>
		public static FractGame Instance
		{
			get
			{
				return PixGame.Instance as FractGame;
			}
		}

		public FractalRenderer Renderer { get; private set; }

		public FractGame( int width, int height, bool supportsTouch )
			: base( width, height )
		{
			PixGameBase.SupportsTouch = supportsTouch;
		}

		public override void LoadContent()
		{
			base.LoadContent();

			List<FractalPreset> list = null;
			// Any failure to read or cast the saved list is swallowed, leaving list null so the
			// defaults are used instead.
			try { list = (List<FractalPreset>)PixGame.Instance.ReadSaveData( "Presets", typeof( List<FractalPreset> ) ); }
			catch { }
			if( list == null )
			{
				// Defaults are only added when nothing was loaded; a loaded list replaces Presets
				// as a whole.
				FractalPreset.AddDefaultPresets();
			}
			else
			{
				FractalPreset.Presets = list;
			}

			DefaultImagePath = System.IO.Path.Combine( "Textures", "SpriteSheet" );
			// The manifest path is built from DefaultImagePath, so that must be set first.
			ImageManifest imageManifest = DeserializeXml( System.IO.Path.Combine( DefaultImagePath, "ImageManifest.xml" ), typeof( ImageManifest ) ) as ImageManifest;
			LoadImageManifest( imageManifest );

			PixGameBase.InputManager.SetButtonImage( GamePadButtons.Cross, GetImage( "ButtonCross" ) );
			PixGameBase.InputManager.SetButtonImage( GamePadButtons.Circle, GetImage( "ButtonCircle" ) );
			PixGameBase.InputManager.SetButtonImage( GamePadButtons.Square, GetImage( "ButtonSquare" ) );
			PixGameBase.InputManager.SetButtonImage( GamePadButtons.Triangle, GetImage( "ButtonTriangle" ) );

			DefaultFont = AddFont( "MainFont-1" );
			// Tightens the default letter spacing by two units for every string drawn in the
			// default font.
			DefaultFont.Spacing -= 2f;

			PixUI.DefaultPressedNinePatch = GetImage( "ButtonPressed" );
			PixUI.DefaultUnpressedNinePatch = GetImage( "ButtonUnpressed" );

			float textWidth = 0f, textHeight = 0f;
			// Measuring "Yy" gives a height that covers both a tall capital and a descender, so
			// button padding scales with the font; a 20-unit height gives 15 horizontal and 12
			// vertical padding.
			DefaultFont.MeasureString( new StringBuilder( "Yy" ), ref textWidth, ref textHeight );
			TextTouchButton.DefaultTextHorizontalPadding = textHeight * 0.75f;
			TextTouchButton.DefaultTextVerticalPadding = textHeight * 0.6f;

			AddSound( "MenuSelect" );
			AddSound( "MenuMove" );
			AddSound( "MenuBack" );
			AddSound( "Swipe" );
			AddSound( "Static" );
			AddSound( "GlassBreak" );

			PixGameBase.InputManager.AddDefaultMappings();

			// ShowMenu fires on any of four buttons.
			PixGameBase.InputManager.AddMapping( "ShowMenu", new ButtonMapping(
				GamePadButtons.Start, GamePadButtons.Select, GamePadButtons.Circle, GamePadButtons.Cross ) );

			// Triangle backs three separate action names and Square backs two; each name is its
			// own mapping on the same button.
			PixGameBase.InputManager.AddMapping( "ToggleDetails", new ButtonMapping(
				GamePadButtons.Triangle ) );

			PixGameBase.InputManager.AddMapping( "ShowAbout", new ButtonMapping(
				GamePadButtons.Triangle ) );

			PixGameBase.InputManager.AddMapping( "VisitWebsite", new ButtonMapping(
				GamePadButtons.Triangle ) );

			PixGameBase.InputManager.AddMapping( "ShowMoreGames", new ButtonMapping(
				GamePadButtons.Square ) );

			PixGameBase.InputManager.AddMapping( "ModifySeed", new ButtonMapping(
				GamePadButtons.Square ) );

			PixGameBase.InputManager.AddMapping( "ToggleFullRender", new ButtonMapping(
				GamePadButtons.R ) );

			// Created before any state is registered or set, so it exists by the time the first
			// state runs.
			Renderer = new FractalRenderer();

			AddGameState( "BrarafenLogo", new BrarafenLogoState( "MainMenu", 6 ) );
			AddGameState( "MainMenu", new MainMenu() );
			AddGameState( "FractalNavigator", new FractalNavigator() );
			// Only the first state is entered here; the other two are registered by name.
			SetGameState( "BrarafenLogo" );
		}

		public override void Update( float secondsElapsed )
		{
			base.Update( secondsElapsed );
		}

		public override void Draw()
		{
			base.Draw();
		}
	}
}
