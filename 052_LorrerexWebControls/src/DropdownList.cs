/*
 * Declares two enums: one picks text or value ordering, the other names date formats.
 */
namespace Lorrerex.Web.Controls
{
    public enum SortByEnum
    {
        Text = 0,
        Value = 1
    }

    public enum DateFormatType
    {
        Default = 0,
        ddMMyyyy = 1,
        yyyyMMdd = 2,
        ddMMMyy = 3
    }
}
