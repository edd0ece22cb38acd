namespace RalnoBex {
    /// <summary>
    /// 通知の内容
    /// </summary>
    public enum NotifyType {
        /// <summary>
        /// 既定
        /// </summary>
        Default,

        /// <summary>
        /// 情報
        /// </summary>
        Information,

        /// <summary>
        /// 成功
        /// </summary>
        Success,

        /// <summary>
        /// 警告
        /// </summary>
        Warning,

        /// <summary>
        /// エラー
        /// </summary>
        Error
    }
}
