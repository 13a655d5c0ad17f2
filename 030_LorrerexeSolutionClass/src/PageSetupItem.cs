/*
 * Holds nine text values as properties over private fields, with no defaults or checks, so each
 * starts null. Visible and ColumnIndex are text, not bool or int, and need parsing before logical
 * or numeric use.
 */
namespace Lorrerex.eSolution.Class
{
    public class PageSetupItem
    {
        private string sId;         public string Id { set { sId = value; } get { return sId; } }
        private string sPage;       public string Page { set { sPage = value; } get { return sPage; } }
        private string sColumnKey;  public string ColumnKey { set { sColumnKey = value; } get { return sColumnKey; } }
        private string sColumnText; public string ColumnText { set { sColumnText = value; } get { return sColumnText; } }
        private string sVisible;    public string Visible { set { sVisible = value; } get { return sVisible; } }
        private string sColumnIndex;public string ColumnIndex { set { sColumnIndex = value; } get { return sColumnIndex; } }
        private string sCategory;   public string Category { set { sCategory = value; } get { return sCategory; } }
        private string sControlType;public string ControlType { set { sControlType = value; } get { return sControlType; } }
        private string sModule;     public string Module { set { sModule = value; } get { return sModule; } }

    }
}
