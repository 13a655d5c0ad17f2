using System;
using System.Collections.Generic;

using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.Shared.Items
{
    /// <summary>
    /// Plain data carrier for a workflow message; every member is a public field, so nothing here
    /// validates or copies input. Reference fields such as Url, Apple, Android, QrCode, FileLink,
    /// Employee, Approvers, Approver and Status start as null, so readers must check them before
    /// use. Only AsyncRetry (3) and AsyncDuration (5) have non-zero defaults, and they are set
    /// without Async, so they are present even when Async is false.
    /// </summary>
    public class BaseDataItem : IItem
    {
        /// <summary>
        /// 消息模板類型
        /// </summary>
        public string TemplateId;

        /// <summary>
        /// 消息模板類型
        /// </summary>
        public string TemplateId2;

        /// <summary>
        /// 消息模板類型
        /// </summary>
        public string Template;

        /// <summary>
        /// 登陸ID
        /// </summary>
        public string LoginId;

        /// <summary>
        /// 工號
        /// </summary>
        public string EmpNo;

        /// <summary>
        /// 記錄工號
        /// </summary>
        public string RecordEmpNo;

        /// <summary>
        /// 記錄ID
        /// </summary>
        public string RecordId;

        /// <summary>
        /// 关联ID1
        /// </summary>
        public string Key1;

        /// <summary>
        /// 关联ID2
        /// </summary>
        public string Key2;

        /// <summary>
        /// 关联ID3
        /// </summary>
        public string Key3;

        /// <summary>
        /// 消息類型
        /// </summary>
        public string Type;

        /// <summary>
        /// 執行動作
        /// </summary>
        public string Action;

        /// <summary>
        /// 定位行政區域名稱
        /// </summary>
        public string Location;

        /// <summary>
        /// 动态连接
        /// </summary>
        public UrlItem Url;

        /// <summary>
        /// 苹果应用连接
        /// </summary>
        public AppleItem Apple;

        /// <summary>
        /// 安卓应用连接
        /// </summary>
        public AndroidItem Android;

        /// <summary>
        /// 二维码
        /// </summary>
        public QrCodeItem QrCode;

        /// <summary>
        /// FileLink连接
        /// </summary>
        public FileLinkItem FileLink;

        /// <summary>
        /// 是否異步執行
        /// </summary>
        public bool Async;

        /// <summary>
        /// 異步執行重試次數
        /// </summary>
        public int AsyncRetry = 3;

        /// <summary>
        /// 異步執行重試間隔
        /// </summary>
        public int AsyncDuration = 5;

        /// <summary>
        /// Starts false, so a new item does not have this flag on unless a caller sets it.
        /// </summary>
        public bool LogResent = false;

        /// <summary>
        /// 輸出檔案
        /// </summary>
        public bool ExportFile = false;

        /// <summary>
        /// 非HTTP執行
        /// </summary>
        public bool NonHttp;

        /// <summary>
        /// Defaults to false as an unset bool field.
        /// </summary>
        public bool ToStandIn;

        #region Parameter

        /// <summary>
        /// 登錄方式
        /// </summary>
        public string LoginMethod;

        /// <summary>
        /// 應用系統ID
        /// </summary>
        public string AppId;

        /// <summary>
        /// 是否為人
        /// </summary>
        public bool IsUser;

        /// <summary>
        /// 使用者實體
        /// </summary>
        public EmpEntity Employee;

        /// <summary>
        /// 審核者集合
        /// </summary>
        public List<Approver> Approvers;

        /// <summary>
        /// 審核者
        /// </summary>
        public Approver Approver;

        /// <summary>
        /// 功能狀態物件
        /// </summary>
        public StatusItem Status;

        #endregion
    }
}
