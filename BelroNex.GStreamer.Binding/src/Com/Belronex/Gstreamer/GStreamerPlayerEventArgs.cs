using  Com.Belronex.Gstreamer;
using System;

namespace Com.Belronex.Gstreamer
{
    	/// <summary>
    	/// Carries the message string passed to OnMessageReceived.
    	/// </summary>
    	public class GStreamerPlayerEventArgs : EventArgs
    {
        string p0;
		public GStreamerPlayerEventArgs (string p0)
		{
			this.p0 = p0;
		}
    }
}
