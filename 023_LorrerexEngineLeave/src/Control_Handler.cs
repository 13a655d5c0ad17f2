/*
 * Helpers for leave pages that turn a data row into the value and display text of a drop-down
 * item, sort a drop-down list by its text, and tidy strings going to or coming from the database.
 * The Fill methods return true on success. On any exception they set the inherited ErrMsg to a
 * coded message and return false, so callers must check the result. Value and Text are passed by
 * reference, so one call per row yields both parts of a list item.
 */
using System;
using System.Web.UI.WebControls;
using System.Collections;
using System.Data;
namespace Lorrerex.Engine.Leave
{
    public class Control_Handler : EngineLeavePage
    {
        public bool FillDdlMComp(DataRow drMComp, string sFormat, ref string Value, ref string Text)
        {
            try
            {
                // Format "1" shows the second column as the text. Any other format, including
                // null, shows the first column, and the value is always the first column.
                if (sFormat != null && (sFormat == "1"))
                    Text = drMComp[1].ToString().Trim();
                else
                    Text = drMComp[0].ToString().Trim();
                Value = drMComp[0].ToString().Trim();
                return true;
            }
            catch
            {
                ErrMsg = "Error : FillDdlMComp in control handler. #CH00045";
                return false;
            }
        }
        public bool FillDdlEmployee( DataRow drEmployee, string sFieldValue, string sFormat, ref string Value, ref string Text)
        {
            try
            {
                string sEmpno = drEmployee["EMP_NO"].ToString().Trim();
                string sEmpName = drEmployee["EMP_NAME"].ToString().Trim();
                Value = drEmployee[sFieldValue].ToString().Trim();
                // Formats "1" to "3" are fixed layouts: EMP_NO "E7" with EMP_NAME "Ann" gives
                // "E7", "Ann [E7]" or "E7 [Ann]". Any other non-empty format is a template with
                // #EMPNO and #EMPNAME markers. A null format reaches Replace, throws, and the
                // method returns false.
                if (sFormat == "1")
                    Text = sEmpno;
                else if (sFormat == "2")
                    Text = sEmpName + " [" + sEmpno + "]";
                else if (sFormat == "3")
                    Text = sEmpno + " [" + sEmpName + "]";
                else if (sFormat != "")
                {
                    Text = sFormat.Replace("#EMPNO", sEmpno);
                    Text = Text.Replace("#EMPNAME", sEmpName);
                }
                else
                    Text = sEmpName;
                return true;
            }
            catch
            {
                ErrMsg = "Error : FillDdlEmployee in control handler. #CH00094";
                return false;
            }
        }
        public bool FillDdlCode(  DataRow drCode, string sFieldValue, string sFieldText, string sFormat, ref string Value, ref string Text)
        {
            try
            {
                Text = drCode[sFieldText].ToString().Trim();
                Value = drCode[sFieldValue].ToString().Trim();
                // Unlike FillDdlEmployee, an empty format keeps the text column unchanged. The
                // template "#CODE - #DESC" with code "A1" and description "Annual" gives "A1 -
                // Annual".
                if (sFormat == "1")
                    Text = Value;
                else if (sFormat == "2")
                    Text = Text + " [" + Value + "]";
                else if (sFormat == "3")
                    Text = Value + " [" + Text + "]";
                else if (sFormat != "")
                {
                    Text = sFormat.Replace("#DESC", Text);
                    Text = Text.Replace("#CODE", Value);

                }

                return true;
            }
            catch
            {
                ErrMsg = "Error : FillDdlCode in control handler. #CH00131";
                return false;
            }
        }
        public void SortDDL( ref DropDownList DDL)
        {
            ArrayList list = new ArrayList();
            ArrayList listValue = new ArrayList();
            // The texts are sorted on their own, then each item is looked up by its text to
            // recover its value. Removing each found item makes a repeated text match the next
            // item that has it.
            foreach (ListItem li in DDL.Items)
                list.Add(li.Text);
            list.Sort();
            foreach (string s in list)
            {
                ListItem liFound = DDL.Items.FindByText(s.ToString());
                listValue.Add(liFound.Value);
                DDL.Items.Remove(liFound);
            }
            DDL.Items.Clear();
            for (int i = 0; i < list.Count; i++)
            {
                ListItem lstItem = new ListItem(list[i].ToString(), listValue[i].ToString());
                DDL.Items.Add(lstItem);
            }
        }

        public string GetStrValidationSql(string sText)
        {
            // Single quotes are doubled and each double quote becomes two single quotes, so it's
            // becomes it''s.
            sText = sText.Replace("'", "''");
            sText = sText.Replace("\"", "''");
            return sText;
        }
        public string GetStrFromDb(object obj)
        {
            string sResult = "";
            try
            {
                if (obj != null)
                {
                    if (!String.IsNullOrEmpty(obj.ToString()))
                    {
                        sResult = obj.ToString().Trim();
                    }
                }
            }
            catch
            {
                sResult = "";
            }
            return sResult;
        }
        public void AddText(ref String sSource, String sAdditionalText, String sSeparator)
        {
            // The separator goes only between texts: "" plus "A" gives "A", and adding "B" then
            // gives "A,B".
            if (String.IsNullOrEmpty(sSource))
                sSource = sAdditionalText;
            else
                sSource = sSource + sSeparator + sAdditionalText;
        }
        public Boolean CheckNoDuplicateString(string[] sArrayString, string sCheckString, Int32 iMaxIndex)
        {
            // Only indices below iMaxIndex are checked, so it must not exceed the array length.
            // Null or empty entries are skipped, and false means a match was found.
            for (int i = 0; i < iMaxIndex; i++)
            {
                if (sArrayString[i] != null && sArrayString[i] != "")
                {
                    if (sArrayString[i] == sCheckString) return false;
                }
            }
            return true;
        }
    }
}
