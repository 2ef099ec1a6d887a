using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace Lorbefen.BrimeNia.Core
{
	/// <summary>
	/// Images for raster shapes, loaded by name (a file name, relative to ImagesPath) on first
	/// use and kept until disposed.
	/// </summary>
	public class ImagesDictionary : Dictionary<string, Image>, IDisposable
	{
		public string Path = string.Empty;

		/// <summary>
		/// The cached image, or the file loaded and cached; null when there is no such file.
		/// The dictionary owns its images, so dispose is always false.
		/// </summary>
		public Image GetImage(string name, out bool dispose)
		{
			dispose = false;
			Image image;
			if (string.IsNullOrEmpty(name)) return null;
			if (TryGetValue(name, out image)) return image;
			string file = System.IO.Path.IsPathRooted(name) ? name : System.IO.Path.Combine(Path ?? string.Empty, name);
			if (!File.Exists(file)) return null;
			using (Image loaded = Image.FromFile(file))
				image = new Bitmap(loaded);
			this[name] = image;
			return image;
		}

		public void Dispose()
		{
			foreach (Image image in Values) image.Dispose();
			Clear();
		}
	}
}
