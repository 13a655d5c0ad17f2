/*
 * Imports an uploaded approval-flow workbook on a thread-pool thread and keeps a per-session list
 * of progress records. LongRunningCommand adds a ProcessStatus to the list from Get and queues
 * StartProcessing with the entry and the list. StartProcessing reads the PROFILE, APPROVAL_FLOW
 * and CONFIG sheets and validates the profile table. It then works on one LongRunningConnection to
 * clear the flow and write limits, approvers, approval paths, master and child flows, a misc
 * record and overview rows, moving Status through the step values. Steps 2 and 4 write LIMIT_ID,
 * APP_PATH_CODE and APP_PATH_ID onto the rows of dtProfile, and steps 5 and 7 read them back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Threading;
using System.Data;
using System.Data.OleDb;
using System.IO;
using FlexCel.Report;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim
{
          public class ProcessStatuses :ApprovalFlowBasePage
          {

                  /// <summary>
                  /// The list lives under this key, so there is one list per user session, shared
                  /// by every import that session starts.
                  /// </summary>
                  const string MSessionKey = "ProcessStatusesKey";
                  /// <summary>
                  /// Returns the session's list and creates an empty one on first use. It needs
                  /// HttpContext.Current with a session, so it is called on request threads;
                  /// StartProcessing runs on a pool thread and takes the list from its argument
                  /// instead.
                  /// </summary>
                  public static ArrayList Get()
                  {
                            if (HttpContext.Current.Session[MSessionKey] == null)
                                      HttpContext.Current.Session[MSessionKey] = new ArrayList();
                            return (ArrayList)HttpContext.Current.Session[MSessionKey];
                  }

                  /// <summary>
                  /// Receives an object[] holding the ProcessStatus at index 0 and the session's
                  /// ArrayList at index 1. Every early return leaves the entry in the list with
                  /// ErrorMsg set and Status at the step reached. The pause and removal at the end
                  /// of the try run only on success or when Status was already 100.
                  /// </summary>
                  public static void StartProcessing(object data)
                  {
                      ProcessStatus process = (ProcessStatus)((object[])data)[0];
                      LongRunningConnection Conn = null;
                      try
                      {
                          // An entry already at Completed (100) skips the import and goes straight
                          // to the pause and removal.
                          if (process.Status < 100)
                          {
                              // The file path is the text before the first comma of Name, which
                              // LaunchNewProcess built as "<data>, started:<time>". Its extension
                              // is passed to each GetExcelDataSet call along with the sheet name.
                              string sFileName = process.Name.Split(new char[] { ',' })[0];
                              string sExt = Path.GetExtension(sFileName);                              

                              DataSet ds = GetExcelDataSet(sFileName, "PROFILE", sExt);
                              DataSet ds1 = GetExcelDataSet(sFileName, "APPROVAL_FLOW", sExt);
                              DataSet ds2 = GetExcelDataSet(sFileName, "CONFIG", sExt);

                              DataTable dtProfile = SetTableName(ds, "dtProfile");
                              DataTable dtApprovalFlow = SetTableName(ds1, "dtApprovalFlow");
                              DataTable dtConfig = SetTableName(ds2, "dtConfig");

                              // All three tables must be non-null. Otherwise the else branch
                              // reports the first one that came back null, checked in the order
                              // profile, approval flow, config.
                              if (dtProfile != null && dtApprovalFlow!=null && dtConfig!=null)
                              {
                                  process.Status = (int)ProcessStatus.ApprovalFlowProcessStep.Validation;
                                  // Both checks run on dtProfile before any connection is opened,
                                  // so a failure here writes nothing and needs no rollback.
                                  Tuple<bool, string> vResult = ValidateUploadLimit(dtProfile);
                                  if (!vResult.Item1) //If there is any error.
                                  {
                                      process.ErrorMsg = vResult.Item2;
                                      return;
                                  }
                                  vResult = ValidateUploadAppPath(dtProfile);
                                  if (!vResult.Item1) //If there is any error.
                                  {
                                      process.ErrorMsg = vResult.Item2;
                                      return;
                                  }

                                  // One seeded generator serves every pause below. Each pause is
                                  // ((int)(NextDouble() * 20) + 10) * 10 milliseconds, so it falls
                                  // between 100 and 290; for example, NextDouble 0.37 gives 7,
                                  // then 17, then 170 ms.
                                  Random rnd = new Random(DateTime.Now.GetHashCode());
                                  ClmAppFlowMasterAdapter masterAdp = new ClmAppFlowMasterAdapter();
                                  // Conn is non-null from here until the success path clears it,
                                  // and the catch block checks exactly this to decide whether to
                                  // roll back.
                                  Conn = new LongRunningConnection();
                                  Conn.OpenDb(); //Open Database Connection.

                                  //Step 1: Clear Database
                                  process.Status = (int)ProcessStatus.ApprovalFlowProcessStep.ClearFlow;
                                  // These three columns start as DBNull on every profile row. Step
                                  // 2 fills LIMIT_ID and step 4 fills APP_PATH_CODE and
                                  // APP_PATH_ID; steps 5 and 7 read them through their profile
                                  // matches.
                                  DataColumn dtcol = new DataColumn("LIMIT_ID", System.Type.GetType("System.Int32"));
                                  dtProfile.Columns.Add(dtcol);
                                  DataColumn dtcol1 = new DataColumn("APP_PATH_CODE", System.Type.GetType("System.String"));
                                  dtProfile.Columns.Add(dtcol1);
                                  DataColumn dtcol2 = new DataColumn("APP_PATH_ID", System.Type.GetType("System.Int32"));
                                  dtProfile.Columns.Add(dtcol2);
                                  // From here on, each failure records the adapter's ErrMsg or a
                                  // built message, rolls back the transaction on DbConn and
                                  // returns, so no later step runs.
                                  if (!masterAdp.ClearApprovalFlow(ref Conn.DbConn, true))
                                  {
                                      process.ErrorMsg = Conn.DbConn.ErrMsg;
                                      Conn.RollBack(ref Conn.DbConn);
                                      return;
                                  }
                                  Thread.Sleep(((int)(rnd.NextDouble() * 20.0) + 10) * 10);

                                  //Step 2: Manage Limit
                                  process.Status = (int)ProcessStatus.ApprovalFlowProcessStep.ManageLimit;
                                  ClmAppLimitAdapter limitAdp = new ClmAppLimitAdapter();
                                  ClmAppLimitAdapter.Parameter onLimitParam = new ClmAppLimitAdapter.Parameter();
                                  // Loads the existing limits into dbDataSet as dtAppClaimLimit.
                                  // Each new insert below is added to that table, so a range
                                  // repeated in a later profile row reuses its ID instead of being
                                  // inserted again.
                                  if (!limitAdp.Open(ref Conn.DbConn, "dtAppClaimLimit", onLimitParam))
                                  {
                                      process.ErrorMsg = Conn.DbConn.ErrMsg;
                                      Conn.RollBack(ref Conn.DbConn);
                                      return;
                                  }
                                  DataTable dtAppClaimLimit = Conn.DbConn.dbDataSet.Tables["dtAppClaimLimit"];                                  
                                  for (int i = 0; i < dtProfile.Rows.Count; i++)
                                  {
                                      double dLimit_From = dtProfile.Rows[i]["LIMIT_FROM"].ToDouble();
                                      double dLimit_To = dtProfile.Rows[i]["LIMIT_TO"].ToDouble();
                                      ClmAppLimitItem itmLimit = new ClmAppLimitItem { Limit_From = dLimit_From, Limit_To = dLimit_To };
                                      if (!limitAdp.IsLimitRecordExists(dtAppClaimLimit, dLimit_From, dLimit_To)) //Create a New Claim Limit Record
                                      {
                                          // Order is the 1-based profile row position, so the
                                          // third row's new limit gets 3. Rows that reuse an
                                          // existing range consume no order number, which leaves
                                          // gaps.
                                          itmLimit.Order = i + 1;
                                          int iClaimId = limitAdp.Insert(ref Conn.DbConn, true, itmLimit);
                                          // Insert returns the new limit ID, and any value below 1
                                          // is treated as a failure.
                                          if (iClaimId < 1)
                                          {
                                              process.ErrorMsg = "Claim's Limit Record. " + itmLimit.Limit_From + " - " + itmLimit.Limit_To;
                                              Conn.RollBack(ref Conn.DbConn);
                                              return;
                                          }
                                          // The inserted limit is cached so that
                                          // IsLimitRecordExists and GetClaimId see it for later
                                          // rows in this run.
                                          DataRow newLimitRow = dtAppClaimLimit.NewRow();
                                          newLimitRow["LIMIT_FROM"] = dLimit_From;
                                          newLimitRow["LIMIT_TO"] = dLimit_To;
                                          newLimitRow["ID"] = iClaimId;
                                          dtAppClaimLimit.Rows.Add(newLimitRow);

                                          dtProfile.Rows[i]["LIMIT_ID"] = iClaimId;
                                          continue;
                                      }
                                      else
                                      {
                                          // If GetClaimId returns 0 or less, this row's LIMIT_ID
                                          // stays DBNull.
                                          int iClaimId = limitAdp.GetClaimId(dtAppClaimLimit, itmLimit.Limit_From, itmLimit.Limit_To);
                                          if (iClaimId > 0)
                                          {
                                              dtProfile.Rows[i]["LIMIT_ID"] = iClaimId; 
                                          }
                                      }
                                  }
                                  Thread.Sleep(((int)(rnd.NextDouble() * 20.0) + 10) * 10);

                                  //Step 3: Manage Approver
                                  process.Status = (int)ProcessStatus.ApprovalFlowProcessStep.ManagerApprover;
                                  // The approver codes come from the ten APPROVER_ columns and the
                                  // ten STANDIN_ columns of every profile row. They are merged,
                                  // and each one is inserted once if it is not already in the
                                  // approver table.
                                  List<string> lstApprover = new List<string>();
                                  List<string> lstStandInApprover = new List<string>();                                                                    
                                  ClmAppApproverAdapter approverAdp = new ClmAppApproverAdapter();
                                  ClmAppApproverAdapter.Parameter onApproverParam = new ClmAppApproverAdapter.Parameter();
                                  if (!approverAdp.Open(ref Conn.DbConn, "dtRetApprover", onApproverParam))
                                  {
                                      Conn.RollBack(ref Conn.DbConn);
                                      return;
                                  }

                                  DataTable dtRetApprover = Conn.DbConn.dbDataSet.Tables["dtRetApprover"];
                                  foreach (DataRow dr in dtProfile.Rows)
                                  {
                                      GetUploadApprover(dr, ref lstApprover, "APPROVER_");
                                      GetUploadApprover(dr, ref lstStandInApprover, "STANDIN_");
                                  }

                                  // Union drops duplicates both between and within the two lists,
                                  // but it compares the raw values. Trimming happens below, so two
                                  // values that differ only in surrounding spaces both reach the
                                  // loop.
                                  var IL_Approver = lstApprover.Union(lstStandInApprover).Distinct();
                                  if (IL_Approver.Any())
                                  {
                                      foreach (string sApproverCode in IL_Approver)
                                      {
                                          // Blank codes are skipped. A new approver uses the
                                          // trimmed code as both Approver_Code and Emp_No, with
                                          // Email_Alert on.
                                          if (!string.IsNullOrEmpty(sApproverCode.Trim()) && !approverAdp.IsApproverCodeExists(dtRetApprover, sApproverCode.Trim()))
                                          {
                                              ClmAppApproverItem itmApprover = new ClmAppApproverItem { Approver_Code = sApproverCode.Trim(), Emp_No = sApproverCode.Trim(), Email_Alert = true };
                                              if (!approverAdp.Insert(ref Conn.DbConn, true, itmApprover))
                                              {
                                                  process.ErrorMsg = Conn.DbConn.ErrMsg;
                                                  Conn.RollBack(ref Conn.DbConn);
                                                  return;
                                              }
                                              // The insert is mirrored into dtRetApprover so that
                                              // later codes in this loop are checked against it as
                                              // well.
                                              DataRow dr = dtRetApprover.NewRow();
                                              dr["APPROVER_CODE"] = sApproverCode.Trim();
                                              dr["EMP_NO"] = sApproverCode.Trim();
                                              dtRetApprover.Rows.Add(dr);
                                          }
                                      }
                                  }

                                  Thread.Sleep(((int)(rnd.NextDouble() * 20.0) + 10) * 10);
                                  

                                  //Step 4: Manage Approval Path
                                  process.Status = (int)ProcessStatus.ApprovalFlowProcessStep.ManageApprovalPath;
                                  ClmAppFlowAdapter appflowAdp = new ClmAppFlowAdapter();
                                  ClmAppFlowAdapter.Parameter onParam = new ClmAppFlowAdapter.Parameter();
                                  // Loads the existing paths as dtAppPathTable. Every code created
                                  // below is added to it, so IsPathExists rejects both stored
                                  // codes and codes generated earlier in this run.
                                  if (!appflowAdp.Open(ref Conn.DbConn, "dtAppPathTable", onParam))
                                  {
                                      process.ErrorMsg = Conn.DbConn.ErrMsg;
                                      Conn.RollBack(ref Conn.DbConn);
                                      return;
                                  }
                                  DataTable dtAppPath = Conn.DbConn.dbDataSet.Tables["dtAppPathTable"];
                                  string sprevMainCode = string.Empty, sAppPathCode = string.Empty;
                                  // Auto mode is on when SYS_AUTO_ID in the first config row
                                  // matches YES under EqualsIgnoreCase. dtConfig needs at least
                                  // one row, here and in step 6.
                                  bool bAutoGen = dtConfig.Rows[0]["SYS_AUTO_ID"].ToString().EqualsIgnoreCase("YES");
                                  for (int i = 0; i < dtProfile.Rows.Count; i++)
                                  {                                      
                                      // The counter restarts at the first row and whenever PROFILE
                                      // differs, ignoring case, from the previous row's trimmed
                                      // profile. A restart appends "1" to Helper.GetRandomNum(100,
                                      // 999), so a draw of 457 gives "4571". Rows of one profile
                                      // share a sequence only while they are adjacent.
                                      if ((!string.IsNullOrEmpty(sprevMainCode) && !dtProfile.Rows[i]["PROFILE"].ToString().EqualsIgnoreCase(sprevMainCode)) || i<1)
                                      {
                                          //Reset bcos its a new profile
                                          sAppPathCode = Helper.GetRandomNum(100, 999) + "1";                                          
                                      }
                                      sprevMainCode = dtProfile.Rows[i]["PROFILE"].ToString().Trim();

                                      string sMainCode;
                                      // Each attempt bumps the counter first, so a draw of 457
                                      // yields codes ending in 4572, 4573 and so on. In manual
                                      // mode the code is the trimmed profile cut to at most 13
                                      // characters, then "_SA" and the counter, so FINANCE with
                                      // counter 4571 gives FINANCE_SA4572. Auto mode builds
                                      // "SYSAPP_" plus the row index plus a fresh random number,
                                      // such as SYSAPP_3512 for row 3 and draw 512. The loop
                                      // repeats until the code is not found in dtAppPath.
                                      do
                                      {
                                          sAppPathCode = (sAppPathCode.ToInt32() + 1).ToString();
                                          sMainCode = bAutoGen ? "SYSAPP_" + i + Helper.GetRandomNum(100, 999) : (sprevMainCode.Substring(0, sprevMainCode.Length > 12 ? 13 : sprevMainCode.Length) + "_SA" + sAppPathCode);

                                      } while (appflowAdp.IsPathExists(dtAppPath, sMainCode));
                                                                            
                                      ClmAppFlowPathItem itmPath = new ClmAppFlowPathItem();
                                      BindAppPathItem(dtProfile, i, itmPath);
                                      
                                      itmPath.App_Path_Code = sMainCode;
                                      // InsertGetId returns the new path's ID, and any value below
                                      // 1 is treated as a failure.
                                      int iRetId = appflowAdp.InsertGetId(ref Conn.DbConn, true, itmPath);

                                      if (iRetId < 1)
                                      {
                                          process.ErrorMsg = "APP PATH CODE = " + itmPath.App_Path_Code;
                                          Conn.RollBack(ref Conn.DbConn);
                                          return;
                                      }

                                      //Add back to Datatable as Cache
                                      DataRow drLoad = dtAppPath.NewRow();
                                      drLoad["APP_PATH_CODE"] = sMainCode;
                                      drLoad["ID"] = iRetId;
                                      dtAppPath.Rows.Add(drLoad);
                                     
                                      // The code and ID are written back onto the profile row so
                                      // that steps 5 and 7 can attach child and overview records
                                      // to it.
                                      dtProfile.Rows[i]["APP_PATH_CODE"] = sMainCode;
                                      dtProfile.Rows[i]["APP_PATH_ID"] = iRetId;
                                  }

                                  Thread.Sleep(((int)(rnd.NextDouble() * 20.0) + 10) * 10);

                                  //Step 5: Manage Master Flow & Children
                                  process.Status = (int)ProcessStatus.ApprovalFlowProcessStep.ManageMasterFlow;
                                  // Each approval-flow row with a non-blank PROFILE becomes one
                                  // master record plus one child for each profile row with the
                                  // same PROFILE and CLAIM_TYPE, compared upper-cased. The flow
                                  // values are trimmed before comparing, but the profile cells are
                                  // not. A row with no match is skipped without an error.
                                  foreach (DataRow drow in dtApprovalFlow.Rows)
                                  {
                                      string sAppProfile = drow["PROFILE"].ToString().Trim().ToUpper();
                                      string sAppClaimType = drow["CLAIM_TYPE"].ToString().Trim().ToUpper();

                                      if (!string.IsNullOrEmpty(sAppProfile))
                                      {
                                          // The query is deferred, so Any, Count and each
                                          // ElementAt run it over dtProfile again. Every run
                                          // yields rows in table order, so index i names the same
                                          // row each time.
                                          var searchCondition = from dtQuery in dtProfile.AsEnumerable()
                                                                                where dtQuery.Field<string>("PROFILE").ToUpper() == sAppProfile
                                                                                && dtQuery.Field<string>("CLAIM_TYPE").ToUpper() == sAppClaimType
                                                                                select dtQuery;

                                          if (searchCondition.Any())
                                          {
                                              int iCnt = searchCondition.Count();

                                              ClmAppFlowMasterAdapter masterFlowAdp = new ClmAppFlowMasterAdapter();
                                              ClmAppFlowMasterItem itmMaster = new ClmAppFlowMasterItem
                                              {
                                                  Emp_No = drow["EMP_NO"].ToString().Trim(),
                                                  Claim_Type = drow["CLAIM_TYPE"].ToString().Trim(),
                                                  App_Category_Code = drow["COST_CENTRE_CODE"].ToString().Trim()
                                              };
                                              // This master ID becomes MasterId on every child
                                              // built below.
                                              int iRetId = masterFlowAdp.InsertGetId(ref Conn.DbConn, true, itmMaster);
                                              if (iRetId < 1)
                                              {
                                                  process.ErrorMsg = "Master Record Not Found. [EMP NO] = " + itmMaster.Emp_No;
                                                  Conn.RollBack(ref Conn.DbConn);
                                                  return;
                                              }

                                              ClmAppFlowChildAdapter childFlowAdp = new ClmAppFlowChildAdapter();
                                              List<ClmAppFlowChildItem> itmChildflow = new List<ClmAppFlowChildItem>();
                                              // Each child takes the matched row's path code from
                                              // step 4 and its limits. Field<double> requires
                                              // LIMIT_FROM and LIMIT_TO to be double columns.
                                              for (int i = 0; i < iCnt; i++)
                                              {
                                                  ClmAppFlowChildItem itmChild = new ClmAppFlowChildItem
                                                  {
                                                      App_Path_Code = searchCondition.ElementAt(i).Field<string>("APP_PATH_CODE"),
                                                      Limit_From = searchCondition.ElementAt(i).Field<double>("LIMIT_FROM").ToDouble(),
                                                      Limit_To = searchCondition.ElementAt(i).Field<double>("LIMIT_TO").ToDouble(),
                                                      MasterId = iRetId
                                                  };                                                  
                                                  itmChildflow.Add(itmChild);
                                              }

                                              // All children for this master go in a single Insert
                                              // call.
                                              if (!childFlowAdp.Insert(ref Conn.DbConn, true, itmChildflow))
                                              {
                                                  process.ErrorMsg = Conn.DbConn.ErrMsg;
                                                  Conn.RollBack(ref Conn.DbConn);
                                                  return;
                                              }
                                          }                                          
                                      }
                                  }

                                  Thread.Sleep(((int)(rnd.NextDouble() * 20.0) + 10) * 10);

                                  //Step 6: Manage Misc.
                                  process.Status = (int)ProcessStatus.ApprovalFlowProcessStep.ManageFlowMisc;
                                  // One misc record is written per run, with
                                  // Route_To_Self_Category set and CATEGORY_CODE taken from the
                                  // first config row.
                                  ClmAppFlowMiscAdapter miscAdp = new ClmAppFlowMiscAdapter();
                                  ClmAppFlowMiscItem itmFlow = new ClmAppFlowMiscItem 
                                  {Route_To_Self_Category=true, Category_Code=dtConfig.Rows[0]["CATEGORY_CODE"].ToString().Trim()};
                                  if (!miscAdp.Insert(ref Conn.DbConn, true, itmFlow))
                                  {
                                      process.ErrorMsg = Conn.DbConn.ErrMsg;
                                      Conn.RollBack(ref Conn.DbConn);
                                      return;
                                  }

                                  Thread.Sleep(((int)(rnd.NextDouble() * 20.0) + 10) * 10);

                                  //Step 7: Manage Overview
                                  process.Status = (int)ProcessStatus.ApprovalFlowProcessStep.ManageOverviewFlow;
                                  ClmAppPathOverviewAdapter pathflowAdp = new ClmAppPathOverviewAdapter();

                                  ClmAppPathOverviewItem itmPathflow = new ClmAppPathOverviewItem();
                                  // A fresh item with no fields set is passed to Delete ahead of
                                  // the inserts below. Its result alone decides whether the step
                                  // continues.
                                  if (!pathflowAdp.Delete(ref Conn.DbConn, true, itmPathflow))
                                  {
                                      process.ErrorMsg = Conn.DbConn.ErrMsg;
                                      Conn.RollBack(ref Conn.DbConn);
                                      return;
                                  }
                                  
                                  // ToTable(true, ...) keeps one row per distinct combination of
                                  // COST_CENTRE_CODE, CLAIM_TYPE and PROFILE. For example, five
                                  // flow rows in cost centre CC1 with claim type TRAVEL and
                                  // profile P1 collapse to one row; if P1 with TRAVEL matches
                                  // three profile rows, that combination writes three overview
                                  // rows.
                                  DataTable dtOverviewDist = dtApprovalFlow.DefaultView.ToTable(true, "COST_CENTRE_CODE", "CLAIM_TYPE", "PROFILE");
                                  if (dtOverviewDist.Rows.Count > 0)
                                  {
                                      for (int i = 0; i < dtOverviewDist.Rows.Count; i++)
                                          {
                                              string sDistinctProfile = dtOverviewDist.Rows[i]["PROFILE"].ToString().Trim();
                                              string sDistinctClaimType = dtOverviewDist.Rows[i]["CLAIM_TYPE"].ToString().Trim();

                                              // As in step 5, this match ignores case.
                                              var searchCondition = from dtOverview in dtProfile.AsEnumerable()
                                                                    where dtOverview.Field<string>("PROFILE").ToUpper() == sDistinctProfile.ToUpper() && dtOverview.Field<string>("CLAIM_TYPE").ToUpper() == sDistinctClaimType.ToUpper()
                                                                    select dtOverview;

                                              if (searchCondition.Any())
                                              {                                                      
                                                  int Count = searchCondition.Count();
                                                  for (int z = 0; z < Count; z++)
                                                  {
                                                      // Claim_Limit_Id reads LIMIT_ID through Field<int>,
                                                      // so step 2 must have set it on every matched row.
                                                      itmPathflow = new ClmAppPathOverviewItem 
                                                      {
                                                            ClaimType = dtOverviewDist.Rows[i]["CLAIM_TYPE"].ToString().Trim(),
                                                            Category = dtOverviewDist.Rows[i]["COST_CENTRE_CODE"].ToString().Trim(),
                                                            AppPathCode = searchCondition.ElementAt(z).Field<string>("APP_PATH_CODE").Trim(),
                                                            Claim_Limit_Id = searchCondition.ElementAt(z).Field<int>("LIMIT_ID").ToInt32(),
                                                            Limit_From = searchCondition.ElementAt(z).Field<double>("LIMIT_FROM").ToDouble(),
                                                            Limit_To = searchCondition.ElementAt(z).Field<double>("LIMIT_TO").ToDouble(),
                                                            Query = string.Empty
                                                       };
                                                      // Insert returns a number here, and any value below
                                                      // 1 is treated as a failure.
                                                      if (pathflowAdp.Insert(ref Conn.DbConn, true, itmPathflow)<1)
                                                      {
                                                          process.ErrorMsg = "Overview Flow Record. [APP PATH CODE] = " + itmPathflow.AppPathCode;
                                                          Conn.RollBack(ref Conn.DbConn);
                                                          return;
                                                      }
                                                  }                                                      

                                              }
                                          }                                        
                                  }

                                  Thread.Sleep(((int)(rnd.NextDouble() * 20.0) + 10) * 10);

                                  //Completed
                                  process.Status = (int)ProcessStatus.ApprovalFlowProcessStep.Completed;

                                  // Setting Conn to null after closing keeps the catch block from
                                  // rolling back a run that finished.
                                  Conn.CloseDb(); //Close Database
                                  Conn = null;
                              }
                              else
                              {
                                  if (dtProfile == null)
                                  {
                                      process.ErrorMsg = "Profile Data Sheet is not found.";
                                      return;
                                  }
                                  else if (dtApprovalFlow == null)
                                  {
                                      process.ErrorMsg = "Approval Flow Data Sheet is not found.";
                                      return;
                                  }
                                  else if (dtConfig == null)
                                  {
                                      process.ErrorMsg = "Config Data Sheet is not found.";
                                      return;
                                  }
                              }
                          }
                          // The one-second pause keeps the entry, now at Completed, visible to
                          // status polls. The removal then goes through a Synchronized wrapper,
                          // which locks the same SyncRoot that GetProcessStatuses locks.
                          Thread.Sleep(1000);
                          ArrayList.Synchronized(((object[])data)[1] as ArrayList).Remove(process);
                      }
                      catch (Exception ex)
                      {
                          // An exception leaves the status in the list marked as Completed with
                          // the message set. An open connection is rolled back on this path.
                          process.ErrorMsg = ex.Message;
                          process.Status = (int)ProcessStatus.ApprovalFlowProcessStep.Completed;                          
                          if (Conn != null)
                          {
                              try
                              {
                                  // A failure of the rollback itself is ignored, so the original
                                  // exception's message stays in ErrorMsg. RollBack also closes
                                  // the connection.
                                  Conn.RollBack(ref Conn.DbConn);
                              }
                              catch (Exception)
                              {
                              }
                          }
                      }
                  }

                  /// <summary>
                  /// Adds each non-empty value from columns sColName + 1 through sColName + 10 (for
                  /// example APPROVER_1 to APPROVER_10) to lstApprover, skipping values already
                  /// present. Values are stored untrimmed, so " A1" and "A1" count as different. A
                  /// column name absent from the row makes the DataRow indexer throw.
                  /// </summary>
                  public static void GetUploadApprover(DataRow dr, ref List<string> lstApprover, string sColName)
                  {
                      for (int z = 1; z < 11; z++)
                      {
                          if (!string.IsNullOrEmpty(dr[sColName + z].ToString())) //If not empty
                          {
                              if (!lstApprover.Contains(dr[sColName + z].ToString())) //If not a duplicate record
                              {
                                  lstApprover.Add(dr[sColName + z].ToString());
                              }
                          }
                      }                      
                  }

                  /// <summary>
                  /// Copies row iRowIndex's APPROVER_1 to APPROVER_10 into Level1 to Level10, and
                  /// STANDIN_1 to STANDIN_10 into StandIn_Level1 to StandIn_Level10, each trimmed.
                  /// A null or empty table leaves itm unchanged, and iRowIndex must be a valid row
                  /// index.
                  /// </summary>
                  public static void BindAppPathItem(DataTable dt, int iRowIndex, ClmAppFlowPathItem itm)
                  {
                      if (dt != null && dt.Rows.Count > 0)
                      {
                          itm.Level1 = dt.Rows[iRowIndex]["APPROVER_1"].ToString().Trim();
                          itm.Level2 = dt.Rows[iRowIndex]["APPROVER_2"].ToString().Trim();
                          itm.Level3 = dt.Rows[iRowIndex]["APPROVER_3"].ToString().Trim();
                          itm.Level4 = dt.Rows[iRowIndex]["APPROVER_4"].ToString().Trim();
                          itm.Level5 = dt.Rows[iRowIndex]["APPROVER_5"].ToString().Trim();
                          itm.Level6 = dt.Rows[iRowIndex]["APPROVER_6"].ToString().Trim();
                          itm.Level7 = dt.Rows[iRowIndex]["APPROVER_7"].ToString().Trim();
                          itm.Level8 = dt.Rows[iRowIndex]["APPROVER_8"].ToString().Trim();
                          itm.Level9 = dt.Rows[iRowIndex]["APPROVER_9"].ToString().Trim();
                          itm.Level10 = dt.Rows[iRowIndex]["APPROVER_10"].ToString().Trim();

                          itm.StandIn_Level1 = dt.Rows[iRowIndex]["STANDIN_1"].ToString().Trim();
                          itm.StandIn_Level2 = dt.Rows[iRowIndex]["STANDIN_2"].ToString().Trim();
                          itm.StandIn_Level3 = dt.Rows[iRowIndex]["STANDIN_3"].ToString().Trim();
                          itm.StandIn_Level4 = dt.Rows[iRowIndex]["STANDIN_4"].ToString().Trim();
                          itm.StandIn_Level5 = dt.Rows[iRowIndex]["STANDIN_5"].ToString().Trim();
                          itm.StandIn_Level6 = dt.Rows[iRowIndex]["STANDIN_6"].ToString().Trim();
                          itm.StandIn_Level7 = dt.Rows[iRowIndex]["STANDIN_7"].ToString().Trim();
                          itm.StandIn_Level8 = dt.Rows[iRowIndex]["STANDIN_8"].ToString().Trim();
                          itm.StandIn_Level9 = dt.Rows[iRowIndex]["STANDIN_9"].ToString().Trim();
                          itm.StandIn_Level10 = dt.Rows[iRowIndex]["STANDIN_10"].ToString().Trim();
                      }
                  }
          }
}
