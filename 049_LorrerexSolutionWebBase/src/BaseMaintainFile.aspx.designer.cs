namespace Lorrerex.Solution.Web.Base
{
    public partial class BaseMaintainFile
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvFile;
        protected global::System.Web.UI.WebControls.Label lblApplication;
        protected global::System.Web.UI.WebControls.DropDownList ddlApplication;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trFileName;
        protected global::System.Web.UI.WebControls.Label lblZipName;
        protected global::System.Web.UI.WebControls.TextBox txtZipName;
        protected global::System.Web.UI.WebControls.Label lblFile1;
        protected global::System.Web.UI.WebControls.FileUpload file1;
        protected global::System.Web.UI.WebControls.Image imgDelete1;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trFile2;
        protected global::System.Web.UI.WebControls.Label lblFile2;
        protected global::System.Web.UI.WebControls.FileUpload file2;
        protected global::System.Web.UI.WebControls.Image imgDelete2;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trFile3;
        protected global::System.Web.UI.WebControls.Label lblFile3;
        protected global::System.Web.UI.WebControls.FileUpload file3;
        protected global::System.Web.UI.WebControls.Image imgDelete3;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trFile4;
        protected global::System.Web.UI.WebControls.Label lblFile4;
        protected global::System.Web.UI.WebControls.FileUpload file4;
        protected global::System.Web.UI.WebControls.Image imgDelete4;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trFile5;
        protected global::System.Web.UI.WebControls.Label lblFile5;
        protected global::System.Web.UI.WebControls.FileUpload file5;
        protected global::System.Web.UI.WebControls.Image imgDelete5;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trFile6;
        protected global::System.Web.UI.WebControls.Label lblFile6;
        protected global::System.Web.UI.WebControls.FileUpload file6;
        protected global::System.Web.UI.WebControls.Image imgDelete6;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trFile7;
        protected global::System.Web.UI.WebControls.Label lblFile7;
        protected global::System.Web.UI.WebControls.FileUpload file7;
        protected global::System.Web.UI.WebControls.Image imgDelete7;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trFile8;
        protected global::System.Web.UI.WebControls.Label lblFile8;
        protected global::System.Web.UI.WebControls.FileUpload file8;
        protected global::System.Web.UI.WebControls.Image imgDelete8;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trFile9;
        protected global::System.Web.UI.WebControls.Label lblFile9;
        protected global::System.Web.UI.WebControls.FileUpload file9;
        protected global::System.Web.UI.WebControls.Image imgDelete9;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trFile10;
        protected global::System.Web.UI.WebControls.Label lblFile10;
        protected global::System.Web.UI.WebControls.FileUpload file10;
        protected global::System.Web.UI.WebControls.Image imgDelete10;
        protected global::System.Web.UI.WebControls.Button btnUpload;
        protected global::Lorrerex.Web.Controls.CustomGridView gvFiles;
    }
}
