using System;
using System.IO;

namespace SolleVik.Core.GMap.Internals
{
	/// <summary>
	/// base image abstraction
	/// </summary>
	public abstract class BaseImageProxy
	{
		/// <summary>
		/// Implementations build a BaseImage from the stream and write one back; Save reports
		/// success as a bool.
		/// </summary>
		public abstract BaseImage FromStream( Stream stream );
		public abstract bool Save( Stream stream, BaseImage image);
	}

	/// <summary>
	/// base image abstraction
	/// </summary>
	public abstract class BaseImage : ICloneable, IDisposable
	{
		/// <summary>
		/// Raw encoded image bytes held as a public field, so they are not copied on access.
		/// </summary>
		public MemoryStream Data;

		public abstract object Clone();
		public abstract void Dispose();
	}
}
