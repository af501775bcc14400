namespace Fentenex.Quavodor.Droid
{
    /// <summary>
    /// How DroidMainView shows the player container.
    /// </summary>
    public enum EPlayerState
    {
        Hidden,
        Small,
        FullScreen
    }
}
