namespace Docs.Excel
{
    /// <summary>
    /// MSODRAWINGGROUPクラス。内部クラス。
    /// </summary>
    /// <remarks>
    /// 図形、ワードアート、テキストボックスなどの描画オブジェクトを扱う
    /// </remarks>
    class MSODRAWINGGROUP
    {
        /// <summary>
        /// MSODRAWINGGROUPクラスの新しいインスタンスを初期化
        /// </summary>
        public MSODRAWINGGROUP()
        {
        }
    }
}
