using System;
using System.Collections.Generic;

namespace Lorrerex.Solution.CasualLabour.Core
{
    /// <summary>
    /// Fixed codes, texts and formats for the casual labour module, layered over the shared scanner
    /// resources so both sets resolve through this class.
    /// </summary>
    public class Resource : Shared.Scanner.Core.Resource
    {
        public const string ProjectNameSpace = "Lorrerex.Solution.CasualLabour";

        public const string Skilled = "SKILLED";

        public const string LegendSecurity = "S : Security";

        public const string LegendWorkStation = "WS : Work Station";

        /// <summary>
        /// A new dictionary is built on every read, so a caller that changes the result never
        /// affects later reads. Keys match the Location constants and values are the display texts.
        /// </summary>
        public static Dictionary<string, string> Stations
        {
            get
            {
                Dictionary<string, string> dict = new Dictionary<string, string>(){
                    {"Security","Security"}, {"WorkStation","Work Station"}
                };

                return dict;
            }
        }

        /// <summary>
        /// A fresh copy is built on each read. Keys and values match the CardAction constants.
        /// </summary>
        public static Dictionary<string, string> CardActions
        {
            get
            {
                Dictionary<string, string> dict = new Dictionary<string, string>(){
                    {"None","None"}, {"Scan","Scan"},{"Show","Show"}
                };

                return dict;
            }
        }


        /// <summary>
        /// Unlike Stations and CardActions, this is one shared mutable field, so a change made by
        /// any caller is seen by every later reader.
        /// </summary>
        public static Dictionary<string, string> Entries = new Dictionary<string, string>(){
            {Entry.Nric,Entry.Nric},
            {Entry.Date,Entry.Date}
        };

        /// <summary>
        /// Returns the number with its English ordinal suffix, such as 1 giving "1st", 22 giving
        /// "22nd" and 113 giving "113th". Zero and negative numbers come back with no suffix.
        /// </summary>
        public static string AddOrdinal(int num)
        {
            if (num <= 0) return num.ToString();

            // The teens must be checked before the last digit, or 11, 12 and 13 would come out as
            // "11st", "12nd" and "13rd". The check on num % 100 also covers 111 through 113.
            switch (num % 100)
            {
                case 11:
                case 12:
                case 13:
                    return num + "th";
            }

            // Any other number takes its suffix from its last digit alone, so 101 gives "101st"
            // and 1000 gives "1000th".
            switch (num % 10)
            {
                case 1:
                    return num + "st";
                case 2:
                    return num + "nd";
                case 3:
                    return num + "rd";
                default:
                    return num + "th";
            }
        }

        /// <summary>
        /// 数据处理状态类型
        /// </summary>
        public struct CardAction
        {
            public const string None = "None";
            public const string Scan = "Scan";
            public const string Show = "Show";
        }

        /// <summary>
        /// 卡查询选项
        /// </summary>
        public struct Choice
        {
            /// <summary>
            /// 工号
            /// </summary>
            public const string EmpNo = "EmpNo";

            /// <summary>
            /// 卡号
            /// </summary>
            public const string CardNo = "CardNo";

            /// <summary>
            /// 日期
            /// </summary>
            public const string Date = "Date";
        }

        /// <summary>
        /// Code类型
        /// </summary>
        public struct CodeCategories
        {
            /// <summary>
            /// Event Type
            /// </summary>
            public const string EventType = "TOE";
        }

        /// <summary>
        /// Require Data Type
        /// </summary>
        public struct DataType
        {
            /// <summary>
            /// 活动
            /// </summary>
            public const string Event = "Event";

            /// <summary>
            /// 轮班
            /// </summary>
            public const string Shift = "Shift";

            /// <summary>
            /// 申请
            /// </summary>
            public const string Requisition = "Requisition";

            /// <summary>
            /// 日常
            /// </summary>
            public const string CasualLabour = "CasualLabour";

            /// <summary>
            /// Mobile 活动
            /// </summary>
            public const string MobileEvent = "MobEvent";

            /// <summary>
            /// Mobile 轮班
            /// </summary>
            public const string MobileShift = "MobShift";

            /// <summary>
            /// Mobile 申请
            /// </summary>
            public const string MobileRequisition = "MobRequisition";
        }

