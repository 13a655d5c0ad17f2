/*
 * Models an overtime approval chain as an ordered approver list, where list position 1 is level 1,
 * plus a current level. InitFlow fills the list either from the SUP_NO column of a data table or
 * from the four supervisor fields of a request entity, and looks up each name in the employee
 * cache. Only the entity overload also sets CurrentLevel, so after the table overload the level
 * stays at the 0 set by the constructor. The level lookups and the current and next approver
 * checks all read this list and CurrentLevel, so InitFlow must run before them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Solution.TimeSheet.Managers;

namespace Lorrerex.Solution.TimeSheet.Items
{
    public class OtReqFlowItem
    {
        public OtReqFlowItem()
        {
            Approvers = new List<ApproverItem>();

            _currentLevel = 0;
        }

        public List<ApproverItem> Approvers { get; set; }
        private int? _currentLevel;
        /// <summary>
        /// The setter caps values above Approvers.Count at Count, so 5 with three approvers becomes
        /// 3. A null value fails the lifted comparison and also becomes Count. Values at or below
        /// Count, negatives included, are stored as given.
        /// </summary>
        public int? CurrentLevel
        {
            get
            {
                return _currentLevel;
            }
            set
            {
                if (value <= Approvers.Count)
                    _currentLevel = value;
                else
                    _currentLevel = Approvers.Count;
            }
        }
        /// <summary>
        /// Levels are 1-based, so level 2 reads Approvers[1]; 0, negatives and levels past the
        /// count return null.
        /// </summary>
        public ApproverItem GetApproverByLevel(int level)
        {
            if (Approvers.Count >= level && level > 0)
            {
                return Approvers[level - 1];
            }
            return null;
        }

        /// <summary>
        /// Counts positions from 1 and stops at the first approver whose EmpNo matches. For
        /// example, a match at position 2 with CurrentLevel 2 gives true; later duplicates of the
        /// same EmpNo are never checked, and a null CurrentLevel gives false.
        /// </summary>
        public bool IsCurrentApprover(string empNo)
        {
            if (Approvers.Count > 0)
            {
                var j = 0;
                foreach (var a in Approvers)
                {
                    j++;
                    if (a.EmpNo == empNo)
                    {
                        return j == CurrentLevel;
                    }
                }
            }
            return false;
        }

        public int TotalLevels
        {
            get
            {
                return Approvers.Count;
            }
        }

        /// <summary>
        /// Because levels are 1-based, index CurrentLevel.Value is the level just above the current
        /// one. For example, with three approvers and CurrentLevel 1, i is 2 and the method returns
        /// Approvers[1]. At the last level, or when CurrentLevel is null and i becomes null, it
        /// returns the last approver instead.
        /// </summary>
        public ApproverItem GetNextApprover()
        {
            if (Approvers.Count == 0) return null;

            var i = CurrentLevel + 1;

            if (i <= Approvers.Count)
                return Approvers[CurrentLevel.Value];
            else
                return Approvers[Approvers.Count - 1];
        }

        /// <summary>
        /// Returns false when there are no approvers, because GetNextApprover then returns null.
        /// </summary>
        public bool IsNextApprover(string empNo)
        {
            ApproverItem a = GetNextApprover();
            return (a != null && empNo == a.EmpNo);
        }

        /// <summary>
        /// Appends one approver per row in row order to any approvers already present, taking
        /// SUP_NO through ToTrim for both the number and the cache lookup.
        /// </summary>
        public void InitFlow(DataTable dt, EmpCache cache)
        {
            foreach (DataRow dr in dt.Rows)
            {
                Approvers.Add(new ApproverItem()
                {
                    EmpNo = dr["SUP_NO"].ToTrim(),
                    EmpName = cache.LookUp(dr["SUP_NO"].ToTrim())
                });
            }
        }

        /// <summary>
        /// Adds Sup1 to Sup4 in order and skips null or empty values, so later supervisors move
        /// down. For example, with only Sup1 and Sup3 set, Sup3 becomes level 2. CurrentLevel is
        /// assigned last so that its clamp sees the final count.
        /// </summary>
        public void InitFlow(Entities.OtReqEntity ent, EmpCache cache)
        {
            if (!(string.IsNullOrEmpty(ent.Sup1)))
            {
                Approvers.Add(new ApproverItem() { EmpNo = ent.Sup1, EmpName = cache.LookUp(ent.Sup1) });
            }
            if (!(string.IsNullOrEmpty(ent.Sup2)))
            {
                Approvers.Add(new ApproverItem() { EmpNo = ent.Sup2, EmpName = cache.LookUp(ent.Sup2) });
            }
            if (!(string.IsNullOrEmpty(ent.Sup3)))
            {
                Approvers.Add(new ApproverItem() { EmpNo = ent.Sup3, EmpName = cache.LookUp(ent.Sup3) });
            }
            if (!(string.IsNullOrEmpty(ent.Sup4)))
            {
                Approvers.Add(new ApproverItem() { EmpNo = ent.Sup4, EmpName = cache.LookUp(ent.Sup4) });
            }
            CurrentLevel = ent.Level;
        }
    }
}
