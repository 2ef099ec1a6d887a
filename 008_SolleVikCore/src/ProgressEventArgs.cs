/*
 * Holds one progress report (a stage, a message, and a position within a min to max range), all
 * fixed at construction with no setters.
 */
using System;

namespace SolleVik.Core
{
	public class ProgressEventArgs:EventArgs
	{
		private ProgressStage _Stage;
		private string _Message;
		private int _Min;
		private int _Max;
		private int _Position;

		public ProgressStage Stage
		{
			get{return _Stage;}
		}

		public string Message
		{
			get{return _Message;}
		}

		public int Min
		{
			get{return _Min;}
		}

		public int Max
		{
			get{return _Max;}
		}

		public int Position
		{
			get{return _Position;}
		}
		
		/// <summary>
		/// Values are stored as given; nothing checks that min is at most max or that position lies
		/// between them.
		/// </summary>
		public ProgressEventArgs(ProgressStage stage,string message,int min,int max,int position)
		{
			_Stage=stage;
			_Message=message;
			_Min=min;
			_Max=max;
			_Position=position;
		}

		
	}
}
