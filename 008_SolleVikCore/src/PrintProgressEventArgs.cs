/*
 * Reports print progress as a percent and lets a handler set Cancel, which starts false.
 */
using System;

namespace SolleVik.Core
{
	public class PrintProgressEventArgs:EventArgs
	{
		private int _percent;
		public int Percent
		{
			get{return _percent;}
		}

		public bool Cancel
		{
			get{return _cancel;}
			set{_cancel=value;}
		}
		private bool _cancel=false;

		public PrintProgressEventArgs(int percent)
		{
			_percent=percent;
		}
	}
}
