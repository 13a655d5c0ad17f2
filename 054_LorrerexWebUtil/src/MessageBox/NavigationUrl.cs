using System;

namespace Lorrerex.WebUtil.MessageBox
{
    /// <summary>
    /// One button of a message box: caption, hint, target and how the target is opened.
    /// </summary>
    [Serializable]
    public class NavigationUrl
    {
        public string btnText;
        public string btnHint;
        public string btnUrl;
        public UrlType btnType;
        public bool btnDefaultSelect;
    }
}
