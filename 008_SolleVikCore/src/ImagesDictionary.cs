using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace SolleVik.Core
{
	public delegate void GetCustomImageEventHandler(object sender, GetCustomImageEventArgs e);

	public class GetCustomImageEventArgs : EventArgs
	{
		private string _Name;
		private System.Drawing.Image _Image;

		#region constructors

		public GetCustomImageEventArgs(string name)
		{
			_Name = name;
		}

		#endregion

		#region public properties

		public string Name 
		{
			get 
			{
				return _Name;
			}
			set 
			{
				_Name = value;
			}
		}
		
		/// <summary>
		/// Stays null unless a handler assigns an image. The image reaches the caller through this
		/// property.
		/// </summary>
		public System.Drawing.Image Image 
		{
			get 
			{
				return _Image;
			}
			set 
			{
				_Image = value;
			}
		}
		
		#endregion

	}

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
