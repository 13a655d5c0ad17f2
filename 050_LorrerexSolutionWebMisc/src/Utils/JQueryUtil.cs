/*
 * Registers script tags and stylesheet links for a WebForms page, taking the files from a
 * configurable folder. Each Load method registers its scripts with the page's ClientScriptManager
 * and then sets its own flag, so a second call on the same instance does nothing. Some of the base
 * loaders also add stylesheet links to the page header. Plugin stylesheets take two steps: a Push
 * method marks the plugin's Css flag, and PushCss later adds a link for each marked plugin not yet
 * loaded. FullCalendar and Cleditor stylesheets build their paths from the Module property, while
 * the loaders that take a module use their argument.
 */
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Lorrerex.Misc.Utils;

namespace Lorrerex.Solution.Web.Misc.Utils
{
    public class JQueryUtil
    {
        /// <summary>
        /// Uses the JQueryFolder setting when ConfigUtil returns a non-empty value, and "js"
        /// otherwise. The setting is read again on every access.
        /// </summary>
        private string JQueryDir
        {
            get { return !string.IsNullOrEmpty(ConfigUtil.Key("JQueryFolder")) ? ConfigUtil.Key("JQueryFolder") : "js"; }
        }

        /// <summary>
        /// Path segment placed before the scripts folder in the FullCalendar and Cleditor
        /// stylesheet paths. PushFullCalendar and PushCleditor set it, so PushCss has to run after
        /// them for the path to include it.
        /// </summary>
        public string Module { get; set; }
        public Page Page { get; set; }

        /// <summary>
        /// Each flag turns true once its loader has registered the files. The setters are public,
        /// so setting a flag to true beforehand makes its loader skip.
        /// </summary>
        public bool JQueryMin { get; set; }
        public bool JQueryMinUi { get; set; }
        public bool JQueryMigrate { get; set; }
        public bool PopperMin { get; set; }
        public bool BootstrapMin { get; set; }
        /// <summary>
        /// In these plugin objects, Css asks PushCss to add the stylesheet, Loaded records that
        /// PushCss has added it, and Js records that the script is registered.
        /// </summary>
        public _Footable Footable = new _Footable();
        public bool TinyTbl { get; set; }
        public _UiMultiSelect UiMultiSelect = new _UiMultiSelect();

        public bool LiveFilter { get; set; }
        public bool Chart { get; set; }
        public bool TinyMce { get; set; }

        public bool InputMaskBase { get; set; }
        public bool InputMaskDate { get; set; }
        public bool InputMaskNumeric { get; set; }
        public bool InputMaskExtensions { get; set; }
        public bool InputMaskWaterMarkMin { get; set; }
        public bool InputMaskLivefilter { get; set; }

        public _FullCalendar FullCalendar = new _FullCalendar();
        public _GridStack GridStack = new _GridStack();

        public bool Lodash { get; set; }
        public _Cleditor Cleditor = new _Cleditor();
        public _Tablednd Tablednd = new _Tablednd();

        public JQueryUtil(Page page)
        {
            Page = page;
        }

        /// <summary>
        /// All the nested plugin classes have this shape. Their flags belong to one instance, so a
        /// second JQueryUtil on the same page starts with them false and adds header links again.
        /// Its scripts are still de-duplicated by the ClientScriptManager key.
        /// </summary>
        public class _Footable
        {
            public bool Js;
            public bool Css;
            public bool Loaded;
        }

        public class _UiMultiSelect
        {
            public bool Js;
            public bool Css;
            public bool Loaded;
        }

        public class _FullCalendar
        {
            public bool Js;
            public bool Css;
            public bool Loaded;
        }

        public class _GridStack
        {
            public bool Js;
            public bool Css;
            public bool Loaded;
        }

        public class _Cleditor
        {
            public bool Js;
            public bool Css;
            public bool Loaded;
        }

        public class _Tablednd
        {
            public bool Js;
            public bool Css;
            public bool Loaded;
        }

        public bool JsPdf { get; set; }

        /// <summary>
        /// Only marks the stylesheet; nothing reaches the page until PushCss runs.
        /// </summary>
        public void PushFootable()
        {
            Footable.Css = true;
        }

        public void PushUiMultiSelect()
        {
            UiMultiSelect.Css = true;
        }

        /// <summary>
        /// Stores the module for the stylesheet path as well as marking the stylesheet.
        /// </summary>
        public void PushFullCalendar(string module)
        {
            Module = module;
            FullCalendar.Css = true;
        }

