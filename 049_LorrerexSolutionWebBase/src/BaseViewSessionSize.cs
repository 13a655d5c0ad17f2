/*
 * Reports how much space each session entry takes when binary-serialized, listing a size per key
 * and then the total. This runs only on first load and writes plain HTML lines into dvShow.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Web;
using System.Web.UI;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Web.Base
{
    /// <summary>
    /// Description: To identify which variable exceed limit to overflow session
    /// </summary>
    public class BaseViewSessionSize : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl dvShow;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                this.ShowSessionSize();
            }
        }

        #region Methods

        private void ShowSessionSize()
        {
            dvShow.InnerHtml = "Session Trace Info <br />";

            //sum
            long totalSize = 0;

            //serialize to get size of objects
            var bf = new BinaryFormatter();
            // Each value is serialized into its own MemoryStream, and the stream length is taken
            // as its size; a value that cannot be serialized makes Serialize throw.
            foreach (string key in Session)
            {
                var item = Session[key];
                var ms = new System.IO.MemoryStream();
                bf.Serialize(ms, item);
                totalSize += ms.Length;

                // Integer division by 1024 truncates, so an entry under 1024 bytes shows 0.00 kb.
                // The total is summed in bytes and divided once, so it can exceed the sum of the
                // listed values.
                dvShow.InnerHtml += string.Format("{0}: {1:n} kb", key, ms.Length / 1024) + "<br />";
            }
            dvShow.InnerHtml += string.Format("Total Size of Session Data: {0:n} kb", totalSize / 1024);
        }

        #endregion
    }
}
