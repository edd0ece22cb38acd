namespace RalnoBex.Styles {
    /// <summary>
    /// 輝度モード
    /// </summary>
    public enum LuminanceMode {
        /// <summary>
        /// 自動
        /// </summary>
        Auto,

        /// <summary>
        /// ライトモード
        /// </summary>
        Light,

        /// <summary>
        /// ダークモード
        /// </summary>
        Dark
    }
}
