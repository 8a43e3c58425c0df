/*
 * Keeps a cache of fixed-size fractal tiles at several detail levels and decides each frame which
 * ones the current view needs. Update marks the tiles covering the view at up to five levels,
 * creates missing ones within a per-frame budget and queues them; Render then draws the queued
 * tiles into their textures and empties the queue; Draw puts cached tiles on screen. Tiles are
 * keyed by level and index, and dropped tiles go back to a shared pool for reuse. Update must run
 * before Render so new tiles are queued, and Render clears the queue that limits how many tiles
 * the next Update may add.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PixelEngine;
using Microsoft.Xna.Framework;

namespace Fract
{
	public class FractalMap
	{
		/// <summary>
		/// Pixel edge of each tile texture.
		/// </summary>
		public const int TileSize = 128;
		public const float MaxZoom = 10f;

		protected Dictionary<string, FractalMapTile> tiles = new Dictionary<string, FractalMapTile>();
		/// <summary>
		/// Removed tiles are returned here and handed out again instead of allocating new render
		/// targets.
		/// </summary>
		protected ObjectPool<FractalMapTile> tilePool = new ObjectPool<FractalMapTile>();
		/// <summary>
		/// Tiles created but not yet rendered; its length is what the per-frame budget in
		/// RequireTile checks.
		/// </summary>
		protected Queue<FractalMapTile> toRender = new Queue<FractalMapTile>();

		protected int maxTiles = 0;

		public static float FractalTileSize { get; private set; }
		/// <summary>
		/// Runs on first use of the class, so PixGame.Instance must already exist. With a shorter
		/// screen side of 512, 512 / 128 = 4 tiles span it, giving 10 / 4 = 2.5 fractal units per
		/// level-0 tile.
		/// </summary>
		static FractalMap()
		{
			float screenSize = Math.Min( PixGame.Instance.ScreenWidth, PixGame.Instance.ScreenHeight );
			FractalTileSize = MaxZoom / ( screenSize / TileSize );
		}

		public Vector2 Center { get; set; }
		public float Zoom { get; set; }
		public Vector2 Julia { get; set; }
		public int NumTilesPerFrame { get; set; }
		public bool ForceTopLevel { get; set; }

		public int MaxFullyRenderedLevel { get; set; }

		public FractalMap()
		{
			NumTilesPerFrame = 1;
		}

		/// <summary>
		/// Pixels per fractal unit work out to the shorter screen side divided by Zoom; with
		/// FractalTileSize 2.5, a unit is 51.2 px at Zoom 10 and 102.4 px at Zoom 5. Zoom must be
		/// nonzero.
		/// </summary>
		public Vector2 FractalToScreen( Vector2 fractalCoords )
		{
			// Normalize
			Vector2 screenPos = fractalCoords * ( TileSize / FractalTileSize );

			// Scale by zoom
			screenPos *= MaxZoom / Zoom;

			return screenPos;
		}

		/// <summary>
		/// Exact inverse of FractalToScreen, undoing the zoom scale and then the normalization.
		/// </summary>
		public Vector2 ScreenToFractal( Vector2 screenCoords )
		{
			// Scale by zoom
			screenCoords /= MaxZoom / Zoom;

			// Unnormalize
			Vector2 fractalCoords = screenCoords / ( TileSize / FractalTileSize );

			return fractalCoords;
		}

		public void ClearCache()
		{
			foreach( var tile in tiles.Values )
			{
				tilePool.ReleaseObject( tile );
			}
			tiles.Clear();
		}

		/// <summary>
		/// Clears every Needed flag, requires the tiles covering the view at each level, then
		/// evicts whatever was not marked.
		/// </summary>
		public void Update()
		{
			MaxFullyRenderedLevel = -1;

			bool updateMaxTiles = tiles.Count > maxTiles;
			if( updateMaxTiles ) maxTiles = tiles.Count;
			foreach( var tile in tiles.Values )
			{
				tile.Needed = false;
			}

			// The finest level is the base-2 log of how far in the view is zoomed, rounded up.
			// Zoom 2.5 gives log2(4) = 2, so levels -2 to 2 are tried and only 0, 1 and 2 are
			// used; Zoom 3 gives log2(3.33) ≈ 1.74, which also rounds up to 2.
			float zoomAmount = (float)Math.Log( MaxZoom / Zoom, 2 );
			int topZoomLevel = (int)Math.Ceiling( zoomAmount );

			// Only the coarsest level in use gets the wider 1.5 margin; every level after it uses
			// 1.
			float padding = 1.5f;
			for( int zoom = topZoomLevel - 4; zoom <= topZoomLevel; ++zoom )
			{
				if( zoom >= 0 )
				{
					// Clears the flag before the call, so forcing applies only to levels below the
					// two finest and lasts for one Update.
					if( zoom >= topZoomLevel - 1 ) ForceTopLevel = false;
					bool didRender = RequireZoomLevel( zoom, ForceTopLevel, padding );
					if( didRender )
					{
						// Ends up as the finest level whose every tile was present or queued; it
						// stays -1 when none were.
						MaxFullyRenderedLevel = zoom;
					}

					padding = 1f;
				}
			}

			// Remove unnecessary blocks not rendered this frame.
			foreach( var tile in tiles.Values )
			{
				if( !tile.Needed )
				{
					toRemove.Add( tile );
				}
			}
			foreach( var tile in toRemove )
			{
				tiles.Remove( tile.HashString );
				tilePool.ReleaseObject( tile );
			}
			toRemove.Clear();
		}

		List<FractalMapTile> toRemove = new List<FractalMapTile>();

		protected bool RequireZoomLevel( int zoomLevel, bool forceAll, float padding )
		{
			bool allRenderedAndInRange = true;

			Vector2 renderDimensions = new Vector2( PixGameBase.Instance.ScreenWidth, PixGameBase.Instance.ScreenHeight );
			// Divides by the shorter side so that side becomes 1: a 960×544 screen gives (1.765,
			// 1), which is then widened by padding.
			renderDimensions = renderDimensions / Math.Min( PixGameBase.Instance.ScreenWidth, PixGameBase.Instance.ScreenHeight );
			renderDimensions *= padding;

			// The covered region is centred on Center and measures Zoom fractal units along the
			// shorter screen side.
			Vector2 topLeft = Center - 0.5f * renderDimensions * Zoom;
			Vector2 bottomRight = topLeft + renderDimensions * Zoom;

			float tileSize = FractalTileSize / (float)Math.Pow( 2, zoomLevel );

			// Converts the region to tile indices at this level, where tiles halve in size with
			// each level.
			topLeft /= tileSize;
			bottomRight /= tileSize;

			topLeft = new Vector2( (float)Math.Floor( topLeft.X ), (float)Math.Floor( topLeft.Y ) );

			// Indices run from the floored corner up to, but not including, the unfloored far
			// edge, so partly covered tiles at both ends are included.
			for( int tileX = (int)topLeft.X; tileX < bottomRight.X; ++tileX )
			{
				for( int tileY = (int)topLeft.Y; tileY < bottomRight.Y; ++tileY )
				{
					bool added = RequireTile( zoomLevel, tileX, tileY, forceAll );
					if( !added )
					{
						allRenderedAndInRange = false;
					}
				}
			}

			return allRenderedAndInRange;
		}

		/// <summary>
		/// Returns false only when a missing tile could not be created, which is what keeps the
		/// level from counting as fully rendered.
		/// </summary>
		protected bool RequireTile( int zoom, int tileX, int tileY, bool force )
		{
			FractalMapTile tile = GetTile( zoom, tileX, tileY );
			if( tile != null )
			{
				tile.Needed = true;
				return true;
			}

			// At most NumTilesPerFrame tiles wait in the queue unless forced; since Render empties
			// the queue, this caps how many new tiles each Update adds.
			bool canMake = toRender.Count < NumTilesPerFrame || force;
			if( !canMake )
			{
				return false;
			}

			if( tile == null )
			{
				tile = tilePool.ObtainObject();

				tile.Zoom = zoom;
				tile.TileX = tileX;
				tile.TileY = tileY;

				tiles[tile.HashString] = tile;
			}

			tile.Needed = true;
			// A tile obtained from the pool starts with Rendered false, so it is always queued
			// here.
			if( !tile.Rendered )
			{
				toRender.Enqueue( tile );
			}

			return true;
		}

		protected FractalMapTile GetTile( int zoom, int tileX, int tileY )
		{
			FractalMapTile tile = null;
			tiles.TryGetValue( FractalMapTile.GetHashString( zoom, tileX, tileY ), out tile );
			return tile;
		}

		public void Render( FractalRenderer renderer )
		{
			while( toRender.Count > 0 )
			{
				var tile = toRender.Dequeue();
				tile.Render( renderer, Julia );
			}
		}

		/// <summary>
		/// Tiles coarser than the finest fully covered level are hidden; when that level is -1,
		/// every rendered tile is drawn.
		/// </summary>
		public void Draw()
		{
			foreach( var tile in tiles.Values )
			{
				if( tile.Rendered && tile.Zoom >= MaxFullyRenderedLevel )
					tile.Draw();
			}
		}
	}
}
