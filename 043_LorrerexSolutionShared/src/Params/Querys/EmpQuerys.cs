/*
 * Holds filter values for an employee query and is what EmpParam.Query holds. Most criteria come
 * as a single value, a Like text or an In list. Organisational fields such as Company start null,
 * while number and name fields start empty, so the two groups have different unset values.
 */
using System;
using System.Collections.Generic;

using Lorrerex.Solution.Shared.Items;
namespace Lorrerex.Solution.Shared.Params.Querys
{
    public class EmpQuerys
    {
        public int? Id = null;
        /// <summary>
        /// LoginId is a struct, so when it is left unset both its Key and its Value are null.
        /// </summary>
        public KeyValuePair<string,string> LoginId;
        /// <summary>
        /// A column and the value it must hold (the column is compared whenever it is given).
        /// </summary>
        public string Field;
        public string FieldValue;
        public DateTime? HiredDate = null;
        public DateTime? TerminationDate = null;
        public string EmpNo = string.Empty;
        /// <summary>
        /// FromEmpNo and ToEmpNo are two separate bounds, and each starts empty.
        /// </summary>
        public string FromEmpNo= string.Empty;
        public string ToEmpNo = string.Empty;
        public string LikeEmpOrName = string.Empty;
        public string LikeEmpOrNameLang = string.Empty;
        public string LikeEmpNo = string.Empty;
        public List<string> InEmpNo = null;
        public string LikeEmpName = string.Empty;
        public string LikeEmp = string.Empty;
        public string IcNo = string.Empty;
        public string LikeIcNo = string.Empty;
        public string WinId = string.Empty;
        public string Email = string.Empty;
        /// <summary>
        /// Company through Occupation start null, whereas PayGroup below starts empty.
        /// </summary>
        public string Company = null;
        public string Department = null;
        public string Section = null;
        public string Location = null;
        public string CostCentre = null;
        /// <summary>
        /// MonthHired is a nullable int, kept apart from the HiredDate value above.
        /// </summary>
        public int? MonthHired = null;
        public string Category = null;
        public string Classification = null;
        public string Branch = null;
        public string Division = null;
        public string Occupation = null;
        public string PayGroup = string.Empty;
        public bool IsTerminated = false;

        public List<string> InCompany = null;
        public List<string> InDepartment = null;
        public List<string> InSection = null;
        public List<string> InCostCentre = null;
        public List<string> InCategory = null;
        public List<string> InClassification = null;
        public List<string> InBranch = null;
        public List<string> InDivision = null;
        public List<string> InOccupation = null;
        public List<MapFieldItem> MapFieldGrouping = null;
        public bool NonCaseSensitive = false;
        public bool EmpField = false;
        public string Language = string.Empty;
    }
}
