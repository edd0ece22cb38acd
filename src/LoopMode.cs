namespace RalnoBex {
    /// <summary>
    /// ループ再生のモードを示す列挙型
    /// </summary>
    public enum LoopMode {
        /// <summary>
        /// ループ再生を行わない
        /// </summary>
        None,

        /// <summary>
        /// メディアを繰り返す
        /// </summary>
        LoopMedia,

        /// <summary>
        /// プレイリストを繰り返す（すべてのトラックを再生した後、最初に戻る）
        /// </summary>
        LoopPlaylist
    }
}
