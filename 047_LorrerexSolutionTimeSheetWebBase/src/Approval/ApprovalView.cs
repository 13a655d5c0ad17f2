/*
 * Does the data work behind the approval-setup page: it loads the employee approval grid, supplies
 * code drop-downs, validates and saves edited rows, and copies approval flows onto employees. Most
 * methods read the page's header selections from ApprovalContext.Current["sHeaderControl"] into
 * _hcv, get a TimeSheetToken, and pass a DataView converted to a DataTable to ApprovalManager or
 * EmpHandler. Saving has two steps: SaveData first stores the approval data for the flow type,
 * then SaveEmp writes changed batch numbers back to employee records and records an audit trail.
 * Manager errors are passed up through ErrMsg so the controller can show them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Solution.Web.Base.Approval;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Misc;

using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Approval
{
    public class ApprovalView : Lorrerex.Solution.Web.Base.Approval.ApprovalViewBasePage
    {
        /// <summary>
        /// Holds the header selections: flow type, category, filter and searches. Each method that
        /// uses it reloads it from ApprovalContext first, so no call depends on a value left by an
        /// earlier call.
        /// </summary>
        HeaderControlValue _hcv;

        /// <summary>
        /// Returns null when there are no template items. Otherwise it builds the grid data for the
        /// selected flow type, using the role-specific query code from the session token and asking
        /// for category data only. The listed columns are always requested, and the view is sorted
        /// by EMP_NO.
        /// </summary>
        public DataView ReturnView(Lorrerex.Solution.Shared.Tokens.CredentialToken credential,
            Lorrerex.Solution.Web.Base.Approval.TemplateControlItem[] itmProperties)
        {
            if (itmProperties != null && itmProperties.Any())
            {
                _hcv = (HeaderControlValue)ApprovalContext.Current["sHeaderControl"];

                TimeSheet.Tokens.TimeSheetToken token = (TimeSheet.Tokens.TimeSheetToken)Session["TimeSheetToken"];

                ApprovalItem oApproveItem = new ApprovalItem
                {
                    FlowType = _hcv.FlowType,
                    Query = token.Role.GetRoleQueryCode(credential.Role, _hcv.FlowType),
                    CategoryOnly = true
                };

                List<string> lstReqFields = new List<string> { "EMP_NO", "EMP_NAME", "BATCH_NO", "DEPARTMENT_CODE" };

                    DataView dv = new DataView(
                    new Lorrerex.Solution.TimeSheet.Managers.ApprovalManager(credential, token).GetSetup1(oApproveItem, lstReqFields, _hcv.FilterItem, _hcv.EmpSearch, _hcv.SupSearch)
                    )
                {
                    Sort = "EMP_NO"
                };

                return dv;
            }

            return null;
        }

        public DataTable GetLeaveCodeDataTable(Lorrerex.Solution.Shared.Tokens.CredentialToken credential)
        {
            return null;
        }

        /// <summary>
        /// Returns the codes of the given category in ascending code order, wrapped in a DataView
        /// for binding.
        /// </summary>
        public DataView GetDropDownData(Lorrerex.Solution.Shared.Tokens.CredentialToken credential, string category)
        {
            Lorrerex.Solution.TimeSheet.Params.CodeParam oParam = new Lorrerex.Solution.TimeSheet.Params.CodeParam
            {
                Query = { Category = category },
                OrderBy = Shared.Params.CodeParam.OrderBys.CodeAsc
            };

            return new DataView(new Lorrerex.Solution.Shared.Handlers.CodeHandler(credential).Get(oParam));
                       
        }

        /// <summary>
        /// Checks the edited rows against the current flow type and category through
        /// ApprovalManager. On failure it copies the manager's ErrMsg here and returns false.
        /// ToTable hands the manager the rows as the view presents them.
        /// </summary>
        public bool Validate(Lorrerex.Solution.Shared.Tokens.CredentialToken credential, DataView dv)
        {
            TimeSheet.Tokens.TimeSheetToken token = new Handlers.BaseHandler(credential).TimeSheetToken;

            _hcv = (HeaderControlValue)ApprovalContext.Current["sHeaderControl"];

            ApprovalItem oApprovalItem = new ApprovalItem
            {
                FlowType = _hcv.FlowType,
                Category = _hcv.Category
            };

            ApprovalManager manager = new ApprovalManager(credential, token);

            if (!manager.Validate(dv.ToTable(), oApprovalItem))
            {
                this.ErrMsg = manager.ErrMsg;

                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the field mapping registered under "approvalSetup".
        /// </summary>
        public List<MapFieldItem> GetGrouping(CredentialToken credential)
        {
            return new Handlers.BaseHandler(credential).GetGrouping("approvalSetup");
        }

        /// <summary>
        /// Stores the approval data for the current flow type, then updates employee batch numbers;
        /// the value returned is SaveEmp's.
        /// </summary>
        public bool SaveData(Shared.Tokens.CredentialToken credential, System.Data.DataView dv)
        {
            _hcv = (HeaderControlValue)ApprovalContext.Current["sHeaderControl"];

            TimeSheet.Tokens.TimeSheetToken token = (TimeSheet.Tokens.TimeSheetToken)Session["TimeSheetToken"];

            new ApprovalManager(credential, token).Save(dv.ToTable(), new ApprovalItem { FlowType = _hcv.FlowType });

            return this.SaveEmp(credential, dv);
        }

        /// <summary>
        /// Writes BATCH_NO from the edited rows back to employee records and logs each real change.
        /// Only rows whose IS_CHANGED is "1" are loaded from employee data, and a row with no match
        /// there is skipped. For example, with rows A (IS_CHANGED "1") and B ("0"), only A is
        /// updated. Returns true once every row has been handled.
        /// </summary>
        public bool SaveEmp(Shared.Tokens.CredentialToken credential, System.Data.DataView dv)
        {
            // Both dictionaries are reused for every row and cleared each time, so one employee's
            // fields never carry into the next update.
            Dictionary<string, object> dicFields = new Dictionary<string, object>();
            Dictionary<string, object> dicWhere = new Dictionary<string, object>();

            DataTable dtApproval = dv.ToTable();            

            List<string> lstEmpNos = dtApproval.AsEnumerable().Where(e => e.Field<string>("IS_CHANGED").ToTrim() == "1").Select(e => e.Field<string>("EMP_NO")).ToList();
                        
            Lorrerex.Solution.TimeSheet.Params.EmpParam oParam = new Lorrerex.Solution.TimeSheet.Params.EmpParam();
            oParam.Field = Shared.Params.EmpParam.Fields.EmpNo;
            oParam.Query.InEmpNo = lstEmpNos;
            DataTable dtEmpInfo = new Lorrerex.Solution.TimeSheet.Handlers.EmpHandler(credential).Get(oParam);                
                           
            foreach (DataRow drApproval in dtApproval.Rows)
            {
                string empNo = drApproval["EMP_NO"].ToTrim();
                Handlers.EmpHandler handler = new Handlers.EmpHandler(credential);
                // These are the fields copied to the employee record; a field is used only when
                // both tables have that column.
                string[] fieldss = { "BATCH_NO"};
                dicFields.Clear();
                dicWhere.Clear();

                // Single quotes are doubled for DataTable filter syntax, so the employee number
                // AB'1 becomes the literal 'AB''1'.
                DataRow[] dr = dtEmpInfo.Select("EMP_NO = '" + empNo.Replace("'", "''") + "'");

                if (dr.Any())
                {
                    List<RecordDetailEntity> lstRecordDetail = new List<Shared.Entities.RecordDetailEntity>();
                    // The audit header carries the current date and time and the signed-in user's
                    // login, employee number, role and IP. It is stored only if at least one field
                    // actually changed.
                    RecordEntity oRecord = new RecordEntity
                    {
                        Date = DateTime.Now.Date,
                        Time = DateTime.Now.TimeOfDay,
                        Module = "TimeSheet",
                        Key1 = empNo,
                        TableName = "Employee",
                        Location = "Approval Setup",
                        Action = "Update",
                        LoginId = this.SignInToken.LoginId,
                        EmpNo = this.SignInToken.EmpNo,
                        Role = this.SignInToken.Role,
                        Ip = this.SignInToken.Ip
                    };
                    foreach (string field in fieldss)
                    {
                        if (dtApproval.Columns.Contains(field) && dtEmpInfo.Columns.Contains(field))
                        {
                            string data = dr[0][field].ToTrim();
                            string newData = drApproval[field].ToTrim();
                            // Old and new values are compared after trimming, so a difference in
                            // surrounding whitespace alone adds no audit detail.
                            if (!data.Equals(newData))
                            {
                                RecordDetailEntity oRecordDetail = new RecordDetailEntity
                                {
                                    NewValue = newData,
                                    OldValue = data,
                                    Field = field
                                };
                                lstRecordDetail.Add(oRecordDetail);
                            }
                            // The field is written even when its value is unchanged, so every
                            // matched row gets an Update call.
                            dicFields.Add(field, drApproval[field].ToTrim());
                        }
                    }
                    dicWhere.Add("EMP_NO", empNo);
                    handler.Update(dicFields, dicWhere);
                    if (lstRecordDetail.Any())
                    {
                        new Shared.Managers.RecordManager(credential).Insert(oRecord, lstRecordDetail);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Copies approval flows onto each employee returned by a query whose TerminationDate is
        /// set to the current time. When fromMapCode is exactly "employee" it uses
        /// CopyFlowFromEmployee into toMapCode; otherwise it uses CopyFlowFromCode from fromMapCode
        /// to toMapCode. newEmpOnly is passed through to EmpManager, and the method returns true.
        /// </summary>
        public bool InitializeSup(Shared.Tokens.CredentialToken credential,
           string fromMapCode, string toMapCode, bool newEmpOnly)
        {
            Lorrerex.Solution.TimeSheet.Params.EmpParam oParam = new Lorrerex.Solution.TimeSheet.Params.EmpParam();
            oParam.Query.TerminationDate = DateTime.Now;
            DataTable dtEmp = new Lorrerex.Solution.TimeSheet.Handlers.EmpHandler(credential).Get(oParam);

            if (dtEmp != null && dtEmp.Rows.Count > 0)
            {
                Lorrerex.Solution.TimeSheet.Managers.EmpManager manager = new Lorrerex.Solution.TimeSheet.Managers.EmpManager(credential);
                foreach (DataRow drEmp in dtEmp.Rows)
                {
                    string empNo = drEmp["EMP_NO"].ToString().Trim();
                    if (fromMapCode == "employee")
                    {
                        manager.CopyFlowFromEmployee(toMapCode, empNo, newEmpOnly);
                    }
                    else
                    {
                        manager.CopyFlowFromCode(fromMapCode, toMapCode, empNo, newEmpOnly);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the XML for the given flow through ApprovalManager, using the token from
        /// BaseHandler.
        /// </summary>
        public DataTable ReadXml(Shared.Tokens.CredentialToken credential, string flow)
        {
            TimeSheet.Tokens.TimeSheetToken token = new Handlers.BaseHandler(credential).TimeSheetToken;
            return new ApprovalManager(credential, token).ReadXml(flow);
        }
    }
}
