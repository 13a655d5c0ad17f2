namespace Lorrerex.eSolution.Controls
{
    /// <summary>
    /// How MultiTextBox shows one column: header, text box id, bound field and the box's limits.
    /// </summary>
    public class TextBoxTemplate
    {
        public string HeaderText;
        public string TextBoxID;
        public string DataField;
        public int MaxLength;
        public bool ReadOnly;
        public bool ShowBorder;
        public int Width;
    }
}
