namespace Lorrerex.DbUtil.DbHelpers
{
    /// <summary>
    /// OLEDB Data Source 관련 Helper Class (Tobesoft 고유의 XPLATFORM 아님)
    /// </summary>
    public class OledbHelper
    {
    }
}