        public void PushGridStack()
        {
            GridStack.Css = true;
        }

        /// <summary>
        /// Like PushFullCalendar, this overwrites Module, so the last Push call decides the module
        /// segment for both stylesheets.
        /// </summary>
        public void PushCleditor(string module)
        {
            Module = module;
            Cleditor.Css = true;
        }

        #region "push css"

        /// <summary>
        /// Adds one link control for each marked plugin that isn't loaded, and two for the
        /// multiselect. The controls go into Page.Header, which is null unless the page's head
        /// element is a server control. Loaded is set after each add, so later calls add nothing
        /// more for that plugin.
        /// </summary>
        public void PushCss()
        {
            if ((Footable.Css) && !(Footable.Loaded))
            {
                var css = new HtmlGenericControl("link") { ID = "footable.min2.css" };
                css.Attributes.Add("href", Page.ResolveClientUrl("~/" + JQueryDir + "/footable/css/footable.min2.css"));
                css.Attributes.Add("type", "text/css");
                css.Attributes.Add("rel", "stylesheet");
                Page.Header.Controls.Add(css);
                Footable.Loaded = true;
            }
            if ((UiMultiSelect.Css) && !(UiMultiSelect.Loaded))
            {
                var css = new HtmlGenericControl("link") { ID = "jquery.multiselect.css" };
                css.Attributes.Add("href", Page.ResolveClientUrl("~/" + JQueryDir + "/multiselect/jquery.multiselect.css"));
                css.Attributes.Add("type", "text/css");
                css.Attributes.Add("rel", "stylesheet");
                Page.Header.Controls.Add(css);
                var css2 = new HtmlGenericControl("link") { ID = "jquery.multiselect.filter.css" };
                css2.Attributes.Add("href", Page.ResolveClientUrl("~/" + JQueryDir + "/multiselect/jquery.multiselect.filter.css"));
                css2.Attributes.Add("type", "text/css");
                css2.Attributes.Add("rel", "stylesheet");
                Page.Header.Controls.Add(css2);
                UiMultiSelect.Loaded = true;
            }
            if ((FullCalendar.Css) && !(FullCalendar.Loaded))
            {
                var css = new HtmlGenericControl("link") { ID = "fullcalendar.css" };
                // With Module "hr" and the default folder, this resolves
                // "~/hr/js/fullcalendar/fullcalendar.css" against the current page.
                css.Attributes.Add("href", Page.ResolveClientUrl("~/" + Module + "/" + JQueryDir + "/fullcalendar/fullcalendar.css"));
                css.Attributes.Add("type", "text/css");
                css.Attributes.Add("rel", "stylesheet");
                Page.Header.Controls.Add(css);
                FullCalendar.Loaded = true;
            }
            if ((GridStack.Css) && !(GridStack.Loaded))
            {
                var css = new HtmlGenericControl("link") { ID = "gridstack.css" };
                css.Attributes.Add("href", Page.ResolveClientUrl("~/" + JQueryDir + "/gridstack/gridstack.css"));
                css.Attributes.Add("type", "text/css");
                css.Attributes.Add("rel", "stylesheet");
                Page.Header.Controls.Add(css);
                GridStack.Loaded = true;
            }
            if ((Cleditor.Css) && !(Cleditor.Loaded))
            {
                var css = new HtmlGenericControl("link") { ID = "jquery.cleditor.css" };
                css.Attributes.Add("href", Page.ResolveClientUrl("~/" + Module + "/" + JQueryDir + "/cleditor/jquery.cleditor.css"));
                css.Attributes.Add("type", "text/css");
                css.Attributes.Add("rel", "stylesheet");
                Page.Header.Controls.Add(css);
                Cleditor.Loaded = true;
            }
        }

        #endregion

        #region "load js"
        /// <summary>
        /// Registers the base stack in this order: jQuery, jQuery UI, Migrate, Popper, Bootstrap.
        /// Script blocks render in the order they were registered, so plugins loaded later appear
        /// after jQuery in the page.
        /// </summary>
        public void LoadJs()
        {
            LoadJQueryMin();
            LoadJQueryMinUi();
            LoadJQueryMigrate();
            LoadPopperMin();
            LoadBootstrapMin();
        }

