/*
 * Represents one cached tile of the fractal at a given detail level and index, owning a 128-pixel
 * render target. Render fills the texture with the fractal region the tile covers, and Draw places
 * it on screen scaled against the zoom of the navigator's map. Initialize resets its flags so that
 * a pooled tile is rendered again.
 */
using System;
using PixelEngine;
using Microsoft.Xna.Framework;

namespace Fract
{
	public class FractalMapTile : IInitializable
	{
		/// <summary>
		/// Dictionary key for the cache; level 2, tile (-3, 5) gives "2--3-5".
		/// </summary>
		public static string GetHashString( int zoom, int tileX, int tileY )
		{
			return zoom + "-" + tileX + "-" + tileY;
		}

		public int Zoom { get; set; }
		public int TileX { get; set; }
		public int TileY { get; set; }
		public bool Rendered { get; private set; }
		public bool Needed { get; set; }
		public string HashString { get { return GetHashString( Zoom, TileX, TileY ); } }

		public FractalMapTile()
		{
			renderTarget = new FractalRenderTarget( FractalMap.TileSize, FractalMap.TileSize );
		}

		public void Initialize()
		{
			Rendered = false;
			Needed = false;
		}

		public void Render( FractalRenderer renderer, Vector2 julia )
		{
			float zoom = (float)Math.Pow( 2, Zoom );

			Vector2 tilePosFractal = new Vector2( TileX * FractalMap.FractalTileSize / zoom,
				TileY * FractalMap.FractalTileSize / zoom );
			renderer.Render( renderTarget, julia, tilePosFractal, new Vector2( FractalMap.FractalTileSize / zoom ) );

			Rendered = true;

			// The map zoom at which this tile shows at its native 128 px; level 1 gives 10 / 2 =
			// 5.
			actualZoom = FractalMap.MaxZoom / (float)Math.Pow( 2, Zoom );
		}

		float actualZoom;
		int visibleFrames = 0;
		public void Draw()
		{
			visibleFrames++;

			float alpha = 1f;

			FractalNavigator instance = FractalNavigator.Instance;
			// Level 1 (actualZoom 5) viewed at Zoom 2.5 gives scale 2, so tile X = 3 is drawn at
			// 768 px and twice as large.
			float relativeScale = actualZoom / instance.Map.Zoom;
			renderTarget.Draw( TileX * FractalMap.TileSize * relativeScale,
				TileY * FractalMap.TileSize * relativeScale,
				1f / ( Zoom + 2 ),
				new PixColor( 1f, 1f, 1f, alpha ),
				relativeScale );
		}

		FractalRenderTarget renderTarget;
	}
}
