/*
 * Builds GridView cell templates from an ITemplateControlItem. Each is tagged with an
 * ITemplateAttribute name (CheckBox, Label or TextBox), and each adds one control whose ID is a
 * prefix plus the column name. During data binding, each control reads its column from the row's
 * DataItem via DataBinder.Eval, and DBNull leaves the control's default value. The TextBox
 * template can also append a span whose text comes from an ExpressionHandler method. That method
 * is chosen by attribute name from the template's Expression and receives the bound text.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Reflection;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.Controls
{
    //gvControlTemplate class to generate the Item Template dynamically based on the type of control
    #region CheckBoxTemplate

    [ITemplateAttribute("CheckBox")]
    public class gvCheckBoxTemplate : ITemplate
    {
        string ColName;

        public gvCheckBoxTemplate(ITemplateControlItem itmProperties)
        {
            this.ColName = itmProperties.ColName;
        }

        #region ITemplate Members

        /// <summary>
        /// The CheckBox ID is "chk" plus the column name. OnCheckedChanged fires only on postback,
        /// and only when the control's AutoPostBack or a later event check triggers it.
        /// </summary>
        void ITemplate.InstantiateIn(Control container)
        {
            CheckBox ctlCheckBox = new CheckBox();

            ctlCheckBox.ID = "chk" + this.ColName;
            ctlCheckBox.DataBinding += new EventHandler(OnDataBinding);
            ctlCheckBox.CheckedChanged +=new EventHandler(OnCheckedChanged);

            container.Controls.Add(ctlCheckBox);
        }

        public void OnDataBinding(object sender, EventArgs e)
        {
            CheckBox ctlCheckBox = (CheckBox)sender;
            GridViewRow DataGridContent = (GridViewRow)ctlCheckBox.NamingContainer;

            try
            {
                object oValue = System.Web.UI.DataBinder.Eval(DataGridContent.DataItem, this.ColName);

                if (oValue != System.DBNull.Value)
                {
                    // Checked only for "True" or "Yes" after trimming, ignoring case. Every other
                    // value unchecks the box, and a null value throws into the catch.
                    ctlCheckBox.Checked = (oValue.ToString().Trim().Equals("True", StringComparison.CurrentCultureIgnoreCase) || oValue.ToString().Trim().Equals("Yes", StringComparison.CurrentCultureIgnoreCase));
                }
            }
            catch { }
        }

        public void OnCheckedChanged(object sender, EventArgs e)
        {
            CheckBox ctlCheckBox = (CheckBox)sender;
            GridViewRow DataGridContent = (GridViewRow)ctlCheckBox.NamingContainer;

            // A row only has a DataItem while it is being bound in the current request. Otherwise
            // the handler does nothing.
            if (DataGridContent.DataItem == null)
                return;

            object oValue = System.Web.UI.DataBinder.Eval(DataGridContent.DataItem, this.ColName);

            string currentValue = ((oValue != null) ? oValue.ToString() : string.Empty);

            // Only the four recognised words change the box. Any other value leaves the user's
            // click in place.
            if (((ITemplateHelper.EqualsIgnoreCase(currentValue, "Yes")) || (ITemplateHelper.EqualsIgnoreCase(currentValue,"No")) || (ITemplateHelper.EqualsIgnoreCase(currentValue, "True"))) || (ITemplateHelper.EqualsIgnoreCase(currentValue, "False")))
            {
                ctlCheckBox.Checked = (ITemplateHelper.EqualsIgnoreCase(currentValue, "Yes") || ITemplateHelper.EqualsIgnoreCase(currentValue, "True"));
            }
        }
        #endregion
    }
    #endregion

    #region LabelControlTemplate
    [ITemplateAttribute("Label")]
    public class gvLabelTemplate :  ITemplate
    {
        string ColName;
        int ColWidth;
        HorizontalAlign Alignment;

        public gvLabelTemplate(ITemplateControlItem itmProperties)
        {
            ColName = itmProperties.ColName;
            ColWidth = itmProperties.Width;
        }

        #region ITemplate Members

        void ITemplate.InstantiateIn(Control container)
        {
            Label ctlLabel = new Label();

            ctlLabel.ID = "lbl" + this.ColName;

            // The int converts to a pixel Unit, so a width of 0 is applied as 0px.
            ctlLabel.Width = ColWidth;

            ctlLabel.DataBinding += new EventHandler(OnDataBinding);
            container.Controls.Add(ctlLabel);

        }

        public void OnDataBinding(object sender, EventArgs e)
        {
            Label ctlLabel = (Label)sender;
            GridViewRow DataGridContent = (GridViewRow)ctlLabel.NamingContainer;

            object oValue = System.Web.UI.DataBinder.Eval(DataGridContent.DataItem, this.ColName);
            // DBNull leaves the label empty. Other values are trimmed and HTML-encoded before
            // display.
            if (oValue != System.DBNull.Value)
            {
                ctlLabel.Text = HttpUtility.HtmlEncode(oValue.ToString().Trim());
            }
        }
        #endregion
    }
    #endregion

    #region TextBoxControlTemplate
    [ITemplateAttribute("TextBox")]
    public class gvTextBoxTemplate : ITemplate
    {
        string ColName;
        int ColWidth;
        int ColLength;
        string sExpression;

        public gvTextBoxTemplate(ITemplateControlItem itmProperties)
        {
            this.ColName = itmProperties.ColName;
            this.ColWidth = itmProperties.Width;
            this.ColLength = itmProperties.Length;
            this.sExpression = itmProperties.Expression;
        }

        #region ITemplate Members

        void ITemplate.InstantiateIn(Control container)
        {
            TextBox ctlTxtBox = new TextBox();

            ctlTxtBox.ID = "txt" + this.ColName;

            // MaxLength and Width are applied only for positive values, so 0 keeps the control
            // defaults.
            if (ColLength > 0)
                ctlTxtBox.MaxLength = ColLength;

            if (ColWidth > 0)
                ctlTxtBox.Width = Unit.Pixel(ColWidth);

            ctlTxtBox.DataBinding += new EventHandler(OnDataBinding);

            container.Controls.Add(ctlTxtBox);

            if (!string.IsNullOrEmpty(this.sExpression))
            {
                HtmlGenericControl ctlExpression = new HtmlGenericControl("span");

                
                // Added right after the textbox so OnDataBinding can find it at Controls[1]. This
                // assumes the container held no controls beforehand.
                container.Controls.Add(ctlExpression);
            }
        }

        public void OnDataBinding(object sender, EventArgs e)
        {
            TextBox ctlTxtBox = (TextBox)sender;
            GridViewRow DataGridContent = (GridViewRow)ctlTxtBox.NamingContainer;
    
            object oValue = System.Web.UI.DataBinder.Eval(DataGridContent.DataItem, this.ColName);
            
            if (oValue != System.DBNull.Value)
            {
                ctlTxtBox.Text = oValue.ToString().Trim();
            }

            if (!string.IsNullOrEmpty(this.sExpression))
            {
                GridView ctlDataGrid = (GridView)ctlTxtBox.NamingContainer.Parent.Parent;
                HtmlGenericControl ctlExpression = ctlTxtBox.Parent.Controls[1] as HtmlGenericControl;
                // The span shows the handler's result for the bound text and is recomputed on
                // every binding.
                ctlExpression.InnerText = this.InvokeMethod(ctlTxtBox.Text);
            }
        }

        /// <summary>
        /// Scans the public methods of ExpressionHandler for the first whose
        /// ExpressionHandlerAttribute name matches, ignoring case, the Expression text before its
        /// first dot. For example, "Total.x" selects the method named "Total". The match is invoked
        /// on a new instance with the text as its only argument, and the result is cast to string.
        /// With no match, the result is empty.
        /// </summary>
        private string InvokeMethod(string sParam)
        {
            MethodInfo[] mInfoArray = typeof(ExpressionHandler).GetMethods();
            object[] param = new object[] { sParam };
            Assembly assem = Assembly.Load("Lorrerex.eSolution.Controls");
            Type type = assem.GetType("Lorrerex.eSolution.Controls.ExpressionHandler");

            foreach (MethodInfo mInfo in mInfoArray)
            {
                ExpressionHandlerAttribute mAttrib = Attribute.GetCustomAttribute(mInfo, typeof(ExpressionHandlerAttribute), false) as ExpressionHandlerAttribute;

                string sMethodName = this.sExpression.Split('.')[0];

                if (mAttrib != null && ITemplateHelper.EqualsIgnoreCase(mAttrib.name, sMethodName))
                {
                    return (string)mInfo.Invoke(Activator.CreateInstance(type), param);
                }
            }

            return string.Empty;
        }

        #endregion


    }
    #endregion
}