        /// <summary>
        /// 邮件主题
        /// </summary>
        public struct EmailSubject
        {
            /// <summary>
            /// 临时工 邮件主题
            /// </summary>
            public const string Submit = "Online CasualLabour Request";
            /// <summary>
            /// 重新提交 临时工 邮件主题
            /// </summary>
            public const string ReSubmit = "Resubmit Online CasualLabour Request";
            /// <summary>
            /// 撤销 临时工 邮件主题
            /// </summary>
            public const string Withdraw = "CasualLabour Has Been Withdrawal";
            /// <summary>
            /// 建议 临时工 邮件主题
            /// </summary>
            public const string Recommend = "CasualLabour Has Been Recommended";
            /// <summary>
            /// 核实 临时工 邮件主题
            /// </summary>
            public const string Verify = "CasualLabour Has Been Verified";
            /// <summary>
            /// 等待 临时工 邮件主题
            /// </summary>
            public const string Pending = "CasualLabour Is Pending For {0} Approver";
            /// <summary>
            /// 批准 临时工 邮件主题
            /// </summary>
            public const string Approve = "CasualLabour Has Been Approved";
            /// <summary>
            /// 拒绝 临时工 邮件主题
            /// </summary>
            public const string Reject = "CasualLabour Has Been Rejected";

            /// <summary>
            /// 活动 邮件主题
            /// </summary>
            public const string SubmitEvent = "Online Event Request";
            /// <summary>
            /// 重新提交 活动 邮件主题
            /// </summary>
            public const string ReSubmitEvent = "Resubmit Online Event Request";
            /// <summary>
            /// 撤销 活动 邮件主题
            /// </summary>
            public const string WithdrawEvent = "Event Has Been Withdrawal";
            /// <summary>
            /// 建议 活动 邮件主题
            /// </summary>
            public const string RecommendEvent = "Event Has Been Recommended";
            /// <summary>
            /// 核实 活动 邮件主题
            /// </summary>
            public const string VerifyEvent = "Event Has Been Verified";
            /// <summary>
            /// 等待 活动 邮件主题
            /// </summary>
            public const string PendingEvent = "Event Is Pending For {0} Approver";
            /// <summary>
            /// 批准 活动 邮件主题
            /// </summary>
            public const string ApproveEvent = "Event Has Been Approved";
            /// <summary>
            /// 拒绝 活动 邮件主题
            /// </summary>
            public const string RejectEvent = "Event Has Been Rejected";

            /// <summary>
            /// 请求 临时工 邮件主题
            /// </summary>
            public const string Requisite = "Online CasualLabour Requisition.";
        }

        /// <summary>
        /// 临时工 类型
        /// </summary>
        public struct EmpType
        {
            /// <summary>
            /// 内部
            /// </summary>
            public const string Internal = "INT";
            /// <summary>
            /// 外部
            /// </summary>
            public const string External = "EXT";
            /// <summary>
            /// 机构
            /// </summary>
            public const string Agency = "AGY";
        }

        /// <summary>
        /// 数据类型
        /// </summary>
        public struct Entry
        {
            /// <summary>
            /// NRIC
            /// </summary>
            public const string Nric = "Nric";
            /// <summary>
            /// 日期
            /// </summary>
            public const string Date = "Date";
        }

        /// <summary>
        /// 流程类别
        /// </summary>
        public struct FlowType
        {
            /// <summary>
            /// 活动
            /// </summary>
            public const string Event = "event";
            /// <summary>
            /// 临时工
            /// </summary>
            public const string CasualLabour = "casualLabour";
        }

        /// <summary>
        /// Format
        /// </summary>
        public struct Format
        {
            /// <summary>
            /// 日期格式
            /// </summary>
            public const string DateFormat = "dd/MM/yyyy";
            /// <summary>
            /// 日期时间格式
            /// </summary>
            public const string DateTimeFormat = "dd/MM/yyyy HH:mm";
        }

        /// <summary>
        /// Input Type
        /// </summary>
        public struct InputType
        {
            /// <summary>
            /// 标签
            /// </summary>
            public const string Label = "lbl";

            /// <summary>
            /// 选择框
            /// </summary>
            public const string DropDown = "ddl";

            /// <summary>
            /// 文本框
            /// </summary>
            public const string TextBox = "txt";

            /// <summary>
            /// 文本 (字母)
            /// </summary>
            public const string Alpha = "txt_alpha";

            /// <summary>
            /// 文本 (整数)
            /// </summary>
            public const string Integer = "txt_integer";

            /// <summary>
            /// 文本 (数字)
            /// </summary>
            public const string Numeric = "txt_numeric";

            /// <summary>
            /// 文本 (字母数字)
            /// </summary>
            public const string AlphaNumeric = "txt_alphanumeric";

            /// <summary>
            /// 文本 (货币)
            /// </summary>
            public const string Currency = "txt_currency";

            /// <summary>
            /// 文本 (日期)
            /// </summary>
            public const string Date = "txt_date";

            /// <summary>
            /// 文本 (时间)
            /// </summary>
            public const string Time = "txt_time";

