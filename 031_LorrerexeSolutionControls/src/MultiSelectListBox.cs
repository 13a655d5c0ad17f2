/*
 * Provides a two-box picker: items move between an unselected and a selected list box through
 * buttons wired to a client-side fnMoveItems call, and the chosen codes are kept in a hidden field
 * separated by semicolons. BindData loads rows from one of three sources: employees filtered by a
 * code category and the filter drop-down, a DataTable supplied through TableSource, or the code
 * table for CategoryCode. It then splits those rows between the two boxes, using the SelectedList
 * property, which is parsed again from the hidden field every time it is read. Page_Load binds on
 * the first request unless ByTableSource is set, in which case the caller must set TableSource and
 * call BindData. A drop-down change rebinds in append mode so that items already selected stay
 * selected.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.Controls
{
    public class MultiSelectListBox : UserControl
    {
        #region Controls

        protected HtmlTable tblMultiSelectListControl;
        protected HtmlTableRow trFilter;
        protected DropDownList ddlCodeList;
        protected HtmlTable tblSelected;
        protected Label lblSelectedListTitle;
        protected ListBox ListSelected;
        protected Button btnSelect;
        protected Button btnUnSelect;
        protected HiddenField hidSelectedCode;
        protected HtmlTable tblUnSelected;
        protected Label lblUnSelectedListTitle;
        protected ListBox ListUnSelected;

        #endregion

        #region Data Access

        /// <summary>
        /// The adapters fill tables into DbConn.dbDataSet by name; OpenDB and CloseDB wrap every
        /// query, and BindData reads the results back after the connection is closed.
        /// </summary>
        private EmpAdapter adpEmp = new EmpAdapter();
        private CodeAdapter adpCode = new CodeAdapter();
        private DbConnect DbConn = new DbConnect();
        #endregion

        #region Data Member

        /// <summary>
        /// True only while a drop-down change is rebinding; it stops BindData from clearing the
        /// selected box, and BindData resets it when it finishes.
        /// </summary>
        private bool bIsAppend = false;

        private int _ButtonWidth = 100;
        private bool _ShowCodeWithDescription = true;
        private bool _ByTableSource = false;
        private DataTable _TableSource = null;
        /// <summary>
        /// When employee filtering is on and these still hold their defaults, BindData switches
        /// them to EMP_NO and EMP_NAME.
        /// </summary>
        private string _ColValue = "CODE";
        private string _ColText = "DESC";
        /// <summary>
        /// Holds the most recent parse of the hidden field, or the list last assigned; it is not
        /// read back from ViewState.
        /// </summary>
        private ArrayList _SelectedList = null;
        private ArrayList _ExcludeList = null;

        #endregion
        
        #region Public Method

        /// <summary>
        /// Empties the box, the hidden codes and the cached list, so the next SelectedList read
        /// returns null until something is selected again.
        /// </summary>
        public void ClearSelectedItemList()
        {
            ListSelected.Items.Clear();
            hidSelectedCode.Value = "";
            _SelectedList = null;
        }

        public void ClearUnSelectedItemList()
        {
            ListUnSelected.Items.Clear();
        }

        #endregion

        #region Public Properties

        public string Width
        {
            get
            {
                return this.tblMultiSelectListControl.Width;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    this.tblMultiSelectListControl.Width = value;
            }
        }
        /// <summary>
        /// Expects a plain integer with no "px", since Convert.ToInt32 is used; e.g. "200" makes
        /// both boxes 200px and their tables and the drop-down 208px.
        /// </summary>
        public string BoxWidth
        {
            get
            {
                return ListUnSelected.Width.ToString();
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    ListUnSelected.Width = Unit.Pixel(System.Convert.ToInt32(value));
                    ListSelected.Width = ListUnSelected.Width;
                    tblSelected.Width = (System.Convert.ToInt32(value) + 8).ToString() + "px"; 
                    tblUnSelected.Width = tblSelected.Width;
                    ddlCodeList.Width = Unit.Pixel(System.Convert.ToInt32(value) + 8);
                }
            }
        }
        public int BoxRows
        {
            get
            {
                return ListUnSelected.Rows;
            }
            set
            {
                if (value > 0)
                {
                    ListUnSelected.Rows = value;
                    ListSelected.Rows = value;
                }
            }
        }
        public int ButtonWidth
        {
            get
            {
                return _ButtonWidth;
            }
            set
            {
                if (value > 0)
                {
                    _ButtonWidth = value;
                    btnSelect.Width = Unit.Pixel(_ButtonWidth);
                    btnUnSelect.Width = Unit.Pixel(_ButtonWidth);
                }
            }
        }
        /// <summary>
        /// Stored in ViewState because Page_Load restores the label from there on every postback;
        /// empty values are ignored.
        /// </summary>
        public string SelectedBoxTitle
        {
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    ViewState["SelectedListText"] = value;
                    lblSelectedListTitle.Text = value;
                }
            }
        }
        public string UnSelectedBoxTitle
        {
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    ViewState["UnSelectedListText"] = value;
                    lblUnSelectedListTitle.Text = value;
                }
            }
        }
        public bool ShowCodeWithDescription
        {
            get
            {
                return _ShowCodeWithDescription;
            }
            set
            {
                _ShowCodeWithDescription = value;
            }
        }
        /// <summary>
        /// Switches BindData and BindDdlCodeList into employee mode, filtered by CategoryCode and
        /// the drop-down; defaults to false.
        /// </summary>
        public Boolean ByListFilterCodeCategory
        {
            get
            {
                if (ViewState["ByListFilterCodeCategory"] == null)
                    return false;
                else
                    return System.Convert.ToBoolean(ViewState["ByListFilterCodeCategory"]);
            }
            set
            {
                ViewState["ByListFilterCodeCategory"] = value;
            }
        }
        /// <summary>
        /// Held in a plain field, not ViewState, so it must be set again on every request where it
        /// matters.
        /// </summary>
        public bool ByTableSource
        {
            get
            {
                return _ByTableSource;
            }
            set
            {
                _ByTableSource = value;
            }
        }
        /// <summary>
        /// Seeds ViewState from the field on first read, so a table assigned before ViewState
        /// tracking begins still persists across postbacks.
        /// </summary>
        public DataTable TableSource
        {
            get
            {
                if (ViewState["TableSource"] == null)
                {
                    ViewState["TableSource"] = _TableSource;
                }
                return ((DataTable)ViewState["TableSource"]);
            }
            set
            {
                _TableSource = value;
                ViewState["TableSource"] = _TableSource;
            }
        }
        /// <summary>
        /// The getter gives "" when unset, but Page_Load stores "OCU" on the first request if
        /// nothing was assigned.
        /// </summary>
        public string CategoryCode
        {
            get
            {
                if (ViewState["CategoryCode"] == null)
                    return "";
                else
                return ViewState["CategoryCode"].ToString();
            }
            set
            {
                ViewState["CategoryCode"] = value;
            }
        }
        public string ColValue
        {
            get
            {
                return _ColValue;
            }
            set
            {
                // An empty assignment keeps the current column name.
                _ColValue = string.IsNullOrEmpty(value) ? _ColValue : value;
            }
        }
        public string ColText
        {
            get
            {
                return _ColText;
            }
            set
            {
                _ColText = string.IsNullOrEmpty(value) ? _ColText : value;
            }
        }
        /// <summary>
        /// Rebuilds the list from the hidden field on every read and also replaces _SelectedList;
        /// when the field is empty it returns whatever _SelectedList already holds.
        /// </summary>
        public ArrayList SelectedList
        {
            get
            {
                    if (!string.IsNullOrEmpty(hidSelectedCode.Value))
                    {
                        // E.g. "A;B;A" gives the list [A, B], while the hidden field is rewritten
                        // with all three parts, duplicates included.
                        string[] sArray = hidSelectedCode.Value.Split(';');
                        _SelectedList = new ArrayList(sArray.Length);
                        string sData = "";
                        for (int i = 0; i < sArray.Length; i++)
                        {
                            if (string.IsNullOrEmpty(sData))
                            {
                                sData = sArray[i];
                            }
                            else
                            {
                                sData = sData + ";" + sArray[i];
                            }
                            if (!_SelectedList.Contains(sArray[i]))
                            {
                                _SelectedList.Add(sArray[i]);
                            }
                        }
                        hidSelectedCode.Value = sData;
                        // A field that splits to a single empty entry, such as ";", is treated as
                        // no selection.
                        if (_SelectedList.Count <= 1 && string.IsNullOrEmpty(_SelectedList[0].ToString()))
                            _SelectedList = null;
                    }
                return _SelectedList;
            }
            // Joins the trimmed entries with ';' into the hidden field; null empties the hidden
            // field.
            set
            {
                _SelectedList = value;
                ViewState["SelectedList"] = _SelectedList;
                hidSelectedCode.Value = "";
                if (_SelectedList != null)
                {
                    for (int i = 0; i < _SelectedList.Count; i++)
                    {
                        if (string.IsNullOrEmpty(hidSelectedCode.Value))
                            hidSelectedCode.Value = _SelectedList[i].ToString().Trim();
                        else
                            hidSelectedCode.Value += ";" + _SelectedList[i].ToString().Trim();
                    }
                }
                else
                {
                    hidSelectedCode.Value = "";
                    ViewState["SelectedList"] = null;
                }
            }
        }
        public ArrayList ExcludeList
        {
            get
            {
                return _ExcludeList;
            }
            set
            {
                _ExcludeList = value;
            }
        }
        #endregion

        #region Page Event

        /// <summary>
        /// Defaults and client wiring are set only on the first request; the titles are restored on
        /// every request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                if (ViewState["SelectedListText"] == null)
                    ViewState["SelectedListText"] = "Selected List";
                if (ViewState["UnSelectedListText"] == null)
                    ViewState["UnSelectedListText"] = "UnSelected List";
                if (ViewState["CategoryCode"] == null)
                    ViewState["CategoryCode"]="OCU";

                // These ids combine the control's ClientID with the child control names, so they
                // depend on that naming scheme.
                string strResult = this.ClientID + "_ListSelected";
                string strSource = this.ClientID + "_ListUnSelected";
                string strValue  = this.ClientID + "_hidSelectedCode";

                // Both buttons pass the source box, the target box, the selected box and the
                // hidden field to fnMoveItems, with source and target swapped between them.
                btnSelect.Attributes.Add("onclick", "return fnMoveItems('" + strSource + "','" + strResult + "','" + strResult + "','" + strValue + "')");
                btnUnSelect.Attributes.Add("onclick", "return fnMoveItems('" + strResult + "','" + strSource + "','" + strResult + "','" + strValue + "')");
                // In table mode nothing is bound here, because TableSource is supplied by the
                // caller.
                if (!ByTableSource)
                {
                    BindDdlCodeList();
                    BindData();
                }
            }

            if (ViewState["SelectedListText"] != null)
                lblSelectedListTitle.Text = ViewState["SelectedListText"].ToString();
            if (ViewState["UnSelectedListText"] != null)
                lblUnSelectedListTitle.Text = ViewState["UnSelectedListText"].ToString();
        }
        /// <summary>
        /// Loads the source rows, then places each row in the selected or unselected box; failed
        /// queries show an error prompt and return early, leaving both boxes unchanged.
        /// </summary>
        public void BindData()
        {
            Boolean bResult = false;
            DataTable tblOfData = null;

            OpenDB();
            if (ByListFilterCodeCategory)
            {
                string sWhereClause = "";
                // The two column names are replaced only when still at their defaults or empty, so
                // custom names are kept.
                if(string.IsNullOrEmpty(_ColValue) || _ColValue == "CODE")
                    _ColValue = "EMP_NO";
                if(string.IsNullOrEmpty(_ColText) || _ColText == "DESC")
                    _ColText = "EMP_NAME";

                // Maps the three-letter category to its employee column, e.g. "DEP" with drop-down
                // value "D01" gives DEPARTMENT_CODE='D01'.
                if (CategoryCode == "DEP")
                    sWhereClause = "DEPARTMENT_CODE='";
                else if (CategoryCode == "OCU")
                    sWhereClause = "OCCUPATION_CODE='";
                else if (CategoryCode == "SEC")
                    sWhereClause = "SECTION_CODE='";
                else if (CategoryCode == "CAT")
                    sWhereClause = "CATEGORY_CODE='";
                else if (CategoryCode == "JOB")
                    sWhereClause = "JOB_GRADE_CODE='";
                else if (CategoryCode == "CST")
                    sWhereClause = "COST_CENTRE_CODE='";
                else if (CategoryCode == "COM")
                    sWhereClause = "COMPANY_CODE='";
                else if (CategoryCode == "DIV")
                    sWhereClause = "DIVISION_CODE='";
                else if (CategoryCode == "LOC")
                    sWhereClause = "LOCATION_CODE='";
                else if (CategoryCode == "BRH")
                    sWhereClause = "BRANCH_CODE='";
                else if (CategoryCode == "CLS")
                    sWhereClause = "CLASSIFICATION_CODE='";
                // The "ALL" drop-down item has an empty value, which drops the category filter
                // entirely.
                if (!string.IsNullOrEmpty(ddlCodeList.SelectedValue))
                    sWhereClause = sWhereClause + EscapeSqlValue(ddlCodeList.SelectedValue) + "'";
                else
                    sWhereClause = "";

                string sTemp = "";

                // Each SelectedList read re-parses the hidden field and reassigns _SelectedList,
                // so _SelectedList[i] refers to the list just parsed.
                if (SelectedList != null)
                {
                    for (int i = 0; i < SelectedList.Count; i++)
                    {
                        if (!string.IsNullOrEmpty(sTemp))
                            sTemp = sTemp + "','" + EscapeSqlValue(_SelectedList[i].ToString());
                        else
                            sTemp = EscapeSqlValue(_SelectedList[i].ToString());
                    }
                    // Selected employees are OR-ed in only when a category filter exists, e.g.
                    // DEPARTMENT_CODE='D01' or EMP_NO in ('E1','E2'), so they still load under
                    // another filter.
                    if (!string.IsNullOrEmpty(sWhereClause))
                    {
                        sWhereClause += " or ";

                        sWhereClause = sWhereClause + ColValue + " in ('" + sTemp + "')";
                    }
                }
                // The employee query needs LoginToken in the session.
                bResult = adpEmp.OpenTableEmp(ref DbConn, "dtEmp", sWhereClause,((WebUtil.LoginToken)Session["LoginToken"]).LoginDate, "");
                if (bResult)
                {
                    tblOfData = DbConn.dbDataSet.Tables["dtEmp"];
                }
                else
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
            }
            else if (ByTableSource)
            {
                // Read from ViewState through the property, so the table persists across
                // postbacks.
                tblOfData = TableSource;
            }
            else
            {
                // Builds e.g. " CODE not in ('X' ,'Y')" from the exclude list; an empty or null
                // list adds no condition.
                string sTemp = "";
                if (_ExcludeList != null)
                {
                    for (int i = 0; i < _ExcludeList.Count; i++)
                    {
                        if (!string.IsNullOrEmpty(sTemp))
                            sTemp = sTemp + " ,";
                        sTemp = sTemp + "'" + EscapeSqlValue(Convert.ToString(_ExcludeList[i])) + "'";
                    }
                }
                if (!string.IsNullOrEmpty(sTemp))
                    sTemp = " CODE not in (" + sTemp + ")";
                bResult = adpCode.OpenTableCode(ref DbConn, false, "dtCode", CategoryCode,_ColText,sTemp);
                if (bResult)
                {
                    tblOfData = DbConn.dbDataSet.Tables["dtCode"];
                }
                else
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
            }
            // The connection is closed before the rows are split; the no-selection employee path
            // opens it again for its own query.
            CloseDB();

            if (tblOfData != null)
            {
                // A non-null selection means each row is matched against it; a null selection
                // takes the else branch.
                ArrayList arSelectedList = SelectedList;
                if (arSelectedList != null)
                {
                    // In append mode the selected box and hidden field are kept, so items chosen
                    // under an earlier filter are not lost.
                    if (!bIsAppend)
                    {
                        ListSelected.Items.Clear();
                        hidSelectedCode.Value = "";
                    }
                    ListUnSelected.Items.Clear();
                    foreach (DataRow rwOcupation in tblOfData.Rows)
                    {
                        bool bExist = false;
                        string sDisplay = rwOcupation[ColText].ToString().Trim();
                        if (ShowCodeWithDescription)
                            sDisplay = sDisplay + " [" + rwOcupation[ColValue].ToString().Trim() + "]";
                        // Matching ignores case and trims the row value; a row already in the
                        // selected box is reset to not existing, and the check below then keeps it
                        // out of the unselected box.
                        for (int i = 0; i < arSelectedList.Count; i++)
                        {
                            if (arSelectedList[i].ToString().ToUpper() == rwOcupation[ColValue].ToString().Trim().ToUpper())
                            {
                                bExist = true;
                                if (ListSelected.Items.FindByValue(rwOcupation[ColValue].ToString().Trim()) == null)
                                {
                                    if (string.IsNullOrEmpty(hidSelectedCode.Value))
                                        hidSelectedCode.Value = rwOcupation[ColValue].ToString().Trim();
                                    else
                                        hidSelectedCode.Value += ";" + rwOcupation[ColValue].ToString().Trim();
                                    ListSelected.Items.Add(new ListItem(sDisplay, rwOcupation[ColValue].ToString().Trim()));
                                }
                                else
                                    bExist = false;
                                break;
                            }
                        }

                        if (!bExist)
                        {
                            // ListItem equality compares both text and value, so this catches rows
                            // repeated in the source table.
                            if (!ListUnSelected.Items.Contains(new ListItem(sDisplay, rwOcupation[ColValue].ToString().Trim())))
                            {
                                if (ListSelected.Items.FindByValue(rwOcupation[ColValue].ToString().Trim()) == null)
                                {
                                    ListUnSelected.Items.Add(new ListItem(sDisplay, rwOcupation[ColValue].ToString().Trim()));
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With no parsed selection, employee mode rebuilds the selected box from the
                    // hidden codes through a separate query.
                    if (ByListFilterCodeCategory)
                    {
                        if (string.IsNullOrEmpty(hidSelectedCode.Value))
                            ListSelected.Items.Clear();
                        else
                        {
                            // Quotes are doubled first and each ';' then becomes "','", e.g.
                            // "E1;E2" becomes EMP_NO in ('E1','E2').
                            string sWhereClause = EscapeSqlValue(hidSelectedCode.Value).Replace(";", "','");
                            sWhereClause = "EMP_NO in ('" + sWhereClause + "')";
                            OpenDB();
                            bResult = adpEmp.OpenTableEmp(ref DbConn, "dtSelectedEmp", sWhereClause,((WebUtil.LoginToken)Session["LoginToken"]).LoginDate, "");
                            CloseDB();
                            if (bResult)
                            {
                                ListSelected.Items.Clear();
                                foreach (DataRow rwSelected in DbConn.dbDataSet.Tables["dtSelectedEmp"].Rows)
                                {
                                    string sTemp = rwSelected[ColText].ToString().Trim();
                                    if (ShowCodeWithDescription)
                                        sTemp = sTemp + " [" + rwSelected[ColValue].ToString().Trim() + "]";
                                    ListSelected.Items.Add(new ListItem(sTemp, rwSelected[ColValue].ToString().Trim()));
                                }
                            }
                            else
                                MsgBox.ErrPrompt(this.Page, adpEmp.ErrMsg);
                        }
                    }
                    else
                    {
                        // Outside employee mode, an empty selection clears the selected box and
                        // the hidden codes.
                        ListSelected.Items.Clear();
                        hidSelectedCode.Value = "";
                    }
                    ListUnSelected.Items.Clear();
                    foreach (DataRow rwOcupation in tblOfData.Rows)
                    {
                        string sTemp = rwOcupation[ColText].ToString().Trim();
                        if (ShowCodeWithDescription)
                            sTemp = sTemp + " [" + rwOcupation[ColValue].ToString().Trim() + "]";
                        // Rows already in the selected box are left out, so an item never appears
                        // in both boxes.
                        if (ListSelected.Items.FindByValue(rwOcupation[ColValue].ToString().Trim()) == null)
                        {
                            ListUnSelected.Items.Add(new ListItem(sTemp, rwOcupation[ColValue].ToString().Trim()));
                        }
                    }
                }
            }
            bIsAppend = false;
        }
        /// <summary>
        /// Needs a DbToken in the session; the connection object is recreated if it has been set to
        /// null.
        /// </summary>
        private void OpenDB()
        {
            if (DbConn == null)
                DbConn = new DbConnect();
            DbConn.OpenConnection((DbToken)Session["DbToken"]);
        }
        private void CloseDB()
        {
            if (DbConn != null)
                DbConn.CloseConnection();
        }
        /// <summary>
        /// Doubles single quotes so values stay inside SQL string literals, e.g. O'Neil becomes
        /// O''Neil; null gives an empty string.
        /// </summary>
        private static string EscapeSqlValue(string sValue)
        {
            return sValue == null ? string.Empty : sValue.Replace("'", "''");
        }
        /// <summary>
        /// The drop-down is filled from the code table only in employee mode; the "ALL" entry is
        /// always appended at the end, and the drop-down and its row are hidden otherwise.
        /// </summary>
        public void BindDdlCodeList()
        {
            if (ByListFilterCodeCategory)
            {
                string sCatCode = CategoryCode;
                OpenDB();
                WebUtil.WebControl.FillDropDownList(DbConn, ddlCodeList, "CODE", "CODE", "DESC", "CATEGORY", sCatCode);
                CloseDB();
            }
            ddlCodeList.Items.Insert(ddlCodeList.Items.Count, new ListItem("ALL", ""));
            ddlCodeList.Visible = ByListFilterCodeCategory;
            trFilter.Visible = ddlCodeList.Visible;
        }

        #endregion

        #region Control Event

        /// <summary>
        /// Rebinds in append mode so the current selection survives a change of filter.
        /// </summary>
        protected void ddlCodeList_SelectedIndexChanged(object sender, EventArgs e)
        {
            bIsAppend = true;
            BindData();
        }

        #endregion

    }
}
