/*
 * Three severity levels for event reports, numbered 0 (Info), 1 (Error) and 2 (Fatal).
 */
namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// 事件記錄回報等級定義
    /// </summary>
    public enum ErrorLevel
    {
        Info,
        Error,
        Fatal
    }
    
}
