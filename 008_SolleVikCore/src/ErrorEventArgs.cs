/*
 * Carries an error message and a CanContinue flag that the raiser seeds and a handler may
 * overwrite to say whether work may go on.
 */
using System;

namespace SolleVik.Core
{
	public class ErrorEventArgs:EventArgs
	{
		private string _message;
		private bool _canContinue;
		
		public string Message
		{
			get{return _message;}
		}

		public bool CanContinue
		{
			get{return _canContinue;}
			set{_canContinue=value;}
		}
		
		public ErrorEventArgs(string message,bool canContinue)
		{
			_message=message;
			_canContinue=canContinue;
		}
		
	}
}
