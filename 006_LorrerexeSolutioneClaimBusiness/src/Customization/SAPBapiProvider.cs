/*
 * Calls remote SAP function modules through the SAP .NET Connector: project and WBS lookups by
 * company, a WBS budget check, and a GL document posting. Each method creates a fresh function
 * object from the shared repository and fills its import parameters and tables. It then invokes
 * the function inside a begin/end context on the one destination resolved at construction. Output
 * tables are copied into string-typed DataTables, and the RETURN table decides the outcome. Four
 * connector exception types are caught and turned into a null or false result, and the finally
 * block closes any context still open.
 */
namespace Lorrerex.eSolution.eClaim.Business.Customization
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using Lorrerex.eSolution.eClaim.Core;
    using Lorrerex.eSolution.eClaim.Core.DataObject;

    using SAP.Middleware.Connector;

    /// <summary>
    /// Holds one destination and its repository for its lifetime, so every call on an instance goes
    /// to the same configured SAP connection.
    /// </summary>
    public class SapBapiProvider
    {
        /// <summary>
        /// Used both to invoke functions and as the key for the stateful session context.
        /// </summary>
        private readonly RfcDestination _sapRfcDestination;

        /// <summary>
        /// Function objects are created from this repository on each call, so no parameter values
        /// carry over from one call to the next.
        /// </summary>
        private readonly RfcRepository _sapRfcRepository;

        public SapBapiProvider()
        {
            // Resolved outside any try block, so a failure to look up the connection name reaches
            // whoever constructs the provider.
            _sapRfcDestination = RfcDestinationManager.GetDestination(EClaimSession.SapConnName);

            _sapRfcRepository = _sapRfcDestination.Repository;
        }

        /// <summary>
        /// Returns the RETURN table when SAP reported any message rows, otherwise the PROJECT_F4
        /// rows, so callers tell the two apart by their columns. Returns null when one of the four
        /// caught connector exceptions occurs.
        /// </summary>
        public DataTable GetProjectId(string sCompanyCode)
        {
            var bInContext = false;
            try
            {
                var func = _sapRfcRepository.CreateFunction("Z_AL_DPA_PROJECT_ECLAIM");
                var tblPrj = func.GetTable("PROJECT_F4");
                var tblRtn = func.GetTable("RETURN");

                // Columns are added by name only, so every column is typed string, and each cell
                // is filled with the field's string form.
                var dtPrj = new DataTable();
                var dtRtn = new DataTable();

                func.SetValue("ALL_STATUS", "");
                func.SetValue("COMPANY_CODE", sCompanyCode);
                func.SetValue("PROJECT_ID", "");
                
                // Begin and end context keep the call on one stateful connection; if an exception
                // is thrown, the context is ended in the finally block.
                RfcSessionManager.BeginContext(_sapRfcDestination);
                // Set right after the context opens so the finally block knows it must close it if
                // anything below throws.
                bInContext = true;

                func.Invoke(_sapRfcDestination);

                //Fill out Table PROJECT_F4 to DataTable
                for (var i = 0; i < tblPrj.ElementCount; i++)
                {
                    var md = tblPrj.GetElementMetadata(i);
                    dtPrj.Columns.Add(md.Name);
                }

                // Each output line becomes one DataRow, and the table's element metadata supplies
                // both the column order and the field names.
                foreach (IRfcStructure row in tblPrj)
                {
                    var dataRow = dtPrj.NewRow();
                    for (var i = 0; i < tblPrj.ElementCount; i++)
                    {
                        var md = tblPrj.GetElementMetadata(i);
                        dataRow[md.Name] = row.GetString(md.Name);
                    }

                    dtPrj.Rows.Add(dataRow);
                }

                //Fill out Table RETURN to dTtable
                for (var i = 0; i < tblRtn.ElementCount; i++)
                {
                    var md = tblRtn.GetElementMetadata(i);
                    dtRtn.Columns.Add(md.Name);
                }

                foreach (IRfcStructure row in tblRtn)
                {
                    var dataRow = dtRtn.NewRow();
                    for (var i = 0; i < tblRtn.ElementCount; i++)
                    {
                        var md = tblRtn.GetElementMetadata(i);
                        dataRow[md.Name] = row.GetString(md.Name);
                    }

                    dtRtn.Rows.Add(dataRow);
                }

                RfcSessionManager.EndContext(_sapRfcDestination);
                // Cleared after the normal close so the finally block does not end the context a
                // second time.
                bInContext = false;

                // Example: if RETURN comes back with one message row, that one-row table is
                // returned even when PROJECT_F4 also has rows.
                return dtRtn.Rows.Count > 0 ? dtRtn : dtPrj;
            }
            catch (RfcCommunicationException) //like an network failure
            {
            }
            catch (RfcLogonException) //login to SAP failed
            {
            }
            catch (RfcAbapRuntimeException) //internal error in ABAP system
            {
            }
            catch (RfcAbapBaseException) //all other unusual events
            {
            }
            finally
            {
                if (bInContext) RfcSessionManager.EndContext(_sapRfcDestination);
            }
            // Reached only after one of the caught connector exceptions; any other exception type
            // passes to the caller once the finally block has run.
            return null;
        }

        /// <summary>
        /// Same flow as GetProjectId, with the project code also passed as PROJECT_ID. Returns
        /// RETURN when it has rows, WBS_F4 otherwise, or null on a caught connector exception.
        /// </summary>
        public DataTable GetWbsId(string sCompanyCode, string sProjectCode)
        {
            var bInContext = false;
            try
            {
                var func = _sapRfcRepository.CreateFunction("Z_AL_DPA_WBS_ECLAIM");
                var tblWbs = func.GetTable("WBS_F4");
                var tblRtn = func.GetTable("RETURN");

                var dtWbs = new DataTable();
                var dtRtn = new DataTable();

                func.SetValue("ALL_STATUS", "");
                func.SetValue("COMPANY_CODE", sCompanyCode);
                func.SetValue("PROJECT_ID", sProjectCode);
                func.SetValue("WBS", "");

                RfcSessionManager.BeginContext(_sapRfcDestination);
                bInContext = true;

                func.Invoke(_sapRfcDestination);
                
                //Fill out Table WBS_F4 to DataTable
                for (var i = 0; i < tblWbs.ElementCount; i++)
                {
                    var md = tblWbs.GetElementMetadata(i);
                    dtWbs.Columns.Add(md.Name);
                }

                foreach (IRfcStructure row in tblWbs)
                {
                    var dataRow = dtWbs.NewRow();
                    for (var i = 0; i < tblWbs.ElementCount; i++)
                    {
                        var md = tblWbs.GetElementMetadata(i);
                        dataRow[md.Name] = row.GetString(md.Name);
                    }

                    dtWbs.Rows.Add(dataRow);
                }

                //Fill out Table RETURN to dTtable
                for (var i = 0; i < tblRtn.ElementCount; i++)
                {
                    var md = tblRtn.GetElementMetadata(i);
                    dtRtn.Columns.Add(md.Name);
                }

                foreach (IRfcStructure row in tblRtn)
                {
                    var dataRow = dtRtn.NewRow();
                    for (var i = 0; i < tblRtn.ElementCount; i++)
                    {
                        var md = tblRtn.GetElementMetadata(i);
                        dataRow[md.Name] = row.GetString(md.Name);
                    }

                    dtRtn.Rows.Add(dataRow);
                }

                RfcSessionManager.EndContext(_sapRfcDestination);
                bInContext = false;

                return dtRtn.Rows.Count > 0 ? dtRtn : dtWbs;
            }
            catch (RfcCommunicationException) //like an network failure
            {
            }
            catch (RfcLogonException) //login to SAP failed
            {
            }
            catch (RfcAbapRuntimeException) //internal error in ABAP system
            {
            }
            catch (RfcAbapBaseException) //all other unusual events
            {
            }
            finally
            {
                if (bInContext) RfcSessionManager.EndContext(_sapRfcDestination);
            }
            return null;
        }

        /// <summary>
        /// Sends one line with the WBS element and amount, then reports the outcome through the
        /// result and sReturn: false with error text, false with exceeded amounts, or true with "S;
        /// ". On a caught connector exception it returns false and leaves sReturn as passed in.
        /// </summary>
        public bool CheckBudget(string sWbs, double dAmount, ref string sReturn)
        {
            var bInContext = false;
            try
            {
                var func = _sapRfcRepository.CreateFunction("Z_PS_WBS_BUDGET_CHECK");
                var tblPrj = func.GetTable("BUDGET_CHECK_TABLE");
                var tblRtn = func.GetTable("RETURN");

                var dtPrj = new DataTable();
                var dtRtn = new DataTable();

                // The line is built from the table's own line type, so its field names match the
                // table's metadata.
                var rfcLinePrj = tblPrj.Metadata.LineType.CreateStructure();
                rfcLinePrj.SetValue("WBS_ELEMENT", sWbs);
                rfcLinePrj.SetValue("TOT_AMOUNT", (decimal)dAmount);
                tblPrj.Append(rfcLinePrj);

                RfcSessionManager.BeginContext(_sapRfcDestination);
                bInContext = true;

                // Invoked after the single input line is appended, so the function receives
                // exactly one WBS and amount pair.
                func.Invoke(_sapRfcDestination);

                //Fill out Table BUDGET_CHECK_TABLE to DataTable
                for (var i = 0; i < tblPrj.ElementCount; i++)
                {
                    var md = tblPrj.GetElementMetadata(i);
                    dtPrj.Columns.Add(md.Name);
                }

                // The same table that carried the input line is read back, because the
                // BUDGET_EXCEEDED and EXCEEDED_AMOUNT fields checked below come from it.
                foreach (IRfcStructure row in tblPrj)
                {
                    var dataRow = dtPrj.NewRow();
                    for (var i = 0; i < tblPrj.ElementCount; i++)
                    {
                        var md = tblPrj.GetElementMetadata(i);
                        dataRow[md.Name] = row.GetString(md.Name);
                    }

                    dtPrj.Rows.Add(dataRow);
                }

                //Fill out Table RETURN to dTtable
                for (var i = 0; i < tblRtn.ElementCount; i++)
                {
                    var md = tblRtn.GetElementMetadata(i);
                    dtRtn.Columns.Add(md.Name);
                }

                foreach (IRfcStructure row in tblRtn)
                {
                    var dataRow = dtRtn.NewRow();
                    for (var i = 0; i < tblRtn.ElementCount; i++)
                    {
                        var md = tblRtn.GetElementMetadata(i);
                        dataRow[md.Name] = row.GetString(md.Name);
                    }

                    dtRtn.Rows.Add(dataRow);
                }

                RfcSessionManager.EndContext(_sapRfcDestination);
                bInContext = false;

                // Errors take precedence over the budget flag: any RETURN row of type E fails the
                // check before BUDGET_EXCEEDED is examined.
                if (dtRtn.AsEnumerable().Any(row => "E" == row.Field<string>("TYPE")))
                {
                    // Joins the MESSAGE of every E row, each followed by "; ", so two errors "A"
                    // and "B" give "A; B; ".
                    sReturn = dtRtn.Rows.Cast<DataRow>().Where(row => row["TYPE"].Equals("E")).Aggregate(string.Empty, (current, row) => current + (row["MESSAGE"] + "; "));
                    return false;
                }

                // One line flagged X is enough to fail the check.
                if (dtPrj.AsEnumerable().Any(row => "X" == row.Field<string>("BUDGET_EXCEEDED")))
                {
                    // Concatenates EXCEEDED_AMOUNT from every returned line, not only the flagged
                    // ones; one line of 150.00 gives "150.00; ".
                    sReturn = dtPrj.Rows.Cast<DataRow>().Aggregate(string.Empty, (current, row) => current + (row["EXCEEDED_AMOUNT"] + "; "));
                    // The first placeholder receives an empty string, so the text has two spaces
                    // before the amounts, for example "Insufficient Fund. Amount exceed  150.00;
                    // ".
                    sReturn = string.Format("Insufficient Fund. Amount exceed {0} {1}", "", sReturn);
                    return false;
                }

                //No Message from SAP.BAPI
                sReturn = "S; ";
                return true;
            }
            catch (RfcCommunicationException) //like an network failure
            {
            }
            catch (RfcLogonException) //login to SAP failed
            {
            }
            catch (RfcAbapRuntimeException) //internal error in ABAP system
            {
            }
            catch (RfcAbapBaseException) //all other unusual events
            {
            }
            finally
            {
                if (bInContext) RfcSessionManager.EndContext(_sapRfcDestination);
            }
            // Reached only after a caught connector exception, with sReturn still holding whatever
            // the caller passed.
            return false;
        }

        /// <summary>
        /// Builds a GL document from the header and the three item lists, posts it through the
        /// function and appends RETURN messages to sReturn instead of replacing them. Returns false
        /// with the E messages appended when any error row comes back, and true with only the S
        /// messages appended otherwise. Returns false with sReturn untouched on a caught connector
        /// exception.
        /// </summary>
        public bool GlPosting(DocumentHeader itmDocHeader, List<AccountGl> lstAccGl, List<CurrencyAmount> lstCurAmt, List<AccountTax> lstAccTax, ref string sReturn)
        {
            var bInContext = false;
            try
            {
                var func = _sapRfcRepository.CreateFunction("Z_GL_PAYROLL_POST");
                var tblAccGl = func.GetTable("ACCOUNTGL");
                var tblAccTax = func.GetTable("ACCOUNTTAX");
                var tblCurAmt = func.GetTable("CURRENCYAMOUNT");
                var tblRtn = func.GetTable("RETURN");

                var dtAccGl = new DataTable();
                var dtAccTax = new DataTable();
                var dtCurAmt = new DataTable();
                var dtRtn = new DataTable();

                //Set DocumentHeader
                var docHea = func.GetStructure("DOCUMENTHEADER").Metadata.CreateStructure();
                // The header structure is created from the parameter's metadata and assigned whole
                // below, so any header field not set here keeps its initial value.
                docHea.SetValue("COMP_CODE", itmDocHeader.Comp);
                docHea.SetValue("DOC_DATE", itmDocHeader.DocDate);
                docHea.SetValue("DOC_TYPE", itmDocHeader.DoType);
                docHea.SetValue("REF_DOC_NO", itmDocHeader.RefDocNo);
                docHea.SetValue("HEADER_TXT", itmDocHeader.HeaderTxt);
                docHea.SetValue("BUS_ACT", itmDocHeader.BusAct);
                func.SetValue("DOCUMENTHEADER", docHea);

                //Add GlAccount item
                foreach (var acc in lstAccGl)
                {
                    // Each list entry becomes one appended line. A null list throws before the
                    // function is invoked, and that exception is not among those caught.
                    var aacc = tblAccGl.Metadata.LineType.CreateStructure();
                    aacc.SetValue("ITEMNO_ACC", acc.ItmNoAcc);
                    aacc.SetValue("GL_ACCOUNT", acc.GlAcc);
                    aacc.SetValue("ITEM_TEXT", acc.ItmTxt);
                    aacc.SetValue("COSTCENTER", acc.CsrCtr);
                    aacc.SetValue("PROFIT_CTR", acc.ProfitCtr);
                    aacc.SetValue("WBS_ELEMENT", acc.WbsElement);
                    aacc.SetValue("TAX_CODE", acc.TaxCode);

                    tblAccGl.Append(aacc);
                }

                //Add AccountTax item
                foreach (var tac in lstAccTax)
                {
                    var taac = tblAccTax.Metadata.LineType.CreateStructure();
                    taac.SetValue("ITEMNO_ACC", tac.ItmNoAcc);
                    taac.SetValue("GL_ACCOUNT", tac.GlAcc);
                    taac.SetValue("TAX_CODE", tac.TaxCode);

                    tblAccTax.Append(taac);
                }

                //Add CurrencyAmount item
                foreach (var cam in lstCurAmt)
                {
                    var camt = tblCurAmt.Metadata.LineType.CreateStructure();
                    camt.SetValue("ITEMNO_ACC", cam.ItmNoAcc);
                    camt.SetValue("CURR_TYPE", cam.CurrType);
                    camt.SetValue("CURRENCY", cam.Currency);
                    camt.SetValue("AMT_DOCCUR", cam.AmtDoccur);
                    camt.SetValue("AMT_BASE", cam.AmtBase);

                    tblCurAmt.Append(camt);
                }

                RfcSessionManager.BeginContext(_sapRfcDestination);
                bInContext = true;

                // All tables and the header are filled before the context opens, so only the
                // invoke and the read-back run inside it.
                func.Invoke(_sapRfcDestination);
                var sObjKey = func.GetValue("OBJ_KEY").ToString();
                var sObjSys = func.GetValue("OBJ_SYS").ToString();
                var sObjType = func.GetValue("OBJ_TYPE").ToString();
                var sCompCode = func.GetStructure("DOCUMENTHEADER").GetValue("COMP_CODE").ToString();
                var sDocDate = func.GetStructure("DOCUMENTHEADER").GetValue("DOC_DATE").ToString();
                var dPstDate = func.GetStructure("DOCUMENTHEADER").GetValue("PSTNG_DATE").ToDateTime();
                var sDocType = func.GetStructure("DOCUMENTHEADER").GetValue("DOC_TYPE").ToString();
                var sRefDocNo = func.GetStructure("DOCUMENTHEADER").GetValue("REF_DOC_NO").ToString();
                var sHeaderTxt = func.GetStructure("DOCUMENTHEADER").GetValue("HEADER_TXT").ToString();
                var sUserName = func.GetStructure("DOCUMENTHEADER").GetValue("USERNAME").ToString();
                var sBusAct = func.GetStructure("DOCUMENTHEADER").GetValue("BUS_ACT").ToString();

                //Fill Out Table ACCOUNTGL DataTable
                for (var i = 0; i < tblAccGl.ElementCount; i++)
                {
                    var md = tblAccGl.GetElementMetadata(i);
                    dtAccGl.Columns.Add(md.Name);
                }

                foreach (IRfcStructure row in tblAccGl)
                {
                    var dataRow = dtAccGl.NewRow();
                    for (var i = 0; i < tblAccGl.ElementCount; i++)
                    {
                        var md = tblAccGl.GetElementMetadata(i);
                        dataRow[md.Name] = row.GetString(md.Name);
                    }

                    dtAccGl.Rows.Add(dataRow);
                }

                //Fill Out Table ACCOUNTTAX to DataTable
                for (var i = 0; i < tblAccTax.ElementCount; i++)
                {
                    var md = tblAccTax.GetElementMetadata(i);
                    dtAccTax.Columns.Add(md.Name);
                }

                foreach (IRfcStructure row in tblAccTax)
                {
                    var dataRow = dtAccTax.NewRow();
                    for (var i = 0; i < tblAccTax.ElementCount; i++)
                    {
                        var md = tblAccTax.GetElementMetadata(i);
                        dataRow[md.Name] = row.GetString(md.Name);
                    }

                    dtAccTax.Rows.Add(dataRow);
                }

                //Fill Out Table CURRENCYAMOUNT DataTable
                for (var i = 0; i < tblCurAmt.ElementCount; i++)
                {
                    var md = tblCurAmt.GetElementMetadata(i);
                    dtCurAmt.Columns.Add(md.Name);
                }

                foreach (IRfcStructure row in tblCurAmt)
                {
                    var dataRow = dtCurAmt.NewRow();
                    for (var i = 0; i < tblCurAmt.ElementCount; i++)
                    {
                        var md = tblCurAmt.GetElementMetadata(i);
                        dataRow[md.Name] = row.GetString(md.Name);
                    }

                    dtCurAmt.Rows.Add(dataRow);
                }

                //Fill out Table RETURN to DataTable
                for (var i = 0; i < tblRtn.ElementCount; i++)
                {
                    var md = tblRtn.GetElementMetadata(i);
                    dtRtn.Columns.Add(md.Name);
                }

                foreach (IRfcStructure row in tblRtn)
                {
                    var dataRow = dtRtn.NewRow();
                    for (var i = 0; i < tblRtn.ElementCount; i++)
                    {
                        var md = tblRtn.GetElementMetadata(i);
                        dataRow[md.Name] = row.GetString(md.Name);
                    }

                    dtRtn.Rows.Add(dataRow);
                }

                RfcSessionManager.EndContext(_sapRfcDestination);
                bInContext = false;

                // As in CheckBudget, a single E row is enough to fail the posting, and only the E
                // messages are appended to the caller's text.
                if (dtRtn.AsEnumerable().Any(row => "E" == row.Field<string>("TYPE")))
                {
                    sReturn = sReturn + dtRtn.Rows.Cast<DataRow>().Where(row => row["TYPE"].Equals("E")).Aggregate(string.Empty, (current, row) => current + (row["MESSAGE"] + "; "));
                    return false;
                }

                // Only S rows are appended on success, and rows of any other type are left out.
                // With sReturn "X; " and success messages "M1" and "M2", the result is "X; M1; M2;
                // ".
                sReturn = sReturn + dtRtn.Rows.Cast<DataRow>().Where(row => row["TYPE"].Equals("S")).Aggregate(string.Empty, (current, row) => current + (row["MESSAGE"] + "; "));
                return true;
            }
            catch (RfcCommunicationException) //like an network failure
            {
            }
            catch (RfcLogonException) //login to SAP failed
            {
            }
            catch (RfcAbapRuntimeException) //internal error in ABAP system
            {
            }
            catch (RfcAbapBaseException) //all other unusual events
            {
            }
            finally
            {
                if (bInContext) RfcSessionManager.EndContext(_sapRfcDestination);
            }
            // Reached only after a caught connector exception.
            return false;
        }
    }
}
