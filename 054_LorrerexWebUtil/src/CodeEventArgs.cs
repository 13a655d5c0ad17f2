using System;

namespace Lorrerex.WebUtil
{
    /// <summary>
    /// A picked code and its description.
    /// </summary>
    public class CodeEventArgs : EventArgs
    {
        public string code;
        public string description;

        public CodeEventArgs(string code, string description)
        {
            this.code = code;
            this.description = description;
        }
    }
}
