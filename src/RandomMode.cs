namespace RalnoBex {
    /// <summary>
    /// ランダム再生のモードを示す列挙型
    /// </summary>
    public enum RandomMode {
        /// <summary>
        /// ランダム再生を行わない
        /// </summary>
        Sequence,

        /// <summary>
        /// ランダム再生
        /// </summary>
        Random,

        /// <summary>
        /// シャッフル再生（全てのトラックをランダムな順序で再生）
        /// </summary>
        Shuffle
    }
}
