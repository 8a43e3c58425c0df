/*
 * Describes a saved view of the fractal: its centre, zoom, whether it uses a Julia seed, the seed
 * itself, a colour scale, and whether the user may delete it. A single static list holds every
 * preset; FractGame replaces it with the list read from save data under "Presets", or calls
 * AddDefaultPresets when nothing could be read. The class is marked as an XML root, which lets the
 * list be stored and read back through XML serialization.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using System.Xml.Serialization;

namespace Fract
{
	[XmlRoot()]
		public class FractalPreset
	{
		public Vector2 Center { get; set; }
		public float Zoom { get; set; }
		public bool IsJulia { get; set; }
		public Vector2 JuliaSeed { get; set; }
		public Vector3 ColorScale { get; set; }
		public bool CanBeDeleted { get; set; }

		/// <summary>
		/// Static and shared by all code; both loading and the defaults write into this one list.
		/// </summary>
		public static List<FractalPreset> Presets = new List<FractalPreset>();

		/// <summary>
		/// Appends eight presets without clearing the list, so calling it twice leaves duplicates.
		/// Three of them leave CanBeDeleted at its default of false; the other five set it to true.
		/// </summary>
		public static void AddDefaultPresets()
		{
			// JuliaSeed is left at its default here because IsJulia is false.
			Presets.Add( new FractalPreset()
				{
					Center = new Vector2( -0.5f, 0f ),
					Zoom = 2.5f,
					IsJulia = false,
					ColorScale = new Vector3( 4, 5, 6 ),
				} );

			Presets.Add( new FractalPreset()
				{
					Center = new Vector2( 0, 0 ),
					Zoom = 2f,
					IsJulia = true,
					JuliaSeed = new Vector2( -0.6859447f, 0.3209305f ),
					ColorScale = new Vector3( 4f, 5f, 6f ),
				} );

			Presets.Add( new FractalPreset()
				{
					Center = new Vector2( -0.02580571f, -0.2844571f ),
					Zoom = 0.37485024f,
					IsJulia = true,
					JuliaSeed = new Vector2( -0.7957958f, 0.1836345f ),
					ColorScale = new Vector3( 2.951587f, 1.624569f, 10.0F ),
					CanBeDeleted = true
				} );
			Presets.Add( new FractalPreset()
				{
					Center = new Vector2( -0.05506048f, -0.5879039f ),
					Zoom = 1.1435504f,
					IsJulia = true,
					JuliaSeed = new Vector2( 0.3874986f, -0.2569087f ),
					ColorScale = new Vector3( 10, 7.895221f, 1.169374f ),
					CanBeDeleted = true
				} );

			Presets.Add( new FractalPreset()
				{
					Center = new Vector2( -0.1766342f, 0.3197553f ),
					Zoom = 0.5704867f,
					IsJulia = true,
					JuliaSeed = new Vector2( -0.8642655f, 0.2482666f ),
					ColorScale = new Vector3( 3.084253f, 1.960527f, 9.984498f ),
					CanBeDeleted = true
				} );

			Presets.Add( new FractalPreset()
				{
					Center = new Vector2( -0.1766342f, 0.3197553f ),
					Zoom = 0.8371386f,
					IsJulia = true,
					JuliaSeed = new Vector2( -0.689814f, 0.3000804f ),
					ColorScale = new Vector3( 8.931819f, 0.9178389f, 6.060643f ),
					CanBeDeleted = true
				} );

			Presets.Add( new FractalPreset()
				{
					Center = new Vector2( -0.4875797f, 0.1214901f ),
					Zoom = 0.46659148f,
					IsJulia = true,
					JuliaSeed = new Vector2( -0.7377768f, 0.289578f ),
					ColorScale = new Vector3( 2, 1, 4 ),
				} );

			// Sets IsJulia false but still gives an explicit zero seed.
			Presets.Add( new FractalPreset()
				{
					Center = new Vector2( -1.407358f, 0.0002935745f ),
					Zoom = 0.04771351f,
					IsJulia = false,
					JuliaSeed = new Vector2( 0.0f, 0.0f ),
					ColorScale = new Vector3( 1.693411f, 1.217417f, 7.939198f ),
					CanBeDeleted = true,
				} );
		}
	}
}
