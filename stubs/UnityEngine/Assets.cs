// Stand-in for the Unity engine (not the engine): renderers, materials, text assets, sounds and
// downloads. Nothing is drawn or heard: a played clip is printed, a download reads a local file
// or a loopback URL.
using System;
using System.IO;

namespace UnityEngine
{
	public class Material : Object
	{
		public Texture mainTexture;
		public Color color = Color.white;
		public Material(string name) { this.name = name; }
		public Material(Material source) { name = source.name; mainTexture = source.mainTexture; color = source.color; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material _material;
		[NonSerialized] bool _own;

		/// <summary>As in the engine, reading it gives this renderer its own copy of a shared material.</summary>
		public Material material
		{
			get
			{
				if (!_own && _material != null) _material = new Material(_material) { name = _material.name + " (Instance)" };
				_own = true;
				return _material;
			}
			set { _material = value; _own = true; }
		}

		public Material sharedMaterial { get { return _material; } set { _material = value; _own = false; } }
	}

	public class MeshRenderer : Renderer { }

	public class TextAsset : Object
	{
		public string text { get; }
		public TextAsset(string text) { this.text = text; }
	}

	public static class Resources
	{
		/// <summary>Loads a file from the Resources folder beside the program, by its path without extension.</summary>
		public static Object Load(string path)
		{
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(folder)) return null;
			foreach (string file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*"))
			{
				if (file.EndsWith(".png", StringComparison.OrdinalIgnoreCase)) return WWW.ReadTexture(File.ReadAllBytes(file), Path.GetFileNameWithoutExtension(file));
				return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
			}
			return null;
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public float volume = 1;

		public void PlayOneShot(AudioClip clip)
		{
			Engine.Sounds.Add(clip.name);
			Console.WriteLine("[sound] " + clip.name);
		}
	}

	/// <summary>
	/// A download that is done when it is made: a local file (file://, or a path, which may be
	/// relative to the program's folder), or a loopback http URL.
	/// </summary>
	public class WWW
	{
		public string url { get; }
		public string text { get; }
		public byte[] bytes { get; }
		public string error { get; }
		public bool isDone => true;

		public WWW(string url)
		{
			this.url = url;
			try
			{
				bytes = Fetch(url);
				text = System.Text.Encoding.UTF8.GetString(bytes);
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is System.Net.Http.HttpRequestException || e is ArgumentException || e is UriFormatException || e is AggregateException)
			{
				error = e.Message;
				text = "";
			}
		}

		static byte[] Fetch(string url)
		{
			if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				Uri uri = new Uri(url);
				if (!uri.IsLoopback) throw new ArgumentException("The stand-in downloads from loopback addresses only: " + url);
				using (System.Net.Http.HttpClient client = new System.Net.Http.HttpClient())
					return client.GetByteArrayAsync(uri).GetAwaiter().GetResult();
			}
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) url = new Uri(url).LocalPath;
			return File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, url));
		}

		/// <summary>The image, named as its file, when the download is a PNG file; null otherwise.</summary>
		public Texture2D texture => bytes == null ? null : ReadTexture(bytes, Path.GetFileName(url));

		internal static Texture2D ReadTexture(byte[] data, string name)
		{
			byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
			if (data.Length < 24) return null;
			for (int i = 0; i < signature.Length; i++)
				if (data[i] != signature[i]) return null;
			// The IHDR chunk comes first: width and height, big-endian, at bytes 16 and 20.
			int width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			int height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return new Texture2D(width, height) { name = name };
		}
	}
}
