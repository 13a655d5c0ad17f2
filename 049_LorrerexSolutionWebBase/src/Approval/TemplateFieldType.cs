namespace Lorrerex.Solution.Web.Controls
{
    /// <summary>
    /// The field types of a TemplateControlItem (its FieldType holds the name, e.g. "Label").
    /// </summary>
    public enum TemplateFieldType { Label }
}
