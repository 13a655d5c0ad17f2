using Lorrerex.DbUtil;
using System.Web.UI;

namespace Lorrerex.eSolution.Class
{
    /// <summary>    
    /// 定義此項目的子選項的屬性
    /// </summary>
    public interface IMenu
    {
        /// <summary>
        /// 建立專案為主的功能選項
        /// </summary>
        /// <param name="dbToken"></param>
        /// <param name="control"></param>
        void BuildMenu(DbToken dbToken, Control control);
    }

    /// <summary>
    /// 提供重導向至其它網頁時的統一網址來源
    /// </summary>
    public interface IPage
    {
        /// <summary>
        /// 取得主要頁面重導向網址
        /// </summary>
        /// <returns></returns>
        string GetRedirectUrl();
        
        /// <summary>
        /// 取得寄送email戶設定密碼時使用的網頁路徑來源
        /// </summary>
        /// <returns></returns>
        string GetRedirectUrlViaEmail();        
    }
}
