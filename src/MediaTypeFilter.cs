using System;
namespace RalnoBex {
    /// <summary>
    /// メディアタイプフィルターの選択肢
    /// </summary>
    [Flags]
    public enum MediaTypeFilter {
        /// <summary>
        /// フィルターなし（すべてスキップ可能）
        /// </summary>
        None = 0,

        /// <summary>
        /// Waveフォーマット
        /// </summary>
        Wave = 1,

        /// <summary>
        /// MPEGフォーマット
        /// </summary>
        Mpeg = 2,

        /// <summary>
        /// Midiフォーマット
        /// </summary>
        Midi = 4,

        /// <summary>
        /// Windows合成オーディオ
        /// </summary>
        Wma = 8,

        /// <summary>
        /// OggVorbisフォーマット
        /// </summary>
        Ogg = 16,

        /// <summary>
        /// Flacフォーマット
        /// </summary>
        Flac = 32,

        /// <summary>
        /// すべてのフォーマット
        /// </summary>
        All = Wave | Mpeg | Midi | Wma | Ogg | Flac,
    }
}