        public void LoadJQueryMin()
        {
            if (JQueryMin) return;
            var script = "<script type=\"text/javascript\" src=\"" + Page.ResolveClientUrl("~/" + JQueryDir + "/jquery.min.js") + "\"></script>";
            // Registration is keyed by this class's type and the file name. ClientScriptManager
            // ignores a second block with the same type and key, so the key guards against
            // duplicates across instances as well.
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "jquery.min.js", script);
            JQueryMin = true;
        }

        public void LoadJQueryMinUi()
        {
            if (JQueryMinUi) return;
            var script = "<script type=\"text/javascript\" src=\"" + Page.ResolveClientUrl("~/" + JQueryDir + "/jquery-ui/jquery-ui.min.js") + "\"></script>";
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "jquery-ui.min.js", script);
            // The jQuery UI stylesheet is added straight to the header and doesn't go through
            // PushCss.
            var css = new HtmlGenericControl("link") { ID = "jquery-ui.min.css" };
            css.Attributes.Add("href", Page.ResolveClientUrl("~/" + JQueryDir + "/jquery-ui/jquery-ui.min.css"));
            css.Attributes.Add("type", "text/css");
            css.Attributes.Add("rel", "stylesheet");
            Page.Header.Controls.Add(css);
            JQueryMinUi = true;
        }

        public void LoadJQueryMigrate()
        {
            if (JQueryMigrate) return;
            var script = "<script type=\"text/javascript\" src=\"" + Page.ResolveClientUrl("~/" + JQueryDir + "/jquery-migrate-3.0.0.min.js") + "\"></script>";
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "jquery-migrate-3.0.0.min.js", script);
            JQueryMigrate = true;
        }

        public void LoadPopperMin()
        {
            if (PopperMin) return;
            var script = "<script type=\"text/javascript\" src=\"" + Page.ResolveClientUrl("~/" + JQueryDir + "/popper.min.js") + "\"></script>";
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "popper.min.js", script);
            PopperMin = true;
        }

        /// <summary>
        /// Besides the Bootstrap script, adds the Bootstrap and Font Awesome stylesheets from the
        /// scripts folder. It also adds a Roboto stylesheet from Google Fonts, which the browser
        /// has to fetch from that external host.
        /// </summary>
        public void LoadBootstrapMin()
        {
            if (BootstrapMin) return;
            var script = "<script type=\"text/javascript\" src=\"" + Page.ResolveClientUrl("~/" + JQueryDir + "/bootstrap/js/bootstrap.min.js") + "\"></script>";
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "bootstrap.min.js", script);
            var css = new HtmlGenericControl("link") { ID = "bootstrap.min.css" };
            css.Attributes.Add("href", Page.ResolveClientUrl("~/" + JQueryDir + "/bootstrap/css/bootstrap.min.css"));
            css.Attributes.Add("type", "text/css");
            css.Attributes.Add("rel", "stylesheet");
            Page.Header.Controls.Add(css);
            var css2 = new HtmlGenericControl("link") { ID = "font-awesome.min.css" };
            css2.Attributes.Add("href", Page.ResolveClientUrl("~/" + JQueryDir + "/font-awesome/css/font-awesome.min.css"));
            css2.Attributes.Add("type", "text/css");
            css2.Attributes.Add("rel", "stylesheet");
            Page.Header.Controls.Add(css2);
            var css3 = new HtmlGenericControl("link") { ID = "fonts.googleapis.roboto.css" };
            css3.Attributes.Add("href", "https://fonts.googleapis.com/css?family=Roboto");
            css3.Attributes.Add("rel", "stylesheet");
            Page.Header.Controls.Add(css3);
            BootstrapMin = true;
        }

        /// <summary>
        /// Loads only the Footable script. Its stylesheet needs PushFootable followed by PushCss.
        /// </summary>
        public void LoadFootable()
        {
            if (Footable.Js) return;
            var script = "<script type=\"text/javascript\" src=\"" + Page.ResolveClientUrl("~/" + JQueryDir + "/footable/js/footable.min2.js") + "\"></script>";
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "footable.min2.js", script);
            Footable.Js = true;
        }

        public void LoadTinyTbl()
        {
            if (TinyTbl) return;
            var script = "<script type=\"text/javascript\" src=\"" + Page.ResolveClientUrl("~/" + JQueryDir + "/tinytbl/jquery.ui.tinytbl.js") + "\"></script>";
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "jquery.ui.tinytbl.js", script);
            TinyTbl = true;
        }

        /// <summary>
        /// Registers the multiselect script before its filter extension. The matching stylesheets
        /// come from PushUiMultiSelect and PushCss.
        /// </summary>
        public void LoadUiMultiSelect()
        {
            if (UiMultiSelect.Js) return;
            var script = "<script type=\"text/javascript\" src=\"" + Page.ResolveClientUrl("~/" + JQueryDir + "/multiselect/jquery.multiselect.js") + "\"></script>";
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "jquery.multiselect.js", script);
            var script2 = "<script type=\"text/javascript\" src=\"" + Page.ResolveClientUrl("~/" + JQueryDir + "/multiselect/jquery.multiselect.filter.js") + "\"></script>";
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "jquery.multiselect.filter.js", script2);
            UiMultiSelect.Js = true;
        }

        /// <summary>
        /// LoadInputMaskLivefilter registers this same file under the same key. Whichever runs
        /// first emits it and the other registration is ignored, though each method still sets its
        /// own flag.
        /// </summary>
        public void LoadLiveFilter()
        {
            if (LiveFilter) return;
            var script = "<script type=\"text/javascript\" src=\"" + Page.ResolveClientUrl("~/" + JQueryDir + "/jquery.livefilter.js") + "\"></script>";
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "jquery.livefilter.js", script);
            LiveFilter = true;
        }

        /// <summary>
        /// Registers the Chart.js bundle first and then the plain build, both from the chartjs
        /// folder.
        /// </summary>
        public void LoadChart()
        {
            if (Chart) return;
            var script = "<script type=\"text/javascript\" src=\"" + Page.ResolveClientUrl("~/" + JQueryDir + "/chartjs/chart.bundle.min.js") + "\"></script>";
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "chart.bundle.min.js", script);
            var script2 = "<script type=\"text/javascript\" src=\"" + Page.ResolveClientUrl("~/" + JQueryDir + "/chartjs/chart.min.js") + "\"></script>";
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "chart.min.js", script2);
            Chart = true;
        }

        public void LoadTinyMce()
        {
            if (TinyMce) return;
            var script = "<script type=\"text/javascript\" src=\"" + Page.ResolveClientUrl("~/" + JQueryDir + "/tinymce/tiny_mce.js") + "\"></script>";
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "tiny_mce.js", script);

            TinyMce = true;
        }

        /// <summary>
        /// Registers the core inputmask script and then its jQuery binding. The date, numeric and
        /// general extension loaders render after these only if they are called later.
        /// </summary>
        public void LoadInputMaskBase()
        {
            if (InputMaskBase) return;
            var script = "<script type=\"text/javascript\" src=\"" + Page.ResolveClientUrl("~/" + JQueryDir + "/inputmask/js/inputmask.js") + "\"></script>";
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "inputmask.js", script);
            var script2 = "<script type=\"text/javascript\" src=\"" + Page.ResolveClientUrl("~/" + JQueryDir + "/inputmask/js/jquery.inputmask.js") + "\"></script>";
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "jquery.inputmask.js", script2);
            InputMaskBase = true;
        }

        public void LoadInputMaskDate()
        {
            if (InputMaskDate) return;
            var script = "<script type=\"text/javascript\" src=\"" + Page.ResolveClientUrl("~/" + JQueryDir + "/inputmask/js/inputmask.date.extensions.js") + "\"></script>";
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "inputmask.date.extensions.js", script);
            InputMaskDate = true;
        }

        public void LoadInputMaskNumeric()
        {
            if (InputMaskNumeric) return;
            var script = "<script type=\"text/javascript\" src=\"" + Page.ResolveClientUrl("~/" + JQueryDir + "/inputmask/js/inputmask.numeric.extensions.js") + "\"></script>";
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "inputmask.numeric.extensions.js", script);
            InputMaskNumeric = true;
        }

        public void LoadInputMaskExtensions()
        {
            if (InputMaskExtensions) return;
            var script = "<script type=\"text/javascript\" src=\"" + Page.ResolveClientUrl("~/" + JQueryDir + "/inputmask/js/inputmask.extensions.js") + "\"></script>";
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "inputmask.extensions.js", script);
            InputMaskExtensions = true;
        }

        public void LoadInputMaskWaterMarkMin()
        {
            if (InputMaskWaterMarkMin) return;
            var script = "<script type=\"text/javascript\" src=\"" + Page.ResolveClientUrl("~/" + JQueryDir + "/jquery-watermark/jquery.watermark.min.js") + "\"></script>";
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "jquery.watermark.min.js", script);
            InputMaskWaterMarkMin = true;
        }

        /// <summary>
        /// Same file and key as LoadLiveFilter, so a page calling both gets the script once.
        /// </summary>
        public void LoadInputMaskLivefilter()
        {
            if (InputMaskLivefilter) return;
            var script = "<script type=\"text/javascript\" src=\"" + Page.ResolveClientUrl("~/" + JQueryDir + "/jquery.livefilter.js") + "\"></script>";
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "jquery.livefilter.js", script);
            InputMaskLivefilter = true;
        }

        /// <summary>
        /// Builds both paths from the module argument, not the Module property, so the script and
        /// stylesheet folders differ if the two values differ. Moment is registered before
        /// FullCalendar so it renders first.
        /// </summary>
        public void LoadFullCalendar(string module)
        {
            if (FullCalendar.Js) return;
            var script = "<script type=\"text/javascript\" src=\"" + Page.ResolveClientUrl("~/" + module + "/" + JQueryDir + "/fullcalendar/lib/moment.min.js") + "\"></script>";
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "moment.min.js", script);
            var script2 = "<script type=\"text/javascript\" src=\"" + Page.ResolveClientUrl("~/" + module + "/" + JQueryDir + "/fullcalendar/fullcalendar.min.js") + "\"></script>";
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "fullcalendar.min.js", script2);
            FullCalendar.Js = true;
        }

        public void LoadLodash()
        {
            if (Lodash) return;
            var script = "<script type=\"text/javascript\" src=\"" + Page.ResolveClientUrl("~/" + JQueryDir + "/lodash/lodash.js") + "\"></script>";
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "lodash.js", script);
            Lodash = true;
        }

        /// <summary>
        /// No module segment here, unlike FullCalendar; both GridStack files come straight from the
        /// scripts folder.
        /// </summary>
        public void LoadGridStack()
        {
            if (GridStack.Js) return;
            var script = "<script type=\"text/javascript\" src=\"" + Page.ResolveClientUrl("~/" + JQueryDir + "/gridstack/gridstack.js") + "\"></script>";
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "gridstack.js", script);
            GridStack.Js = true;
        }

        /// <summary>
        /// The module comes from the argument, as in LoadFullCalendar; PushCleditor sets the
        /// stylesheet's module separately.
        /// </summary>
        public void LoadCleditor(string module)
        {
            if (Cleditor.Js) return;
            var script = "<script type=\"text/javascript\" src=\"" + Page.ResolveClientUrl("~/" + module + "/" + JQueryDir + "/cleditor/jquery.cleditor.js") + "\"></script>";
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "jquery.cleditor.js", script);
            Cleditor.Js = true;
        }

        /// <summary>
        /// Sets only Tablednd.Js; this plugin has no Push method, so PushCss adds no stylesheet for
        /// it.
        /// </summary>
        public void LoadTablednd(string module)
        {
            if (Tablednd.Js) return;
            var script = "<script type=\"text/javascript\" src=\"" + Page.ResolveClientUrl("~/" + module + "/" + JQueryDir + "/jquery.tablednd.min.js") + "\"></script>";
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "jquery.tablednd.min.js", script);
            Tablednd.Js = true;
        }

        /// <summary>
        /// Registers three scripts for client-side PDF output in this order: the jsPDF build,
        /// canvas2image, then html2canvas, all under the given module's scripts folder.
        /// </summary>
        public void LoadJsPdf(string module)
        {
            if (JsPdf) return;
            var script = "<script type=\"text/javascript\" src=\"" + Page.ResolveClientUrl("~/" + module + "/" + JQueryDir + "/jsPDF-master/jspdf-mini.js") + "\"></script>";
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "jspdf-mini.js", script);
            var script2 = "<script type=\"text/javascript\" src=\"" + Page.ResolveClientUrl("~/" + module + "/" + JQueryDir + "/jsPDF-master/canvas2image.js") + "\"></script>";
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "canvas2image.js", script2);
            var script3 = "<script type=\"text/javascript\" src=\"" + Page.ResolveClientUrl("~/" + module + "/" + JQueryDir + "/jsPDF-master/html2canvas.min.js") + "\"></script>";
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "html2canvas.min.js", script3);
            JsPdf = true;
        }

        #endregion
    }
}
