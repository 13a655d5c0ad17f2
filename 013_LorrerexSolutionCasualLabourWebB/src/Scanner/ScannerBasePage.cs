/*
 * Base page for scanner screens. On init it redirects requests with no sign-in token in session to
 * the scanner sign-in page. It exposes session-backed state to derived pages. The credential and
 * the employee list are built on first use and cached in fields, so each lasts for one page
 * instance, that is, one request. SignOut discards the session and its cookie.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.CasualLabour.Handlers;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.CasualLabour.Tokens;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Misc;

namespace Lorrerex.Solution.CasualLabour.Web.Base.Scanner
{
    public class ScannerBasePage  : System.Web.UI.Page
    {
        private CredentialToken _credential;
        private List<EmpEntity> _emps;

        protected SignInToken SignInToken
        {
            get { return Session["SignInToken"] as SignInToken; }
            set { Session["SignInToken"] = value; }
        }

        /// <summary>
        /// Built once per page instance from the session sign-in token, plus the client IP from
        /// REMOTE_ADDR. It throws "Session timeout." when no token is present; derived pages may
        /// override it.
        /// </summary>
        protected virtual CredentialToken Credential
        {
            get
            {
                if (SignInToken == null) throw new Exception("Session timeout.");
                return _credential ?? (_credential = new CredentialToken
                                                         {
                                                             Company = SignInToken.Company,
                                                             LoginId = SignInToken.LoginId,
                                                             EmpNo = SignInToken.EmpNo,
                                                             EmpName = SignInToken.EmpName,
                                                             EmpField = SignInToken.EmpField,
                                                             Role = SignInToken.Role,
                                                             Period = SignInToken.Period,
                                                             Ip = Request.ServerVariables["REMOTE_ADDR"],
                                                             SolutionName = SignInToken.SolutionName,
                                                             Language = SignInToken.Language,
                                                             Module = SignInToken.Module,
                                                             DbType = SignInToken.DbType
                                                         });
            }
        }
        /// <summary>
        /// Null when the key is absent; the direct cast throws if the key holds another type.
        /// </summary>
        public CasualLabourToken CasualLabourToken
        {
            get
            {
                if (Session["CasualLabourToken"] != null)
                {
                    return (CasualLabourToken)Session["CasualLabourToken"];
                }
                return null;
            }
        }
        /// <summary>
        /// Direct string casts of session values; each is null when its key is absent.
        /// </summary>
        protected string ActiveStation                   { get { return ((string)Session["Station"]);  } }
        protected string ActiveCardAction                { get { return ((string)Session["CardAction"]); } }
        /// <summary>
        /// Loads employee rows through the requisition handler, ordered by employee number, and
        /// maps them to EmpEntity on first access. Later accesses in the same request reuse the
        /// list. Reading Credential here means a missing sign-in token throws.
        /// </summary>
        protected List<EmpEntity> Emps
        {
            get
            {
                if (_emps != null)
                {
                    return _emps;
                }
                else
                {
                    var param = new RequisitionParam
                    {
                        Field = RequisitionParam.Fields.EmpAll_,
                        OrderBy =  RequisitionParam.OrderBys.EmpNoAsc,
                        Emp = new Shared.Items.EmpItem()
                    };

                    var dt = new RequisitionHandler(Credential).Get(param);
                    _emps = dt.ToCollection<EmpEntity>().ToList();

                    return _emps;
                }
            }
        }

        /// <summary>
        /// The Context check guards against running without an HTTP context.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            if (Context != null)
            {
                // Response.Redirect with a single argument ends the response, so base.OnInit is
                // not reached for a signed-out request.
                if (SignInToken == null)
                {
                    Response.Redirect("~/CasualLabour/Scanner/SignIn.aspx");
                    return;
                }
            }
            base.OnInit(e);
        }

        /// <summary>
        /// Clear empties the session at once and Abandon ends it when the request finishes. The
        /// empty ASP.NET_SessionId cookie replaces the browser's old session id, so the next
        /// request starts a fresh session.
        /// </summary>
        protected void SignOut()
        {
            Session.Clear();
            Session.Abandon();
            Response.Cookies.Add(new System.Web.HttpCookie("ASP.NET_SessionId", ""));
        }

    }
}
