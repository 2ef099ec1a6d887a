/*
 * Wraps an exception with a Fatal flag; the flag has a setter, so a handler may change the
 * severity the raiser passed in.
 */
using System;

namespace SolleVik.Core
{
	public class GeneralErrorEventArgs:EventArgs
	{
		private Exception _exception;
		private bool _fatal;

		public Exception Exception
		{
			get{return _exception;}
		}

		public bool Fatal
		{
			get{return _fatal;}
			set{_fatal=value;}
		}

		public GeneralErrorEventArgs(Exception exception,bool fatal)
		{
			_exception=exception;
			_fatal=fatal;
		}
		
	}
}
