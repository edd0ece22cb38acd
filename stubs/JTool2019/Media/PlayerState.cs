// Stand-in for the missing JTool2019 library: the states a player goes through.
namespace JTool.Media
{
    /// <summary>The state of a <see cref="Player"/>.</summary>
    public enum PlayerState
    {
        Unknown,
        NoMedia,
        Loading,
        Stopped,
        Playing,
        Paused,
        Searching,
        Error
    }
}
