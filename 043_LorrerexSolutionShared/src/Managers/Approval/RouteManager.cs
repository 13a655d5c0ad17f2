/*
 * Loads the multi-level approval route of one transaction, works out where the signed-in user and
 * the route stand, and writes approval actions back to a route table. Construction fills RouteItem
 * defaults from the credential token, then InitApprovers builds the Approvers list, either from
 * stored route rows (GetRoute, then ToApprovers) or from the master approval setup through
 * ApprovalManager, and then computes CurrentLevel and PendingLevel. Approvers, the current level
 * fields and PendingLevel are shared state, read by CurrentApprover, PendingApprover, the status
 * methods and UpdateStatus. Status and HasRoute are computed lazily and cached. Every write goes
 * through a new RouteHandler on TableName, so TableName must be set before any route lookup or
 * write.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Managers.Approval
{
    public abstract class RouteManager : BaseHandler
    {
        /// <summary>
        /// Backing field for the lazily created ApprovalManager property, which InitRouteApprovers
        /// uses for LoadDetails; InitMasterApprovers builds its own instance instead.
        /// </summary>
        private ApprovalManager _approvalManager;

        /// <summary>
        /// Holds an approver Level set by SetCurrentLevel, or -1 when the user has no step.
        /// CurrentApprover reads 0 as Approvers[0] and any positive value as a 1-based position in
        /// the list of "sup" entries.
        /// </summary>
        public int CurrentLevel;
        public int? CurrentStandInLevel;
        /// <summary>
        /// 1-based GroupLevel of the user inside a step's Group list, set when the user's step is
        /// reached through a group. CurrentApprover reads it as Group[CurrentGroupLevel - 1].
        /// </summary>
        public int? CurrentGroupLevel;
        /// <summary>
        /// Level of the first step still awaiting action, as found by SetPendingLevel. It is -1
        /// when no step is pending or when a rejected step comes first.
        /// </summary>
        public int PendingLevel;

        /// <summary>
        /// One entry per level, with optional Group, StandIn and Adhoc sublists. Several members
        /// treat index 0 as the first step (employee or entry) and use level numbers as list
        /// positions.
        /// </summary>
        public List<Approver> Approvers;
        private bool _isEmpIsFirstApprover;
        private RouteItem _routeItem;
        private DataTable _routeTable;
        /// <summary>
        /// Stays null until HasRoute is first read; the value then comes from IsRouteExist, which
        /// runs a database query, unless the setter supplied one.
        /// </summary>
        private bool? _hasRoute;
        /// <summary>
        /// Cached status code; an empty value makes the Status getter run GetStatus again.
        /// </summary>
        private string _status;
        /// <summary>
        /// Filled from GetStatus on first read, in the same way as _status.
        /// </summary>
        private string _progressApprover;
        /// <summary>
        /// Passed to every ApprovalManager this class creates.
        /// </summary>
        public BaseToken Token = null;

        /// <summary>
        /// Used when just want to update the approval status. Don't want to initiate all approvers.
        /// </summary>
        /// <param name="credentialToken"></param>
        public RouteManager(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        /// <summary>
        /// InitApprovers runs inside this constructor, so it and any override of it run before a
        /// derived constructor's body. TableName must therefore come from a property override or a
        /// field initializer, not from an assignment in a derived constructor.
        /// </summary>
        public RouteManager(CredentialToken credentialToken, BaseToken baseToken, bool isEmpIsFirst, RouteItem routeItem = null) : base(credentialToken)
        {
            this.IsEmpIsFirstApprover = isEmpIsFirst;
            this.Token = baseToken;
            this.RouteItem = routeItem;
            // Reading RouteItem goes through the getter, which swaps a null item for a new one and
            // fills Module, FlowType and Role before returning it.
            if (string.IsNullOrEmpty(this.RouteItem.Module)) this.RouteItem.Module = credentialToken.Module;
            // FlowType defaults to the lower-cased Module name of the credential token.
            if (string.IsNullOrEmpty(this.RouteItem.FlowType)) this.RouteItem.FlowType = credentialToken.Module.ToLower();
            this.InitApprovers();
        }

        /// <summary>
        /// Same setup as the other constructor, but IsEmpIsFirstApprover keeps its default of
        /// false.
        /// </summary>
        public RouteManager(CredentialToken credentialToken, BaseToken baseToken, RouteItem routeItem = null) : base(credentialToken)
        {
            this.Token = baseToken;
            this.RouteItem = routeItem;
            if (string.IsNullOrEmpty(this.RouteItem.Module)) this.RouteItem.Module = credentialToken.Module;
            if (string.IsNullOrEmpty(this.RouteItem.FlowType)) this.RouteItem.FlowType = credentialToken.Module.ToLower();
            this.InitApprovers();
        }

        /// <summary>
        /// Created on first use and then reused, so the credential and token it holds are those
        /// current at that first call.
        /// </summary>
        private ApprovalManager ApprovalManager
        {
            get
            {
                if (_approvalManager != null) return _approvalManager;
                _approvalManager = new ApprovalManager(CredentialToken, this.Token);
                return _approvalManager;
            }
        }

        /// <summary>
        /// Never returns null. Each read fills any missing Module, FlowType (the lower-cased
        /// Module) and Role on the stored item from the credential token, so reading it also
        /// changes it.
        /// </summary>
        public RouteItem RouteItem
        {
            get
            {
                if (_routeItem == null)
                    _routeItem = new RouteItem();
                if (string.IsNullOrEmpty(_routeItem.Module)) _routeItem.Module = this.CredentialToken.Module;
                if (string.IsNullOrEmpty(_routeItem.FlowType)) _routeItem.FlowType = this.CredentialToken.Module.ToLower();
                if (string.IsNullOrEmpty(_routeItem.Role)) _routeItem.Role = this.CredentialToken.Role;
                return _routeItem;
            }
            set { _routeItem = value; }
        }

        /// <summary>
        /// Route table used by GetRoute, the insert, update and delete helpers, and the route
        /// handler; InitRouteApprovers throws when it is empty.
        /// </summary>
        public virtual String TableName { get; set; }

        /// <summary>
        /// Raw route rows, kept by InitRouteApprovers or InitMasterApprovers when they load the
        /// list.
        /// </summary>
        public DataTable RouteTable
        {
            get { return _routeTable; }
            set { _routeTable = value; }
        }

        /// <summary>
        /// this is applicable to claim, have a scenario that claimant will act as first approver
        /// e.g. emp -> sup -> entry -> entry
        /// </summary>
        public bool IsEmpIsFirstApprover
        {
            get { return this._isEmpIsFirstApprover; }
            set { this._isEmpIsFirstApprover = value; }
        }

        //
        // Summary:
        //     get previous approver or user.
        public virtual Approver PreviousApprover
        {
            // Level numbers are used as positions in Approvers. When the first entry is the
            // current approver or shares its level there is no earlier step, so the current
            // approver itself is returned.
            get
            {
                if (Approvers[0].EmpNo == CurrentApprover.EmpNo && Approvers[0].Level == CurrentApprover.Level)
                {
                    return CurrentApprover;
                }
                else if (Approvers[0].Level == CurrentApprover.Level)
                {
                    return CurrentApprover;
                }
                else if (Approvers[0].Role != "emp" && Approvers[0].Role != "entry")
                {
                    if (this.IsEmpIsFirstApprover)
                        return this.GetApprover(CurrentApprover.Level - 1);
                    else
                        return this.GetApprover(CurrentApprover.Level - 2);
                }
                else
                {
                    // With an employee or entry row first, the previous step is at position Level
                    // - 1; for example, a current Level of 3 returns Approvers[2].
                    return this.GetApprover(CurrentApprover.Level - 1);

                }
            }
            // Assigning here moves CurrentLevel to the value's Level, or to -1 for null, through
            // the CurrentApprover setter.
            set { CurrentApprover = value; }
        }

        //
        // Summary:
        //     get next approver or user.
        public virtual Approver NextApprover
        {
            get
            {
                // CurrentApprover is computed on each read, so it is read once and kept in a
                // local.
                Approver currentApprover = CurrentApprover;
                // Mirrors PreviousApprover: the step after the current one is found by position,
                // +1 or +2 from the current Level, and GetApprover returns null past the end of
                // the list.
                if (Approvers[0].Role != "emp" && Approvers[0].Role != "entry")
                {
                    if (this.IsEmpIsFirstApprover)
                        return GetApprover(currentApprover.Level + 1);
                    else
                        return GetApprover(currentApprover.Level + 2);
                }
                else
                {
                    return GetApprover(currentApprover.Level + 1);
                }
            }
        }

        //
        // Summary:
        //     get current approver, enumerate all users list by iterate from first approver,
        //     when found approver status is not approved, skip, when found approver has multiple
        //     level, iterate from first up to last of same level, when found user status is
        //     not approved, skip, else if found approve status, move to next approver. When
        //     all approvers level approved, return last approver.
        public virtual Approver CurrentApprover
        {
            get
            {
                // -1 means the user holds no step, and 0 always means the first entry whatever its
                // role.
                if (CurrentLevel == -1) return null;
                if (CurrentLevel == 0) return Approvers[CurrentLevel];

                if (this.CurrentStandInLevel != null)
                {
                    List<Approver> source = this.Approvers.Where(a => a.Role == "sup").ToList();
                    if (this.IsEmpIsFirstApprover)
                        return source[this.CurrentLevel].StandIn[(int)this.CurrentStandInLevel];
                    return source[this.CurrentLevel - 1].StandIn[(int)this.CurrentStandInLevel - 1];
                }
                if (this.CurrentGroupLevel != null)
                {
                    List<Approver> list = this.Approvers.Where(a => a.Role == "sup").ToList();
                    // Returns the group member at position CurrentGroupLevel - 1 of the
                    // (CurrentLevel - 1)th sup step.
                    Approver approver = list[this.CurrentLevel - 1].Group[(int)this.CurrentGroupLevel - 1];
                    // The whole group is copied onto the returned member so that UpdateStatus,
                    // which walks approver.Group to find the matching EmpNo, can update that
                    // member's entry too.
                    approver.Group = list[this.CurrentLevel - 1].Group;
                    return approver;
                }

                return this.Approvers.Where(a => a.Role == "sup").ElementAt(this.CurrentLevel - 1);
            }
            set { CurrentLevel = value == null ? -1 : value.Level; }
        }

        /// <summary>
        /// Get the latest approver pending on. P only.
        /// As long as go through current approver, need to set this value
        /// </summary>
        public virtual Approver PendingApprover
        {
            get
            {
                if (this.PendingLevel == -1) return null;
                if (this.PendingLevel == 0) return Approvers[PendingLevel];
                return this.Approvers.Where(a => a.Role == "sup").ElementAt(this.PendingLevel - 1);
            }
            set { PendingLevel = value == null ? -1 : value.Level; }
        }

        public bool HasRoute
        {
            get
            {
                if (_hasRoute == null)
                {
                    // Computed only once, because IsRouteExist queries the route table through
                    // GetRoute.
                    _hasRoute = this.IsRouteExist();
                }
                return _hasRoute.Value;
            }
            set { _hasRoute = value; }
        }

        public string Status
        {
            get
            {
                // An empty or null cached value triggers GetStatus, which returns "R", "A", "C" or
                // "P".
                if (string.IsNullOrEmpty(this._status))
                {
                    this._status = this.GetStatus();
                }
                return _status;
            }
            set { _status = value; }
        }

        public string ProgressApprover
        {
            get
            {
                if (string.IsNullOrEmpty(this._progressApprover))
                {
                    // Computed with GetStatus, so this holds a status code.
                    this._progressApprover = this.GetStatus();
                }
                return _progressApprover;
            }
            set { _progressApprover = value; }
        }

        public List<Approver> ToApprovers(DataTable approval)
        {
            if (approval == null || approval.Rows.Count == 0) return null;

            List<Approver> approvers = new List<Approver>();

            // Keeps only the main rows: STANDIN_LEVEL null or 0 and not ad hoc, sorted by level.
            DataTable data = new DataView(approval, "(STANDIN_LEVEL is null or STANDIN_LEVEL=0) and IS_ADHOC_APPROVER=0", "LEVEL,STANDIN_LEVEL", DataViewRowState.CurrentRows).ToTable();

            if (data.Rows.Count > 0)
            {
                // Min and Max are taken over the boxed column values and then converted, giving
                // the range of levels to walk.
                int minLevel = data.AsEnumerable().Min(x => x["LEVEL"]).ToInt();
                int maxLevel = data.AsEnumerable().Max(x => x["LEVEL"]).ToInt();

                // Every integer from the lowest to the highest level is visited; levels with no
                // rows are skipped by the continue below.
                for (int i = minLevel; i <= maxLevel; i++)
                {
                    // The object initializer runs after the constructor, so the sort "ID asc"
                    // replaces "EMP_NO" and dv[0] is the row with the lowest ID at this level.
                    DataView dv = new DataView(
                        data, "LEVEL=" + i,
                        "EMP_NO",
                        DataViewRowState.CurrentRows)
                    { Sort = "ID asc" };
                    if (dv.Count == 0) continue;

                    List<Approver> groups = null;
                    // Only a level with several main rows gets a Group; its members are numbered
                    // GroupLevel 1, 2, 3 in ID order, which CurrentApprover and SetCurrentLevel
                    // rely on.
                    if (dv.Count > 1)
                    {
                        groups = new List<Approver>();
                        int nGroupLevel = 1;
                        foreach (DataRowView row in dv)
                        {
                            var appr = new Approver
                            {
                                EmpNo = row["EMP_NO"].ToTrim(),
                                Status = row["STATUS"].ToTrim(),
                                Level = row["LEVEL"].ToInt(),
                                StandInLevel = row["STANDIN_LEVEL"].ToIntNull(),
                                GroupLevel = nGroupLevel,
                                Role = row["ROLE"].ToString().Trim(),
                                Category = row["CATEGORY"].ToString().Trim(),
                                IsAdhocApprover = row["IS_ADHOC_APPROVER"].ToBoolean(),
                                Remark = row["REMARK"].ToString().Trim(),
                                Date = row["DATE"].ToDateTimeNull(),
                                Time = row["TIME"].ToTimeNull(),
                                SubmitType = row["TYPE"].ToString().Trim()
                            };
                            // FLAT is read only when the column exists; otherwise Flat keeps its
                            // default.
                            if (data.Columns.Contains("FLAT"))
                                appr.Flat = row["FLAT"].ToBoolean();
                            groups.Add(appr);
                            nGroupLevel++;
                        }
                    }

                    List<Approver> standin = null;
                    
                    DataRow[] standinRows = approval.Select("LEVEL=" + dv[0]["LEVEL"].ToInt().ToString() + " and STANDIN_LEVEL is not null and STANDIN_LEVEL<>0", "STANDIN_LEVEL");
                    if (standinRows.Length > 0)
                    {
                        standin = new List<Approver>();
                        foreach (DataRow row in standinRows)
                        {
                            var appr = new Approver
                            {
                                EmpNo = row["EMP_NO"].ToTrim(),
                                Status = row["STATUS"].ToTrim(),
                                Level = row["LEVEL"].ToInt(),
                                StandInLevel = row["STANDIN_LEVEL"].ToIntNull(),
                                Role = row["ROLE"].ToString().Trim(),
                                Category = row["CATEGORY"].ToString().Trim(),
                                IsAdhocApprover = row["IS_ADHOC_APPROVER"].ToBoolean(),
                                Remark = row["REMARK"].ToString().Trim(),
                                Date = row["DATE"].ToDateTimeNull(),
                                Time = row["TIME"].ToTimeNull()
                            };
                            standin.Add(appr);
                        }
                    }


                    List<Approver> adhocs = null;
                    // Ad hoc rows of the same level are collected the same way, reusing the row
                    // array variable.
                    standinRows = approval.Select("LEVEL=" + dv[0]["LEVEL"].ToInt().ToString() + " and IS_ADHOC_APPROVER=1", "STANDIN_LEVEL");
                    if (standinRows.Length > 0)
                    {
                        adhocs = new List<Approver>();
                        foreach (DataRow row in standinRows)
                        {
                            var appr = new Approver
                            {
                                EmpNo = row["EMP_NO"].ToTrim(),
                                Status = row["STATUS"].ToTrim(),
                                Level = row["LEVEL"].ToInt(),
                                StandInLevel = row["STANDIN_LEVEL"].ToIntNull(),
                                Role = row["ROLE"].ToString().Trim(),
                                Category = row["CATEGORY"].ToString().Trim(),
                                IsAdhocApprover = row["IS_ADHOC_APPROVER"].ToBoolean(),
                                Remark = row["REMARK"].ToString().Trim(),
                                Date = row["DATE"].ToDateTimeNull(),
                                Time = row["TIME"].ToTimeNull()
                            };
                            adhocs.Add(appr);
                        }
                    }

                    var approver = new Approver
                    {
                        EmpNo = dv[0]["EMP_NO"].ToTrim(),
                        Status = dv[0]["STATUS"].ToTrim(),
                        Level = dv[0]["LEVEL"].ToInt(),
                        StandInLevel = dv[0]["STANDIN_LEVEL"].ToIntNull(),
                        Role = dv[0]["Role"].ToString().Trim(),
                        Category = dv[0]["CATEGORY"].ToString().Trim(),
                        IsAdhocApprover = dv[0]["IS_ADHOC_APPROVER"].ToBoolean(),
                        Remark = dv[0]["REMARK"].ToString().Trim(),
                        Date = dv[0]["DATE"].ToDateTimeNull(),
                        Time = dv[0]["TIME"].ToTimeNull(),
                        Group = groups,
                        StandIn = standin,
                        Adhoc = adhocs,
                        SubmitType = dv[0]["TYPE"].ToTrim()
                    };

                    approvers.Add(approver);
                }
            }

            // Fallback for a route made only of ad hoc rows. Each row is added to the shared
            // adhocs list, and a level with no entry yet gets a placeholder holding only Level,
            // that shared list and RouteItem.SubmitType.
            if (approvers.Any() == false)
            {
                DataView dv = new DataView(
                    approval, "(STANDIN_LEVEL is null or STANDIN_LEVEL=0) and IS_ADHOC_APPROVER=1",
                    "LEVEL,STANDIN_LEVEL",
                    DataViewRowState.CurrentRows);
                if(dv.Count > 0)
				{
                    List<Approver> adhocs = new List<Approver>();
                    foreach(DataRowView row in dv)
                    {
                        var adhoc = new Approver
                        {
                            EmpNo = row["EMP_NO"].ToTrim(),
                            Status = row["STATUS"].ToTrim(),
                            Level = row["LEVEL"].ToInt(),
                            StandInLevel = row["STANDIN_LEVEL"].ToIntNull(),
                            Role = row["ROLE"].ToString().Trim(),
                            Category = row["CATEGORY"].ToString().Trim(),
                            IsAdhocApprover = row["IS_ADHOC_APPROVER"].ToBoolean(),
                            Remark = row["REMARK"].ToString().Trim(),
                            Date = row["DATE"].ToDateTimeNull(),
                            Time = row["TIME"].ToTimeNull()
                        };
                        adhocs.Add(adhoc);

                        //find existing approver record in approvers
                        IEnumerable<Approver> route = approvers.Where(a => a.Level == adhoc.Level);
                        // A row whose level already has an entry is appended to that entry's Adhoc
                        // list instead of creating another placeholder.
                        if (route.Any())
                        {
                            route.First().Adhoc.Add(adhoc);
                        }
                        else
                        {
                            approvers.Add(new Approver { Level = adhoc.Level, Adhoc = adhocs, SubmitType = this.RouteItem.SubmitType });
                        }
                    }
                }
			}
            // Can be an empty list, rather than null, when the table has rows but none match
            // either filter.
            return approvers;
        }

        public Approver GetApprover(int level)
        {
            // Picks by list position, not by the Level field; null when the position is past the
            // end.
            return Approvers.Count > level ? Approvers[level] : null;
        }

        public Approver GetEmployee()
        {
            IEnumerable<Approver> approver = Approvers.Where(emp => emp.Role == "emp");
            // Returns the first entry with role "emp", or null.
            return approver.Any() ? approver.ElementAt(0) : null;
        }

        public List<Approver> GetApprovers(string role)
        {
            IEnumerable<Approver> approver = Approvers.Where(a => a.Role == role);
            // Returns null rather than an empty list when no entry has the role.
            return approver.Any() ? approver.ToList() : null;
        }

        public List<Approver> NextApprovers()
        {
            // Matches on the Level field, not on position: every entry whose Level is CurrentLevel
            // + 1, or null when there is none.
            IEnumerable<Approver> approver = Approvers.Where(a => a.Level == CurrentLevel + 1);
            return approver.Any() ? approver.ToList() : null;
        }

        public virtual void SetPendingLevel()
        {
            PendingLevel = -1;

            // With no list, PendingLevel stays -1.
            if (Approvers == null) return; 
            foreach (var approver in Approvers)
            {
                // A rejection on a step's own status ends the walk and leaves PendingLevel at -1.
                if (IsRejected(approver.Status)) return;

                // IsPending also treats a null or empty status as pending. A step whose own status
                // is final is skipped unless every member of its group is flat, because a flat
                // group must be judged by its members.
                if (!IsPending(approver.Status))
                {
                    if (approver.Group != null && approver.Group.All(g => g.Flat))
                    {
                        //not more continue, below condition of group will handle
                    }
                    else
                        continue;
                }
                
                if (approver.StandIn != null) //satisfy stand in
                {
                    //has a standin is approved, go to next approver
                    if (approver.StandIn.Any(g => !IsPending(g.Status))) 
                        continue;
                }
                // A group with mixed Flat values matches neither group rule, so only the step's
                // own status decides it.
                if (approver.Group != null && approver.Group.All(g => !g.Flat)) //satisfy group, no flat
                {
                    //has aprroved, go to next approver
                    if (approver.Group.Any(g => !IsPending(g.Status))) 
                        continue;
                }
                if (approver.Group != null && approver.Group.All(g => g.Flat)) //satify group flat
                {
                    //every group is approved, go to next approver
                    if (approver.Group.All(g => !IsPending(g.Status))) 
                        continue;
                }
                this.PendingLevel = approver.Level;
                return;
            }
        }

        public virtual void SetCurrentLevel()
        {
            CurrentLevel = -1;

            if (Approvers == null)
            {
                return;
            }

            // Level 0 goes to the owning employee, and to any entry user without an EmpNo check.
            if (this.RouteItem.Role == "emp" && this.RouteItem.EmpNo == CredentialToken.EmpNo)
            {
                this.CurrentLevel = 0;
                this.CurrentStandInLevel = null;
                return;
            }
            else if (this.RouteItem.Role == "entry")
            {
                this.CurrentLevel = 0;
                this.CurrentStandInLevel = null;
                return;
            }
            else if (this.RouteItem.Role == "hr")
            {
                // The loop assigns each matching Level in turn and stops at the first pending one,
                // so the result is the first pending hr step, or the last matching one when none
                // is pending. With no match, CurrentLevel stays -1.
                IEnumerable<Approver> approver = Approvers.Where(a => a.Role == this.RouteItem.Role && a.EmpNo == CredentialToken.EmpNo);
                if (approver.Any())
                {
                    foreach (var item in approver)
                    {
                        this.CurrentLevel = item.Level;
                        if (IsPending(item.Status)) break;
                    }
                }
            }
            else if (this.RouteItem.Role == "sup")
            {
                // Direct candidates match on EmpNo alone, whatever the role, and the first entry
                // with a pending status is taken.
                IEnumerable<Approver> approver = Approvers.Where(a => a.EmpNo == CredentialToken.EmpNo);

                int nIsApprover = -1;
                int nIsStandIn = -1;
                int nIsGroup = -1;
                int? standInLevel = this.CurrentStandInLevel;
                int? groupLevel = this.CurrentGroupLevel;
                if (approver.Any())
                {
                    foreach (var item in approver)
                    {
                        if (IsPending(item.Status))
                        {
                            nIsApprover = item.Level;
                            break;
                        }
                    }
                }
                IEnumerable<Approver> standIn = Approvers.Where(a => a.StandIn != null && a.StandIn.Any(s => s.EmpNo == CredentialToken.EmpNo) && a.StandIn.All(s => s.Status == "P"));
                if (standIn.Any())
                {
                    foreach (var s in standIn)
                    {
                        bool found = false;
                        foreach (var item in s.StandIn)
                        {
                            if (item.EmpNo == CredentialToken.EmpNo)
                            {
                                if (IsPending(s.Status) && IsPending(item.Status))
                                {
                                    nIsStandIn = s.Level;
									standInLevel = item.StandInLevel;
                                    found = true;
                                }
                            }
                        }
                        if (found == true) break;
                    }
                }
                    // Non-flat group candidates need every member non-flat and still exactly "P",
                    // and both the step and the user's member entry pending.
                    IEnumerable<Approver> group = Approvers.Where(a => a.Group != null && a.Group.Any(s => s.EmpNo == CredentialToken.EmpNo) && a.Group.All(s => s.Flat == false && s.Status == "P"));
                    if (group.Any())
                    {
                        foreach (var g in group)
                        {
                            bool found = false;
                            foreach (var item in g.Group)
                            {
                                if (item.EmpNo == CredentialToken.EmpNo)
                                {
                                    if (IsPending(g.Status) && IsPending(item.Status) )
                                    {
                                        nIsGroup = g.Level;
                                        groupLevel = item.GroupLevel;
                                        found = true;
                                    }
                                }
                            }
                            if (found == true) break;
                        }
                    }
                // Flat group candidates need every member flat and at least one still "P"; only
                // the user's own entry must be pending, not the step. This search runs after the
                // non-flat one, so a flat match overwrites it.
                IEnumerable<Approver> flag = Approvers.Where(a => a.Group != null && a.Group.Any(s => s.EmpNo == CredentialToken.EmpNo) && a.Group.All(s => s.Flat == true) && a.Group.Any(s => s.Status == "P"));
                    if (flag.Any())
                    {
                        foreach (var g in flag)
                        {
                            bool found = false;
                            foreach (var item in g.Group)
                            {
                                if (item.EmpNo == CredentialToken.EmpNo)
                                {
                                    if (IsPending(item.Status))
                                    {
                                        nIsGroup = g.Level;
                                        groupLevel = item.GroupLevel;
                                        found = true;
                                    }
                                }
                            }
                            if (found == true) break;
                        }
                    }
                if (nIsApprover > -1 && nIsStandIn > -1 && nIsGroup > -1)
                {
                    if (nIsStandIn < nIsGroup)
                    {
                        if (nIsStandIn < nIsApprover)
                        {
                            this.CurrentLevel = nIsStandIn;
                            this.CurrentStandInLevel = standInLevel;
                        }
                        else
                            this.CurrentLevel = nIsApprover;
                    }
                    else
                    {
                        if (nIsGroup < nIsApprover)
                        {
                            this.CurrentLevel = nIsGroup;
                            this.CurrentGroupLevel = groupLevel;
                        }
                        else
                            this.CurrentLevel = nIsApprover;
                    }
                }
                else if (nIsApprover > -1 && nIsStandIn > -1)
                {
                    if (nIsStandIn < nIsApprover)
                    {
                        this.CurrentLevel = nIsStandIn;
                        this.CurrentStandInLevel = standInLevel;
                    }
                    else
                        this.CurrentLevel = nIsApprover;
                }
                else if (nIsApprover > -1 && nIsGroup > -1)
                {
                    if (nIsGroup < nIsApprover)
                    {
                        this.CurrentLevel = nIsGroup;
                        this.CurrentGroupLevel = groupLevel;
                    }
                    else
                        this.CurrentLevel = nIsApprover;
                }
                else if (nIsApprover > -1)
                    this.CurrentLevel = nIsApprover;
                else if (nIsStandIn > -1)
                {
                    this.CurrentLevel = nIsStandIn;
                    this.CurrentStandInLevel = standInLevel;
                }
                else if (nIsGroup > -1)
                {
                    this.CurrentLevel = nIsGroup;
                    this.CurrentGroupLevel = groupLevel;
                }
			}

            
        }

        /// <summary>
        /// Approvers is reset first. The list source depends on HasRoute, which may query the
        /// database, and both level setters run only after the list is filled because they read it.
        /// When ToApprovers returns null, both levels stay at -1.
        /// </summary>
        public virtual void InitApprovers()
        {
            Approvers = new List<Approver>();

            if (this.HasRoute)
                this.InitRouteApprovers();
            else
                this.InitMasterApprovers();

            SetCurrentLevel();
            SetPendingLevel();
        }
       
        public virtual void InitRouteApprovers()
        {
            // An empty TableName throws here instead of sending a query without a table name.
            if (string.IsNullOrEmpty(this.TableName)) throw new Exception("Route table name is not defined.");
            this._routeTable = GetRoute();
            this.InitRouteApprovers(_routeTable);
        }

        public virtual void InitRouteApprovers(DataTable dt)
        {
            // The converted list is passed through ApprovalManager.LoadDetails and replaced by its
            // result.
            this.Approvers = this.ToApprovers(dt);
            this.Approvers = this.ApprovalManager.LoadDetails(this.Approvers);
        }

        public virtual void InitMasterApprovers()
        {
            // A separate manager carries IsEmpIsFirstApprover into the master approval lookup.
            ApprovalManager manager = new ApprovalManager(CredentialToken, this.Token) { IsEmpIsFirstApprover = this.IsEmpIsFirstApprover };
            // Approvers already supplied on RouteItem are used as given, after LoadDetails.
            if (RouteItem.Approvers != null)
            {
                this.Approvers = RouteItem.Approvers;
                this.Approvers = manager.LoadDetails(this.Approvers);
            }
            else
            {
                var item = new ApprovalItem
                {
                    FlowType = RouteItem.FlowType,
                    Category = RouteItem.Category,
                    GroupCode = RouteItem.GroupCode,
                    CategoryOnly = RouteItem.CategoryOnly,
                    RangeValue = RouteItem.RangeValue,
                    DefaultFlow = RouteItem.Default,
                    GlobalFlow = RouteItem.Global,
                    Parallel = RouteItem.Parallel
                };

                // Otherwise the master setup is fetched for RouteItem.EmpNo with the flow,
                // category, group, range and default, global and parallel options, kept in
                // _routeTable, and converted by the manager's own ToApprovers.
                _routeTable = manager.GetApproval(RouteItem.EmpNo, item);
                Approvers = manager.ToApprovers(_routeTable);
                Approvers = manager.LoadDetails(Approvers);
            }
        }

        /// <summary>
        /// Queries the route rows of the transaction (one TransId or a set of ids) for the submit
        /// type, stage and flow, ordered by level. The result is then narrowed by category: rows of
        /// the item's exact category first, else rows with no category, else everything returned.
        /// </summary>
        public virtual DataTable GetRoute(RouteItem routeItem = null)
        {
            // With no argument, the current RouteItem is used, with the defaults its getter fills
            // in.
            if (routeItem == null) routeItem = this.RouteItem;
            
            RouteParam param = new RouteParam
            {
                Query =
                {
                    TransId = routeItem.TransId.ToIntNull(),
                    InTransId = routeItem.TransIds,
                    Type = routeItem.SubmitType, //approval route should be shared 2017-07-19
                    Stage = routeItem.Stage,
                    Flow = routeItem.FlowType
                },
                JoinType = RouteParam.JoinTypes.Outer,
                TableName = TableName,
                OrderBy = RouteParam.OrderBys.Level
            };

            var handler = new RouteHandler(CredentialToken, TableName);

            DataTable searchTable = handler.Get(param);
            DataView view = searchTable.AsDataView();
            // Single quotes are doubled to fit DataView filter syntax. A null category is
            // formatted as empty text, so the filter becomes CATEGORY = '', which matches empty
            // strings but not nulls.
            view.RowFilter = string.Format("CATEGORY = '{0}'", routeItem.Category == null ? null : routeItem.Category.Replace("'", "''"));
            if (view.Count > 0) return view.ToTable();
            // The second filter catches both empty and null categories, so rows without a category
            // act as the default route.
            view.RowFilter = "CATEGORY = '' or CATEGORY is null";
            if (view.Count > 0) return view.ToTable();
            return searchTable;
        }

        public virtual Approver GetNextApprover()
        {
            Approver nextStandInApprover = null, nextApprover = null, nextGroupApprover = null;
            int nNextApprover = -1, nNextStandInApprover = -1, nNextGroupApprover = -1;

            foreach (var a in Approvers.Where(approver => approver.Group == null
                                                           && approver.StandIn == null
                                                           && approver.Role == "sup"
                                                           && (approver.Status == "P" || approver.Status == "")))
            {
                nNextApprover = a.Level;
                nextApprover = a;
                break;
            }
            foreach (var a in Approvers.Where(approver => approver.Group == null
                                                           && approver.StandIn != null
                                                           && approver.Role == "sup"
                                                           && (approver.Status == "P" || approver.Status == "")
                                                           && approver.StandIn.All(aa => aa.Status == "P" || aa.Status == "")))
            {
                nNextStandInApprover = a.Level;
                nextStandInApprover = a;
                break;
            }
            foreach (var a in Approvers.Where(approver => approver.Group != null
                                                           && approver.Role == "sup"
                                                           && (approver.Status == "P" || approver.Status == "")
                                                           && approver.Group.All(aa => aa.Status == "P" || aa.Status == "")))
            {
                nNextGroupApprover = a.Level;
                nextGroupApprover = a;
                break;
            }
            if (nNextApprover > -1 && nNextStandInApprover > -1 && nNextGroupApprover > -1)
            {
                return nNextStandInApprover < nNextGroupApprover ? nNextStandInApprover < nNextApprover ? nextStandInApprover : nextApprover :
                                                                   nNextGroupApprover < nNextApprover ? nextGroupApprover : nextApprover;
            }
            else if (nNextApprover > -1 && nNextGroupApprover > -1)
            {
                return nNextGroupApprover < nNextApprover ? nextGroupApprover : nextApprover;
            }
            else if (nNextApprover > -1 && nNextStandInApprover > -1)
            {
                return nNextStandInApprover < nNextApprover ? nextStandInApprover : nextApprover;
            }
            else if (nNextApprover > -1)
            {
                return nextApprover;
            }
            else if (nNextStandInApprover > -1)
            {
                return nextStandInApprover;
            }
            else if (nNextGroupApprover > -1)
            {
                return nextGroupApprover;
            }
            return null;
        }
        //status = A (for cancellation, e.g. training)
        public virtual string GetStatus()
        {
            //any approver has rejected
            IEnumerable<Approver> approver = Approvers.Where(a => a.Status == "R" ||
                                                                  (a.StandIn != null && a.StandIn.Any(s => s.Status == "R")) ||
                                                                  (a.Group != null && a.Group.Any(s => s.Status == "R")) || 
                                                                  (a.Adhoc != null && a.Adhoc.Any(s => s.Status == "R")));
            if (approver.Any())
            {
                return this.Approvers.ElementAt(0).SubmitType == "C" ? "A" : "R";
            }

            //any adhoc approver with approved
            IEnumerable<Approver> approver1 = Approvers.Where(a => a.Adhoc != null && a.Adhoc.Any(s => s.Status == "A"));
            // An approving ad hoc approver ends the route as "A", or "C" when the first entry's
            // SubmitType is "C".
            if (approver1.Any())
            {
                return this.Approvers.ElementAt(0).SubmitType == "C" ? "C" : "A";
            }
            // nGroup counts steps treated as done; nApproved holds the Level of the last step
            // whose own status is "A".
            int nGroup = 0;
            int nApproved = 0;
            
            foreach (var item in this.Approvers)
            {
                //check if it is flat group, this need to all to approve
                if (item.Group != null && item.Group.All(g => g.Flat == true))
                {
                    // In a flat group, members with status "A" are counted in nNonApproved and
                    // every other member in nPending. The step counts only when at least one
                    // member approved and none is left, so an empty group never counts.
                    int nNonApproved = 0;
                    int nPending = 0;
                    foreach (var g in item.Group)
                    {
                        if (g.Status == "A")
                            nNonApproved++;
                        else if (g.Flat == true)
                            nPending++;
                    }
                    if (nNonApproved > 0 && nPending == 0)
                        nGroup++;
                }
                else if (item.Status == "A")
                {
                    nApproved = item.Level;
                    // A step whose own status is "A" counts once and records its Level.
                    nGroup++;
                }
                else
                {
                    if (item.StandIn != null)
                    {
                        foreach (var s in item.StandIn)
                        {
                            if (s.Status == "A")
                            {
                                nGroup++;
                                break;
                            }
                        }
                    }
                    if (item.Group != null)
                    {
                        foreach (var g in item.Group)
                        {
                            if (g.Status == "A")
                            {
                                nGroup++;
                                break;
                            }
                        }
                    }
                }
            }

            // The route is final when every entry counted as done, or when the last approved
            // step's Level equals the number of entries; it is then "A" ("C" for type C),
            // otherwise "P" ("A" for type C). Example: three entries at levels 0, 1 and 2, all
            // "A", give nGroup 3, which equals the count, so "A".
            int nStatus = nGroup;

            //co-ordinator submit
            return nStatus == Approvers.Count || nApproved == Approvers.Count ? this.Approvers.ElementAt(0).SubmitType == "C" ? "C" : "A" : this.Approvers.ElementAt(0).SubmitType == "C" ? "A" : "P";
        }

        public virtual string GetStatusText()
        {
            // Uses the cached Status, which may run GetStatus on first read.
            return this.GetStatusText(this.Status);
        }
        
        public virtual string GetStatusText(string status)
        {
            return GetStatusText(status, false);
        }

        /// <summary>
        /// Maps R, W, C and A to their resource texts. P is built as "Pending for" followed by the
        /// pending step, and any other code yields an empty string.
        /// </summary>
        public virtual string GetStatusText(string status, bool alias)
        {
            string text = string.Empty;

            if (status == "R") text = Resource.ApprovalStatusText["R"];
            if (status == "W") text = Resource.ApprovalStatusText["W"];
            if (status == "C") text = Resource.ApprovalStatusText["C"];

            //A is always used to indicate final approval
            if (status == "A") text = Resource.ApprovalStatusText["A"];

            if (status == "P")
            {
                // With nothing pending, a "P" status gives empty text because P has no resource
                // entry.
                if (this.PendingLevel == -1) return text;
                Approver approver = this.PendingApprover;
                int nCount = 0;
                bool bG = false;
                //if group approval, need to set pending approver count, the group leve pending should be the same.
                if (this.PendingApprover.Group != null)
                {
                    // For a group, the suffix counts the other members; for a flat group with open
                    // members, it counts the open members minus one. Example: a flat group of four
                    // with two still "P" shows "+1".
                    nCount = this.PendingApprover.Group.Count - 1;
                    bG = true;
                    //check it is flat approval
                    IEnumerable<Approver> gF = this.PendingApprover.Group.Where(g => g.Flat == true && g.Status == "P");
                    if (gF.Any())
                    {
                        approver = gF.First();
                        nCount = gF.Count() - 1;
                    }
                }
                // The name comes from the pending step entry, as EmpName or as EmpAlias when alias
                // is true, and falls back to EmpNo when empty.
                string name = alias == false ? this.PendingApprover.EmpName : this.PendingApprover.EmpAlias;
                string pending = string.IsNullOrEmpty(name) ? this.PendingApprover.EmpNo : name;

                // The "+n" suffix appears only for groups where n is not zero.
                text = bG && nCount != 0 ? string.Format("Pending for {0} +{1}", pending, nCount) : string.Format("Pending for {0}", pending);
            }
            
            return text;
        }

        /// <summary>
        /// Counts done steps with the same rules as GetStatus, so 2 means two steps are finished.
        /// Returns null for a null or empty list.
        /// </summary>
        public virtual int? GetStage()
        {
            if (Approvers == null || !Approvers.Any()) return null;
            int nGroup = 0;

            foreach (var item in this.Approvers)
            {
                //check if it is flat group, this need to all to approve
                if (item.Group != null && item.Group.All(g => g.Flat == true))
                {
                    int nNonApproved = 0;
                    int nPending = 0;
                    foreach (var g in item.Group)
                    {
                        if (g.Status == "A")
                            nNonApproved++;
                        else if (g.Flat == true)
                            nPending++;
                    }
                    if (nNonApproved > 0 && nPending == 0)
                        nGroup++;
                }
                else if (item.Status == "A")
                {
                    nGroup++;
                }
                else
                {
                    if (item.StandIn != null)
                    {
                        foreach (var s in item.StandIn)
                        {
                            if (s.Status == "A")
                            {
                                nGroup++;
                                break;
                            }
                        }
                    }
                    if (item.Group != null)
                    {
                        foreach (var g in item.Group)
                        {
                            if (g.Status == "A")
                            {
                                nGroup++;
                                break;
                            }
                        }
                    }
                }
            }
            return nGroup;
        }

        public virtual bool IsApproved()
        {
            // Compares the cached Status; these three checks never recompute it beyond the Status
            // getter.
            return Status == "A" ? true : false;
        }

        public virtual bool IsRejected()
        {
            return Status == "R" ? true : false;
        }

        public virtual bool IsPending()
        {
            // Unlike the protected IsPending(string), this needs exactly "P" and does not treat an
            // empty status as pending.
            return Status == "P" ? true : false;
        }

		public virtual bool IsRouteExist()
        {
            // A null or 0 TransId answers false without a query; otherwise the category-narrowed
            // result of GetRoute must have at least one row.
            if (this.RouteItem.TransId == null || this.RouteItem.TransId == 0) return false;
            DataTable table = GetRoute();
            if (table.Rows.Count < 1) return false;
            return true;
        }

        public virtual bool IsPendingByEntryOfficer()
        {
            // True when the current approver is pending and either the user is at level 0 with the
            // first entry pending, or the entry at position CurrentLevel - 1 is already approved.
            if (IsPending(CurrentApprover.Status))
            {
                if (CurrentLevel == 0 && IsPending(Approvers[0].Status))
                    return true;
                if (CurrentLevel > 0 && Approvers[CurrentLevel - 1].Status == "A")
                    return true;
                else return false;
            }
            else return false;
        }

        public virtual bool IsPendingByUser()
        {
            if (this.RouteItem.Role == "emp" && this.RouteItem.EmpNo == CredentialToken.EmpNo)
            {
                if (CurrentLevel == 0 && IsPending(Approvers[0].Status))
                    return true;
                if (CurrentLevel > 0 && Approvers[CurrentLevel - 1].Status == "A")
                    return true;
                else return false;
            }
            else if (this.RouteItem.Role == "entry")
            {
                return IsPendingByEntryOfficer();
            }
            else if (this.RouteItem.Role == "sup")
            {
                // A missing pending or current level means nothing is waiting on this supervisor.
                if (this.PendingLevel == -1 || this.CurrentLevel == -1) return false;
                if (this.PendingApprover.EmpNo == CurrentApprover.EmpNo) return true;
                if (this.PendingApprover.StandIn != null) if (this.PendingApprover.StandIn.Any(s => s.EmpNo == CurrentApprover.EmpNo)) return true;
                if (this.PendingApprover.Group != null) if (this.PendingApprover.Group.Any(g => g.EmpNo == CurrentApprover.EmpNo)) return true;
            }
            else if (this.RouteItem.Role == "hr")
            {
                return true;
            }
            return false;
        }

        public virtual int AdhocApprove(string role, string remark)
        {
            // These four overloads only pick the status, "A" or "R", and pass the remark, or none,
            // to SaveAdhoc.
            return SaveAdhoc(role, "A", remark);
        }

        public virtual int AdhocApprove(string role)
        {
            return SaveAdhoc(role, "A");
        }

        public virtual int AdhocReject(string role, string remark)
        {
            return SaveAdhoc(role, "R", remark);
        }

        public virtual int AdhocReject(string role)
        {
            return SaveAdhoc(role, "R");
        }

		public virtual int InsertApprovers(List<Approver> approvers = null)
        {
            if (approvers == null) approvers = Approvers;
            if (approvers == null) return -1;
            int i = 0;
            foreach(Approver a in approvers)
            {
                if(a.Group != null)
                {
                    foreach(Approver g in a.Group)
                        i += this.InsertApprover(g);
                }
                else
                {
                    i += this.InsertApprover(a);
                    if(a.StandIn != null)
                    {
                        foreach(Approver s in a.StandIn)
                        i += this.InsertApprover(s);
                    }
                }
            }
            return i;
        }

        /// <summary>
        /// Deletes rows by LINK_ID, narrowed by FLOW and TYPE only when those are given; returns
        /// the handler's delete result.
        /// </summary>
        public virtual int DeleteApprovers(int id, string flow = null, string type = null)
        {
            Dictionary<string, object> conditions = new Dictionary<string, object>
            {
                {"LINK_ID", id}
            };
            if (!string.IsNullOrEmpty(flow)) conditions.Add("FLOW", flow);
            if (!string.IsNullOrEmpty(type)) conditions.Add("TYPE", type);

            RouteHandler delete = new RouteHandler(this.CredentialToken, TableName);
            int nDelete = delete.Delete(conditions);
            return nDelete;
        }

		/// <summary>
		/// AutoUpdateStatus, when set, lists the actions that chain to later steps of the same
		/// user; Submit chains only when it contains "Submit". When it is empty, chaining is on.
		/// Submit writes "A" just as Approve does.
		/// </summary>
		public virtual int Submit(Approver a = null)
        {
            bool auto = true;
            if (!string.IsNullOrEmpty(this.RouteItem.AutoUpdateStatus))
                auto = this.RouteItem.AutoUpdateStatus.Contains("Submit");
            return this.UpdateStatus("A", a, auto);
        }

        /// <summary>
        /// For example, AutoUpdateStatus "Submit,Reject" leaves Approve without chaining.
        /// </summary>
        public virtual int Approve(Approver a = null)
        {
            bool auto = true;
            if (!string.IsNullOrEmpty(this.RouteItem.AutoUpdateStatus))
                auto = this.RouteItem.AutoUpdateStatus.Contains("Approve");
            return this.UpdateStatus("A", a, auto);
        }

        public virtual int Reject(Approver a = null)
        {
            bool auto = true;
            if (!string.IsNullOrEmpty(this.RouteItem.AutoUpdateStatus))
                auto = this.RouteItem.AutoUpdateStatus.Contains("Reject");
            // Chaining applies only to "A", so the flag has no effect on a rejection.
            return this.UpdateStatus("R", a, auto);
        }

        public virtual int Draft(Approver a = null)
        {
            // Resets the current approver to "P"; chaining never applies because the status is not
            // "A".
            return this.UpdateStatus("P", a);
        }

        /// <summary>
        /// Deletes every row of the transaction, whatever its flow or type.
        /// </summary>
        public virtual int Remove()
        {
			Dictionary<string, object> conditions = new Dictionary<string, object>();
            conditions.Add("LINK_ID", this.RouteItem.TransId);

            RouteHandler route = new RouteHandler(this.CredentialToken, TableName);
            int route_int = route.Delete(conditions);

            return route_int;
        }
		
        /// <summary>
        /// Checks approved leave on a date (today by default). The leave lookup runs under a new
        /// credential that carries only a company: the employee's EMPCOM from the setup row when
        /// present and non-empty, else the caller's company.
        /// </summary>
        public bool IsUserIsOnLeave(string empNo, DateTime? date=null)
        {
            date = date ?? DateTime.Today;
            SetupParam Param_Sqm_Setup = new SetupParam
            {
                Query =
                    {
                        NotEmpCompany=CredentialToken.Company,
                        EmpNo = empNo
                    }
            };
            SetupHandler h_Setup = new SetupHandler(CredentialToken);
            DataTable Table_Sqm_Setup = h_Setup.Get(Param_Sqm_Setup);
            CredentialToken _cToken = new CredentialToken { Company = CredentialToken.Company };
            if (Table_Sqm_Setup.Rows.Count > 0)
            {
                if (Table_Sqm_Setup.Rows[0]["EMPCOM"].ToTrim() != "") _cToken.Company = Table_Sqm_Setup.Rows[0]["EMPCOM"].ToTrim();
            }
            //查看請假記錄Start
            var leaveReleationParam = new LeaveDetailsParam
            {
                Query =
                {
                    EmpNo = empNo,
                    Status = "A",
                    Date = date.Value.Date
                }
            };

            var leaveReleation = new LeaveDetailsHandler(_cToken);
            DataTable leaveReleationTable = leaveReleation.Get(leaveReleationParam);
            //請假天数
            double leaveDay = 0;
            double leaveHour = 0;
            string leaveAM_PM = "";
            // Days and hours are summed over all approved leave rows, and AM_PM keeps the value of
            // the last row.
            foreach (DataRow row in leaveReleationTable.Rows) 
            {
                leaveDay += row["DAY"].ToDouble();
                leaveHour += row["HOUR"].ToDouble();
                leaveAM_PM = row["AM_PM"].ToTrim();
            }
            // A full day is one day or more, or eight hours counting a day as eight. Example: 0.5
            // day plus 4 hours gives 0.5 × 8 + 4 = 8, so true.
            if (leaveDay >= 1 || (leaveDay * 8 + leaveHour >= 8)) {
                return true;
            } else if ((leaveDay > 0 || (leaveDay * 8 + leaveHour >= 0)) && !string.IsNullOrEmpty(leaveAM_PM) && date.Value.Date == DateTime.Today) {
                // For today with a half-day marker, AM counts until 13:59 and PM from 13:00 on,
                // both judged by the current hour.
                if (string.Equals(leaveAM_PM, "AM") && DateTime.Now.Hour < 14) {
                    return true;
                } else if (string.Equals(leaveAM_PM, "PM") && DateTime.Now.Hour > 12) {
                    return true;
                }
            }
            return false;
            //查看請假記錄End
        }

		protected virtual int SaveAdhoc(string role, string status)
        {
            return SaveAdhoc(role, status, "");
        }

        protected virtual int SaveAdhoc(string role, string status, string remark)
        {
			// The new ad hoc row goes one level past the route. Example: three entries give Level
			// 3, or Level 2 when the employee is the first approver.
			int level = IsEmpIsFirstApprover == false ? Approvers.Count : Approvers.Count - 1;
            // The category comes from the first entry, or from its first Adhoc row when that entry
            // has no EmpNo, as ad hoc placeholders have none; an empty list gives an empty
            // category.
            string category = Approvers.Any() ? string.IsNullOrEmpty(Approvers[0].EmpNo) ? Approvers[0].Adhoc.Any() ? Approvers[0].Adhoc[0].Category : Approvers[0].Category : Approvers[0].Category : string.Empty;
            Approver approver = new Approver
            {
                EmpNo = CredentialToken.UserId,
                Role = role,
                Status = status,
                Level = level,
                Category = category,
                IsAdhocApprover = true,  //need to set, otherwise wont be pulled up when this function completed
                SubmitType = this.RouteItem.SubmitType,
                Date = DateTime.Now.ToDateTimeNull(),
                Time = DateTime.Now.ToTimeNull(),
                Remark = remark
            };
            // Replaces any Adhoc list on the last entry, so GetStatus sees the new action in
            // memory without reloading.
            Approvers[Approvers.Count-1].Adhoc = new List<Approver> { approver };
            // The row is written under CredentialToken.UserId, not EmpNo.
            int nInsert = InsertApprover(approver);
            return nInsert;
        }

        protected bool CheckStatus(string checkStatus)
        {
            foreach (Approver a in Approvers)
            {
                if (a.Status == checkStatus) return true;

                if (a.Group != null && a.Group.Any(s => s.Status == checkStatus))
                return true;
            }
            return false;
        }

        protected Approver GetAdHocApprover()
        {
			IEnumerable<Approver> adhoc = Approvers.Where(approver => approver.Adhoc != null);
            // Returns the first Adhoc element of the first entry that has an Adhoc list, or null
            // when no entry has one.
            return adhoc.Any() ? adhoc.ElementAt(0).Adhoc.ElementAt(0) : null;

		}

        protected bool IsPending(string status)
        {
            // Null or empty counts as pending, so steps without a stored status are treated as
            // waiting.
            return status == "P" || string.IsNullOrEmpty(status) ? true : false;
        }

        protected bool IsRejected(string status)
        {
            return status == "R" ? true : false;
        }

        protected void SetNull(Dictionary<string, object> dict,string colName,object value)
        {
            // Null or empty values become DBNull, so the column is always present and stored as
            // NULL.
            if (value == null || string.IsNullOrEmpty(value.ToString()))
                dict.Add(colName, DBNull.Value);
            else
                dict.Add(colName, value);
        }

        protected void SetValue(Dictionary<string, object> dict, string colName, object value)
        {
            // Unlike SetNull, a null or empty value leaves the column out entirely.
            if (value != null && !string.IsNullOrEmpty(value.ToString()))
                dict.Add(colName, value);
        }

        /// <summary>
        /// Builds the column values of one route row. LINK_ID and FLOW come from RouteItem, DATE
        /// and TIME are the current moment, and an empty status defaults to "P". STANDIN_LEVEL is
        /// always present; TYPE, STAGE and CATEGORY only when set.
        /// </summary>
        protected virtual Dictionary<string, object> GetValue(Approver a)
        {
            Dictionary<string, object> command = new Dictionary<string, object>
            {
                {"LINK_ID", RouteItem.TransId},
                {"FLOW", RouteItem.FlowType},
                {"EMP_NO", a.EmpNo},
                {"LEVEL", a.Level},
                {"ROLE", a.Role},
                {"DATE", DateTime.Today.Date},
                {"TIME", DateTime.Now.ToTime()},
                {"STATUS", string.IsNullOrEmpty(a.Status) ? "P" : a.Status}
            };

            this.SetNull(command, "STANDIN_LEVEL", a.StandInLevel);
            this.SetValue(command, "TYPE", this.RouteItem.SubmitType);
            this.SetValue(command, "STAGE", this.RouteItem.Stage);
            this.SetValue(command, "CATEGORY", a.Category);
            // A bool always formats as non-empty text, so IS_ADHOC_APPROVER is always written.
            this.SetValue(command, "IS_ADHOC_APPROVER", a.IsAdhocApprover);
            // An empty remark becomes "", which SetValue skips, so REMARK is written only when it
            // has text.
            this.SetValue(command, "REMARK", string.IsNullOrEmpty(a.Remark) ? "" : a.Remark);
            // FLAT is added only when true; false leaves the column out.
            if (a.Flat)
                this.SetValue(command, "FLAT", a.Flat);
            return command;
        }

        /// <summary>
        /// Identifies the stored row by link, flow, EmpNo, level and role, with STANDIN_LEVEL as
        /// DBNull when there is none. Type, stage and category are added only when set, matching
        /// what GetValue wrote.
        /// </summary>
        private void SetApprovalCondition(Approver a,Dictionary<string, object> condition)
        {
            condition.Add("LINK_ID", RouteItem.TransId);
            condition.Add("FLOW", RouteItem.FlowType);
            condition.Add("EMP_NO", a.EmpNo);
            condition.Add("LEVEL", a.Level);
            condition.Add("ROLE", a.Role);

            this.SetNull(condition, "STANDIN_LEVEL", a.StandInLevel);
            this.SetValue(condition, "TYPE", this.RouteItem.SubmitType);
            this.SetValue(condition, "STAGE", this.RouteItem.Stage);
            this.SetValue(condition, "CATEGORY", a.Category);
        }

        protected int InsertApprover(Approver approver)
        {
            // A new handler is created for each row written.
            RouteHandler route = new RouteHandler(CredentialToken, TableName);
            Dictionary<string, object> command = GetValue(approver);
            int nInsert = route.Insert(command);
            return nInsert;
        }

        /// <summary>
        /// Updates one approver, the given one or else CurrentApprover, in memory and in the table.
        /// Returns -1 when there is none, otherwise the sum of the update results.
        /// </summary>
        protected int UpdateStatus(string status, Approver appr = null, bool autoApprove = true)
        {
            Approver approver = appr;
            if (approver == null)
                approver = CurrentApprover;
            if (approver == null) return -1;
            approver.Status = status;

            // CurrentApprover gives a group member the full group list, so this loop finds the
            // member's own group entry and keeps both in step.
            if (approver.Group != null)
            {
                foreach (Approver g in approver.Group)
                {
                    if (g.EmpNo == approver.EmpNo)
                    {
                        g.Status = status;
                        break;
                    }
                }

            }
            Dictionary<string, object> command = GetValue(approver);
            // STATUS and REMARK are overwritten after GetValue, so REMARK is updated even when
            // empty. DATE and TIME are also refreshed to now.
            command["STATUS"] = status;
            command["REMARK"] = approver.Remark ?? string.Empty;
            Dictionary<string, object> condition = new Dictionary<string, object>();
            this.SetApprovalCondition(approver, condition);
            RouteHandler route = new RouteHandler(CredentialToken, TableName);
            int nUpdateStatus = route.Update(command,condition);
            if (autoApprove && status == "A")
            {
                // After an approval, later open steps held by the same user are approved as well.
                // Example: a user at levels 2 and 3 who approves level 2 also approves level 3,
                // and the loop stops at the next step of another person.
                while (true)
                {//loop net level approver, if same person, update until different
                    Approver nextApprover = GetNextApprover();
                    // The check is against the signed-in user's EmpNo, not the EmpNo of the
                    // approver passed in.
                    if (nextApprover != null && nextApprover.EmpNo == CredentialToken.EmpNo)
					{
                        command = GetValue(nextApprover);
                        command["STATUS"] = status;
                        // Marking the step in memory is what moves GetNextApprover on to a later
                        // step; without it the loop would find the same step again.
                        nextApprover.Status = status;
                        condition = new Dictionary<string, object>();
                        this.SetApprovalCondition(nextApprover, condition);
                        nUpdateStatus += route.Update(command, condition);
                    }
                    else
                        break;
                }
            }
            return nUpdateStatus;
        }
    }
}
