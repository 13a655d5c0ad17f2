/*
 * Adjusts the travel request form's web controls from their control properties and data row. A
 * CTY-category list gets the given country code moved to position 1. The destination list gains a
 * MULTIPLE option at position 2, a client-side change handler and its stored value. The REMARK
 * field is editable only when the first row's destination is MULTIPLE. ManageDropDown moves an
 * item, or inserts one when it is missing and a description is given.
 */
namespace Lorrerex.eSolution.eClaim.Business.Customization
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Web;
    using System.Web.UI.WebControls;

    using Lorrerex.eSolution.eClaim.Core;

    public class TravelRequestCustomUi
    {
        //Client Specific
        private const string MplDestinationFieldName = "DESTINATION";
        
        [TravelRequestCustomUi("IXDAZO_TRAVEL_REQUEST")]
        public void IxdazoTravelRequestUi(ref Lorrerex.DbUtil.DbConnect dbConn, DataRow dr, ControlProperties ctrlPty, WebControl wc, string sCountryCode = "")
        {
            if (ctrlPty != null && wc != null)
            {
                if (ctrlPty.CodeCategory == "CTY")
                {
                    var ddl = (DropDownList)wc;
                    var vSelectedItem = ddl.SelectedItem;

                    // With the default empty country code, ManageDropDown leaves the list
                    // unchanged.
                    ManageDropDown(ddl, 1, vSelectedItem, sCountryCode);
                }

                if (MplDestinationFieldName.EqualsIgnoreCase(ctrlPty.FieldName))
                {
                    //Add Option "Multiple" to Destination List
                    var ddl = (DropDownList)wc;
                    // Inserting at 2 requires the list to hold at least two items already.
                    ddl.Items.Insert(2, new ListItem("MULTIPLE", "MULTIPLE"));
                    ddl.Attributes.Add("OnChange", "OnChangeDestination('" + ddl.ClientID + "');");
                    
                    //Set Initial Value of DropDownList
                    var sDestination = dr[MplDestinationFieldName].ToString();
                    if (!string.IsNullOrEmpty(sDestination) && ddl.Items.FindByValue(sDestination.Trim()) != null)
                    {
                        ddl.SelectedValue = sDestination.Trim();
                    }

                    var vSelectedItem = ddl.SelectedItem;

                    // MULTIPLE is already present from the insert above, so this call keeps it at
                    // position 2 and reselects it when it is the selected value.
                    ManageDropDown(ddl, 2, vSelectedItem, "MULTIPLE", "MULTIPLE");
                }

                if (ctrlPty.FieldName.EqualsIgnoreCase("REMARK"))
                {
                    var dt = dr.Table;
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        ctrlPty.Editable = false;
                        // Reads the first row of the table rather than dr itself to decide.
                        if (dt.Rows[0][MplDestinationFieldName].ToString().EqualsIgnoreCase("MULTIPLE"))
                        {
                            ctrlPty.Editable = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves the item whose value is sCode to position index. Example: items A, B, SG, C with A
        /// selected, sCode SG and index 1 become A, SG, B, C. vSelectedItem must not be null when
        /// sCode is set.
        /// </summary>
        private void ManageDropDown(DropDownList ddl, int index, ListItem vSelectedItem, string sCode, string sDesc = "")
        {
            if (!string.IsNullOrEmpty(sCode))
            {
                //Remove and Re-Insert 
                if (sCode.EqualsIgnoreCase(vSelectedItem.Value))
                {
                    ddl.Items.Remove(vSelectedItem);
                    ddl.Items.Insert(index, vSelectedItem);
                    ddl.SelectedIndex = index;
                }
                else
                {
                    // Trims each value and compares it to sCode with ==, a different comparison
                    // from the selected-item check above.
                    var item = ddl.Items.Cast<ListItem>().FirstOrDefault(li => li.Value.Trim() == sCode);

                    if (item != null)
                    {
                        ddl.Items.Remove(item);
                        ddl.Items.Insert(index, item);
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(sDesc))
                        {
                            ddl.Items.Insert(index, new ListItem(sDesc, sCode));
                        }
                    }
                }
            }
        }
    }
}
