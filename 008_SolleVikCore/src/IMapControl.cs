/*
 * Members the core needs from a map control: thread checks via InvokeRequired and BeginInvoke,
 * handle and disposal state, repaint and refresh notifications, background colour, and tooltip
 * drawing for a GMap marker.
 */
using System;
using System.Drawing;
using SolleVik.Core.GMap.ObjectModel;

namespace SolleVik.Core
{
    public interface IMapControl
    {
        IAsyncResult BeginInvoke(Delegate method);

		void OnNeedInvalidation();
		
		void OnNeedRefresh();
		
		void SetBackColor(Color value);
		
		void OnViewChanged(Object sender, EventArgs e);

		void OnAsyncRepainted();

		bool InvokeRequired
		{
			get;
		}

		bool IsHandleCreated
		{
			get;
		}

		bool IsDisposed
		{
			get;
		}

		void OnDrawTooltip(GMapOverlay overlay, GMapMarker marker, Grapher grapher,
			Graphics graphics, RectReal clipArea, DrawMode renderMode);
		
	}
}
