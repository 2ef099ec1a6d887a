/*
 * Defines two event argument types: one carries an exception with a fatal flag that handlers can
 * change, and the other carries an image name in and lets a handler hand an image back.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml.Serialization;

namespace Lorbefen.BrimeNia.Core
{
	public class GeneralErrorEventArgs : EventArgs
	{
		#region Fields (2) 

		private Exception _exception;
		private bool _fatal; 

		#endregion Fields 

		#region Constructor 

		public GeneralErrorEventArgs(Exception exception, bool fatal)
		{
			_exception = exception;
			_fatal = fatal;
		}

		#endregion Constructor 

		#region Properties (2) 

		public Exception Exception
		{
			get
			{
				return _exception;
			}
		}

		public bool Fatal
		{
			get
			{
				return _fatal;
			}
			// Writable, so any handler receiving these arguments can change the fatal flag, while
			// the exception stays fixed from construction.
			set
			{
				_fatal = value;
			}
		}

		#endregion Properties 
	}

	public class GetCustomImageEventArgs : EventArgs
	{
		private string _Name;
		/// <summary>
		/// Stays null until a handler assigns it, because the constructor sets only the name.
		/// </summary>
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
}
