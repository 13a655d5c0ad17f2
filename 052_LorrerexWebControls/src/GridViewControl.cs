namespace Lorrerex.Web.Controls
{
    /// <summary>The action columns a grid layout names with a '$' prefix; each is also the control id and command name.</summary>
    public static class GridViewControl
    {
        public struct Types
        {
            public const string CHECKBOX = "CHECKBOX";
            public const string VIEW = "VIEW";
            public const string EDIT = "EDIT";
            public const string DELETE = "DELETE";
        }
    }
}
