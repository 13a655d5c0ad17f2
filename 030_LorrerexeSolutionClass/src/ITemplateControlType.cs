/*
 * Control kinds a template can produce, numbered 0 to 3 in declaration order.
 */
namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// 作為界面開發的 ITemplate 控制項的類型
    /// </summary>
    public enum ITemplateControlType
    {
        TextBox,
        Label,
        DropDownList,
        CheckBox
    }
}
