/*
 * Holds a message box's content: title, body, icon, navigation buttons, a numeric record type, a
 * database-write flag and a return script. Each field except ReturnScript starts with a default.
 * The static Get_Type turns a Type code into a label.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.WebUtil.MessageBox
{
    /// <summary>
    /// Runtime serialization also requires every field type, including NavigationUrl, to be
    /// serializable.
    /// </summary>
    [Serializable]
    public class MessageBoxItem
    {
        #region Define Instance Routine
        public MessageBoxItem() { }
        #endregion

        private string _Title = "Infomation Title";
        private string _Body = "Information Body";
        private IconType _IconType = IconType.OK;
        /// <summary>
        /// Created up front so ButtonList is non-null unless a caller assigns null.
        /// </summary>
        private List<NavigationUrl> _ButtonList = new List<NavigationUrl>();
        /// <summary>
        /// Defaults to 1, which Get_Type labels "Operation Record".
        /// </summary>
        private int _Type = 1;
        private bool _WriteToDB = true;
        private string _ReturnScript;

        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }
        public string Body
        {
            get { return _Body; }
            set { _Body = value; }
        }
        public IconType IconType
        {
            get { return _IconType; }
            set { _IconType = value; }
        }
        public List<NavigationUrl> ButtonList
        {
            get { return _ButtonList; }
            // Stores the given list reference itself, so later changes to that list show through
            // here.
            set { _ButtonList = value; }
        }
        public int Type
        {
            get { return _Type; }
            set { _Type = value; }
        }
        public bool WriteToDB
        {
            get { return _WriteToDB; }
            set { _WriteToDB = value; }
        }
        public string ReturnScript
        {
            get { return _ReturnScript; }
            set { _ReturnScript = value; }
        }

        /// <summary>
        /// Codes 1 to 3 get fixed labels; any other code is appended to "Unknow", e.g. 7 gives
        /// "Unknow7" and -1 gives "Unknow-1".
        /// </summary>
        public static string Get_Type(int E_Type)
        {
            switch (E_Type)
            {
                case 1:
                    return "Operation Record";
                case 2:
                    return "Safe Record";
                case 3:
                    return "Visit Record";
                default:
                    return "Unknow" + E_Type.ToString();
            }
        }


    }
}
