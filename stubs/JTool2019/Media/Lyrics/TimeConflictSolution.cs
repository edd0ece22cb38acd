// Stand-in for the missing JTool2019 library: how a moved lyric line settles among the others.
namespace JTool.Media.Lyrics
{
    /// <summary>What <see cref="DynamicLyric.AdjustTime"/> does when a line passes its neighbours.</summary>
    public enum TimeConflictSolution
    {
        /// <summary>The moved line takes its place in time order.</summary>
        AutoAdjust
    }
}
