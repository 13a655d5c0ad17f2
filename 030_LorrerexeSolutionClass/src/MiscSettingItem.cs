/*
 * Holds eleven text settings, each a property over a private field, with no checks or conversion.
 * Only Visible starts as an empty string; the rest start null until assigned.
 */
namespace Lorrerex.eSolution.Class
{
    public class MiscSettingItem
    {
        private string sParam;                public string Param { set { sParam = value; } get { return sParam; } }

        private string sValue;                public string Value { set { sValue = value; } get { return sValue; } }

        private string sCategory;             public string Category { set { sCategory = value; } get { return sCategory; } }

        private string sMemo;                 public string Memo { set { sMemo = value; } get { return sMemo; } }

        private string sSubCategory;          public string SubCategory { set { sSubCategory = value; } get { return sSubCategory; } }

        /// <summary>
        /// SortOrder is text, so any numeric ordering needs parsing first: as text, "10" sorts
        /// before "9".
        /// </summary>
        private string sSortOrder;            public string SortOrder { set { sSortOrder = value; } get { return sSortOrder; } }

        private string sDescr;                public string Descr { set { sDescr = value; } get { return sDescr; } }

        private string sId;                   public string Id { set { sId = value; } get { return sId; } }

        private string sColumnIndex;          public string ColumnIndex { set { sColumnIndex = value; } get { return sColumnIndex; } }

        /// <summary>
        /// Visible defaults to "" rather than null, so reading it before assignment gives an empty
        /// string.
        /// </summary>
        private string sVisible = "";          public string Visible { set { sVisible = value; } get { return sVisible; } }

        private string sModule;               public string Module { set { sModule = value; } get { return sModule; } }

    }
}
