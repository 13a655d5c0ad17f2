namespace Lorrerex.Solution.Web.Base.Setup
{
    /// <summary>
    /// 取得範本View的方式
    /// </summary>
    public enum ViewType
    {

        /// <summary>
        /// 取得上次設定(暫存檔)
        /// </summary>
        SavedPageControls = 1,

        /// <summary>
        /// 設定範本View
        /// </summary>
        SaveGridColumns = 2,


        /// <summary>
        /// 取得原始設定(假如有暫存檔則刪除暫存檔)
        /// </summary>
        PageControls = 3,

        /// <summary>
        /// 取得gridview columns
        /// </summary>
        GridColumns = 4


    }
}
