/*
 * Exposes per-user string values as static properties by routing every read and write to the
 * ELeaveToken object kept in the ASP.NET session under the key "ELeaveToken". Each getter and
 * setter looks the token up again on every access, so the properties hold no state of their own
 * and reflect whichever token the current request's session holds. When that session entry is
 * missing or its ToString result is empty, reads yield an empty string and writes are ignored. The
 * token must therefore be placed in the session before these setters can store anything.
 */
using System.Web;

namespace Lorrerex.eSolution.eLeave
{
    public partial class ELeaveSession
    {
        #region prop
        /// <summary>
        /// Like every property below, this is static yet per-user. The value lives in the current
        /// session's token, so two users on the same page read different values even though the
        /// accessor is shared.
        /// </summary>
        public static string HidSupReport
        {
            // The guard tests the session entry for null and for an empty ToString result before
            // casting. If either test fails, the assignment is silently discarded, so a value set
            // before the token is stored is lost rather than kept for later.
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).HidSupReport = value; }
            // Each read performs three separate lookups of the same session key. If the entry
            // exists but is not an ELeaveToken, the cast throws InvalidCastException instead of
            // falling back to the empty string. The fallback covers only a missing entry or an
            // empty ToString.
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).HidSupReport; else return ""; }
        }
        /// <summary>
        /// Because of the empty-string fallback, callers cannot tell "no token in session" apart
        /// from "token present with an empty value": both read as "" here.
        /// </summary>
        public static string HidSupViewLv
        {
            // Writing to the cast result changes the token object that the session holds, so later
            // reads in the same request see the new value without anything being stored back into
            // Session.
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).HidSupViewLv = value; }
            // A present token whose member is null makes this getter return null, not "", since
            // only the missing-token path substitutes the empty string. Callers that call string
            // methods on the result must allow for null.
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).HidSupViewLv; else return ""; }
        }
        /// <summary>
        /// HttpContext.Current is read on every access, so these properties work only on a thread
        /// serving a request. Outside one, Current is null and the access throws
        /// NullReferenceException before the guard can take the fallback path.
        /// </summary>
        public static string HidTermCc
        {
            // The guard itself dereferences Session, so on a page or handler without session
            // state, Session is null and the setter throws rather than ignoring the value.
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).HidTermCc = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).HidTermCc; else return ""; }
        }
        /// <summary>
        /// Values pass through unchanged in both directions. No trimming, length limit or
        /// validation happens here, so whatever string is assigned is exactly what a later read
        /// returns while the same token stays in session.
        /// </summary>
        public static string HidUnsendMsg
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).HidUnsendMsg = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).HidUnsendMsg; else return ""; }
        }
        /// <summary>
        /// Each property maps by hand to exactly one same-named member of ELeaveToken, with no
        /// reflection or key lookup. Renaming a member on one side requires renaming it on the
        /// other.
        /// </summary>
        public static string HidWthdrw
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).HidWthdrw = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).HidWthdrw; else return ""; }
        }
        /// <summary>
        /// The value is a string like all others here, so any conversion to a number is left to the
        /// caller. The "" returned for a missing token makes int.Parse throw FormatException, while
        /// TryParse or an empty check handles it.
        /// </summary>
        public static string HospLimit
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).HospLimit = value; }
            // Example: with no token in session, HospLimit returns "". Once a token whose
            // HospLimit is "14" is placed in Session["ELeaveToken"], the same call returns "14"
            // with no refresh step in between, because the token is fetched on each read.
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).HospLimit; else return ""; }
        }
        public static string HospLv
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).HospLv = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).HospLv; else return ""; }
        }
        /// <summary>
        /// The null check and the ToString test are evaluated in the same order on every access.
        /// The cast is reached only after both pass, so a null entry never reaches ToString.
        /// </summary>
        public static string HospSick
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).HospSick = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).HospSick; else return ""; }
        }
        /// <summary>
        /// Setters return nothing and raise no error when a value is dropped. A caller that needs
        /// to know the write took effect must read the property back and compare.
        /// </summary>
        public static string HrCclBckendLv
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).HrCclBckendLv = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).HrCclBckendLv; else return ""; }
        }
        /// <summary>
        /// Reading one of these accessors repeatedly inside a loop repeats the three session
        /// lookups on every iteration. Copying the value to a local first avoids that and keeps it
        /// fixed for the loop's duration.
        /// </summary>
        public static string HrDayConflict
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).HrDayConflict = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).HrDayConflict; else return ""; }
        }
        /// <summary>
        /// Every accessor repeats the literal key "ELeaveToken". Code that stores or removes the
        /// token must use that exact key, or these properties will treat the token as missing.
        /// </summary>
        public static string HREmail
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).HREmail = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).HREmail; else return ""; }
        }
        /// <summary>
        /// HREmpNo and HREmpNoStin are separate members of the token. Setting one does not update
        /// the other, so callers that need both must assign each.
        /// </summary>
        public static string HREmpNo
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).HREmpNo = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).HREmpNo; else return ""; }
        }
        public static string HREmpNoStin
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).HREmpNoStin = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).HREmpNoStin; else return ""; }
        }
        /// <summary>
        /// The getter and the setter use the same presence test, so a read and a write in the same
        /// request agree on whether the token counts as present.
        /// </summary>
        public static string HrMailCcSup1
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).HrMailCcSup1 = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).HrMailCcSup1; else return ""; }
        }
        /// <summary>
        /// Despite the Is prefix, this is a string, not a bool. Code testing it compares strings
        /// and must treat the "" returned for a missing token as a case of its own.
        /// </summary>
        public static string IsDMY
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).IsDMY = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).IsDMY; else return ""; }
        }
        public static string IsCertSup
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).IsCertSup = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).IsCertSup; else return ""; }
        }
        public static string KeepDetails
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).KeepDetails = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).KeepDetails; else return ""; }
        }
        /// <summary>
        /// LastApprField and LastApprValue are stored independently. Nothing here keeps them in
        /// step, so a caller that reads them as a pair must update both itself.
        /// </summary>
        public static string LastApprField
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LastApprField = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LastApprField; else return ""; }
        }
        public static string LastApprValue
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LastApprValue = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LastApprValue; else return ""; }
        }
        /// <summary>
        /// LBL1stSupText through LBL5thSupText each map to their own token member, with no indexed
        /// accessor. Code that picks one by position must branch among them by name.
        /// </summary>
        public static string LBL1stSupText
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LBL1stSupText = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LBL1stSupText; else return ""; }
        }
        public static string LBL2ndSupText
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LBL2ndSupText = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LBL2ndSupText; else return ""; }
        }
        public static string LBL3rdSupText
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LBL3rdSupText = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LBL3rdSupText; else return ""; }
        }
        public static string LBL4thSupText
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LBL4thSupText = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LBL4thSupText; else return ""; }
        }
        public static string LBL5thSupText
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LBL5thSupText = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LBL5thSupText; else return ""; }
        }
        /// <summary>
        /// These values last only as long as the session's token does. When the session expires or
        /// the entry is removed, every property reads "" and raises no error.
        /// </summary>
        public static string LBLAuthText
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LBLAuthText = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LBLAuthText; else return ""; }
        }
        public static string LblDeptText
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LblDeptText = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LblDeptText; else return ""; }
        }
        public static string LblEntInfo
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LblEntInfo = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LblEntInfo; else return ""; }
        }
        public static string LblLvPolicy
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LblLvPolicy = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LblLvPolicy; else return ""; }
        }
        public static string LblLvTakeRpt
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LblLvTakeRpt = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LblLvTakeRpt; else return ""; }
        }
        public static string LblLvViewHead
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LblLvViewHead = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LblLvViewHead; else return ""; }
        }
        public static string LblReasonText
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LblReasonText = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LblReasonText; else return ""; }
        }
        public static string LBLRefNoText
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LBLRefNoText = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LBLRefNoText; else return ""; }
        }
        /// <summary>
        /// A read-then-write sequence, such as appending to this value, works only while the token
        /// exists. With no token, the read gives "" and the write is dropped, so the append has no
        /// effect.
        /// </summary>
        public static string LeaveLog
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LeaveLog = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LeaveLog; else return ""; }
        }
        /// <summary>
        /// Every member here is static, so no ELeaveSession instance is needed, and this partial
        /// declaration holds no fields. All state sits in the session's token.
        /// </summary>
        public static string LeaveMethod
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LeaveMethod = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LeaveMethod; else return ""; }
        }
        /// <summary>
        /// LimitHalfDay, LimitHalfDayCd and LimitHalfDayMsg are three independent members. Changing
        /// one through these setters leaves the other two as they were.
        /// </summary>
        public static string LimitHalfDay
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LimitHalfDay = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LimitHalfDay; else return ""; }
        }
        public static string LimitHalfDayCd
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LimitHalfDayCd = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LimitHalfDayCd; else return ""; }
        }
        public static string LimitHalfDayMsg
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LimitHalfDayMsg = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LimitHalfDayMsg; else return ""; }
        }
        /// <summary>
        /// The stored text comes back verbatim. If a caller writes it into a page, any output
        /// encoding is that caller's job, since this accessor does none.
        /// </summary>
        public static string LinkERoster
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LinkERoster = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LinkERoster; else return ""; }
        }
        public static string LinkPGrpSft
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LinkPGrpSft = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LinkPGrpSft; else return ""; }
        }
        /// <summary>
        /// For a value to persist, the token must already be in session when the set runs. Setting
        /// these properties first and storing the token afterward leaves the token without those
        /// values.
        /// </summary>
        public static string LvAppr
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LvAppr = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LvAppr; else return ""; }
        }
        public static string LvCodeAppr
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LvCodeAppr = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LvCodeAppr; else return ""; }
        }
        /// <summary>
        /// Clearing a value by assigning "" keeps reads consistent with the missing-token case.
        /// Assigning null instead makes later reads return null while the token exists.
        /// </summary>
        public static string LvCodeFilter
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LvCodeFilter = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LvCodeFilter; else return ""; }
        }
        /// <summary>
        /// Example: with a token present, setting LvCarryFw to "Y" and then reading it returns "Y".
        /// With the token absent, the same two steps return "".
        /// </summary>
        public static string LvCarryFw
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LvCarryFw = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LvCarryFw; else return ""; }
        }
        public static string LvCodeCc
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LvCodeCc = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LvCodeCc; else return ""; }
        }
        /// <summary>
        /// LvGrpApp, LvGrpAppAll, LvGrpApp2 and LvGrpApp2All are four separate members of the
        /// token. Nothing here derives the All variants from the others, so each must be assigned
        /// on its own.
        /// </summary>
        public static string LvGrpApp
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LvGrpApp = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LvGrpApp; else return ""; }
        }
        public static string LvGrpAppAll
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LvGrpAppAll = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LvGrpAppAll; else return ""; }
        }
        public static string LvGrpApp2
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LvGrpApp2 = value; }
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LvGrpApp2; else return ""; }
        }
        public static string LvGrpApp2All
        {
            set { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LvGrpApp2All = value; }
            // Like every getter in this region, this one never writes to session state, so reading
            // properties cannot create a token. Only code that assigns Session["ELeaveToken"]
            // directly can put one there.
            get { if (System.Web.HttpContext.Current.Session["ELeaveToken"] != null && System.Web.HttpContext.Current.Session["ELeaveToken"].ToString() != "")   return ((ELeaveToken)System.Web.HttpContext.Current.Session["ELeaveToken"]).LvGrpApp2All; else return ""; }
        }
        #endregion
    }
}
