using System;
namespace RalnoBex {
    /// <summary>
    /// 通知イベントタイプ
    /// </summary>
    [Flags]
    public enum NotifierEventType {
        /// <summary>
        /// 通知しない
        /// </summary>
        None = 0,

        /// <summary>
        /// エラー通知
        /// </summary>
        Error = 1,

        /// <summary>
        /// トラック変更通知
        /// </summary>
        TrackChanged = 2,

        /// <summary>
        /// 再生・停止通知
        /// </summary>
        Playback = 4,

        /// <summary>
        /// プレイリスト操作通知（トラック）
        /// </summary>
        Playlist = 8,

        /// <summary>
        /// 歌詞表示通知
        /// </summary>
        Lyric = 16,

        /// <summary>
        /// すべての通知
        /// </summary>
        All = Error | TrackChanged | Playback | Playlist | Lyric
    }
}
