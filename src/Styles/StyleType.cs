namespace RalnoBex.Styles {
    ///<summary> スタイルタイプ </summary>
    public enum StyleType {
        ///<summary> テーマ </summary>
        Theme,

        ///<summary> モノクロ </summary>
        Monochrome,

        ///<summary> カラーリング </summary>
        AutoColoration,

        ///<summary> グラデーション </summary>
        AutoGradient,
        
        ///<summary> マニュアル </summary>
        Manual
    }
}
