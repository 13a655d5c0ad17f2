// Stand-in for EO.Web's progress bar (not served by any registry): a plain bar that shows its value and
// the last message; the button named by StartTaskButton posts back to it and RunTask runs during that
// request (no stop request can arrive, so IsStopped stays false). Only the members the project calls.
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace EO.Web
{
    public class ProgressTaskEventArgs : EventArgs
    {
        readonly ProgressBar bar;
        internal ProgressTaskEventArgs(ProgressBar bar) { this.bar = bar; }
        public bool IsStopped => false;
        public void UpdateProgress(int value, string extraData) { bar.Value = value; bar.Message = extraData; }
    }

    public delegate void ProgressTaskEventHandler(object sender, ProgressTaskEventArgs e);

    public class ProgressBar : WebControl, IPostBackEventHandler
    {
        public int Value { get => (int)(ViewState["Value"] ?? 0); set => ViewState["Value"] = value; }
        public string Message { get; internal set; }
        public string StartTaskButton { get; set; }
        public event ProgressTaskEventHandler RunTask;

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (NamingContainer.FindControl(StartTaskButton ?? "") is Button start)
                start.OnClientClick = Page.ClientScript.GetPostBackEventReference(this, "run") + "; return false;";
        }

        void IPostBackEventHandler.RaisePostBackEvent(string arg) => RunTask?.Invoke(this, new ProgressTaskEventArgs(this));

        protected override HtmlTextWriterTag TagKey => HtmlTextWriterTag.Div;

        protected override void RenderContents(HtmlTextWriter w) => w.Write(Value + "% " + HttpUtility.HtmlEncode(Message));
    }
}
