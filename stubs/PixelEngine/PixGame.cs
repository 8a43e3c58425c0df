// Stand-in for the studio's engine (PixelEngine): the game with its states, content by name
// (images from the manifest, fonts, sounds), save data and the device's browser and store. Prints
// "state NAME" when the current state changes and "screen ..." after a frame whose texts changed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Sce.PlayStation.Core.Audio;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;

namespace PixelEngine
{
	/// <summary>
	/// What the game needs of the program that hosts it on a device.
	/// </summary>
	public interface IGameHost
	{
		GraphicsContext GraphicsContext { get; }
		void ClearScreen(PixColor color);
		void BeginDrawImages(bool blend);
		void EndDrawImages();
	}

	public class PixGameBase
	{
		public static PixGameBase Instance { get; private set; }
		public static bool SupportsTouch { get; set; }
		public static PixInputManager InputManager { get; private set; }

		public int ScreenWidth { get; private set; }
		public int ScreenHeight { get; private set; }

		public PixGameBase(int width, int height)
		{
			Instance = this;
			InputManager = new PixInputManager();
			ScreenWidth = width;
			ScreenHeight = height;
		}
	}

	public class PixGame : PixGameBase
	{
		public static new PixGame Instance { get { return PixGameBase.Instance as PixGame; } }
		public static float PixelScale = 1;

		public IGameHost GameHost { get; set; }
		public PixUI UserInterface { get; private set; }
		public PixImage SingleWhitePixelImage { get; private set; }
		public string DefaultImagePath { get; set; }
		public PixFont DefaultFont { get; set; }
		public float TotalSecondsElapsed { get; private set; }
		public PixScene Scene { get; private set; }
		public float CameraX { get { return Scene == null ? 0 : Scene.CameraX; } }
		public float CameraY { get { return Scene == null ? 0 : Scene.CameraY; } }

		Dictionary<string, PixImage> images = new Dictionary<string, PixImage>();
		Dictionary<string, Sound> sounds = new Dictionary<string, Sound>();
		Dictionary<string, GameState> states = new Dictionary<string, GameState>();
		Stack<string> stateStack = new Stack<string>();
		GameState state;
		string stateName;
		bool paused;
		string screen = "screen";

		public PixGame(int width, int height) : base(width, height)
		{
			UserInterface = new PixUI();
			SingleWhitePixelImage = new PixImage(new Texture2D(1, 1, false, PixelFormat.Rgba));
		}

		public virtual void LoadContent() { }

		public virtual void Update(float secondsElapsed)
		{
			TotalSecondsElapsed += secondsElapsed;
			if (state != null && (!paused || state.UpdateWhenPaused))
				state.Update(secondsElapsed);
		}

		public virtual void Draw()
		{
			if (state == null)
				return;
			List<string> texts = new List<string>();
			if (state.Element != null)
			{
				state.Element.Draw();
				state.Element.AddTexts(texts);
			}
			state.PostDraw();
			if (state.Popup != null)
				state.Popup.AddTexts(texts);
			string line = ("screen " + string.Join(" | ", texts)).TrimEnd();
			if (line != screen)
				Console.WriteLine(screen = line);
		}

		public void AddGameState(string name, GameState gameState)
		{
			states[name] = gameState;
		}

		public void SetGameState(string name)
		{
			state = states[name];
			stateName = name;
			Console.WriteLine("state " + name);
			state.Start();
		}

		public void PushGameState(string name, bool transition)
		{
			stateStack.Push(stateName);
			SetGameState(name);
		}

		public void PopGameState()
		{
			SetGameState(stateStack.Pop());
		}

		public void PauseGame()
		{
			paused = true;
		}

		public void ResumeGame()
		{
			paused = false;
		}

		public void PushScene(PixScene scene)
		{
			Scene = scene;
		}

		public object DeserializeXml(string path, Type type)
		{
			using (Stream stream = File.OpenRead(Path.Combine(AppContext.BaseDirectory, path)))
				return new XmlSerializer(type).Deserialize(stream);
		}

		public void LoadImageManifest(ImageManifest manifest)
		{
			foreach (ImageManifestEntry entry in manifest.Images)
				images[entry.Name] = new PixImage(new Texture2D(entry.Width, entry.Height, false, PixelFormat.Rgba));
		}

		public PixImage GetImage(string name)
		{
			return images[name];
		}

		public PixFont AddFont(string name)
		{
			return new PixFont(new Font(name, 24));
		}

		public void AddSound(string name)
		{
			sounds[name] = new Sound(name);
		}

		public void PlaySound(string name)
		{
			sounds[name].Play();
		}

		static string SavePath(string key)
		{
			return Path.Combine(AppContext.BaseDirectory, "Documents", key + ".xml");
		}

		/// <summary>
		/// Null when nothing has been saved under the key.
		/// </summary>
		public object ReadSaveData(string key, Type type)
		{
			return File.Exists(SavePath(key)) ? DeserializeXml(SavePath(key), type) : null;
		}

		public void WriteSaveData(string key, object data)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(SavePath(key)));
			using (Stream stream = File.Create(SavePath(key)))
				new XmlSerializer(data.GetType()).Serialize(stream, data);
		}

		public void OpenUrl(string url)
		{
			Console.WriteLine("open " + url);
		}

		public void ShowWebsite()
		{
			Console.WriteLine("website");
		}

		public void ShowCompanyInStore()
		{
			Console.WriteLine("store");
		}
	}

	public class PixUI
	{
		public static PixImage DefaultPressedNinePatch { get; set; }
		public static PixImage DefaultUnpressedNinePatch { get; set; }

		public bool NeedLayoutUpdate { get; set; }
	}

	/// <summary>
	/// The images of the sprite sheet, each given by name and size.
	/// </summary>
	public class ImageManifest
	{
		[XmlElement("Image")]
		public List<ImageManifestEntry> Images = new List<ImageManifestEntry>();
	}

	public class ImageManifestEntry
	{
		[XmlAttribute] public string Name;
		[XmlAttribute] public int Width;
		[XmlAttribute] public int Height;
	}

	public static class AppStore
	{
		/// <summary>
		/// This device has a browser.
		/// </summary>
		public static bool CanOpenURLs { get { return true; } }
	}
}
