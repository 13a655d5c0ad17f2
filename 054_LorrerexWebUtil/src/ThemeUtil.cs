/*
 * Supplies colours, border settings and font weight for "pending" rows according to a theme name.
 * Each getter switches on the name given to the constructor, stores that theme's value in a
 * backing field and returns it. For a name no switch matches, the field keeps its initial value,
 * so those initial values act as a fallback theme.
 */
using System.Drawing;
using System.Web.UI.WebControls;

namespace Lorrerex.WebUtil
{
    public class ThemeUtil
    {
        /// <summary>
        /// Used when the constructor receives null or an empty string, so new ThemeUtil("") behaves
        /// like "Default".
        /// </summary>
        private string ThemeName = "Default";

        /// <summary>
        /// Fallback values for unmatched names. They differ from "Default" in places: background
        /// White instead of #FFCCFF, border Gray instead of Gainsboro, and bold true instead of
        /// false.
        /// </summary>
        private Color cPendingRowBGColor = Color.White;
        private Color cPendingRowForeColor = Color.Black;
        private Color cPendingRowBorderColor = Color.Gray;

        private BorderStyle bsPendingRowBorderStyle = BorderStyle.Solid;
        private int iPendingRowBorderWidth = 1;

        private bool bPendingFontBold = true;

        public ThemeUtil(string sThemeName)
        {
            ThemeName = (string.IsNullOrEmpty(sThemeName)) ? ThemeName : sThemeName;
        }

        public System.Drawing.Color PendingRowBGColor
        {
            get
            {
                // The name match is case-sensitive, so "trueblue" gets the fallback White rather
                // than AliceBlue.
                switch (ThemeName)
                {
                    case "Default":
                        cPendingRowBGColor = System.Drawing.ColorTranslator.FromHtml("#FFCCFF");
                        break;
                    case "TrueBlue":
                        cPendingRowBGColor = Color.AliceBlue;
                        break;
                }
                return cPendingRowBGColor;
            }
        }

        public System.Drawing.Color PendingRowForeColor
        {
            get
            {
                switch (ThemeName)
                {
                    case "Default":
                        cPendingRowForeColor = Color.Black;
                        break;
                    case "TrueBlue":
                        cPendingRowForeColor = Color.Blue;
                        break;
                }
                return cPendingRowForeColor;
            }
        }

        /// <summary>
        /// Both known themes give Gainsboro. Only an unmatched name returns the field's initial
        /// Gray.
        /// </summary>
        public System.Drawing.Color PendingRowBorderColor
        {
            get
            {
                switch (ThemeName)
                {
                    case "Default":
                        cPendingRowBorderColor = Color.Gainsboro;
                        break;
                    case "TrueBlue":
                        cPendingRowBorderColor = Color.Gainsboro;
                        break;
                }
                return cPendingRowBorderColor;
            }
        }

        public System.Web.UI.WebControls.BorderStyle PendingRowBorderStyle
        {
            get
            {
                switch (ThemeName)
                {
                    case "Default":
                        bsPendingRowBorderStyle = BorderStyle.Solid;
                        break;
                    case "TrueBlue":
                        bsPendingRowBorderStyle = BorderStyle.Solid;
                        break;
                }
                return bsPendingRowBorderStyle;
            }
        }

        public int PendingRowBorderWidth
        {
            get
            {
                switch (ThemeName)
                {
                    case "Default":
                        iPendingRowBorderWidth = 1;
                        break;
                    case "TrueBlue":
                        iPendingRowBorderWidth = 1;
                        break;
                }
                return iPendingRowBorderWidth;
            }
        }

        public bool PendingFontBold
        {
            get
            {
                switch (ThemeName)
                {
                    case "Default":
                        bPendingFontBold = false;
                        break;
                    case "TrueBlue":
                        bPendingFontBold = false;
                        break;
                }
                return bPendingFontBold;
            }
        }
    }
}
