namespace RalnoBex {
    /// <summary>
    /// 歌詞の表示モードを示す列挙型
    /// </summary>
    public enum LyricMode {
        /// <summary>
        /// 歌詞表示なし
        /// </summary>
        Disabled,

        /// <summary>
        /// 標準
        /// </summary>
        Standard,

        /// <summary>
        /// 二行
        /// </summary>
        DoubleLine,

        /// <summary>
        /// 副歌詞
        /// </summary>
        SubLyric,

        /// <summary>
        /// 折衷
        /// </summary>
        Hybrid
    }
}
