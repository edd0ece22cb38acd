namespace RalnoBex {
    /// <summary>
    /// 通知の表示画面モード
    /// </summary>
    public enum NotifierScreenMode {
        /// <summary>
        /// プライマリスクリーン
        /// </summary>
        PrimaryScreen,

        /// <summary>
        /// メインウィンドウのあるスクリーン
        /// </summary>
        MainWindow,

        /// <summary>
        /// 歌詞ウィンドウのあるスクリーン
        /// </summary>
        LyricWindow,

        /// <summary>
        /// マウスカーソルのあるスクリーン
        /// </summary>
        Cursor
    }
}
