/*
 * Builds the standard general-ledger export. LoadData gathers the template, account mapping,
 * cost-centre, employee-mapping, GL and approval tables, then assembles DTFINALDATA with a column
 * for each template row and a filled row for each GL record. For spreadsheet output,
 * AddObjectToFlexcell registers GetDataImp so template cells can read DTFINALDATA. For text
 * output, GenerateText writes the same table using the template's start and end indexes. InitParam
 * picks the template file.
 */
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Attribute;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using static Lorrerex.Solution.Claim.Core.Resource;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using FlexCel.Report;
using Lorrerex.Misc;
using Misc = Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace Lorrerex.Solution.Claim.Business.Ledgers
{
  [Ledger("Standard")]
  public class Standard : LedgerItem
  {
    /// <summary>
    /// A FlexCel user function that takes seven arguments in this order: field, header, format,
    /// medical code, account code, record id and employee number.
    /// </summary>
    private class GetDataImp : TFlexCelUserFunction
    {
      private readonly DataSet _ds;
      public GetDataImp(DataSet dsParam)
      {
        _ds = dsParam;
      }

      public override object Evaluate(object[] parameters)
      {
        var field = parameters[0].ToTrimUp();
        var header = parameters[1].ToTrimUp();
        var format = parameters[2].ToTrim();
        var medicalCode = parameters[3].ToTrim();
        var accCode = parameters[4].ToTrim();
        var recId = parameters[5].ToTrim();
        var empNo = parameters[6].ToTrim();

        object __res = null;
        var filter = string.Empty;

        // Each non-blank key is trimmed and ANDed into a DataTable.Select filter in the order
        // medical, account, employee, record. For example, medical code M1 and employee number E9
        // give MEDICAL_CODE='M1' AND EMP_NO='E9'.
        if (!string.IsNullOrEmpty(medicalCode.Trim()))
        {
          filter = "MEDICAL_CODE='" + medicalCode.Trim() + "'";
        }
        if (!string.IsNullOrEmpty(accCode.Trim()))
        {
          if (!string.IsNullOrEmpty(filter))
            filter += " AND ACCOUNT_CODE='" + accCode.Trim() + "'";
          else
            filter = "ACCOUNT_CODE='" + accCode.Trim() + "'";
        }
        if (!string.IsNullOrEmpty(empNo.Trim()))
        {
          if (!string.IsNullOrEmpty(filter))
            filter += " AND EMP_NO='" + empNo.Trim() + "'";
          else
            filter = "EMP_NO='" + empNo.Trim() + "'";
        }
        if (!string.IsNullOrEmpty(recId.Trim()))
        {
          if (!string.IsNullOrEmpty(filter))
            filter += " AND REC_ID='" + recId.Trim() + "'";
          else
            filter = "REC_ID='" + recId.Trim() + "'";
        }
        // Only the first matching row is read. If no row matches, or if field and header are both
        // blank, the result is null.
        var lsDr = _ds.Tables["DTFINALDATA"].Select(filter);
        if (lsDr.Any())
        {
          if (!string.IsNullOrEmpty(field))
          {
            if (TemplateUtil.IsDateField(field))
            {
              // Date fields use the template format, or dd/MM/yyyy when that is blank. An empty
              // cell returns an empty string.
              __res = string.IsNullOrEmpty(lsDr[0][field].ToTrim()) ? string.Empty : lsDr[0][field].ToDateTime().ToString(!string.IsNullOrEmpty(format) ? format : "dd/MM/yyyy");
            }
            else if (TemplateUtil.IsExchangeRateField(field))
            {
              // The value is formatted at full precision, so the default seven-decimal pattern
              // shows e.g. 1.2345 as 1.2345000.
              __res = !string.IsNullOrEmpty(lsDr[0][field].ToTrim()) ? string.Format((!string.IsNullOrEmpty(format) ? format : "{0:0.0000000}"), lsDr[0][field].ToDouble()) : string.Empty;
            }
            else if (TemplateUtil.IsCurrencyField(field))
            {
              // A template format is passed to string.Format, so it needs a {0} placeholder. The
              // default rounds to two decimals first, so 1234.567 prints as 1,234.57 under a
              // culture that groups digits with commas.
              __res = !string.IsNullOrEmpty(lsDr[0][field].ToTrim()) ? string.Format((!string.IsNullOrEmpty(format) ? format : "{0:#,0.00}"), Math.Round(lsDr[0][field].ToDouble(), 2)) : string.Empty;
            }
            else
              __res = lsDr[0][field].ToTrim();
          }
          else
          {
            if (!string.IsNullOrEmpty(header))
            {
              __res = lsDr[0][header].ToTrim();
            }
          }
        }
        return __res;
      }
    }
    /// <summary>
    /// Shows the date-range and format inputs, and hides employee lookup, period and cycle.
    /// </summary>
    public override IControl GetControls<T>()
    {
      var ctl = (LedgerControl)base.GetControls<T>();
      ctl.VisibleEmpLookUp = false;
      ctl.DateRange = true;
      ctl.Format = true;
      ctl.Period = false;
      ctl.Cycle = false;
      return ctl;
    }
    public override DataSet LoadData(IParam iparam)
    {
      var param = (LedgerParam)iparam;
      var platformHandler = new BaseHandler(CredentialToken, (Core.Tokens.ClaimToken)Token);
      var res = new DataSet();
      var dtParam = new GlTemplateParam
      {
        OrderBy = GlTemplateParam.OrderBys.Seq_Asc
      };
      var dtTemplate = platformHandler.Get<GlTemplateEntity>(dtParam, "DTTEMPLATE").Trim();
      // Tables join the result as copies because a DataTable can belong to only one DataSet, which
      // leaves the originals free for the steps below.
      res.Tables.Add(dtTemplate.Copy());

      var dtAccountParam = new GlMappingParam() { Field = GlMappingParam.Fields.RecordCode_Asc, OrderBy = GlMappingParam.OrderBys.Seq_Asc};
      var dtAccountCode = platformHandler.Get<GlMappingEntity>(dtAccountParam, "DTACCOUNTCODE").Trim();
      // The account, cost-centre and employee-mapping tables join the result only when they have
      // rows. The account table added is sorted by GROUP, while the unsorted original drives the
      // grouping below.
      if(dtAccountCode.Rows.Count>0)
      {
        var dtAccountCodeOrderView = new DataView(dtAccountCode) {Sort = "GROUP"};
        res.Tables.Add(dtAccountCodeOrderView.ToTable().Copy());
      }

      var dtCostCentreParam = new CodeParam() { Field = CodeParam.Fields.Category_Asc, Query = { Category = "CST" }, OrderBy = CodeParam.OrderBys.Seq_Asc};
      var dtCostCentre = platformHandler.Get<CodeEntity>(dtCostCentreParam, "DTCOSTCENTRE").Trim();
      if (dtCostCentre.Rows.Count > 0) res.Tables.Add(dtCostCentre.Copy());

      var dtEmpMappingParam = new GlEmpMappingParam();
      var dtEmpMapping = platformHandler.Get<GlEmpMappingEntity>(dtEmpMappingParam, "DTEMPMAPPING").Trim();
      if (dtEmpMapping.Rows.Count > 0) res.Tables.Add(dtEmpMapping.Copy());

      var dtData = new GlManager(CredentialToken, (Core.Tokens.ClaimToken)Token).Get(param).Trim();
      res.Tables.Add(dtData.Copy());

      // Field<int> cannot return null, so every GL row must carry a DATE_SERIALNUM. The list of
      // serials is passed to GetApproval.
      var lsDateSerialNum = dtData.Rows.Cast<DataRow>().Select(o => o.Field<int>("DATE_SERIALNUM")).ToList();
      var dtApproval = new ApprovalHandler(CredentialToken).GetApproval(lsDateSerialNum);
      res.Tables.Add(dtApproval.Copy());

      var dtFinalData = new DataTable { TableName = "DTFINALDATA" };

      // Create schema to dataTable final
      foreach (DataRow dTemplateRow in dtTemplate.Rows)
      {
        // The column is named by FIELD, or by HEADER when FIELD is blank. It is typed DateTime for
        // date fields, double for currency fields, and string otherwise. A repeated name makes
        // Columns.Add throw.
        var field = dTemplateRow["FIELD"].ToTrimUp();
        var type = typeof(string);
        if (TemplateUtil.IsDateField(field))
          type = typeof(DateTime);
        else if (TemplateUtil.IsCurrencyField(field))
          type = typeof(double);
        var headerText = !string.IsNullOrEmpty(field) ? field : Misc.Extensions.ToTrim(dTemplateRow["HEADER"]);
        var col = new DataColumn(headerText, type);
        dtFinalData.Columns.Add(col);
      }

      // These columns are added when the template lacks them, because the row fill, the group
      // filter and GetDataImp all read them by name.
      if(!dtFinalData.Columns.Contains("EMP_NO"))
      {
        var col = new DataColumn("EMP_NO", typeof(string));
        dtFinalData.Columns.Add(col);
      }
      if (!dtFinalData.Columns.Contains("REC_ID"))
      {
        var col = new DataColumn("REC_ID", typeof(string));
        dtFinalData.Columns.Add(col);
      }
      if (!dtFinalData.Columns.Contains("ACCOUNT_CODE"))
      {
        var col = new DataColumn("ACCOUNT_CODE", typeof(string));
        dtFinalData.Columns.Add(col);
      }
      bool hasMedicalCode = false;
      // hasMedicalCode is true only when MEDICAL_CODE was added here. Only then is the value
      // copied straight from each GL row; otherwise the template loop fills it.
      if (!DataUtil.GetColumnNameExisted("MEDICAL_CODE", new DataView(dtFinalData)))
      {
        var col = new DataColumn("MEDICAL_CODE", typeof(string));
        dtFinalData.Columns.Add(col);
        hasMedicalCode = true;
      }

      if (dtData.Rows.Count > 0)
      {
        // i is passed to ProcessFormatFunctions, and it is passed by reference to
        // ProcessGroupingColumn, so that call can change it before the increment that follows each
        // Rows.Add.
        var i = 0;
        // loop dtData
        foreach (DataRow dataRow in dtData.Rows)
        {
          var dfd = dtFinalData.NewRow();
          dfd["EMP_NO"] = dataRow["EMPCODE"];
          dfd["REC_ID"] = dataRow["REC_ID"];
          DataRow[] drs = null;
          if (hasMedicalCode) dfd["MEDICAL_CODE"] = dataRow["MEDICAL_CODE"].ToTrim();
          // loop dtTemplate
          for (int rowIndex = 0; rowIndex < dtTemplate.Rows.Count; rowIndex++)
          {
            var field = Misc.Extensions.ToTrim(dtTemplate.Rows[rowIndex]["FIELD"]);
            var format = Misc.Extensions.ToTrim(dtTemplate.Rows[rowIndex]["FORMAT"]);
            var dtTable = Misc.Extensions.ToTrim(dtTemplate.Rows[rowIndex]["TABLE"]);
            var dtHeader = Misc.Extensions.ToTrim(dtTemplate.Rows[rowIndex]["HEADER"]);

            //1. Bind DataRow
            if (!string.IsNullOrEmpty(field) && !string.IsNullOrEmpty(dtTable))
            {
              // OTHERS TABLE
              // account code table
              if (dtTable.EqualsIngoreCase("OTHER"))
              {
                // Template rows whose TABLE is OTHER get their value from BindGlAccount. Rows
                // naming any other table copy the GL column of the same name, so that column must
                // exist in the GL data.
                GlUtil.BindGlAccount(field, dataRow, ref dfd, dtAccountCode, dtEmpMapping, dtApproval, "", "");
              }
              else
              {
                dfd[field] = Misc.Extensions.ToTrim(dataRow[field]);
              }
            }
            else
            {
              //2. Bind Format
              GlUtil.ProcessFormatFunctions(dfd, field, dtHeader, format, i);
            }

            // This block runs once per GL record, after its last template column is bound. The
            // first account matched by GetFilterString supplies a GROUP. The other accounts in
            // that group or in ALL, except this row's own ACCOUNT_CODE, are passed to
            // ProcessGroupingColumn.
            if(rowIndex + 1 == dtTemplate.Rows.Count)
            {
              var dvAccountCode = new DataView(dtAccountCode)
              {
                RowFilter = GlUtil.GetFilterString(dataRow, dtAccountCode)
              };
              if (dvAccountCode.Count > 0)
              {
                var groupOfAcc = Misc.Extensions.ToTrim(dvAccountCode[0]["GROUP"]);
                if (!string.IsNullOrEmpty(groupOfAcc))
                {
                  // Setting CaseSensitive on dtAccountCode itself keeps the GROUP comparisons
                  // case-insensitive for every later record and for the GROUP='ALL' view.
                  dtAccountCode.CaseSensitive = false;
                  DataView dvAccountCodeGroup = new DataView(dtAccountCode)
                  {
                    RowFilter = "(GROUP = '" + groupOfAcc + "' OR GROUP = 'ALL') AND ACCOUNT_CODE <> '" + dfd["ACCOUNT_CODE"] + "'"
                  };
                  GlUtil.ProcessGroupingColumn(dvAccountCodeGroup, ref drs, dtFinalData, dataRow, dtTemplate, dtAccountCode, dtEmpMapping, dtApproval, ref i);
                }
              }

              // Next, the view is refiltered to all GROUP='ALL' accounts, with no account
              // excluded. It is passed on only if its first row has a FIELD, and this happens
              // whether or not the group step ran.
              dvAccountCode.RowFilter = "GROUP='ALL'";
              if (dvAccountCode.Count > 0 && !string.IsNullOrEmpty(Misc.Extensions.ToTrim(dvAccountCode[0]["FIELD"])))
                GlUtil.ProcessGroupingColumn(dvAccountCode, ref drs, dtFinalData, dataRow, dtTemplate, dtAccountCode, dtEmpMapping, dtApproval, ref i);
            }
          }
          dtFinalData.Rows.Add(dfd);
          i++;
        }
      }
      // When GlUtil returns sort fields, DTFINALDATA is rebuilt in that order before it joins the
      // result.
      var filedSort = GlUtil.GetSortingFields();
      if (!string.IsNullOrEmpty(filedSort))
      {
        var dvFinalData = new DataView(dtFinalData) { Sort = filedSort };
        dtFinalData = dvFinalData.ToTable();
      }
      res.Tables.Add(dtFinalData.Copy());

      return res;
    }
    public override void AddObjectToFlexcell(IParam iparam, ref FlexCelReport flexObj, DataSet ds = null)
    {
      var param = (LedgerParam)iparam;
      base.AddObjectToFlexcell(param, ref flexObj);
      // Evaluate reads DTFINALDATA from ds, so ds must hold that table, for example the DataSet
      // returned by LoadData.
      flexObj.SetUserFunction("GetDataImp", new GetDataImp(ds));
    }

    public void InitParam(ref dynamic iparam)
    {
      var param = (LedgerParam)iparam;
      // Excel output uses StdGLTrans.xls when grouping by TRANS_NO and StdGL.xls otherwise. Every
      // other format uses StdGL.txt.
      param.Template = param.LedgerFormat == LedgerFormat.Excel ? (param.GroupBy == "TRANS_NO" ? "StdGLTrans.xls" : "StdGL.xls") : "StdGL.txt";
    }
    public void GenerateText(ref StringBuilder sb, DataSet ds)
    {
      if (ds != null && ds.Tables.Count > 0)
      {
        var dtFinalData = ds.Tables["DTFINALDATA"];
        var dtTemplate = ds.Tables["DTTEMPLATE"];

        if (dtFinalData != null && dtFinalData.Rows.Count > 0)
        {
          // Each final row is written in template order. Each column name is resolved the way
          // LoadData named it: FIELD, or HEADER when FIELD is blank. Template rows with neither
          // are skipped.
          for (int i = 0; i < dtFinalData.Rows.Count; i++)
          {
            // One record a line, as eClaim's Standard ledger writes them.
            if (i > 0) sb.Append(Environment.NewLine);
            foreach (DataRow dr in dtTemplate.Rows)
            {
              var fieldName = dr["FIELD"].ToTrim();
              fieldName = string.IsNullOrEmpty(fieldName) ? dr["HEADER"].ToTrim() : fieldName; //  Fill column data must equal field or header text
              if (string.IsNullOrEmpty(fieldName))
                continue;

              var format = dr["FORMAT"].ToTrim();
              var value = dtFinalData.Rows[i][fieldName].ToTrim();

              // The type code comes from the stored value. Only DateTime cells take the template
              // format, and an empty cell is DBNull, so it skips date formatting.
              var code = Type.GetTypeCode(dtFinalData.Rows[i][fieldName].GetType());
              switch (code)
              {
                case TypeCode.DateTime:
                  {
                    if (!string.IsNullOrEmpty(format))
                      value = value.ToDateTime().ToString(format);
                  }
                  break;
              }

              // GetText uses the template row's START_INDEX and END_INDEX to place the value, so
              // the template must have both columns.
              var from = dr["START_INDEX"].ToInt();
              var to = dr["END_INDEX"].ToInt();
              GetText(ref sb, value, from, to);
            }
          }
        }
      }
    }
  }
}
