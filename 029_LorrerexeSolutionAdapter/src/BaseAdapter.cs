using System;
using System.Collections.Generic;
using Lorrerex.eSolution.Adapter;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using System.Data;
using System.Reflection;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Web;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.Adapter
{
    /// <summary>
    /// Shared base for adapters: SQL fragments built from parameter dictionaries, role-based
    /// employee filters, and the audit trail.
    /// </summary>
    public class BaseAdapter
    {
        #region Private Variables
        protected DbConnect DbConn;
        protected string sErrMsg;
        #endregion

        #region Properties
        public string ErrMsg
        {
            get
            {
                return sErrMsg;
            }

            set
            {
                sErrMsg = value;
            }
        }
        #endregion


        #region Protected Methods
        /// <summary>
        /// Get a combined sql string for upload purposes
        /// </summary>
        /// <param name="op">Operation to perform</param>
        /// <param name="dnParam">Sql parameters</param>
        /// <returns></returns>
        protected string GetCombinedSqlString(DbConnect DbConn, Operation op, Dictionary<string, object> dnParam)
        {
            string ret = string.Empty;
            
            if (op == Operation.InsertKeys)
            {
                foreach (KeyValuePair<string, object> kp in dnParam)
                {
                    ret += kp.Key + ",";
                } //foreach 
                // Drops the trailing comma; for {A,B} the keys part becomes "A,B".
                ret = ret.Length > 0 ? ret.Substring(0, ret.Length - 1) : ret;
            } //if 
            else if (op == Operation.InsertValues)
            {
                foreach (KeyValuePair<string, object> kp in dnParam)
                {
                    ret += DbConn.ParamSyntax + kp.Key + ",";
                } //foreach
                ret = ret.Length > 0 ? ret.Substring(0, ret.Length - 1) : ret;
            } //else if
            else if (op == Operation.Update)
            {
                foreach (KeyValuePair<string, object> kp in dnParam)
                {
                    ret += kp.Key + " = " + DbConn.ParamSyntax + kp.Key + ",";
                } //foreach 
                ret = ret.Length > 0 ? ret.Substring(0, ret.Length - 1) : ret;
            } //else if
            else if (op == Operation.Where)
            {
                int count = 0;
                foreach (KeyValuePair<string, object> kp in dnParam)
                {
                    // Joins conditions with "and" but not after the last one; {ID} gives "ID = @ID
                    // " when ParamSyntax is "@".
                    ret += kp.Key + " = " + DbConn.ParamSyntax + kp.Key + " ";
                    if (count != dnParam.Count - 1)
                        ret += " and ";
                     count++;

                } //foreach 
                
            } //else if
            return ret;
        } //GetCombinedSqlString()

        /// <summary>
        /// Get combined dictionary for part upload purposes
        /// </summary>
        /// <param name="dnParam1">First dictionary</param>
        /// <param name="dnParam2">second dictionary</param>
        /// <returns>combined dictionary</returns>
        protected Dictionary<string, object> GetCombinedDictionary(Dictionary<string, object> dnParam1, Dictionary<string, object> dnParam2)
        {
            foreach (KeyValuePair<string, object> kp in dnParam2)
                dnParam1.Add(kp.Key, kp.Value);
            return dnParam1;
        }
        #endregion
        public enum Operation
        {
            InsertKeys, InsertValues, Update, Where,
            // The eClaim adapters name the same four pieces so.
            Insert = InsertKeys, Fields = InsertKeys, Field = InsertKeys, COLUMN = InsertKeys, InclusiveField = InsertKeys, None = InsertKeys,
            Values = InsertValues, Value = InsertValues, InsertParam = InsertValues, InsertParams = InsertValues, PARAM = InsertValues, InclusiveFieldParam = InsertValues,
            SET = Update, UpdateFieldParam = Update,
            WHERE = Where, WhereKey = Where, Constraint = Where, WhereUpdateDelete = Where, UpdateWhere = Where, ExclusiveFieldParam = Where, Delete = Where
        }

        /// <summary>
        /// Column, grouping and sort choices of an adapter that offers none of its own.
        /// </summary>
        public enum Field { Default }
        public enum GroupBy { Default }
        public enum OrderBy { Default }

        #region getsqlbyrole
        /// <summary>
        /// Fills a search item with only login, role, admin query, approval table, application and
        /// map code set, and every other flag empty, then builds the filter.
        /// </summary>
        public string GetSubSqlByRole(string sEmpNo, string sRole, string sAdmQuery, string sApprovalTable, string sEApplication, string sMapCode)
        {
            EmpSearchItem itmEmpSearch = new EmpSearchItem();
            itmEmpSearch.WithTrans = false;
            itmEmpSearch.TableName = "";
            itmEmpSearch.LoginEmpNo = sEmpNo;
            itmEmpSearch.EmpNo = "";
            itmEmpSearch.ICNo = "";
            itmEmpSearch.EmpName = "";
            itmEmpSearch.Mode = "";
            itmEmpSearch.GroupID = "";
            itmEmpSearch.LoginDate = "";
            itmEmpSearch.LoginUserQuery = sAdmQuery;
            itmEmpSearch.SearchQuery = "";
            itmEmpSearch.StartCount = 0;
            itmEmpSearch.EndCount = 0;
            itmEmpSearch.GetCount = true;
            itmEmpSearch.ApprovalTbl = sApprovalTable;
            itmEmpSearch.EApplication = sEApplication;
            itmEmpSearch.MapCode = sMapCode;


            itmEmpSearch.Access = sRole;
            itmEmpSearch.AllIsEntry = "";
            itmEmpSearch.EmpDepartment = "";
            itmEmpSearch.EntryQuery = "";
            itmEmpSearch.IsEntry = "";
            itmEmpSearch.LvGrpAppQuery2 = "";
            itmEmpSearch.IsEntryQuery = "";
            itmEmpSearch.OneLvlCal = "";
            itmEmpSearch.AdmAppBehalf = "";
            itmEmpSearch.IsProfileAdmin = "";
            itmEmpSearch.IsSA = "";
            itmEmpSearch.LvGrpAppQuery = "";
            itmEmpSearch.SupAppBehalf = "";
            return GetSubSqlByRole(itmEmpSearch);
        }
        /// <summary>
        /// Returns a where-clause fragment that limits employee rows to what the Access role may
        /// see. It returns "" when nothing limits the rows and also for an unknown role, so callers
        /// must tell these apart themselves.
        /// </summary>
        public string GetSubSqlByRole(EmpSearchItem itmEmpSearch)
        {
            string sReturn = "";
            string sLoginEmpNo = EscapeSqlValue(itmEmpSearch.LoginEmpNo);

            // hr and admin use their stored query as it is; with that query empty they fall
            // through to the later branches, and none of those match, so the result is "".
            if ((itmEmpSearch.Access == "hr" || itmEmpSearch.Access == "admin")
                        && !string.IsNullOrEmpty(itmEmpSearch.LoginUserQuery))
            {
                if (!string.IsNullOrEmpty(itmEmpSearch.LoginUserQuery))
                    sReturn += itmEmpSearch.LoginUserQuery;
            }
            //for supervisor
            else if (itmEmpSearch.Access == "sup")
            {
                if (itmEmpSearch.EApplication == "eLeave")
                {
                    // An eLeave supervisor sees their own row and direct reports. The parenthesis
                    // stays open so that more OR terms can be added before it is closed below.
                    sReturn = " (EMP_NO = '" + sLoginEmpNo + "' or SUPERVISOR_CODE = '" + sLoginEmpNo + "'";

                    //add in sup2,sup3 and sup4
                    if (itmEmpSearch.OneLvlCal == "1")
                    {

                    }
                    else
                    {
                        sReturn += " or SUPERVISOR_CODE2 = '" + sLoginEmpNo + "' or SUPERVISOR_CODE3 = '" + sLoginEmpNo + "' or SUPERVISOR_CODE4 = '" + sLoginEmpNo + "'";

                        // LvGrpAppQuery is appended inside the parentheses, so it must begin with
                        // its own " or ".
                        if (itmEmpSearch.LvGrpAppQuery != "")
                        {
                            sReturn += itmEmpSearch.LvGrpAppQuery;
                        }
                    }

                    sReturn += ") ";
                }
                else
                {
                    if (itmEmpSearch.ApprovalTbl == "CODE")
                    {
                        // For other applications, the CODE table maps SUP1 to SUP3 to the
                        // employees this supervisor approves for the application named in
                        // EApplication.
                        sReturn += " EMP_NO in (select [DESC] from CODE where  (SUP1 = '" + sLoginEmpNo + "' or SUP2 = '" + sLoginEmpNo + "' or SUP3 = '" + sLoginEmpNo + "') and category='ESO' and CODE='SOLUTION' and CATEGORY_CODE='" + EscapeSqlValue(itmEmpSearch.EApplication) + "')";

                        if (!string.IsNullOrEmpty(itmEmpSearch.MapCode))
                        {
                            sReturn += " and (MAPCODE='" + EscapeSqlValue(itmEmpSearch.MapCode) + "'";
                            // "ALL" also matches rows with no MAPCODE, whether null or empty.
                            if (itmEmpSearch.MapCode.ToUpper().Trim() == "ALL")
                                sReturn += " or MAPCODE is null or MAPCODE='')";
                            else sReturn += ")";
                        }

                    }
                    else
                    {
                        sReturn += " EMP_NO in (select EMP_NO from EMPLOYEE where  SUPERVISOR_CODE = '" + sLoginEmpNo + "' or SUPERVISOR_CODE2 = '" + sLoginEmpNo + "' or SUPERVISOR_CODE3 = '" + sLoginEmpNo + "')";
                    }
                }
            }
            else if (itmEmpSearch.Access == "entry")
            {
                if (itmEmpSearch.EApplication == "eLeave")
                {
                    // Entry users: the first non-empty rule wins: the whole department, then
                    // LvGrpAppQuery2, then EntryQuery, then the APPLYSTP list.
                    if (itmEmpSearch.AllIsEntry == "1")
                        sReturn = " DEPARTMENT_CODE = '" + EscapeSqlValue(itmEmpSearch.EmpDepartment) + "' ";
                    else if (itmEmpSearch.LvGrpAppQuery2 != "")
                        sReturn = " 1=1 " + itmEmpSearch.LvGrpAppQuery2;
                    else if (itmEmpSearch.EntryQuery != "")
                        sReturn = " " + itmEmpSearch.EntryQuery + " ";
                    else
                        sReturn = " APPLYSTP in ('" + EscapeSqlValue(itmEmpSearch.IsEntry).Replace(",", "','") + "') ";
                }
            } //for employees
            else if (itmEmpSearch.Access == "emp")
            {
                sReturn = " EMP_NO='" + sLoginEmpNo + "'";


                // An eLeave employee normally sees only their own row. Admins applying on behalf
                // of others see everyone, and supervisors applying on behalf of others also see
                // their reports up to level 5.
                if (itmEmpSearch.EApplication == "eLeave")
                {
                    // LoginEmpNo is read directly here, so a null value throws; elsewhere it only
                    // passes through EscapeSqlValue.
                    if ((itmEmpSearch.LoginEmpNo.ToUpper() == "ADMIN" || itmEmpSearch.LoginEmpNo.ToUpper() == "ADMINISTRATOR" ||
                        itmEmpSearch.IsProfileAdmin == "1") && itmEmpSearch.AdmAppBehalf == "1")
                        sReturn = "";
                    else if (itmEmpSearch.SupAppBehalf == "1")
                    {
                        sReturn = " (EMP_NO = '" + sLoginEmpNo
                            + "' or SUPERVISOR_CODE = '" + sLoginEmpNo
                            + "' or SUPERVISOR_CODE2 = '" + sLoginEmpNo + "' ";

                        sReturn += " or SUPERVISOR_CODE3 = '" + sLoginEmpNo + "' or SUPERVISOR_CODE4 = '" + sLoginEmpNo + "' or SUPERVISOR_CODE5 = '" + sLoginEmpNo + "'";

                        if (itmEmpSearch.LvGrpAppQuery != "")
                            sReturn += itmEmpSearch.LvGrpAppQuery;

                        sReturn += ") ";
                    }
                }
            }
            else if (itmEmpSearch.Access == "sa" && itmEmpSearch.IsSA == "1")
            {
                sReturn = "";
            }

            return sReturn;
        }

        /// <summary>
        /// Doubles single quotes so a value stays inside its quoted literal; null is returned as
        /// null.
        /// </summary>
        private static string EscapeSqlValue(string sValue)
        {
            return sValue == null ? null : sValue.Replace("'", "''");
        }

        #endregion

        #region Generic

        public bool SaveAudit<T>(ref DbConnect DbConn, AuditAction action, string sOperation, DataRow drSource, T itmObj)
        {           
            return SaveAudit<T>(ref DbConn, action, sOperation, drSource, itmObj, "");
        }

        /// <summary>
        /// Writes one header and one detail row per changed field; nothing is written when no field
        /// changed. It returns true even when an insert fails.
        /// </summary>
        public bool SaveAudit<T>(ref DbConnect DbConn, AuditAction action, string sOperation, DataRow drSource, T itmObj,string sModule)
        {
            //********** Task 1: Prepare and Get Audit DTL  *************//
            GenericList<AuditDTLItem> dtlitmLst = GenerateAuditDTLArray(action, drSource, itmObj);//get AuditDTLArray
            if (dtlitmLst == null || dtlitmLst.Count == 0)//not audit if no changes
                return true;


            //********** Task 2: Prepare Audit DET Data  *************//
            AuditDETItem itmAuditDET = new AuditDETItem();//initialize class

            //get user id
            if ((HttpContext.Current != null) && //check if this is via web//
                (HttpContext.Current.Session != null)
                && (HttpContext.Current.Session["LoginToken"] != null))//empno and category
            {
                // A session with no LoginToken leaves UserId, Category and Module empty, for
                // example outside a web request.
                LoginToken lt = HttpContext.Current.Session["LoginToken"] as LoginToken;//get login token
                if (lt != null)//save empno if success//
                    itmAuditDET.UserId = lt.EmpNo;
            }//if
        

            //get employee code //employee code get priority from nric, empno, empcode, code , else will be key id//
            string sEmpCode = string.Empty;
            int nKeyId = 0;
            if (drSource != null)
            {
                //get empcode//
                if (drSource.Table.Columns.Contains("NRIC"))
                    sEmpCode = drSource["NRIC"].ToString().Trim();
                else if (drSource.Table.Columns.Contains("EMP_NO"))
                    sEmpCode = drSource["EMP_NO"].ToString().Trim();
                else if (drSource.Table.Columns.Contains("EMPCODE"))
                    sEmpCode = drSource["EMPCODE"].ToString().Trim();
                else if (drSource.Table.Columns.Contains("EMP_CODE"))
                    sEmpCode = drSource["EMP_CODE"].ToString().Trim();
                else if (drSource.Table.Columns.Contains("CODE"))
                    sEmpCode = drSource["CODE"].ToString().Trim();

                //get id
                if (drSource.Table.Columns.Contains("ID") && drSource["ID"] != DBNull.Value && drSource["ID"].ToString().Length > 0)
                {
                    // Only an int ID column is taken directly; other key types go to the
                    // identity-field lookup.
                    if (drSource.Table.Columns["ID"].DataType == typeof(int))
                        nKeyId = int.Parse(drSource["ID"].ToString().Trim());
                }

                //get generic keyid//
                if (nKeyId < 1)
                {
                    string sIdentity = GetIdentityField(itmObj);
                    if(!String.IsNullOrEmpty(sIdentity) && drSource.Table.Columns.Contains(sIdentity))
                        int.TryParse(drSource[sIdentity].ToString().Trim(), out nKeyId);
                }//if

                itmAuditDET.KeyId = nKeyId;
                itmAuditDET.EmpCode = sEmpCode;
            }//if (drSource != null)

            //others
            itmAuditDET.Date = DateTime.Now.Date;
            // Date and Time come from two separate DateTime.Now reads, so just after midnight they
            // can fall on different days.
            itmAuditDET.Time = DateTime.Now.ToString("HH:mm:ss");
            itmAuditDET.Operation = sOperation;
            itmAuditDET.Period = DateTime.Now.ToString("yyyyMM");

            //get category//
            if ((HttpContext.Current != null) && //check if this is via web//
                (HttpContext.Current.Session != null)
                && (HttpContext.Current.Session["LoginToken"] != null))//empno and category
            {
                LoginToken lt = HttpContext.Current.Session["LoginToken"] as LoginToken;//get login token
                if (lt != null)//save category if success//
                    itmAuditDET.Category = lt.EApplication;
            }//if

            itmAuditDET.TableName = GetTableDesc(itmObj);

            //get page//
            if (!String.IsNullOrEmpty(sModule))//if module not specified, get from page//
            {
                itmAuditDET.Module = sModule;
            }
            else
            {
                if ((HttpContext.Current != null) && //check if this is via web//
                HttpContext.Current.Session != null
                    && (HttpContext.Current.Session["LoginToken"] != null))//empno and category
                {
                    LoginToken lt = HttpContext.Current.Session["LoginToken"] as LoginToken;//get login token
                    if (lt != null)//save page if success//
                        itmAuditDET.Module = lt.Page;
                }
            }

            //********** Task 3: Save to DET and get TRNNO  *************//
            //insert det and get trnno
            int nTRNNo = Singleton<AuditDETAdapter>.Instance.Insert(ref DbConn, false, itmAuditDET);

            //********* Task 4 : Save AuditDTL  *********//
            if (dtlitmLst != null && dtlitmLst.Count > 0)//if got data
            {
                foreach (AuditDTLItem itmAuditDTL in dtlitmLst)
                {
                    itmAuditDTL.TRNNo = nTRNNo;
                    Singleton<AuditDTLAdapter>.Instance.Insert(ref DbConn, false, itmAuditDTL);
                }//foreach
            }//if
            

            return true;
        }

        /// <summary>
        /// Compares each property of itmObj with the same column in drSource and lists the
        /// differences. For Add, the new value goes into OldValue and NewValue is left empty.
        /// </summary>
        private GenericList<AuditDTLItem> GenerateAuditDTLArray<T>(AuditAction action, DataRow drSource, T itmObj)
        {
            
            GenericList<AuditDTLItem> sMsgArray = new GenericList<AuditDTLItem>();
            
            //to get destination class
            if (itmObj != null)
            {
                //datarow action, no need to check the original datarow has been changed //
                //because the original datarow already changed when updating to database (Update(datarow)), so oldvalues and newvalues are the same
                //that's why need a sourceitem to store old values

                //detect changes between source object and destination object;
                //use reflection to known the source class, and destination class//
                PropertyInfo[] pinfo = itmObj.GetType().GetProperties();

                if (pinfo != null)
                {
                    foreach (PropertyInfo p in pinfo)
                    {
                        //to skip items that are marked with isLoggable attribute and value = false
                        object[] loggable = p.GetCustomAttributes(typeof(LoggableAttribute), false);
                        if (loggable != null && loggable.Length > 0)
                        {
                            if (!((LoggableAttribute)loggable[0]).Loggable)
                            {
                                continue;
                            }
                        }//loggable

                        //get field's name, if not found, set to empty
                        string sFld = string.Empty;

                        // A property with no FieldAttribute keeps sFld empty, and the Columns
                        // check below skips it when drSource is given.
                        object[] defaultVal = p.GetCustomAttributes(typeof(FieldAttribute), false);
                        if (defaultVal != null && defaultVal.Length > 0)
                        {
                            sFld = ((FieldAttribute)defaultVal[0]).Name;

                            //ignore field name if it's empty//
                            if (String.IsNullOrEmpty(sFld))
                            {
                                continue;
                            }
                        }//if


                        //ignore field name if it's not in datatable//
                        if ((drSource != null) && (!drSource.Table.Columns.Contains(sFld)))//skip this field if not in datatable//
                        {
                            continue;
                        }

                        
                        string sMemberField = sFld;

                        //get description of memeber field//
                        object[] desc = p.GetCustomAttributes(typeof(DescriptionAttribute), false);
                        if (desc != null && desc.Length > 0)
                        {
                            //save description info//
                            sMemberField = ((DescriptionAttribute)desc[0]).Description;
                        }//if


                        //get column's data type from itmObj
                        Type propertyType = p.PropertyType;

                     
                        //get destination objectvalue (updated), sourceitem cannot get updated value
                        string sValueN = (p.GetValue(itmObj, null) != null) ? p.GetValue(itmObj, null).ToString().Trim() : "";
                        string sValueO = string.Empty;                       

                        //if delete or modify, get OldValue from drSource
                        if (action == AuditAction.Delete || action == AuditAction.Modify)
                        {
                            //get sourcecolum value//
                            if (drSource != null && drSource.Table.Columns.Contains(sFld))
                            {
                                //get OldValue//
                                sValueO = drSource[sFld].ToString().Trim();

                                // Compares by type first so that format differences, such as
                                // "1/1/2020 0:00" against a DateTime, do not count as changes. An
                                // empty value is treated as MinValue or 0.
                                switch (Type.GetTypeCode(propertyType))
                                {
                                    case TypeCode.DateTime:
                                        {
                                            DateTime oldValue = DateTime.MinValue;
                                            if (!String.IsNullOrEmpty(sValueO))
                                                oldValue = Convert.ToDateTime(sValueO);

                                            DateTime newValue = DateTime.MinValue;
                                            if (!String.IsNullOrEmpty(sValueN))
                                                newValue = Convert.ToDateTime(sValueN);

                                            if (oldValue == newValue)
                                            {
                                                continue;
                                            }
                                        }
                                        break;
                                    case TypeCode.Int16:
                                    case TypeCode.Int32:
                                    case TypeCode.Int64:
                                        {
                                            int oldValue = 0;
                                            if (!String.IsNullOrEmpty(sValueO))
                                                oldValue = int.Parse(sValueO);

                                            int newValue = 0;
                                            if (!String.IsNullOrEmpty(sValueN))
                                                newValue = int.Parse(sValueN);

                                            if (oldValue == newValue)
                                            {
                                                continue;
                                            }
                                        }
                                        break;
                                    default:
                                        if (propertyType.Name == "TimeSpan")
                                        {
                                            // An empty or zero old time is written as "00:00:00",
                                            // and the new value is then compared as a string.
                                            if (!String.IsNullOrEmpty(sValueO) && sValueO != "00:00:00")
                                            {
                                                TimeSpan oldValue = TimeSpan.Parse(sValueO);

                                                TimeSpan newValue = TimeSpan.Parse(sValueN);

                                                if (oldValue == newValue)
                                                {
                                                    continue;
                                                }
                                            }
                                            else
                                                sValueO = "00:00:00";
                                        }
                                        break;
                                }

                            }//if 

                        }
                        else if (action == AuditAction.Add)
                        {
                            sValueO = sValueN;
                            sValueN = string.Empty;
                        }

                        //See if Old and New Data are same or are different. If different, Build diff string
                        //there is condition check for null or empty values in the object, so no need to care about null vs empty
                        //convert all value to string and compare to make sure nothing useful is skipped. Due to the object of the destination and source are of different type
                        if (!sValueN.Equals(sValueO, StringComparison.CurrentCultureIgnoreCase))
                        {
                            AuditDTLItem itmAuditDTL = new AuditDTLItem() { OldValue = sValueO, NewValue = sValueN, Field = sMemberField };
                                                                                             
                            sMsgArray.Add(itmAuditDTL);
                        }//if
                    }// foreach (PropertyInfo p in pinfo)//
                }//if (pinfo != null)//
            } //if (itmObj != null)

            return sMsgArray;

        } //GenerateAuditDTLArray<T>()

        /// <summary>
        /// To get the table description
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itmObj"></param>
        /// <returns>string</returns>
        private string GetTableDesc<T>(T itmObj)
        {
            string returnValue = string.Empty;
            
            //to get destination class
            if (itmObj != null)
            {
                //to check if having table description or not
                object[] attrTableDesc = itmObj.GetType().GetCustomAttributes(typeof(DescriptionAttribute), false);
                if ((attrTableDesc != null) && (attrTableDesc.Length > 0))
                {
                    returnValue = ((DescriptionAttribute)attrTableDesc[0]).Description;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Returns the name of the first FieldAttribute marked IsIdentity, or "" if none is. itmObj
        /// must not be null.
        /// </summary>
        private string GetIdentityField<T>(T itmObj)
        {
            bool bIdentity = false;

            PropertyInfo[] info = itmObj.GetType().GetProperties();
            foreach (PropertyInfo p in info)
            {
                //obtain the field name info using .NET Reflection and Field attribute
                object[] roles;
                roles = Attribute.GetCustomAttributes(p, typeof(FieldAttribute));
                foreach (FieldAttribute fld in roles)
                {
                    bIdentity = fld.IsIdentity;
                    if (bIdentity)
                        return fld.Name;
                }
            }

            return string.Empty;
        }
        #endregion
    }
}
