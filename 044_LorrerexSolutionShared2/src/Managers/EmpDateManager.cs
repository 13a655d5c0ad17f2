/*
 * Builds employee card data from DataSet rows, using a system layout group to decide which fields
 * each card shows and a code table to turn coded values into descriptions. GetEmpCards reads the
 * layout, loads the codes for the layout's categories, and produces one card per employee row,
 * deriving AGE and SERVICE_YEAR along the way. GetCards then sorts those cards into groups, one
 * group per code of the first map field's category. Both methods reload the shared Codes table
 * before they use it, so they can be called in either order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared2.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Items;
namespace Lorrerex.Solution.Shared2.Managers
{
    public class EmpDateManager : BaseHandler
    {
        /// <summary>
        /// Holds the code rows that the most recent call loaded: only the layout's categories after
        /// GetEmpCards, every code after GetCards.
        /// </summary>
        DataTable Codes = new DataTable();
        public EmpDateManager(CredentialToken credentialToken) : base(credentialToken) { }


        #region GetEmpCards
        public CardList GetEmpCards(DataSet ds, string mapCode,string layoutValue)
        {
            CardList List = new CardList();
            var item = new List<CardList.FieldItem>();
            var cardItems = new List<CardList.CardItem>();
            DataTable table = new LayoutHandler(this.CredentialToken).Get(new LayoutParam()
            {
                Query = { Module = "System", Type = "System".ToLower(), GroupName = layoutValue },
                OrderBy = LayoutParam.OrderBys.Index

            });
            // Only the distinct categories named by the layout are fetched, so the code lookups
            // below can match only those categories.
            List<string> keyA = table.AsEnumerable().Select(c => c["CATEGORY"].ToTrim()).Distinct().ToList();
            Codes = new CodeHandler(this.CredentialToken).Get(new CodeParam() { Query = { InCategory = keyA } });
            foreach (DataRow dr in table.Rows)
            {
                var it = new CardList.FieldItem();
                it.Name = dr["DISPLAY_NAME"].ToTrim();
                it.Field = dr["FIELD_NAME"].ToTrim();
                it.Category = dr["CATEGORY"].ToTrim();
                item.Add(it);
            }
            foreach (DataTable dt in ds.Tables)
            {

                // The column must not exist yet, because DataColumnCollection.Add throws a
                // DuplicateNameException for a name that is already used; calling this twice on
                // the same DataSet fails here.
                dt.Columns.Add("SERVICE_YEAR", System.Type.GetType("System.String"));
                foreach (DataRow dr in dt.Rows)
                {
                    var cardItem = new CardList.CardItem();
                    cardItem.Code = dr[mapCode].ToTrim();
                    cardItem.ImageUrl = "Images/Employee/" + dr["EMP_NO"].ToTrim() + ".jpg";
                    var cardFieldItems = new List<CardList.FieldItem>();
                    foreach (CardList.FieldItem i in item)
                    {
                        var fItem = new CardList.FieldItem();
                        DateTime Now = DateTime.Now;
                        // Age is the difference in calendar years and writes into the row's AGE
                        // column, so that column must already exist in the table.
                        if (i.Field == "AGE") { dr[i.Field] = (Now.Year - dr["DOB"].ToDateTime().Year).ToDouble(); }
                        if (i.Field == "SERVICE_YEAR")
                        {
                            DateTime HIRED = dr["HIRED_DATE"].ToDateTime();
                            int iYear = Now.Year - HIRED.Year;
                            int iMonth = 0;
                            // Traced: now March 2024 and hired January 2020 gives 4 years and
                            // 3-(1+1)=1 month; hired November 2020 takes the else branch, giving 3
                            // years and 3+(11-11)=3 months.
                            if (Now.Month > HIRED.Month) { iMonth = (Now.Month) - (HIRED.Month + 1); }
                            else if (Now.Month == HIRED.Month) { iMonth = 0; }
                            else { iYear--; iMonth = (Now.Month) + (11 - HIRED.Month); }

                            dr[i.Field] = iYear.ToString() + " Year(s) " + iMonth.ToString() + " Month(s)";
                        }

                        DateTime dt2;
                        // A layout display name containing "@" acts as a template, and the field
                        // value replaces the "@"; values that parse as dates are reformatted as
                        // dd/MM/yyyy before the swap.
                        if (DateTime.TryParse(dr[i.Field].ToTrim(), out dt2) && i.Name.Contains("@")) { i.Value = i.Name.Replace("@", dr[i.Field].ToDateTime().ToString("dd/MM/yyyy")); }
                        else if (i.Name.Contains("@")) { i.Value = (i.Name.Replace("@", dr[i.Field].ToTrim())); }
                        else { i.Value = dr[i.Field].ToTrim(); }
                        // For a categorised field, the code is replaced by its DESC; a value with
                        // no matching code row stays unchanged.
                        if (!string.IsNullOrEmpty(i.Category))
                        {
                            string v = i.Value;
                            var v3 = new DataView(Codes);
                            // Single quotes are doubled so that category and code values stay
                            // valid string literals in the DataView filter expression.
                            v3.RowFilter = "CATEGORY ='" + i.Category.Replace("'", "''") + "' AND CODE ='" + (v ?? string.Empty).Replace("'", "''") + "'";
                            DataView v2 = v3;
                            foreach (DataRowView dv in v2)
                            {
                                if (dv["CODE"].ToTrim() == v) { i.Value = dv["DESC"].ToTrim(); }
                            }
                        }
                        // The template item i is shared by every row and is overwritten each time,
                        // so copying it into a new fItem is what keeps this row's values.
                        fItem.Value = i.Value;
                        fItem.Field = i.Field;
                        fItem.Name = i.Name;
                        cardFieldItems.Add(fItem);
                      
                    }
                    cardItem.Items = cardFieldItems;
                    cardItems.Add(cardItem);
                }
            }
            List.Items = cardItems;
            return List;
        }
        #endregion

        #region GetCards
        /// <summary>
        /// Only mapFields[0] is read, so the list must hold at least one entry. Each returned group
        /// carries the cards whose Code equals that group's code.
        /// </summary>
        public List<CardList> GetCards(CardList list, List<MapFieldItem> mapFields)
        {
            Codes = new CodeHandler(this.CredentialToken).Get(new CodeParam());

            var CardLists = new List<CardList>();
            var vF = new DataView(Codes);
            string key = (mapFields[0].Key ?? string.Empty).Replace("'", "''");
            // With explicit Values, the groups follow the order of those values; otherwise they
            // follow every code in the category, in the view's order.
            if (mapFields[0].Values != null) { 
            
                foreach (string v in mapFields[0].Values)
                {
                    var CardList = new CardList();
                    var cardItems = new List<CardList.CardItem>();
                    vF.RowFilter = "CATEGORY ='" + key + "' AND CODE ='" + (v ?? string.Empty).Replace("'", "''") + "'";
                    // A value with no matching code leaves the group's Name and Code unset, so
                    // only cards whose Code equals that unset value can join it.
                    if (vF.Count > 0) { CardList.Name = vF[0]["DESC"].ToTrim(); CardList.Code = vF[0]["CODE"].ToTrim(); }
                    
                    foreach (var c in list.Items)
                    {
                        if (c.Code == CardList.Code)
                        {
                            var cardItem = new CardList.CardItem();
                            cardItem = c;
                            cardItems.Add(cardItem);
                        }
                    }
                    // Empty groups are dropped, so a code with no cards produces no entry in the
                    // result.
                    if (cardItems.Count > 0)
                    {
                        CardList.Items = cardItems;
                        CardLists.Add(CardList);
                    }
                }
            }
            else 
            {
                // Without a code filter, every code row in the key's category becomes a candidate
                // group.
                vF.RowFilter = "CATEGORY ='" + key + "'";
                foreach (DataRowView dr in vF)
                {
                    var CardList = new CardList();
                    var cardItems = new List<CardList.CardItem>();
                   CardList.Name =dr["DESC"].ToTrim(); CardList.Code = dr["CODE"].ToTrim(); 
                    
                    foreach (var c in list.Items)
                    {
                        if (c.Code == CardList.Code)
                        {
                            var cardItem = new CardList.CardItem();
                            cardItem = c;
                            cardItems.Add(cardItem);
                        }
                    }
                    if (cardItems.Count > 0)
                    {
                        CardList.Items = cardItems;
                        CardLists.Add(CardList);
                    }
                }
            }

            return CardLists;
        }
        #endregion
    }
}
