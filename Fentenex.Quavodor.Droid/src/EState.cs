namespace Fentenex.Quavodor.Droid
{
    /// <summary>
    /// Pipeline states as the GStreamer player names them in "State changed to ..." messages.
    /// The values are those of the core's GStreamerStatus (NONE = Pending), so a state converts
    /// to it by a cast.
    /// </summary>
    public enum EState
    {
        NONE = 0,
        NULL = 1,
        READY = 2,
        PAUSED = 3,
        PLAYING = 4
    }
}
