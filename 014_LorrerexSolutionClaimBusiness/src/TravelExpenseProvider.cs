/*
 * Travel-side counterpart of ClaimProvider. It builds a claim-card processor from the card's
 * process method, runs PreSave over every row of a table before an update, and renders the HTML
 * detail popup for a travel request or expense. When the processor is created, it also searches
 * TravelTransDetailHandler for a public method tagged with a TravelRequestUi name equal to the
 * template key. It exposes that method as GetTravelRequestUi. For expenses, the popup adds a
 * warning that lists earlier transactions raised against the same travel request.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using Lorrerex.DbUtil;
using Lorrerex.Shared;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Shared.Entities;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Core.Interfaces;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Attribute;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Validate;
using static Lorrerex.Solution.Claim.Core.Extensions;
using static Lorrerex.Solution.Claim.Core.Resource;
using Lorrerex.Solution.Claim.Business.Managers; 

namespace Lorrerex.Solution.Claim.Business
{
    public class TravelExpenseProvider : Handlers.BaseHandler
    {
        private readonly ClaimDataProvider _claimDataProvider;
        /// <summary>
        /// Signature a TravelRequestUi-tagged handler method must have to be bound to
        /// GetTravelRequestUi.
        /// </summary>
        public delegate void TravelRequestUiDelegate(DataRow dr, ControlPropertiesItem ctrlItem, string countryCode = null);
        public delegate DataTable ExpressionDelegate(string table, string fieldName, string empNo);
        public TravelExpenseProvider(CredentialToken credentialToken)
            : base(credentialToken)
        {
            _claimDataProvider = new ClaimDataProvider(CredentialToken);
        }
        public TravelExpenseProvider(CredentialToken credentialToken, ClaimToken claimToken)
            : base(credentialToken, claimToken)
        {
            _claimDataProvider = new ClaimDataProvider(CredentialToken, claimToken);
        }

        public IClaimCardProcess ClaimCardProcessor { get; set; }

        public Actor Actor { get; set; }
        public bool IsTravelRequest { get; set; }
        public bool IsTravelExpense { get; set; }
        public bool IsTravelRequestDetail { get; set; }
        public ClaimCardItem ClaimCard { get; set; }

        #region public methods
        /// <summary>
        /// The card must already carry its ClaimCodeDetail, because the processor is built from it
        /// and nothing loads it here.
        /// </summary>
        public void SetClaimCard(ClaimCardItem card)
        {
            ClaimCard = card;
            InitializeClaimCardProcessor(card);
        }

        /// <summary>
        /// Creates a card with a new record id and the claim code's detail, then stores it and
        /// builds the processor.
        /// </summary>
        public void SetClaimCard(string empNo, string claimCode, string transNo, string amendedBy)
        {
            var claimManager = new ClaimManager(CredentialToken, ClaimToken);
            ClaimCard = new ClaimCardItem { EmpNo = empNo, ClaimCode = claimCode, TransNo = transNo, RecordId = claimManager.CreateRecordId(), ClaimCodeDetail = _claimDataProvider.GetClaimCodeDetail(claimCode), AmendedBy = amendedBy };
            SetClaimCard(ClaimCard);
        }
        /// <summary>
        /// The popup manager renders the detail with the same travel flags as this provider. Its
        /// test1 class is swapped for inline table border attributes, and both the title and the
        /// warning depend on IsTravelRequestDetail.
        /// </summary>
        public string GetPopupClaimCardDetail(string empNo, string transNo, string requestId, string status, string approved, string role, string domain, string domain2, bool isReceipt, bool showStatus, bool showTotal, string attachementPass = null)
        {
            var popupManager = new PopupManager(CredentialToken, ClaimToken)
            {
                IsTravelRequest = IsTravelRequest,  
                IsTravelExpense = IsTravelExpense,
                IsTravelRequestDetail = IsTravelRequestDetail
            };

            string returnReportMsg = popupManager.GetClaimCardDetail(transNo, "", status, approved, role, domain, domain2,
                isReceipt, showStatus, showTotal, false, attachementPass);
            returnReportMsg = returnReportMsg.Replace("class='test1'",
                "class='border' border='1' cellpadding='0' cellspacing='0' width='100%'");
            string displayTitle = IsTravelRequestDetail
                ? "<br/><b>Travel Request Details</b>"
                : "<br/><b>Travel Expense Details</b>";
            string fullTransWarningMsg = GenerateMultipleTravelRequestNo(transNo, requestId);
            return "<div class=''>" + displayTitle + fullTransWarningMsg + returnReportMsg + "</div>";
        }

        /// <summary>
        /// Copies Actor, the tokens and the request flags into the new processor as a snapshot
        /// taken at creation time.
        /// </summary>
        private void InitializeClaimCardProcessor(ClaimCardItem card)
        {

            ClaimCardProcessor = Core.Factory.Provider<IClaimCardProcess>.Provide(CredentialToken, ClaimToken, GetType().Namespace, card.ClaimCodeDetail.ProcessMethod);
            ClaimCardProcessor.Actor = Actor;
            ClaimCardProcessor.ClaimToken = ClaimToken;
            ClaimCardProcessor.Credential = CredentialToken;
            ClaimCardProcessor.IsTravelRequest = IsTravelRequest;
            ClaimCardProcessor.IsTravelRequestDetail = IsTravelRequestDetail;

            var travelTransDetailHandler = new TravelTransDetailHandler(CredentialToken);
            // Only public instance methods are scanned. The first one whose TravelRequestUi name
            // matches TemplateUniqueKey by EqualsIngoreCase is bound to this handler instance. If
            // none matches, GetTravelRequestUi keeps its earlier value.
            var mis = typeof(TravelTransDetailHandler).GetMethods(BindingFlags.Public | BindingFlags.Instance);
            foreach (MethodInfo mi in mis)
            {
                // An exception for one method is ignored and the scan moves on. One such case is
                // CreateDelegate rejecting a signature that differs from TravelRequestUiDelegate.
                try
                {
                    var travelRequestUiAttr = Attribute.GetCustomAttribute(mi, typeof(Core.Attribute.TravelRequestUi), false) as Core.Attribute.TravelRequestUi;
                    if (travelRequestUiAttr != null && travelRequestUiAttr.Name.EqualsIngoreCase(card.ClaimCodeDetail.TemplateUniqueKey))
                    {
                        GetTravelRequestUi = (TravelRequestUiDelegate)Delegate.CreateDelegate(typeof(TravelRequestUiDelegate), travelTransDetailHandler, mi);
                        break;
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// Runs PreSave for each row index of the default view. Any stops at the first failing row,
        /// so later rows are not processed, while earlier rows keep the values PreSave wrote. The
        /// failure message goes to the shared Variable.ErrorMessage. A processor must already exist
        /// from SetClaimCard.
        /// </summary>
        public bool BeforeUpdate(DataTable dt, string action = null)
        {
            var dv = dt.DefaultView;
            _claimDataProvider.ValueBind(ClaimCardProcessor);
            if (dv.Cast<object>().Where((t, i) => !ClaimCardProcessor.PreSave(dv, i, ClaimCard, action)).Any())
            {
                Variable.ErrorMessage = ClaimCardProcessor.ErrorMessage;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Same loop without an action. It returns the processor's message through errorMessage
        /// instead of the shared variable.
        /// </summary>
        public bool BeforeUpdateTravelRequest(ref string errorMessage, DataTable dt)
        {
            var dv = dt.DefaultView;
            _claimDataProvider.ValueBind(ClaimCardProcessor);
            if (dv.Cast<object>().Where((t, i) => !ClaimCardProcessor.PreSave(dv, i, ClaimCard)).Any())
            {
                errorMessage = ClaimCardProcessor.ErrorMessage;
                return false;
            }
            return true;
        } 

        /// <summary>
        /// Travel request details get no warning. Expenses get one only when earlier transactions
        /// exist for the request.
        /// </summary>
        public string GenerateMultipleTravelRequestNo(string transNo, string requestId)
        {
            string fullTransWarningMsg = String.Empty;
            if (!IsTravelRequestDetail)
            {
                string fullTravelRequestNo = GetTravelRequestExpenses(transNo, requestId);
                if (!string.IsNullOrEmpty(fullTravelRequestNo))
                {
                    fullTransWarningMsg = "<br/>Travel Expense of same Travel Request has been submitted." + "<br/>Previous Submitted Travel Expense Transaction No:  " + fullTravelRequestNo;
                }
            }
            return fullTransWarningMsg;
        }

        /// <summary>
        /// Numbers are joined with " , " and the last two characters are then cut. For example,
        /// rows A1 and A2 give "A1 , A2 , " and then "A1 , A2 " with one trailing space. A null or
        /// empty table gives an empty string.
        /// </summary>
        public string GetTravelRequestExpenses(string transNo, string requestId)
        {
            var transManager = new TransManager(CredentialToken, ClaimToken);
            DataTable travelRequestTransNoDatatable = transManager.GetMultipleTravelRequestTransNo(transNo, requestId);
            if (travelRequestTransNoDatatable != null && travelRequestTransNoDatatable.Rows.Count > 0)
            {
                string fullTravelRequestNo = string.Empty;
                for (int k = 0; k < travelRequestTransNoDatatable.Rows.Count; k++)
                    fullTravelRequestNo = fullTravelRequestNo + travelRequestTransNoDatatable.Rows[k]["TRANS_NO"].ToTrim() + " , ";
                if (fullTravelRequestNo.Length > 0)
                    fullTravelRequestNo = fullTravelRequestNo.Substring(0, fullTravelRequestNo.Length - 2);
                return fullTravelRequestNo;
            }
            return string.Empty;
        }


        #endregion
        /// <summary>
        /// Stays null until InitializeClaimCardProcessor finds a matching handler method.
        /// </summary>
        public TravelRequestUiDelegate GetTravelRequestUi;
        /// <summary>
        /// Not assigned anywhere in this class.
        /// </summary>
        public ExpressionDelegate GetExpression;
    }
}
