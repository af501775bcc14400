/*
 * Carries one player message string to managed event handlers.
 */
using System;

namespace Com.Belronex.Gstreamer
{
    	public class GStreamerPlayerEventArgs : EventArgs
    {
        string message;
		public GStreamerPlayerEventArgs (string message)
		{
			this.message = message;
		}
    }
}
