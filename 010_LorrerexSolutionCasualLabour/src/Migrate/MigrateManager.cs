namespace Lorrerex.Solution.CasualLabour.Migrate
{
  using System;
  using System.Collections.Generic;
  using System.Data;
  using System.Linq;
  using System.Text;
  using Misc;
  using Shared.Entities;
  using Shared.Handlers;
  using Shared.Items;
  using Shared.Managers;
  using Shared.Params;
  using Shared.Tokens;
  using Entities;
  using Handlers;
  using Managers;
  using BaseHandler = Handlers.BaseHandler;
  using CodeEntity = Entities.CodeEntity;
  using CodeHandler = Handlers.CodeHandler;
  using CodeParam = Params.CodeParam;
  using EventHandler = Handlers.EventHandler;
  using Params;
using EmpHandler = Lorrerex.Solution.CasualLabour.Handlers.EmpHandler;
using EmpParam = Lorrerex.Solution.CasualLabour.Params.EmpParam;

  /// <summary>
  /// Every handler built inside the methods gets the CredentialToken passed to the constructor. The
  /// setting methods catch exceptions and return their text, while the event methods have no catch,
  /// so their exceptions reach the caller.
  /// </summary>
  public class MigrateManager : BaseHandler
  {
    public MigrateManager(CredentialToken credentialToken) : base(credentialToken) { }

    /// <summary>
    /// Holds the action name that the setting methods write and that every public method reads
    /// back, to tell whether settings were already migrated.
    /// </summary>
    public static class MigrateKey
    {
      public const string Setting = "SETTINGS";
    }

    /// <summary>
    /// Pairs the column values for one CL_REQUISITION update with the OLD_ID condition that picks
    /// the row to update.
    /// </summary>
    public class MigrateRequisitionItem
    {
      public Dictionary<string, object> Conditions { get; set; }
      public Dictionary<string, object> Values { get; set; }
    }

    /// <summary>
    /// Conditions (LINK_ID and FLOW) pick the CL_APPROVAL rows to delete for one event, and Values
    /// holds one column map per approver row to insert in their place.
    /// </summary>
    public class MigrateEventApproverItem
    {
      public List<Dictionary<string, object>> Values { get; set; }
      public Dictionary<string, object> Conditions { get; set; }
    }

    /// <summary>
    /// Same shape as the event approver item, but used for one transaction's CL_APPROVAL rows under
    /// the "casualLabour" flow.
    /// </summary>
    public class MigrateTransApproverItem
    {
      public List<Dictionary<string, object>> Values { get; set; }
      public Dictionary<string, object> Conditions { get; set; }
    }

    /// <summary>
    /// Returned by all four public methods when they reach their end without an early return or a
    /// caught exception.
    /// </summary>
    private const string Success = "Success.";
    /// <summary>
    /// Exact, case-sensitive status words found in the old event and transaction rows, compared by
    /// GetNewStatus and the first-family event code.
    /// </summary>
    private const string Submitted = "SUBMITTED";
    private const string Approved = "APPROVED";
    private const string Rejected = "REJECTED";

    private ApprovalGroupEntity PrepareApprovalGroupEntity(string supNo, string code, string flow, int? level, int? standInLevel)
    {
      if (string.IsNullOrEmpty(supNo))
      {
        return null;
      }

      var result = new ApprovalGroupEntity
      {
        SupNo = supNo,
        Code = code,
        Module = "CasualLabour",
        Flow = flow,
        Level = level,
        StinLevel = standInLevel
      };

      return result;
    }

    /// <summary>
    /// Works out the current approval stage from per-level statuses ("A", "R" or "P"), reading
    /// entries in the order they are enumerated; callers add levels from lowest up. A rejection
    /// stops at that level. An approval below maxLevel moves the stage one past it, and an approval
    /// at maxLevel stops there. With {1:A,2:A,3:P} and maxLevel 3 the result is 3, with {1:A,2:R}
    /// it is 2, and an empty map gives 1.
    /// </summary>
    private int GetStage(Dictionary<int, string> stageStatus, int maxLevel)
    {
      int stage = 1;
      foreach (KeyValuePair<int, string> item in stageStatus)
      {
        if (item.Value.Equals("R"))
        {
          stage = item.Key;
          break;
        }
        if (item.Value.Equals("A") && item.Key == maxLevel)
        {
          stage = item.Key;
          break;
        }
        if (item.Value.Equals("A") && (item.Key != maxLevel))
        {
          stage = item.Key + 1;
        }
      }

      return stage;
    }

    /// <summary>
    /// Gives "R" if a rejection is met first, "A" if the entry at maxLevel is approved before any
    /// rejection, and "P" otherwise. With {1:A,2:A,3:P} the result is "P", and an empty map also
    /// gives "P".
    /// </summary>
    private string GetFinalStatus(Dictionary<int, string> stageStatus, int maxLevel)
    {
      string status = "P";
      foreach (KeyValuePair<int, string> item in stageStatus)
      {
        if (item.Value.Equals("R"))
        {
          status = "R";
          break;
        }
        if (item.Value.Equals("A") && item.Key == maxLevel)
        {
          status = "A";
          break;
        }
      }

      return status;
    }

    /// <summary>
    /// Maps an old status word to a one-letter status: SUBMITTED and APPROVED become "A", REJECTED
    /// becomes "R", and anything else, including an empty string, becomes "P". oldStatus must not
    /// be null, because Equals is called on it.
    /// </summary>
    private string GetNewStatus(string oldStatus)
    {
      string newStatus;
      if (oldStatus.Equals(Submitted) || oldStatus.Equals(Approved))
        newStatus = "A";
      else if (oldStatus.Equals(Rejected))
        newStatus = "R";
      else
        newStatus = "P";
      return newStatus;
    }

    /// <summary>
    /// Returns the trimmed JOBLEVEL of the first employment row whose EMP_NO matches, or "" when
    /// the table is null or empty, empNo is empty, or no row matches. The result is passed on as
    /// the requisition's skill type.
    /// </summary>
    private string FindSkillType(DataTable employmentInfos, string empNo)
    {
      string skillType = "";
      if ((employmentInfos != null) && (employmentInfos.Rows.Count > 0) && !string.IsNullOrEmpty(empNo))
      {
        // Builds a DataTable filter expression with empNo inside single quotes.
        DataRow[] employmentInfoRows = employmentInfos.Select("EMP_NO='" + empNo + "'");
        if (employmentInfoRows.Any())
        {
          string jobLevel = employmentInfoRows[0]["JOBLEVEL"].ToTrim();
          skillType = jobLevel;
        }
      }
      return skillType;
    }

    /// <summary>
    /// Migrates the first-family settings. Rate masters and their children are inserted and marked
    /// with their new IDs. On the first run only, cost-centre rate lists are rewritten to the new
    /// rate IDs. Approval groups are created for every CST code that has none, and a SETTINGS
    /// action is recorded. Any exception comes back as its ToString text, so check the result for
    /// "Success.".
    /// </summary>
    public string MigrateSetting()
    {
      var migrateHandler = new MigrateHandler(CredentialToken);
      var rateHandler = new RateHandler(CredentialToken);
      var rateDetailHandler = new RateDetailHandler(CredentialToken);
      var codeHandler = new CodeHandler(CredentialToken);
      var approvalGroupHandler = new ApprovalGroupHandler(CredentialToken);
      try
      {
        // Looks for an earlier SETTINGS action for the CasualLabour module; its presence turns off
        // the rate-list remapping further down.
        var actionParam = new ActionParam
        {
          Query =
          {
            Module = "CasualLabour",
            Action = MigrateKey.Setting
          },
          OrderBy = ActionParam.OrderBys.Latest
        };
        var actionData = new Shared.Handlers.BaseHandler(CredentialToken).Get<ActionEntity>(actionParam);
        var haveSetting = (actionData != null) && (actionData.Rows.Count > 0);

        // Passes false here and true later on; the later call's rows carry the MIGRATED column
        // that the remapping reads.
        var dataSet = migrateHandler.GetOtRate(false);
        var dataSet2 = migrateHandler.GetOtRateChild(false);
        // Both code tables and both approval-group tables are read before anything is inserted, so
        // the existence checks below test the state at the start of the call.
        var codeParam = new CodeParam();
        codeParam.Query.Category = "CST";
        var codeData = codeHandler.Get(codeParam);
        var codeParam2 = new CodeParam();
        codeParam2.Query.Category = "DEP";
        var codeData2 = codeHandler.Get(codeParam2);
        var approvalGroupParam = new ApprovalGroupParam();
        approvalGroupParam.Query.Module = "CasualLabour";
        approvalGroupParam.Query.Flow = "casualLabour";
        var groupData = approvalGroupHandler.Get(approvalGroupParam);
        var approvalGroupParam2 = new ApprovalGroupParam();
        approvalGroupParam2.Query.Module = "CasualLabour";
        approvalGroupParam2.Query.Flow = "event";
        var groupData2 = approvalGroupHandler.Get(approvalGroupParam2);

        // Both the master and child tables must have rows; if the child table is empty, no master
        // is migrated either.
        if ((dataSet != null) && (dataSet2 != null) && (dataSet.Rows.Count > 0) && (dataSet2.Rows.Count > 0))
        {
          foreach (DataRow dataRow in dataSet.Rows)
          {
            var oldId = dataRow["ID"].ToInt();
            var rateEntity = new RateEntity
            {
              Code = dataRow["TITLE"].ToTrim(),
              Description = dataRow["DESCRIPTION"].ToTrim(),
              Active = true
            };
            // The new ID is written back onto the old master row by MarkMigrated, which is how
            // GetOtRate(true) later supplies MIGRATED for the remapping.
            var newId = rateHandler.InsertReturnId(rateEntity);
            migrateHandler.MarkMigrated( "OT_RATE_MASTER",newId, oldId);

            // Children are found by their old master ID but linked to the new master through
            // LinkId and RateCode.
            var dataRows = dataSet2.Select("RATE_ID=" + oldId);
            if (dataRows.Any())
            {
              foreach (var dataRow2 in dataRows)
              {
                var rateDetailEntity = new RateDetailEntity
                {
                  LinkId = newId,
                  RateCode = rateEntity.Code,
                  Code = dataRow2["TITLE"].ToTrim(),
                  RateType = dataRow2["FEST_TYPE"].ToTrim(),
                  EmpType = dataRow2["EMP_TYPE"].ToTrim(),
                  SkillType = dataRow2["SKILLED"].ToTrim()
                };
                var oldId2 = dataRow2["ID"].ToInt();
                var amount = dataRow2["RATE"].ToTrim();
                // A blank RATE leaves Amount unset. A non-numeric one makes double.Parse throw,
                // which ends the method through the catch after some rates are already inserted.
                if (!string.IsNullOrEmpty(amount))
                {
                  rateDetailEntity.Amount = double.Parse(amount);
                }
                var newId2 = rateDetailHandler.InsertReturnId(rateDetailEntity);
                migrateHandler.MarkMigrated( "OT_RATE_CHILD",newId2, oldId2);
              }
            }
          }
        }

        // Runs only when no SETTINGS action existed before this call, so a repeat run does not
        // remap already-remapped rate lists.
        if (!haveSetting)
        {
          var otRateDataSet = migrateHandler.GetOtRate(true);

          // Maps each CST code row ID to its comma-separated list of old rate IDs.
          var costCenterRateDictionary = new Dictionary<int, string>();
          if ((codeData != null) && codeData.Rows.Count > 0)
          {
            foreach (DataRow dataRow in codeData.Rows)
            {
              var oldId = dataRow["ID"].ToInt();
              string rateTable = dataRow["RATETABLE"].ToTrim();
              var mcode = dataRow["MCODE"].ToTrim();
              var codeData2Rows = codeData2.Select("CODE='" + mcode + "'");
              // When the code's MCODE matches a DEP code, that DEP row's RATETABLE replaces the
              // cost centre's own. A code whose resulting list is empty is skipped.
              if (codeData2Rows.Length > 0) rateTable = codeData2Rows[0]["RATETABLE"].ToTrim();
              if (string.IsNullOrEmpty(rateTable))
                continue;
              // Dictionary.Add throws on a repeated ID, which would end the method through the
              // catch.
              costCenterRateDictionary.Add(oldId, rateTable);
            }
          }

          // Maps old rate ID text to new rate ID text. Rows without a MIGRATED value are left out,
          // so their IDs are dropped during remapping.
          var otRateDictionary = new Dictionary<string, string>();
          foreach (DataRow dataRow in otRateDataSet.Rows)
          {
            var newId = dataRow["MIGRATED"].ToTrim();
            var oldId = dataRow["ID"].ToTrim();
            if (string.IsNullOrEmpty(newId))
              continue;
            otRateDictionary.Add(oldId, newId);
          }

          // Rewrites each code's Rate by translating its old IDs in order and dropping any without
          // a mapping. For example, "3,7,9" with mappings 3→21 and 9→25 becomes "21,25". If no ID
          // maps, Rate is set to "".
          foreach (var item in costCenterRateDictionary)
          {
            var entity = new CodeEntity { Id = item.Key };
            var rateArray = item.Value.Split(',');
            var finalRateString = "";
            foreach (var rate in rateArray)
            {
              if (otRateDictionary.ContainsKey(rate))
              {
                if (string.IsNullOrEmpty(finalRateString))
                {
                  finalRateString = otRateDictionary[rate].Trim();
                }
                else
                {
                  finalRateString = finalRateString + "," + otRateDictionary[rate].Trim();
                }
              }
            }
            entity.Rate = finalRateString;
            codeHandler.Update(entity);
          }
        }

        // Runs on every call, independent of haveSetting, and creates groups only for codes that
        // have none in the flow being checked.
        if ((codeData != null) && (codeData.Rows.Count > 0))
        {
          foreach (DataRow dataRow in codeData.Rows)
          {
            var sup1 = dataRow["SUP1"].ToTrim();
            var sup2 = dataRow["SUP2"].ToTrim();
            var sup3 = dataRow["SUP3"].ToTrim();
            var standInSup1 = dataRow["S_SUP1"].ToTrim();
            var standInSup2 = dataRow["S_SUP2"].ToTrim();
            var standInSup3 = dataRow["S_SUP3"].ToTrim();
            var code = dataRow["CODE"].ToTrim();

            // A code that already has any casualLabour-flow group row gets no new rows for that
            // flow, even if some of its levels are missing.
            var groupDataRows = groupData.Select("CODE='" + code + "'");
            if (!groupDataRows.Any())
            {
              // SUP1 to SUP3 become levels 1 to 3. Blank columns give null entities, which are not
              // inserted.
              var approvalGroup1 = PrepareApprovalGroupEntity(sup1, code, "casualLabour", 1, null);
              var approvalGroup2 = PrepareApprovalGroupEntity(sup2, code, "casualLabour", 2, null);
              var approvalGroup3 = PrepareApprovalGroupEntity(sup3, code, "casualLabour", 3, null);

              var standInApprovalGroup1 = PrepareApprovalGroupEntity(standInSup1, code, "casualLabour", 1, 1);
              var standInApprovalGroup2 = PrepareApprovalGroupEntity(standInSup2, code, "casualLabour", 2, 1);
              var standInApprovalGroup3 = PrepareApprovalGroupEntity(standInSup3, code, "casualLabour", 3, 1);

              if (approvalGroup1 != null)
              {
                approvalGroupHandler.Insert(approvalGroup1);
              }
              if (approvalGroup2 != null)
              {
                approvalGroupHandler.Insert(approvalGroup2);
              }
              if (approvalGroup3 != null)
              {
                approvalGroupHandler.Insert(approvalGroup3);
              }

              if (standInApprovalGroup1 != null)
              {
                approvalGroupHandler.Insert(standInApprovalGroup1);
              }
              if (standInApprovalGroup2 != null)
              {
                approvalGroupHandler.Insert(standInApprovalGroup2);
              }
              if (standInApprovalGroup3 != null)
              {
                approvalGroupHandler.Insert(standInApprovalGroup3);
              }
            }

            // Same as the casualLabour block, but checked and inserted for the "event" flow with
            // the same supervisors.
            var groupDataRows2 = groupData2.Select("CODE='" + code + "'");
            if (!groupDataRows2.Any())
            {
              var approvalGroup1 = PrepareApprovalGroupEntity(sup1, code, "event", 1, null);
              var approvalGroup2 = PrepareApprovalGroupEntity(sup2, code, "event", 2, null);
              var approvalGroup3 = PrepareApprovalGroupEntity(sup3, code, "event", 3, null);

              var standInApprovalGroup1 = PrepareApprovalGroupEntity(standInSup1, code, "event", 1, 1);
              var standInApprovalGroup2 = PrepareApprovalGroupEntity(standInSup2, code, "event", 2, 1);
              var standInApprovalGroup3 = PrepareApprovalGroupEntity(standInSup3, code, "event", 3, 1);

              if (approvalGroup1 != null)
              {
                approvalGroupHandler.Insert(approvalGroup1);
              }
              if (approvalGroup2 != null)
              {
                approvalGroupHandler.Insert(approvalGroup2);
              }
              if (approvalGroup3 != null)
              {
                approvalGroupHandler.Insert(approvalGroup3);
              }

              if (standInApprovalGroup1 != null)
              {
                approvalGroupHandler.Insert(standInApprovalGroup1);
              }
              if (standInApprovalGroup2 != null)
              {
                approvalGroupHandler.Insert(standInApprovalGroup2);
              }
              if (standInApprovalGroup3 != null)
              {
                approvalGroupHandler.Insert(standInApprovalGroup3);
              }
            }
          }
        }

        // Recorded only after all the steps above succeed, so a failure leaves no SETTINGS action
        // and the event methods keep refusing to run.
        var actionManager = new ActionManager(CredentialToken);
        actionManager.Insert(MigrateKey.Setting);

        // These tables are disposed only on the success path. codeData and codeData2 are not
        // disposed here.
        if (groupData != null)
        {
          groupData.Dispose();
        }
        if (groupData2 != null)
        {
          groupData2.Dispose();
        }
        if (dataSet != null)
        {
          dataSet.Dispose();
        }
        if (dataSet2 != null)
        {
          dataSet2.Dispose();
        }
      }
      catch (Exception ex)
      {
        // The exception text is returned instead of thrown, so any rows already inserted stay in
        // place.
        return ex.ToString();
      }
      return Success;
    }

    /// <summary>
    /// Migrates first-family events in the date range, together with their shifts, requisitions and
    /// transactions. It returns a message instead of migrating if no SETTINGS action exists. It has
    /// no try/catch. It stops with a message at the first event whose copied row cannot be found,
    /// and events handled before that stay updated.
    /// </summary>
    public string MigrateEvents(DateTime startDate, DateTime endDate)
    {
      var actionParam = new ActionParam
      {
        Query =
        {
          Module = "CasualLabour",
          Action = MigrateKey.Setting
        },
        OrderBy = ActionParam.OrderBys.Latest
      };
      var actionData = new Shared.Handlers.BaseHandler(CredentialToken).Get<ActionEntity>(actionParam);
      string result;
      // Precondition: a SETTINGS action must exist, meaning a setting migration has completed.
      if ((actionData == null) || !(actionData.Rows.Count > 0))
      {
        result = "Please migrate setting first.";
      }
      else
      {

      var employeeHandler = new EmpHandler(CredentialToken);
      var costCenterHandler = new CodeHandler(CredentialToken);

      var migrateHandler = new MigrateHandler(CredentialToken);
      var eventHandler = new EventHandler(CredentialToken);
      var casualLabourManager = new CasualLabourManager(CredentialToken);

      // Loads employees filtered by the token's TerminatedDate; FindSkillType later reads JOBLEVEL
      // from this table.
      var empParam = new EmpParam
      {
        Query = { TerminationDate = CredentialToken.TerminatedDate },
        Child = new ChildItem()
      };
      var haveEmployeementInfo = employeeHandler.Get(empParam);

      var costCenterParam = new CodeParam
      {
        Field = CodeParam.Fields.CostCentre,
        Query =
        {
          Category = "CST"
        }
      };
      // CST cost centres, used to turn an event's GROUP_CODE into the department code held in
      // MCODE.
      var costCenterData = costCenterHandler.Get(costCenterParam);

      var rateDetailParam = new RateDetailParam();
      // All rate details are loaded once and filtered in memory by rate code for each requisition.
      var rateDetailList = new RateDetailHandler(CredentialToken).GetEntities(rateDetailParam).ToList();

      // The old source rows are read before the batch copy calls.
      var datasetEvent = migrateHandler.GetOtEvent(startDate, endDate, true);
      var datasetShift = migrateHandler.GetOtEventShift(startDate, endDate, true);
      var datasetRequisition = migrateHandler.GetOtRequisition(startDate, endDate, true);
      var datasetTrans = migrateHandler.GetOtTrans(startDate, endDate, true);
      var datasetRate = migrateHandler.GetOtRate(true);

      // These run before the structure reads below, and in event, shift, requisition, transaction
      // order. Every later lookup finds a copied row by matching its OLD_ID to a source ID.
      migrateHandler.BatchMigrateEvent(startDate, endDate);
      migrateHandler.BatchMigrateEventShift(startDate, endDate);
      migrateHandler.BatchMigrateRequisition(startDate, endDate);
      migrateHandler.BatchMigrateTransaction(startDate, endDate);

      // Read after the batch copies, so each holds the new rows with their new ID and OLD_ID.
      var eventStructureData = migrateHandler.GetEvents(startDate, endDate);
      var eventDetailsData = migrateHandler.GetEventDetails(startDate, endDate);
      var eventRequisitionData = migrateHandler.GetRequisitions(startDate, endDate);
      var eventTransData = migrateHandler.GetTrans(startDate, endDate);

      // Nothing is migrated beyond the batch copies unless the range has at least one event and at
      // least one shift.
      if ((datasetEvent != null) && (datasetEvent.Rows.Count > 0) && (datasetShift != null) && (datasetShift.Rows.Count > 0))
      {
        foreach (DataRow dataRow in datasetEvent.Rows)
        {
          var oldId = dataRow["E_ID"].ToInt();
          var groupCode = dataRow["GROUP_CODE"].ToTrim();
          var modifyDate = dataRow["MODIFY_DATE"].ToDateTime();
          var createdDate = dataRow["CREATED_DATE"].ToDateTimeNull();
          var empNo = dataRow["EMP_NO"].ToTrim();
          var approveBy1 = dataRow["APPROVER"].ToTrim();
          var approveBy2 = dataRow["APPROVER_HR"].ToTrim();
          var approveBy3 = dataRow["APPROVER_3"].ToTrim();

          var status = dataRow["STATUS"].ToTrim();
          var status1 = dataRow["APPROVAL"].ToTrim();
          var status2 = dataRow["APPROVAL_HR"].ToTrim();
          var status3 = dataRow["APPROVAL_3"].ToTrim();

          var reason1 = dataRow["REASON"].ToTrim();
          var reason2 = dataRow["REASON_HR"].ToTrim();
          var reason3 = dataRow["REASON_3"].ToTrim();

          // Stays "" when no cost centre matches GROUP_CODE, and that empty value is still written
          // as DEPARTMENT_CODE.
          var cost = "";
          if ((costCenterData != null) && (costCenterData.Rows.Count > 0))
          {
            var costDataRows = costCenterData.Select("CODE='" + groupCode + "'");
            if (costDataRows.Any())
            {
              cost = costDataRows[0]["MCODE"].ToTrim();
            }
          }

          var eventEntity = new Dictionary<string, object>
                {
                    { "DEPARTMENT_CODE", cost }
                };

          // HOUR stays null for an event with no shifts; otherwise it is the sum of shift hours
          // starting from 0. For example, shifts of 4 and 3.5 give 7.5.
          var shiftDatas = datasetShift.Select("E_ID = " + oldId);
          double? totalHour = null;
          if (shiftDatas.Any())
          {
            totalHour = 0d;
            foreach (var item in shiftDatas)
            {
              // A HOURS value that cannot be parsed is skipped silently, so the sum covers only
              // the readable values.
              try
              {
                totalHour = totalHour + double.Parse(item["HOURS"].ToString());
              }
              catch { }
            }
          }
          eventEntity.Add("HOUR", totalHour);
          // The five remark parts are joined with single spaces even when some are blank, so blank
          // parts leave extra spaces.
          eventEntity.Add("REMARK", dataRow["REMARK"].ToTrim() + " " + dataRow["REMARK_HR"].ToTrim() + " " + dataRow["REMARK_HOD"].ToTrim() + " " + dataRow["REMARK_3"].ToTrim() + " " + dataRow["MODIFY_REMARK"].ToTrim());
          eventEntity.Add("SUBMITTED_BY", empNo);
          eventEntity.Add("SUBMITTED_DATETIME", createdDate);
          eventEntity.Add("COMPANY_CODE", "");

          var sourceEvent = new Dictionary<string, object>
                {
                    { "OLD_ID", oldId }
                };

          // Level statuses are filled only for SUBMITTED events, so other events get no STAGE,
          // STATUS or approval rows.
          var stageStatus = new Dictionary<int, string>();
          if (status.Equals(Submitted))
          {
            var maxLevel = 0;
            string approvedBy = "";
            if (status.Equals(Submitted))
            {
              approvedBy = "";
            }
            // Checked from the first approver up, so approvedBy ends as the highest-level approver
            // whose status is APPROVED, or "" if there is none.
            if (status1.Equals(Approved))
            {
              approvedBy = approveBy1;
            }
            if (status2.Equals(Approved))
            {
              approvedBy = approveBy2;
            }
            if (status3.Equals(Approved))
            {
              approvedBy = approveBy3;
            }

            // Level 1 is the submitter, with GetNewStatus(SUBMITTED) giving "A", and levels 2 to 4
            // are the three approvers. maxLevel is the last non-blank one. A blank middle approver
            // leaves a gap: submitter plus APPROVER_HR only gives keys 1 and 3 with maxLevel 3.
            if (!string.IsNullOrEmpty(empNo))
            {
              maxLevel = 1;
              stageStatus.Add(1, GetNewStatus(status));
            }
            if (!string.IsNullOrEmpty(approveBy1))
            {
              maxLevel = 2;
              stageStatus.Add(2, GetNewStatus(status1));
            }
            if (!string.IsNullOrEmpty(approveBy2))
            {
              maxLevel = 3;
              stageStatus.Add(3, GetNewStatus(status2));
            }
            if (!string.IsNullOrEmpty(approveBy3))
            {
              maxLevel = 4;
              stageStatus.Add(4, GetNewStatus(status3));
            }

            // For example, submitter, APPROVER approved and APPROVER_HR pending give
            // {1:A,2:A,3:P}, so STAGE is 3 and STATUS is "P". If APPROVER_HR is blank, {1:A,2:A}
            // gives STAGE 2 and STATUS "A".
            eventEntity.Add("STAGE", GetStage(stageStatus, maxLevel));
            eventEntity.Add("STATUS", GetFinalStatus(stageStatus, maxLevel));
            eventEntity.Add("APPROVED_BY", approvedBy);
            // The old row's modify time plus one second becomes the approval time.
            eventEntity.Add("APPROVED_DATETIME", modifyDate.AddSeconds(1));
          }

          // Finds the copied event by OLD_ID. Its ID links the approvals, shifts, requisitions and
          // the totals written at the end.
          var event2Rows = eventStructureData.Select("OLD_ID=" + oldId.ToTrim());
          if (!event2Rows.Any())
          {
            // Returns at once, so later events in the range are not processed, while earlier ones
            // keep their updates.
            return "New Event Id Could Not Be Found.";
          }
          else
          {

          var approverItem = new MigrateEventApproverItem
          {
            Values = new List<Dictionary<string, object>>(),
            Conditions = new Dictionary<string, object>()
          };
          var eventStructureId = event2Rows[0]["ID"].ToInt();
          // Conditions are filled only for submitted events, and the delete and insert below
          // depend on them being non-empty.
          if (status.Equals(Submitted))
          {
            approverItem.Conditions.Add("LINK_ID", eventStructureId);
            approverItem.Conditions.Add("FLOW", "event");
            foreach (var item in stageStatus)
            {
              var itemEntity = new Dictionary<string, object>
              {
                { "LINK_ID", eventStructureId },
                { "FLOW", "event" },
                { "ROLE", "sup" },
                { "DATE", DateTime.Today },
                { "IS_ADHOC_APPROVER", false }
              };


              var empNoItem = "";
              var remarkItem = "";
              // The level key picks whose employee number and reason go on the approval row. The
              // submitter level has no remark.
              switch (item.Key)
              {
                case 1:
                  empNoItem = empNo;
                  break;
                case 2:
                  empNoItem = approveBy1;
                  remarkItem = reason1;
                  break;
                case 3:
                  empNoItem = approveBy2;
                  remarkItem = reason2;
                  break;
                case 4:
                  empNoItem = approveBy3;
                  remarkItem = reason3;
                  break;
              }

              itemEntity.Add("EMP_NO", empNoItem);
              itemEntity.Add("LEVEL", item.Key);
              itemEntity.Add("STATUS", item.Value);
              itemEntity.Add("REMARK", remarkItem);

              approverItem.Values.Add(itemEntity);
            }
          }

          // The event update, the delete of its existing CL_APPROVAL rows and the inserts are
          // joined into one SQL text. The delete comes before the inserts, so a rerun replaces the
          // rows rather than adding to them.
          var sb = new StringBuilder();
          sb.Append(migrateHandler.PrepareUpdateSql(eventEntity, sourceEvent, "CL_EVENT"));
          if (approverItem.Conditions.Count > 0 && approverItem.Values.Count > 0)
          {
            sb.Append(migrateHandler.PrepareDeleteSql(approverItem.Conditions, "CL_APPROVAL"));
            foreach (var entityItem in approverItem.Values)
            {
              sb.Append(migrateHandler.PrepareInsertSql(entityItem, "CL_APPROVAL"));
            }
          }
          migrateHandler.ExecusteSql(sb.ToString());

          // Running totals over the shifts whose copied row is found, written onto the event after
          // the loop.
          var totalPax = 0;
          double totalReqHour = 0d;
          var totalCost = 0d;

          if (shiftDatas.Any())
          {
            foreach (var shiftData in shiftDatas)
            {
              var rateEntity = new Dictionary<string, object>() { };
              var shiftEntity = new Dictionary<string, object>() { };

              var pax = shiftData["PAX"].ToIntNull();
              var hours = shiftData["HOURS"].ToDoubleNull();
              var rateTitle = shiftData["RATE_CHILD_TITLE"].ToTrim();
              var specialRate = shiftData["SPECIAL_RATE"].ToTrim();
              var shiftiId = shiftData["ES_ID"].ToInt();
              // A shift without a copied CL_EVENT_DTL row is skipped entirely: no rate,
              // requisition or transaction update, and no share of the totals.
              var shiftRows = eventDetailsData.Select("OLD_ID=" + shiftiId);

              if (shiftRows.Any())
              {
                var shiftRow = shiftRows[0];
                var shiftStructureId = shiftRow["ID"].ToInt();

                shiftEntity.Add("OLD_ID", shiftiId);

                var rateMasterId = shiftData["RATE_MASTER_ID"].ToTrim();
                // A blank RATE_MASTER_ID gives no rows, so RATE_CODE is written as "".
                var rateRows = string.IsNullOrEmpty(rateMasterId) ? new DataRow[0] : datasetRate.Select("ID = " + rateMasterId);

                string rateCode = "";
                if (rateRows.Any())
                {
                  rateCode = rateRows[0]["TITLE"].ToTrim();
                }
                rateEntity.Add("RATE_CODE", rateCode);

                if (pax.HasValue && hours.HasValue)
                {
                  // Written only when both values exist. For example, 5 pax at 8 hours gives 40.
                  rateEntity.Add("TOTAL_HRS", pax * hours);
                }
                double reqCost = 0d;
                // Requisitions are matched by both old shift ID and old event ID.
                var requisitionRows = datasetRequisition.Select("SHIFT_ID=" + shiftiId + " AND E_ID=" + oldId);
                var requisitions = new List<MigrateRequisitionItem>();
                if (requisitionRows.Any())
                {
                  foreach (var requisitionRow in requisitionRows)
                  {
                    var item2 = new Dictionary<string, object>();
                    var conditions = new Dictionary<string, object>();

                    var employeeNo = requisitionRow["EMP_NO"].ToTrim();

                    item2.Add("EVENT_ID", eventStructureId);
                    item2.Add("HOUR", hours);
                    var empType = requisitionRow["EMP_TYPE"].ToTrim();
                    var skillType = FindSkillType(haveEmployeementInfo, employeeNo);
                    item2.Add("SKILL_TYPE", skillType);
                    var rateDetail2Rows = rateDetailList.Where(o => o.RateCode == rateCode);
                    // The candidates are narrowed to the shift's rate code before GetRateDetails
                    // picks one by title, employee type, special rate and skill type. When it
                    // finds none, RATE and COST are left out.
                    var rateDetailEntity = casualLabourManager.GetRateDetails(rateDetail2Rows, rateCode, rateTitle, empType, specialRate, skillType);
                    double? rate = null;
                    double? amount = null;
                    if (rateDetailEntity != null)
                    {
                      rate = rateDetailEntity.Amount;
                      item2.Add("RATE", rate);
                    }
                    if (hours.HasValue && rate.HasValue)
                    {
                      // For example, 8 hours at a rate of 12.5 gives a COST of 100, which is also
                      // added to the shift's requisition cost.
                      amount = hours * rate;
                      item2.Add("COST", amount);
                    }
                    if (amount.HasValue)
                    {
                      reqCost += amount.ToDouble();
                    }

                    item2.Add("LINK_ID", shiftStructureId);
                    item2.Add("COMPANY_CODE", "");

                    var oldId2 = requisitionRow["ID"].ToInt();
                    conditions.Add("OLD_ID", oldId2);

                    requisitions.Add(new MigrateRequisitionItem
                    {
                      Conditions = conditions,
                      Values = item2
                    });
                  }
                }
                // Counts every matched requisition, including those that got no rate.
                var reqPax = requisitions.Count;
                rateEntity.Add("REQ_PAX", reqPax);

                double? reqHours = null;
                if (hours.HasValue)
                {
                  // For example, 3 requisitions on an 8-hour shift give 24 hours. REQ_HRS is left
                  // out when the shift has no hours.
                  reqHours = reqPax * hours;
                  rateEntity.Add("REQ_HRS", reqHours);
                }

                rateEntity.Add("REQ_COST", reqCost);
                rateEntity.Add("LINK_ID", eventStructureId.ToInt());
                rateEntity.Add("COMPANY_CODE", "");

                var reqSb = new StringBuilder();
                // The shift update, keyed by the old shift ID, and one update per requisition,
                // keyed by the old requisition ID, run as a single SQL text.
                reqSb.Append(migrateHandler.PrepareUpdateSql(rateEntity, shiftEntity, "CL_EVENT_DTL"));
                foreach (var item3 in requisitions)
                {
                  reqSb.Append(migrateHandler.PrepareUpdateSql(item3.Values, item3.Conditions, "CL_REQUISITION"));
                }
               

                migrateHandler.ExecusteSql(reqSb.ToString());

                totalPax += reqPax;
                if (reqHours.HasValue)
                {
                  totalReqHour += reqHours.ToDouble();
                }
                totalCost += reqCost;

                var sb2 = new StringBuilder();
                // Transactions are matched to the old event and the old shift.
                var transRows = datasetTrans.Select("E_ID=" + oldId + " AND SHIFT_ID = " + shiftiId);
                if (transRows.Any())
                {
                  foreach (var transRow in transRows)
                  {
                    Dictionary<string, object> transItem = new Dictionary<string, object>();
                    Dictionary<string, object> transCondition = new Dictionary<string, object>();
                    transItem.Add("EVENT_ID", eventStructureId);
                    transItem.Add("SHIFT_ID", shiftStructureId);
                    transItem.Add("RATE_CODE", rateCode);
                    transItem.Add("RATE_TYPE", shiftData["SPECIAL_RATE"].ToTrim());
                    transItem.Add("COMPANY_CODE", "");

                    var oldTransId = transRow["ID"].ToInt();
                    transCondition.Add("OLD_ID", oldTransId);
                    var transStructureRows = eventTransData.Select("OLD_ID=" + oldTransId);

                    // Level 1 pairs APPROVER_HOD with the STATUS column, level 2 pairs APPROVER_HR
                    // with STATUS_HR, and level 3 pairs APPROVER_3 with STATUS_3. The variable
                    // names cross over, so go by the columns.
                    var status2Item = transRow["STATUS"].ToTrim();
                    var approveBy1Item = transRow["APPROVER_HOD"].ToTrim();
                    var approve1DateItem = transRow["APP_HOD_DATE"].ToDate();
                    // Adds twelve hours to the HOD date when it exists; a null date stays null.
                    DateTime? date3 = approve1DateItem.HasValue ? approve1DateItem.GetValueOrDefault() + new TimeSpan(12, 0, 0) : approve1DateItem;

                    var status1Item = transRow["STATUS_HR"].ToTrim();
                    var approveBy2Item = transRow["APPROVER_HR"].ToTrim();
                    var approve2DateItem = transRow["APP_HR_DATE"].ToDate();

                    var status3Item = transRow["STATUS_3"].ToTrim();
                    var approveBy3Item = transRow["APPROVER_3"].ToTrim();
                    var approve3DateItem = transRow["APP_3_DATE"].ToDate();

                    // Only a transaction whose F_STATUS is SUBMITTED gets a submitter, stage,
                    // status, approver and approval rows.
                    var isSumbitted = transRow["F_STATUS"].ToTrim().Equals(Submitted);

                    var stageStatus1 = new Dictionary<int, string>();
                    if (isSumbitted)
                    {
                      var maxLevel = 0;
                      string approvedBy = "";
                      transItem.Add("SUBMITTED_BY", approveBy1Item);
                      // The HOD approver is written as the submitter, and the current time is used
                      // when the HOD date is missing.
                      transItem.Add("SUBMITTED_DATETIME", date3.HasValue ? date3.GetValueOrDefault() : DateTime.Now);

                      // Checked from level 1 up, so the highest-level approved approver wins.
                      if (status2Item.Equals(Approved))
                      {
                        approvedBy = approveBy1Item;
                      }
                      if (status1Item.Equals(Approved))
                      {
                        approvedBy = approveBy2Item;
                      }
                      if (status3Item.Equals(Approved))
                      {
                        approvedBy = approveBy3Item;
                      }

                      // Unlike events there is no submitter level; levels 1 to 3 are the three
                      // approvers, with the same gaps when one is blank. GetStage and
                      // GetFinalStatus then work as in the event example.
                      if (!string.IsNullOrEmpty(approveBy1Item))
                      {
                        maxLevel = 1;
                        stageStatus1.Add(1, GetNewStatus(status2Item));
                      }
                      if (!string.IsNullOrEmpty(approveBy2Item))
                      {
                        maxLevel = 2;
                        stageStatus1.Add(2, GetNewStatus(status1Item));
                      }
                      if (!string.IsNullOrEmpty(approveBy3Item))
                      {
                        maxLevel = 3;
                        stageStatus1.Add(3, GetNewStatus(status3Item));
                      }

                      transItem.Add("STAGE", GetStage(stageStatus1, maxLevel));
                      transItem.Add("STATUS", GetFinalStatus(stageStatus1, maxLevel));
                      transItem.Add("APPROVED_BY", approvedBy);
                      // The approval time is set to the time of migration, not to a date from the
                      // old row.
                      transItem.Add("APPROVED_DATETIME", DateTime.Now);
                    }

                    var approveT = new MigrateTransApproverItem
                    {
                      Values = new List<Dictionary<string, object>>(),
                      Conditions = new Dictionary<string, object>()
                    };
                    // Approval rows are rebuilt only when the copied transaction is found and it
                    // was submitted.
                    if (transStructureRows.Any())
                    {
                      var transId = transStructureRows[0]["ID"].ToInt();
                      if (isSumbitted)
                      {
                        approveT.Conditions.Add("LINK_ID", transId);
                        approveT.Conditions.Add("FLOW", "casualLabour");
                        foreach (var item in stageStatus1)
                        {
                          var itemEntity = new Dictionary<string, object>
                            {
                                  { "LINK_ID", transId },
                                  { "FLOW", "casualLabour" },
                                  { "ROLE", "sup" },
                                  { "IS_ADHOC_APPROVER", false }
                                };

                          var empNoItem = "";
                          DateTime? dateItem = null;
                          switch (item.Key)
                          {
                            case 1:
                              empNoItem = approveBy1Item;
                              dateItem = approve1DateItem;
                              break;
                            case 2:
                              empNoItem = approveBy2Item;
                              dateItem = approve2DateItem;
                              break;
                            case 3:
                              empNoItem = approveBy3Item;
                              dateItem = approve3DateItem;
                              break;
                          }

                          // Each approval row uses its level's own approval date, or today when
                          // that date is missing.
                          itemEntity.Add("DATE", dateItem.HasValue ? dateItem.GetValueOrDefault() : DateTime.Today);
                          itemEntity.Add("EMP_NO", empNoItem);
                          itemEntity.Add("LEVEL", item.Key);
                          itemEntity.Add("STATUS", item.Value);

                          approveT.Values.Add(itemEntity);
                        }
                      }
                    }

                    // The transaction is updated even when it was not submitted, with only the
                    // event, shift and rate columns.
                    sb2.Append(migrateHandler.PrepareUpdateSql(transItem, transCondition, "CL_TRANS"));
                    if (approveT.Conditions.Count > 0 && approveT.Values.Count > 0)
                    {
                      sb2.Append(migrateHandler.PrepareDeleteSql(approveT.Conditions, "CL_APPROVAL"));
                      foreach (var entityItem in approveT.Values)
                      {
                        sb2.Append(migrateHandler.PrepareInsertSql(entityItem, "CL_APPROVAL"));
                      }
                    }
                  }
                }
                // Runs only if at least one transaction produced SQL text.
                if (!string.IsNullOrEmpty(sb2.ToString().Trim()))
                {
                  migrateHandler.ExecusteSql(sb2.ToString());
                }
              }
            }
          }

          // Writes the summed requisition pax, hours and cost onto the copied event. Shifts
          // skipped earlier add nothing.
          eventHandler.Update(new EventEntity { Id = eventStructureId, RequisitionPax = totalPax, RequisitionHours = totalReqHour, RequisitionCost = totalCost });
          }
        }
      }

      result = Success;
      }
      return result;
    }

    /// <summary>
    /// Second-family version of MigrateSetting, built on the GetClRate tables. Approval groups are
    /// copied from existing "CasualLabor" module groups rather than built from the cost centres'
    /// supervisor columns. The SETTINGS action, the remapping that only runs the first time, and
    /// the error handling work the same way.
    /// </summary>
    public string MigrateSetting2()
    {
      var migrateHandler = new MigrateHandler(CredentialToken);
      var rateHandler = new RateHandler(CredentialToken);
      var rateDetailHandler = new RateDetailHandler(CredentialToken);
      var codeHandler = new CodeHandler(CredentialToken);
      var approvalGroupHandler = new ApprovalGroupHandler(CredentialToken);
      try
      {
        var actionParam = new ActionParam
        {
          Query =
          {
            Module = "CasualLabour",
            Action = MigrateKey.Setting
          },
          OrderBy = ActionParam.OrderBys.Latest
        };
        var actionData = new Shared.Handlers.BaseHandler(CredentialToken).Get<ActionEntity>(actionParam);
        var haveSetting = (actionData != null) && (actionData.Rows.Count > 0);

        var dataSet = migrateHandler.GetClRate(false);
        var dataSet2 = migrateHandler.GetClRateDetail(false);
          var codeParam = new CodeParam();
          codeParam.Query.Category = "CST";
          var codeData = codeHandler.Get(codeParam);

          var codeParam2 = new CodeParam();
          codeParam2.Query.Category = "DEP";
          var codeData2 = codeHandler.Get(codeParam2);

          var approvalGroupParam = new ApprovalGroupParam();
          approvalGroupParam.Query.Module = "CasualLabour";
          approvalGroupParam.Query.Flow = "casualLabour";
          var groupData = approvalGroupHandler.Get(approvalGroupParam);

          // One param object is changed and reused for all four reads; each Get has returned its
          // table before the next change.
          approvalGroupParam.Query.Module = "CasualLabour";
          approvalGroupParam.Query.Flow = "event";
          var groupData2 = approvalGroupHandler.Get(approvalGroupParam);

        // These two reads use the module name "CasualLabor" with flows "trans" and "event", and
        // are the sources copied below.
        approvalGroupParam.Query.Module = "CasualLabor";
        approvalGroupParam.Query.Flow = "trans";
        var groupData3 = approvalGroupHandler.Get(approvalGroupParam);


        approvalGroupParam.Query.Module = "CasualLabor";
          approvalGroupParam.Query.Flow = "event";
          var groupData4 = approvalGroupHandler.Get(approvalGroupParam);

          if ((dataSet != null) && (dataSet2 != null) && (dataSet.Rows.Count > 0) && (dataSet2.Rows.Count > 0))
          {
            foreach (DataRow dataRow in dataSet.Rows)
            {
              var oldId = dataRow["ID"].ToInt();
              var rateEntity = new RateEntity
              {
                Code = dataRow["TITLE"].ToTrim(),
                Description = dataRow["DESCRIPTION"].ToTrim(),
                Active = dataRow["STATUS"].ToTrim() == "Open"
              };
              var newId = rateHandler.InsertReturnId(rateEntity);
              // Marks the old CL rate rows with their new IDs, which GetClRate(true) returns as
              // MIGRATED in the remapping.
              migrateHandler.MarkMigrated( "CL_RATE_OLD",newId, oldId);

              var dataRows = dataSet2.Select("RATE_ID=" + oldId);
              if (dataRows.Any())
              {
                foreach (var dataRow2 in dataRows)
                {
                  var rateDetailEntity = new RateDetailEntity
                  {
                    LinkId = newId,
                    RateCode = rateEntity.Code,
                    Code = dataRow2["TITLE"].ToTrim(),
                    RateType = dataRow2["SPECIAL_RATE"].ToTrim(),
                    EmpType = dataRow2["EMP_TYPE"].ToTrim(),
                    SkillType = dataRow2["SKILLED"].ToTrim()
                  };
                  var oldId2 = dataRow2["ID"].ToInt();
                  var amount = dataRow2["RATE"].ToTrim();
                  if (!string.IsNullOrEmpty(amount))
                  {
                    rateDetailEntity.Amount = double.Parse(amount);
                  }
                  var newId2 = rateDetailHandler.InsertReturnId(rateDetailEntity);
                  migrateHandler.MarkMigrated( "CL_RATE_DETAIL_OLD",newId2, oldId2);
                }
              }
            }
          }
         
          // Same remapping as in MigrateSetting, but with the second-family rate IDs.
          if (!haveSetting)
          {
            var otRateDataSet = migrateHandler.GetClRate(true);

            var costCenterRateDictionary = new Dictionary<int, string>();
            if ((codeData != null) && codeData.Rows.Count > 0)
            {
              foreach (DataRow dataRow in codeData.Rows)
              {
                var oldId = dataRow["ID"].ToInt();
                string rateTable = dataRow["RATETABLE"].ToTrim();
                var mcode = dataRow["MCODE"].ToTrim();
                var codeData2Rows = codeData2.Select("CODE='" + mcode + "'");
                if (codeData2Rows.Length > 0) rateTable = codeData2Rows[0]["RATETABLE"].ToTrim();
                if (string.IsNullOrEmpty(rateTable))
                  continue;
                costCenterRateDictionary.Add(oldId, rateTable);
              }
            }

            var otRateDictionary = new Dictionary<string, string>();
            foreach (DataRow dataRow in otRateDataSet.Rows)
            {
              var newId = dataRow["MIGRATED"].ToTrim();
              var oldId = dataRow["ID"].ToTrim();
              if (string.IsNullOrEmpty(newId))
                continue;
              otRateDictionary.Add(oldId, newId);
            }

            foreach (var item in costCenterRateDictionary)
            {
              var entity = new CodeEntity { Id = item.Key };
              var rateArray = item.Value.Split(',');
              var finalRateString = "";
              foreach (var rate in rateArray)
              {
                if (otRateDictionary.ContainsKey(rate))
                {
                  if (string.IsNullOrEmpty(finalRateString))
                  {
                    finalRateString = otRateDictionary[rate].Trim();
                  }
                  else
                  {
                    finalRateString = finalRateString + "," + otRateDictionary[rate].Trim();
                  }
                }
              }
              entity.Rate = finalRateString;
              codeHandler.Update(entity);
            }
          }

        if (groupData3 != null && groupData3.Rows.Count > 0)
        {
          var approvalGroupList = groupData3.ToCollection<ApprovalGroupEntity>();
          foreach (var item in approvalGroupList)
          {
            // The check is made against the table read at the start, so two source rows with the
            // same CODE and SUP_NO are both inserted.
            var groupDataRows = groupData.Select("CODE='" + item.Code + "' AND SUP_NO='" + item.SupNo + "'");
            if (!groupDataRows.Any())
            {
              var entity = new ApprovalGroupEntity
              {
                Module = "CasualLabour",
                Flow = "casualLabour",
                Code = item.Code,
                SupNo = item.SupNo,
                Level = item.Level
              };
              approvalGroupHandler.Insert(entity);
            }
          }
        }

        // Same copy for the "event" flow, checked against the existing "CasualLabour"/"event"
        // groups.
        if (groupData4 != null && groupData4.Rows.Count > 0)
        {
          var approvalGroupList = groupData4.ToCollection<ApprovalGroupEntity>();
          foreach (var item in approvalGroupList)
          {
            var groupDataRows = groupData2.Select("CODE='" + item.Code + "' AND SUP_NO='" + item.SupNo + "'");
            if (!groupDataRows.Any())
            {
              var entity = new ApprovalGroupEntity
              {
                Module = "CasualLabour",
                Flow = "event",
                Code = item.Code,
                SupNo = item.SupNo,
                Level = item.Level
              };
              approvalGroupHandler.Insert(entity);
            }
          }
        }


        var actionManager = new ActionManager(CredentialToken);
        actionManager.Insert(MigrateKey.Setting);

        if (groupData != null)
        {
          groupData.Dispose();
        }
        if (groupData2 != null)
        {
          groupData2.Dispose();
        }
        if (groupData3 != null)
        {
          groupData3.Dispose();
        }
        if (groupData4 != null)
        {
          groupData4.Dispose();
        }
        if (dataSet != null)
        {
          dataSet.Dispose();
        }
        if (dataSet2 != null)
        {
          dataSet2.Dispose();
        }
      }
      catch (Exception ex)
      {
        return ex.ToString();
      }
      return Success;
    }

    /// <summary>
    /// Second-family version of MigrateEvents, taking the same SETTINGS precondition and early
    /// return for a missing copied event. Stage, status and approvers come from the old CL approval
    /// rows instead of being worked out from per-approver columns. Levels are shifted up by one on
    /// the way.
    /// </summary>
    public string MigrateEvents2(DateTime startDate, DateTime endDate)
    {
      var actionParam = new ActionParam
      {
        Query =
        {
          Module = "CasualLabour",
          Action = MigrateKey.Setting
        },
        OrderBy = ActionParam.OrderBys.Latest
      };
      var actionData = new Shared.Handlers.BaseHandler(CredentialToken).Get<ActionEntity>(actionParam);
      string result;
      if ((actionData == null) || !(actionData.Rows.Count > 0))
      {
        result = "Please migrate setting first.";
      }
      else
      {

      var employeeHandler = new EmpHandler(CredentialToken);
      var costCenterHandler = new CodeHandler(CredentialToken);

      var migrateHandler = new MigrateHandler(CredentialToken);
      var eventHandler = new EventHandler(CredentialToken);
      var casualLabourManager = new CasualLabourManager(CredentialToken);

      var empParam = new EmpParam
      {
        Query = { TerminationDate = CredentialToken.TerminatedDate },
        Child = new ChildItem()
      };
      var haveEmployeementInfo = employeeHandler.Get(empParam);

      var costCenterParam = new CodeParam
      {
        Field = CodeParam.Fields.CostCentre,
        Query =
        {
          Category = "CST"
        }
      };
      var costCenterData = costCenterHandler.Get(costCenterParam);

        var rateDetailParam = new RateDetailParam();
        var rateDetailList = new RateDetailHandler(CredentialToken).GetEntities(rateDetailParam).ToList();

      var datasetEvent = migrateHandler.GetClEvent(startDate, endDate, true);
      var datasetShift = migrateHandler.GetClEventShift(startDate, endDate, true);
      var datasetRequisition = migrateHandler.GetClRequisition(startDate, endDate, true);
      var datasetTrans = migrateHandler.GetClTrans(startDate, endDate, true);
      var datasetRate = migrateHandler.GetClRate(true);
      // The old approval rows for every flow, filtered in memory per event and per transaction.
      var datasetApproval = migrateHandler.GetClApproval();

      migrateHandler.BatchMigrateEvent2(startDate, endDate);
      migrateHandler.BatchMigrateEventShift2(startDate, endDate);
      migrateHandler.BatchMigrateRequisition2(startDate, endDate);
      migrateHandler.BatchMigrateTransaction2(startDate, endDate);

      var eventStructureData = migrateHandler.GetEvents2(startDate, endDate);
      var eventDetailsData = migrateHandler.GetEventDetails2(startDate, endDate);
      var eventRequisitionData = migrateHandler.GetRequisitions2(startDate, endDate);
      var eventTransData = migrateHandler.GetTrans2(startDate, endDate);

      if ((datasetEvent != null) && (datasetEvent.Rows.Count > 0) && (datasetShift != null) && (datasetShift.Rows.Count > 0))
      {
        foreach (DataRow dataRow in datasetEvent.Rows)
        {
          var oldId = dataRow["ID"].ToInt();
          var groupCode = dataRow["COST_CENTER"].ToTrim();

          var cost = "";
          if ((costCenterData != null) && (costCenterData.Rows.Count > 0))
          {
            var costDataRows = costCenterData.Select("CODE='" + groupCode + "'");
            if (costDataRows.Any())
            {
              cost = costDataRows[0]["MCODE"].ToTrim();
            }
          }

          var eventEntity = new Dictionary<string, object>
                {
                    { "DEPARTMENT_CODE", cost }
                };

          // Shifts are matched by EVENT_ID here, where the first family uses E_ID.
          var shiftDatas = datasetShift.Select("EVENT_ID=" + oldId);
          double? totalHour = null;
          if (shiftDatas.Any())
          {
            totalHour = 0d;
            foreach (var item in shiftDatas)
            {
              try
              {
                totalHour = totalHour + double.Parse(item["HOURS"].ToString());
              }
              catch { }
            }
          }
          eventEntity.Add("HOUR", totalHour);
          eventEntity.Add("REMARK", dataRow["REMARK"].ToTrim() + " " + dataRow["MODIFY_REMARK"].ToTrim());
          eventEntity.Add("SUBMITTED_BY", dataRow["CREATED_BY"].ToTrim());
          eventEntity.Add("SUBMITTED_DATETIME", dataRow["CREATED_DATE"].ToDateTimeNull());
          // The old stage is shifted up by one, so 0 becomes 1, and a blank stage writes null.
          eventEntity.Add("STAGE", string.IsNullOrEmpty(dataRow["STAGE"].ToTrim()) ? null : dataRow["STAGE"].ToIntNull() + 1);
          eventEntity.Add("STATUS", dataRow["STATUS"].ToTrim());
          // The modify date becomes the approval time without the one-second shift used in
          // MigrateEvents.
          eventEntity.Add("APPROVED_DATETIME", dataRow["MODIFY_DATE"].ToDateTime());
          eventEntity.Add("COMPANY_CODE", "");

          var sourceEvent = new Dictionary<string, object>
                {
                    { "OLD_ID", oldId }
                };

          var event2Rows = eventStructureData.Select("OLD_ID=" + oldId.ToTrim());
          if (!event2Rows.Any())
          {
            return "New Event Id Could Not Be Found.";
          }
          else
          {

            var approverItem = new MigrateEventApproverItem
            {
              Values = new List<Dictionary<string, object>>(),
              Conditions = new Dictionary<string, object>()
            };
            var eventStructureId = event2Rows[0]["ID"].ToInt();
            // Approval rows are rebuilt only when old "event" approvals exist for this event.
            var eventApproval = datasetApproval.Select("FLOW='event' AND LINK_ID=" + oldId);
            if (eventApproval.Length > 0)
            {
              approverItem.Conditions.Add("LINK_ID", eventStructureId);
              approverItem.Conditions.Add("FLOW", "event");

              string approvedBy = null;
              foreach (var row in eventApproval)
              {
                // Ends as the employee of the last "A" or "R" row in the order Select returns
                // them, or null when there is none.
                if (row["STATUS"].ToTrim() == "A" || row["STATUS"].ToTrim() == "R") approvedBy = row["EMP_NO"].ToTrim();

                // Old levels are shifted up by one to match the stage shift. ROLE defaults to
                // "sup" when blank, and the date and time are kept as they were.
                var itemEntity = new Dictionary<string, object>
                {
                  { "LINK_ID", eventStructureId },
                  { "FLOW", "event" },
                  { "EMP_NO", row["EMP_NO"].ToTrim() },
                  { "LEVEL", row["LEVEL"].ToInt() + 1 },
                  { "ROLE", !string.IsNullOrEmpty(row["ROLE"].ToTrim()) ? row["ROLE"].ToTrim() : "sup" },
                  { "STATUS", row["STATUS"].ToTrim() },
                  { "DATE", row["DATE"].ToDateTime() },
                  { "TIME", row["TIME"].ToTime() },
                  { "IS_ADHOC_APPROVER", row["IS_ADHOC_APPROVER"].ToBoolean() }
                };

                approverItem.Values.Add(itemEntity);
              }

              // APPROVED_BY is written only when old approvals exist, so events without them keep
              // their current value.
              eventEntity.Add("APPROVED_BY", approvedBy);
            }
            

            var sb = new StringBuilder();
            sb.Append(migrateHandler.PrepareUpdateSql(eventEntity, sourceEvent, "CL_EVENT"));
            if (approverItem.Conditions.Count > 0 && approverItem.Values.Count > 0)
            {
              sb.Append(migrateHandler.PrepareDeleteSql(approverItem.Conditions, "CL_APPROVAL"));
              foreach (var entityItem in approverItem.Values)
              {
                sb.Append(migrateHandler.PrepareInsertSql(entityItem, "CL_APPROVAL"));
              }
            }
            migrateHandler.ExecusteSql(sb.ToString());

            var totalPax = 0;
            double totalReqHour = 0d;
            var totalCost = 0d;

            if (shiftDatas.Any())
            {
              foreach (var shiftData in shiftDatas)
              {
                var rateEntity = new Dictionary<string, object>() { };
                var shiftEntity = new Dictionary<string, object>() { };

                var shiftId = shiftData["ID"].ToInt();
                var pax = shiftData["PAX"].ToIntNull();
                var hours = shiftData["HOURS"].ToDoubleNull();
                var rateTitle = shiftData["RATE_TITLE"].ToTrim();
                var specialRate = shiftData["SPECIAL_RATE"].ToTrim();      
                // As in MigrateEvents, a shift without a copied detail row is skipped and adds
                // nothing to the totals.
                var shiftRows = eventDetailsData.Select("OLD_ID=" + shiftId);

                if (shiftRows.Any())
                {
                  var shiftRow = shiftRows[0];
                  var shiftStructureId = shiftRow["ID"].ToInt();

                  shiftEntity.Add("OLD_ID", shiftId);

                  var rateIdValue = shiftData["RATE_ID"].ToTrim();
                  // A blank RATE_ID gives no rows, so RATE_CODE is written as "".
                  var rateRows = string.IsNullOrEmpty(rateIdValue) ? new DataRow[0] : datasetRate.Select("ID=" + rateIdValue);

                  string rateCode = "";
                  if (rateRows.Any())
                  {
                    rateCode = rateRows[0]["TITLE"].ToTrim();
                  }
                  rateEntity.Add("RATE_CODE", rateCode);

                  if (pax.HasValue && hours.HasValue)
                  {
                    rateEntity.Add("TOTAL_HRS", pax * hours);
                  }
                  double reqCost = 0d;
                  // Requisitions are matched by old shift ID and EVENT_ID. Rate, cost and totals
                  // then follow the same rules as in MigrateEvents.
                  var requisitionRows = datasetRequisition.Select("SHIFT_ID=" + shiftId + " AND EVENT_ID=" + oldId);
                  var requisitions = new List<MigrateRequisitionItem>();
                  if (requisitionRows.Any())
                  {
                    foreach (var requisitionRow in requisitionRows)
                    {
                      var item2 = new Dictionary<string, object>();
                      var conditions = new Dictionary<string, object>();

                      var employeeNo = requisitionRow["EMP_NO"].ToTrim();

                      item2.Add("EVENT_ID", eventStructureId);
                      item2.Add("HOUR", hours);
                      var empType = requisitionRow["EMP_TYPE"].ToTrim();
                      var skillType = FindSkillType(haveEmployeementInfo, employeeNo);
                      item2.Add("SKILL_TYPE", skillType);
                        var rateDetail2Rows = rateDetailList.Where(o => o.RateCode == rateCode);
                        var rateDetailEntity = casualLabourManager.GetRateDetails(rateDetail2Rows, rateCode, rateTitle, empType, specialRate, skillType);
                        double? rate = null;
                      double? amount = null;
                      if (rateDetailEntity != null)
                      {
                        rate = rateDetailEntity.Amount;
                        item2.Add("RATE", rate);
                      }
                      if (hours.HasValue && rate.HasValue)
                      {
                        amount = hours * rate;
                        item2.Add("COST", amount);
                      }
                      if (amount.HasValue)
                      {
                        reqCost += amount.ToDouble();
                      }

                      item2.Add("LINK_ID", shiftStructureId);
                      item2.Add("COMPANY_CODE", "");

                      var oldId2 = requisitionRow["ID"].ToInt();
                      conditions.Add("OLD_ID", oldId2);

                      requisitions.Add(new MigrateRequisitionItem
                      {
                        Conditions = conditions,
                        Values = item2
                      });
                    }
                  }
                  var reqPax = requisitions.Count;
                  rateEntity.Add("REQ_PAX", reqPax);

                  double? reqHours = null;
                  if (hours.HasValue)
                  {
                    reqHours = reqPax * hours;
                    rateEntity.Add("REQ_HRS", reqHours);
                  }

                  rateEntity.Add("REQ_COST", reqCost);
                  rateEntity.Add("LINK_ID", eventStructureId.ToInt());
                  rateEntity.Add("COMPANY_CODE", "");

                  var reqSb = new StringBuilder();
                  reqSb.Append(migrateHandler.PrepareUpdateSql(rateEntity, shiftEntity, "CL_EVENT_DTL"));
                  foreach (var item3 in requisitions)
                  {
                    reqSb.Append(migrateHandler.PrepareUpdateSql(item3.Values, item3.Conditions, "CL_REQUISITION"));
                  }
                  migrateHandler.ExecusteSql(reqSb.ToString());

                  totalPax += reqPax;
                  if (reqHours.HasValue)
                  {
                    totalReqHour += reqHours.ToDouble();
                  }
                  totalCost += reqCost;

                  var sb2 = new StringBuilder();
                  var transRows = datasetTrans.Select("EVENT_ID=" + oldId + " AND SHIFT_ID = " + shiftId);
                  if (transRows.Any())
                  {
                    foreach (var transRow in transRows)
                    {
                      Dictionary<string, object> transItem = new Dictionary<string, object>();
                      Dictionary<string, object> transCondition = new Dictionary<string, object>();
                      transItem.Add("EVENT_ID", eventStructureId);
                      transItem.Add("SHIFT_ID", shiftStructureId);
                      transItem.Add("RATE_CODE", rateCode);

                      transItem.Add("RATE_TYPE", shiftData["SPECIAL_RATE"].ToTrim());
                      // The old transaction status is copied as it stands, whether or not any
                      // approvals exist.
                      transItem.Add("STATUS", transRow["STATUS"].ToTrim());
                      transItem.Add("COMPANY_CODE", "");

                      var oldTransId = transRow["ID"].ToInt();
                      transCondition.Add("OLD_ID", oldTransId);
                      var transStructureRows = eventTransData.Select("OLD_ID=" + oldTransId);

                      MigrateTransApproverItem approveT = new MigrateTransApproverItem
                      {
                        Values = new List<Dictionary<string, object>>(),
                        Conditions = new Dictionary<string, object>()
                      };

                      if (transStructureRows.Any())
                      {
                        var transId = transStructureRows[0]["ID"].ToInt();
                        // Old approvals for this transaction are read under the "trans" flow but
                        // written under "casualLabour".
                        var approvalTrans2 = datasetApproval.Select("FLOW='trans' AND LINK_ID=" + oldTransId);

                        if (approvalTrans2.Length > 0)
                        {
                          // A level-0 row with status "A" marks the submission. Without one, no
                          // approval rows are rebuilt and no submitter or stage is written.
                          var approvalTrans3 = datasetApproval.Select("FLOW='trans' AND [LEVEL]=0 AND [STATUS]='A' AND LINK_ID=" + oldTransId);
                          if (approvalTrans3.Length > 0)
                          {
                            approveT.Conditions.Add("LINK_ID", transId);
                            approveT.Conditions.Add("FLOW", "casualLabour");
                            transItem.Add("SUBMITTED_BY", approvalTrans3[0]["EMP_NO"].ToTrim());
                            // The submission time is the row's DATE plus its TIME.
                            transItem.Add("SUBMITTED_DATETIME", approvalTrans3[0]["DATE"].ToDateTime() + approvalTrans3[0]["TIME"].ToTime());

                            int stage = 1;
                            string approvedBy = null;
                            DateTime? approvedDateTime = null;
                            // Stage, approver and approval time come from the last "A" or "R" row,
                            // counting the level-0 submission. For example, rows L0 A, L1 A and L2
                            // P give stage 2 with the L1 employee, and only L0 A gives stage 1.
                            foreach (var row in approvalTrans2)
                            {
                              if (row["STATUS"].ToTrim() == "A" || row["STATUS"].ToTrim() == "R")
                              {
                                stage = row["LEVEL"].ToInt() + 1;
                                approvedBy = row["EMP_NO"].ToTrim();
                                approvedDateTime = row["DATE"].ToDateTime() + row["TIME"].ToTime();
                              }

                              var itemEntity = new Dictionary<string, object>
                              {
                                { "LINK_ID", transId },
                                { "FLOW", "casualLabour" },
                                { "EMP_NO", row["EMP_NO"].ToTrim() },
                                { "LEVEL", row["LEVEL"].ToInt() + 1 },
                                { "ROLE", !string.IsNullOrEmpty(row["ROLE"].ToTrim()) ? row["ROLE"].ToTrim() : "sup" },
                                { "STATUS", row["STATUS"].ToTrim() },
                                { "DATE", row["DATE"].ToDateTime() },
                                { "TIME", row["TIME"].ToTime() },
                                { "IS_ADHOC_APPROVER", row["IS_ADHOC_APPROVER"].ToBoolean() }
                              };

                              approveT.Values.Add(itemEntity);
                            }

                            
                            transItem.Add("STAGE", stage);
                            transItem.Add("APPROVED_BY", approvedBy);
                            transItem.Add("APPROVED_DATETIME", approvedDateTime);
                          }
                        }
                      }

                      // Same delete-then-insert pattern as the event approvals, collected into one
                      // SQL text per shift.
                      sb2.Append(migrateHandler.PrepareUpdateSql(transItem, transCondition, "CL_TRANS"));
                      if (approveT.Conditions.Count > 0 && approveT.Values.Count > 0)
                      {
                        sb2.Append(migrateHandler.PrepareDeleteSql(approveT.Conditions, "CL_APPROVAL"));
                        foreach (var entityItem in approveT.Values)
                        {
                          sb2.Append(migrateHandler.PrepareInsertSql(entityItem, "CL_APPROVAL"));
                        }
                      }
                    }
                  }
                  if (!string.IsNullOrEmpty(sb2.ToString().Trim()))
                  {
                    migrateHandler.ExecusteSql(sb2.ToString());
                  }
                }
              }
            }

            // Writes the summed requisition figures onto the copied event, as in MigrateEvents.
            eventHandler.Update(new EventEntity { Id = eventStructureId, RequisitionPax = totalPax, RequisitionHours = totalReqHour, RequisitionCost = totalCost });
          }
        }
      }

      result = Success;
      }
      return result;
    }
  }
}