            /// <summary>
            /// 文本 (日期时间)
            /// </summary>
            public const string DateTime = "txt_datetime";

            /// <summary>
            /// 文本 (正则表达式)
            /// </summary>
            public const string Custom = "txt_custom";

            /// <summary>
            /// 文本 (富文本)
            /// </summary>
            public const string RichText = "txt_richtext";

            /// <summary>
            /// 文本 (自动完成)
            /// </summary>
            public const string AutoComplete = "txt_autocomplete";

            /// <summary>
            /// 文本 (多行)
            /// </summary>
            public const string MultiLine = "txt_multiline";

        }

        /// <summary>
        /// 位置
        /// </summary>
        public struct Location
        {
            /// <summary>
            /// 大堂防范岗
            /// </summary>
            public const string Security = "Security";
            /// <summary>
            /// 工作站
            /// </summary>
            public const string WorkStation = "WorkStation";
        }

        /// <summary>
        /// Page
        /// </summary>
        public struct Page
        {
            /// <summary>
            /// 浏览
            /// </summary>
            public const string View = "view";

            /// <summary>
            /// 报表
            /// </summary>
            public const string Report = "report";
        }

        /// <summary>
        /// 排序
        /// </summary>
        public struct SortBy
        {
            /// <summary>
            /// 开始日期
            /// </summary>
            public const string StartDate = "StartDate";

            /// <summary>
            /// 活动
            /// </summary>
            public const string EventName = "EventName";

            /// <summary>
            /// 状态
            /// </summary>
            public const string Status = "Status";
        }

        /// <summary>
        /// 特殊费率 Code
        /// </summary>
        public struct SpecialRate
        {
            /// <summary>
            /// 正常
            /// </summary>
            public const string Normal = "Normal";
            /// <summary>
            /// 特殊
            /// </summary>
            public const string Special = "Special";
        }

        /// <summary>
        /// 状态 显示文本
        /// </summary>
        public struct StatusText
        {
            /// <summary>
            /// 临时工 - 初始状态
            /// </summary>
            public const string Pending = "Pending";

            /// <summary>
            /// 临时工 - 建议状态
            /// </summary>
            public const string Recommended = "Recommended";
            /// <summary>
            /// 临时工 - 核实状态
            /// </summary>
            public const string Verified = "Verified";
            /// <summary>
            /// 临时工 - 批准状态
            /// </summary>
            public const string Approved = "Approved";
            /// <summary>
            /// 临时工 - 拒绝状态
            /// </summary>
            public const string Rejected = "Rejected";
            /// <summary>
            /// 临时工 - 驳回状态
            /// </summary>
            public const string Cancelled = "Cancelled";
            /// <summary>
            /// 临时工 - 撤销状态
            /// </summary>
            public const string Withdraw = "Withdrawn";
        }

        /// <summary>
        /// 表名
        /// </summary>
        public struct TableName
        {
            /// <summary>
            /// 审批 表名
            /// </summary>
            public const string Approval = "CL_APPROVAL";

            /// <summary>
            /// 活动 表名
            /// </summary>
            public const string Event = "CL_EVENT";

            /// <summary>
            /// 轮班 表名
            /// </summary>
            public const string EventShift = "CL_EVENT_DTL";

            /// <summary>
            /// 请求 表名
            /// </summary>
            public const string Requisition = "CL_REQUISITION";

            /// <summary>
            /// 临时工 表名
            /// </summary>
            public const string CasualLabour = "CL_TRANS";

            /// <summary>
            /// 临时工 费率表
            /// </summary>
            public const string RateTable = "CL_RATE";
        }

        /// <summary>
        /// 验证消息
        /// </summary>
        public struct VaidateMessage
        {
            /// <summary>
            /// 退出时间 无效
            /// </summary>
            public const string InvalidTime = "Paid timeout [{0}] cannot earlier than paid timein [{1}].";
            /// <summary>
            /// 进入时间 无效
            /// </summary>
            public const string InvalidTimeIn = "Paid timein [{0}] cannot earlier than {1} timein [{2}].";
            /// <summary>
            /// 退出时间 无效
            /// </summary>
            public const string InvalidTimeOut = "Paid timeout [{0}] cannot later than {1} timeout [{2}].";
            /// <summary>
            /// 费率 未设置
            /// </summary>
            public const string RateNotSetup = "Rate is not setup.";

            /// <summary>
            /// 当前等级 无法提交
            /// </summary>
            public const string SupSubmit = "Current sup level is not allow to submit.";
        }

        /// <summary>
        /// 浏览类型
        /// </summary>
        public struct ViewType
        {
            /// <summary>
            /// 临时工 查看路线
            /// </summary>
            public const string ViewByRoute = "ViewByRoute";
        }
    }
}
