namespace Lorrerex.Solution.Shared.Items
{
    /// <summary>
    /// Role flags for the current user; the flags are independent, so a user may hold several at
    /// once.
    /// </summary>
    public class BaseRoleItem
    {
        /// <summary>
        /// 是否员工
        /// </summary>
        public bool IsEmp { get; set; }

        /// <summary>
        /// 是否系统管理员
        /// </summary>
        public bool IsAdmin { get; set; }

        /// <summary>
        /// 是否用户管理员
        /// </summary>
        public bool IsUserAdmin { get; set; }
        
        /// <summary>
        /// 是否档案管理员
        /// </summary>
        public bool IsProfileAdmin { get; set; }

        /// <summary>
        /// 是否人资
        /// </summary>
        public bool IsHr { get; set; }

        /// <summary>
        /// 是否上级
        /// </summary>
        public bool IsSup { get; set; }

        /// <summary>
        /// 是否录入
        /// </summary>
        public bool IsEntry { get; set; }

        /// <summary>
        /// 是否代理
        /// </summary>
        public bool IsCoverDuty { get; set; }

        /// <summary>
        /// 是否超级账套
        /// </summary>
        public bool IsSuperAccount { get; set; }

        /// <summary>
        /// 是否薪资上级
        /// </summary>
        public bool IsPayrollSup { get; set; }

        /// <summary>
        /// 是否门户
        /// </summary>
        public bool IsPortal { get; set; }

        /// <summary>
        /// 人员范围
        /// </summary>
        public string HrQueryCode { get; set; }

        /// <summary>
        /// 录入范围
        /// </summary>
        public string EntryQueryCode { get; set; }
    }
}
