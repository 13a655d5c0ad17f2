/*
 * Exposes the fields of one LoginToken object, kept in the ASP.NET session under a single fixed
 * key, as static string, bool and PayrollEntityProperty properties, so pages can read and write
 * the current user's login data without handling the session themselves. Most properties check
 * that the session entry exists and prints as non-empty, cast it to LoginToken and read or assign
 * the same-named token member directly. They return an empty string, false or null when there is
 * no entry, and drop assignments in that case. A smaller group goes through GetString and
 * SetValue, which find the token member by name with reflection, so a name the token lacks reads
 * as an empty string and ignores writes. Nothing is cached in the class: every access goes back to
 * HttpContext.Current.Session, so calls need a live request with session state, and a token must
 * already be stored under SessionName before any setter has an effect.
 */
using System.Web;
using System.Reflection;
using Lorrerex.DbUtil;

namespace Lorrerex.WebUtil
{
    /// <summary>
    /// 用来保存用户数据的类
    /// </summary>
    public class LoginSession
    {
        /// <summary>
        /// Session key shared by every member of this class; all login state lives in the one
        /// LoginToken object stored under it. Because it is protected, a derived class sees the
        /// same key, and changing its value leaves any token already stored under the old key
        /// unreachable through these accessors.
        /// </summary>
        protected const string SessionName = "LoginToken";
        #region [Session属性值]
        /// <summary>
        /// Unlike most properties below, this one goes through GetString and SetValue, so the token
        /// member is found by the literal name "IndexNew" at run time. If the token has no such
        /// member, the getter yields an empty string and the setter does nothing, and there is no
        /// compile-time error to catch a mismatch.
        /// </summary>
        public static string IndexNew
        {
            get
            {
                // Example: with a stored token whose IndexNew member holds "1", GetString finds
                // the property by reflection and returns "1"; with no token in session it returns
                // string.Empty.
                return GetString("IndexNew");
            }
            set
            {
                // SetValue also puts the token back under SessionName after assigning, which the
                // direct setters further down never do. The incoming value is always a string, so
                // the token member has to accept a string for the reflective assignment to
                // succeed.
                SetValue("IndexNew", value);
               
            }
        }
        /// <summary>
        /// Read and written by name through the reflection helpers. The literal
        /// "TwoFactorAuthenticated" appears in both accessors, and both copies must match the token
        /// member's name exactly, since a typo turns the getter into a constant empty string and
        /// the setter into a no-op.
        /// </summary>
        public static string TwoFactorAuthenticated
        {
            get { return GetString("TwoFactorAuthenticated"); }
            set { SetValue("TwoFactorAuthenticated", value); }
        }
        /// <summary>
        /// Read-only here: only a getter is defined, so the value can be changed only on the token
        /// object itself, never through this class. GetString converts the member with ToString, so
        /// a non-string member would come back as its text form.
        /// </summary>
        public static string Publish { get { return GetString("Publish"); } }
        /// <summary>
        /// Read-only reflective lookup. A missing token and a missing member both collapse to
        /// string.Empty, so callers cannot tell "no session" from "no such member" by the result
        /// alone.
        /// </summary>
        public static string LoginUserInfo { get { return GetString("LoginUserInfo"); } }
        /// <summary>
        /// Read-only reflective lookup of the member named "LoginPasswordInfo". GetString calls
        /// ToString on whatever the member returns, so whenever a token is present the member must
        /// hold a non-null value, or the read throws NullReferenceException.
        /// </summary>
        public static string LoginPasswordInfo { get { return GetString("LoginPasswordInfo"); } }
        /// <summary>
        /// Reflective read and write. An assignment made before a token is stored in session is
        /// silently dropped by SetValue, so the token has to be placed in session before this is
        /// set.
        /// </summary>
        public static string LoginPage { get { return GetString("LoginPage"); } set { SetValue("LoginPage", value); } }
        /// <summary>
        /// Stored and returned as a string through the reflection helpers. A caller that needs a
        /// number must parse it and should expect "" when no token exists; for example, int.Parse
        /// on that empty result throws FormatException.
        /// </summary>
        public static string OtpRequestTimeout { get { return GetString("OtpRequestTimeout"); } set { SetValue("OtpRequestTimeout", value); } }
        /// <summary>
        /// Reflection-backed string member. Reads and writes are resolved by the literal name on
        /// every call, so each access performs a PropertyInfo lookup on the token's runtime type.
        /// </summary>
        public static string PwdEncryptBtn { get { return GetString("PwdEncryptBtn"); } set { SetValue("PwdEncryptBtn", value); } }
        /// <summary>
        /// First of seven reflection-backed IsProfileAdminOf... properties, each mapping a literal
        /// name to a token member. The result is text, so a flag-like value must be compared as a
        /// string, and "" comes back both before login and when the token lacks the member.
        /// </summary>
        public static string IsProfileAdminOfHris { get { return GetString("IsProfileAdminOfHris"); } set { SetValue("IsProfileAdminOfHris", value); } }
        /// <summary>
        /// Reflective accessor for the token member "IsProfileAdminOfRecruit". Lookup uses the
        /// runtime type of the stored object, so a member that exists only on a LoginToken subclass
        /// is still found.
        /// </summary>
        public static string IsProfileAdminOfRecruit { get { return GetString("IsProfileAdminOfRecruit"); } set { SetValue("IsProfileAdminOfRecruit", value); } }
        /// <summary>
        /// Resolves the member named "IsProfileAdminOfClaim" by reflection. This is a different
        /// name from the direct-access IsProfileAdminOfeClaim further down, and the two read
        /// separate token members.
        /// </summary>
        public static string IsProfileAdminOfClaim { get { return GetString("IsProfileAdminOfClaim"); } set { SetValue("IsProfileAdminOfClaim", value); } }
        /// <summary>
        /// Reflective get/set pair keyed on "IsProfileAdminOfeTransfer". A write before login is
        /// dropped, and after a successful write SetValue re-stores the token under SessionName.
        /// </summary>
        public static string IsProfileAdminOfeTransfer { get { return GetString("IsProfileAdminOfeTransfer"); } set { SetValue("IsProfileAdminOfeTransfer", value); } }
        /// <summary>
        /// Reflection-backed. GetProperty with a plain name is case-sensitive, so the literal
        /// "IsProfileAdminOfCasualLabour" must match the token member's casing and spelling
        /// exactly.
        /// </summary>
        public static string IsProfileAdminOfCasualLabour { get { return GetString("IsProfileAdminOfCasualLabour"); } set { SetValue("IsProfileAdminOfCasualLabour", value); } }
        /// <summary>
        /// Reflective accessor. Both directions short-circuit when the session entry is null or its
        /// ToString() is empty, returning "" or ignoring the value.
        /// </summary>
        public static string IsProfileAdminOfJobSheet { get { return GetString("IsProfileAdminOfJobSheet"); } set { SetValue("IsProfileAdminOfJobSheet", value); } }
        /// <summary>
        /// Last of the reflection-backed admin flags. Like the others, it hands the incoming value
        /// to SetValue unchanged, so null is passed straight through to the token member.
        /// </summary>
        public static string IsProfileAdminOfeTraining { get { return GetString("IsProfileAdminOfeTraining"); } set { SetValue("IsProfileAdminOfeTraining", value); } }
        /// <summary>
        /// Reflection-backed like IndexNew. It is the last such pair before the long run of
        /// properties that cast the session entry and touch the token member directly.
        /// </summary>
        public static string AccessColHide
        {
            get
            {
                return GetString("AccessColHide");
            }
            set
            {
                SetValue("AccessColHide", value);
               
            }
        }
        /// <summary>
        /// First of the direct-access properties. The getter casts the session entry to LoginToken
        /// and returns its AccessUISetup member, so renaming that token member breaks the build
        /// instead of silently reading "" as the reflective properties do.
        /// </summary>
        public static string AccessUISetup
        {
            get
            {
                // The guard treats both a missing entry and an entry whose ToString() is empty as
                // "no login". Only then is the cast attempted, and the cast throws
                // InvalidCastException if the entry holds some other type.
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).AccessUISetup;
                else return "";
            }
            // The setter runs the same guard and otherwise returns without effect, so a write made
            // before login is lost without any error.
            set
            {
                // The assignment changes the token object in place. Unlike SetValue, nothing is
                // written back to the session key afterwards.
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).AccessUISetup = value;
                }
            }
        }
        /// <summary>
        /// Direct pass-through to the token's ADChangePwd. The getter returns the token's value
        /// unchanged and substitutes "" only when no token is stored, never for the member's own
        /// value.
        /// </summary>
        public static string ADChangePwd
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).ADChangePwd;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).ADChangePwd = value;
                }
            }
        }
        /// <summary>
        /// Direct token access. HttpContext.Current and its Session must both be non-null, which
        /// holds only inside a request with session state enabled; otherwise the first guard check
        /// throws NullReferenceException.
        /// </summary>
        public static string ADInterface
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).ADInterface;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).ADInterface = value;
                }
            }
        }
        /// <summary>
        /// Reads and writes the token member of the same name. Each call reads Session[SessionName]
        /// up to three times (two guard checks and the cast), and no value is cached between calls.
        /// </summary>
        public static string AdmDeptView
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).AdmDeptView;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).AdmDeptView = value;
                }
            }
        }
        /// <summary>
        /// Pass-through for the token's AuditTrail string. Because the property is static but
        /// resolves HttpContext.Current, it serves whichever session belongs to the current
        /// request, so the same call returns different values for different users.
        /// </summary>
        public static string AuditTrail
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).AuditTrail;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).AuditTrail = value;
                }
            }
        }
        /// <summary>
        /// Plain forwarding to the token's ApprovalSetup: "" before login and the token's value
        /// after. An assignment before login leaves no trace.
        /// </summary>
        public static string ApprovalSetup
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).ApprovalSetup;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).ApprovalSetup = value;
                }
            }
        }
        /// <summary>
        /// Forwards to the token's AppWebRoot. The text is returned exactly as stored, with no
        /// trimming or separator handling here.
        /// </summary>
        public static string AppWebRoot
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).AppWebRoot;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).AppWebRoot = value;
                }
            }
        }
        /// <summary>
        /// Direct string accessor on the token. Like every direct setter here, it does not validate
        /// the value, so any string, including null or "", is stored.
        /// </summary>
        public static string BatchUpdate
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).BatchUpdate;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).BatchUpdate = value;
                }
            }
        }
        /// <summary>
        /// Mirrors the token's AuthByWinId. WinId further down is a distinct token member with its
        /// own accessor.
        /// </summary>
        public static string AuthByWinId
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).AuthByWinId;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).AuthByWinId = value;
                }
            }
        }
        /// <summary>
        /// Forwards to the token's ChangeEPwd member. The getter and setter each run their own
        /// guard, so if the session entry is removed between a read and a write, the write is
        /// dropped.
        /// </summary>
        public static string ChangeEPwd
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).ChangeEPwd;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).ChangeEPwd = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on the token's ChgPwdLinkCom. The cast in each accessor means a session
        /// entry of another type fails with InvalidCastException instead of falling back to "".
        /// </summary>
        public static string ChgPwdLinkCom
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).ChgPwdLinkCom;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).ChgPwdLinkCom = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for ChgPwdMsg. Nothing here encodes or trims the text, so it comes
        /// back exactly as it was assigned.
        /// </summary>
        public static string ChgPwdMsg
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).ChgPwdMsg;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).ChgPwdMsg = value;
                }
            }
        }
        /// <summary>
        /// Forwards to the token's ChgPwdPrompt. The "" returned before a token is stored cannot be
        /// told apart from a token whose ChgPwdPrompt is itself an empty string.
        /// </summary>
        public static string ChgPwdPrompt
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).ChgPwdPrompt;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).ChgPwdPrompt = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for the token's CmdPrompt. A write changes the one object that every
        /// later read in the same session resolves, since all accessors go through the same session
        /// entry.
        /// </summary>
        public static string CmdPrompt
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).CmdPrompt;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).CmdPrompt = value;
                }
            }
        }
        /// <summary>
        /// Forwards to the token's Company. CompanyCode, OCompany, LogCompany and SwitchCompany are
        /// separate token members with their own accessors, and setting one here does not touch the
        /// others.
        /// </summary>
        public static string Company
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).Company;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).Company = value;
                }
            }
        }
        /// <summary>
        /// Reads and writes the token's CompanyCode directly. With no token in session the getter
        /// gives "", so any comparison against a real code fails before login.
        /// </summary>
        public static string CompanyCode
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).CompanyCode;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).CompanyCode = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for ComplexPwd. It is held as a string, and this class does not
        /// interpret it.
        /// </summary>
        public static string ComplexPwd
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).ComplexPwd;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).ComplexPwd = value;
                }
            }
        }
        /// <summary>
        /// Direct string accessor for the token's CoVersion. It is returned exactly as stored, and
        /// no parsing happens here.
        /// </summary>
        public static string CoVersion
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).CoVersion;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).CoVersion = value;
                }
            }
        }
        /// <summary>
        /// Forwards to the token's CrossDatabase. The guard-then-cast pattern repeats here and in
        /// nearly every property below, so a change to how the token is stored would have to be
        /// made in each accessor.
        /// </summary>
        public static string CrossDatabase
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).CrossDatabase;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).CrossDatabase = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for CrossEApplication. EApplication further down maps to a different
        /// token member.
        /// </summary>
        public static string CrossEApplication
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).CrossEApplication;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).CrossEApplication = value;
                }
            }
        }
        /// <summary>
        /// Forwards to the token's CurrentEmpNo. EmpNo and LogEmpNo have their own accessors, and
        /// an assignment here leaves them as they were.
        /// </summary>
        public static string CurrentEmpNo
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).CurrentEmpNo;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).CurrentEmpNo = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for Cycle, held as text. A caller that treats it as a number must
        /// parse it and handle the "" returned before login.
        /// </summary>
        public static string Cycle
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).Cycle;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).Cycle = value;
                }
            }
        }
        /// <summary>
        /// Forwards to the token's DateFormat string. DateFormatEval, next, is read-only here, and
        /// nothing in this class keeps the two consistent.
        /// </summary>
        public static string DateFormat
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).DateFormat;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).DateFormat = value;
                }
            }
        }
        /// <summary>
        /// Getter only. This class gives no way to assign DateFormatEval, so any change has to be
        /// made on the token object itself, for example through the LoginToken property.
        /// </summary>
        public static string DateFormatEval
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).DateFormatEval;
                else return "";
            }
        }
        /// <summary>
        /// Direct accessor for the token's DateOrder. It returns "" before login, so code that
        /// depends on it sees no value until a token is stored.
        /// </summary>
        public static string DateOrder
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).DateOrder;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).DateOrder = value;
                }
            }
        }
        /// <summary>
        /// Forwards to the token's DateType. Like the other date-related members, it is plain text
        /// with no validation on set.
        /// </summary>
        public static string DateType
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).DateType;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).DateType = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for the token's DefaultPwd. The value passes through the session object
        /// unchanged, with no transformation in either direction.
        /// </summary>
        public static string DefaultPwd
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).DefaultPwd;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).DefaultPwd = value;
                }
            }
        }
        /// <summary>
        /// Forwards to the token's Dept2MapField, which is distinct from DeptMapField below; each
        /// has its own guard and cast.
        /// </summary>
        public static string Dept2MapField
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).Dept2MapField;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).Dept2MapField = value;
                }
            }
        }
        /// <summary>
        /// Direct token pass-through for DeptMapDesc. The Dept... mapping members are independent
        /// accessors, and nothing here checks that they are set together.
        /// </summary>
        public static string DeptMapDesc
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).DeptMapDesc;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).DeptMapDesc = value;
                }
            }
        }
        /// <summary>
        /// Reads and writes the token's DeptMapField. An assignment before login is discarded
        /// without any signal to the caller.
        /// </summary>
        public static string DeptMapField
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).DeptMapField;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).DeptMapField = value;
                }
            }
        }
        /// <summary>
        /// Forwards to DeptMapKey on the token. The Sect... members further down follow the same
        /// layout with their own accessors.
        /// </summary>
        public static string DeptMapKey
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).DeptMapKey;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).DeptMapKey = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for the token's Domain string. When no token exists the getter returns
        /// "", not null.
        /// </summary>
        public static string Domain
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).Domain;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).Domain = value;
                }
            }
        }
        /// <summary>
        /// Forwards to the token's Domain2, a separate member from Domain. The two are read and
        /// written independently.
        /// </summary>
        public static string Domain2
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).Domain2;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).Domain2 = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on the token's EApplication. Reads before login yield "", and writes
        /// before login are dropped.
        /// </summary>
        public static string EApplication
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).EApplication;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).EApplication = value;
                }
            }
        }
        /// <summary>
        /// First of the E...Access accessors. Each forwards to the same-named token member, holds
        /// text rather than a bool, and returns "" when no token is present.
        /// </summary>
        public static string EAppraisalAccess
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).EAppraisalAccess;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).EAppraisalAccess = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for EAttendanceAccess. Because the getter returns "" before login,
        /// any equality test against a non-empty value fails until a token is stored.
        /// </summary>
        public static string EAttendanceAccess
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).EAttendanceAccess;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).EAttendanceAccess = value;
                }
            }
        }
        /// <summary>
        /// Forwards to EBookingAccess. The guard calls ToString() on the session entry, so a stored
        /// token whose ToString() yields "" would make this and every other direct accessor behave
        /// as though no one were logged in.
        /// </summary>
        public static string EBookingAccess
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).EBookingAccess;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).EBookingAccess = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for ECasualLaborAccess. The spelling differs from the reflection-backed
        /// IsProfileAdminOfCasualLabour above, and the two names map to different members.
        /// </summary>
        public static string ECasualLaborAccess
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).ECasualLaborAccess;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).ECasualLaborAccess = value;
                }
            }
        }
        /// <summary>
        /// Reads and writes the token's ECrewAccess. Like the other Access members, it has no
        /// default beyond "" for the no-token case.
        /// </summary>
        public static string ECrewAccess
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).ECrewAccess;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).ECrewAccess = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for ECertAccess. The setter only changes the object fetched from the
        /// session and does not store it again.
        /// </summary>
        public static string ECertAccess
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).ECertAccess;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).ECertAccess = value;
                }
            }
        }
        /// <summary>
        /// Forwards to the token's EHRAccess. HrisAccess further down is a separate member with its
        /// own accessor.
        /// </summary>
        public static string EHRAccess
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).EHRAccess;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).EHRAccess = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set for the token's EIrasAccess. An InvalidCastException from either accessor
        /// means the session key holds an object that is not a LoginToken.
        /// </summary>
        public static string EIrasAccess
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).EIrasAccess;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).EIrasAccess = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for EJobAccess. Like its siblings, it returns the stored text
        /// unchanged.
        /// </summary>
        public static string EJobAccess
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).EJobAccess;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).EJobAccess = value;
                }
            }
        }
        /// <summary>
        /// Forwards to ELeaveAccess on the token. RuneLeave and RunLeave further down are separate
        /// members.
        /// </summary>
        public static string ELeaveAccess
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).ELeaveAccess;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).ELeaveAccess = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for the token's EmpAlias. ShowEmpAlias further down is a separate
        /// member, and this class does not tie the two together.
        /// </summary>
        public static string EmpAlias
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).EmpAlias;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).EmpAlias = value;
                }
            }
        }
        /// <summary>
        /// Forwards to EmpCategory. The Emp... members that follow each read one token member and
        /// share no state besides the session entry.
        /// </summary>
        public static string EmpCategory
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).EmpCategory;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).EmpCategory = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on EmpCostCentre. It returns "" before login, and writes made then are
        /// dropped.
        /// </summary>
        public static string EmpCostCentre
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).EmpCostCentre;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).EmpCostCentre = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for EmpDepartment, which is a different member from ShowEmpDept
        /// below.
        /// </summary>
        public static string EmpDepartment
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).EmpDepartment;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).EmpDepartment = value;
                }
            }
        }
        /// <summary>
        /// Reads and writes the token's EmpDetailsSearch directly. A write made before a token
        /// exists is ignored.
        /// </summary>
        public static string EmpDetailsSearch
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).EmpDetailsSearch;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).EmpDetailsSearch = value;
                }
            }
        }
        /// <summary>
        /// Forwards to the token's EmpDivision. The value is returned exactly as stored.
        /// </summary>
        public static string EmpDivision
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).EmpDivision;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).EmpDivision = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for EmpEmail. No format check is made on set, so any string is accepted.
        /// </summary>
        public static string EmpEmail
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).EmpEmail;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).EmpEmail = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for EmpGroup. GroupID and MainGroupId are separate members with their
        /// own accessors.
        /// </summary>
        public static string EmpGroup
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).EmpGroup;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).EmpGroup = value;
                }
            }
        }
        /// <summary>
        /// Forwards to EmpHiredDate, held as a string rather than a DateTime. Parsing, and the
        /// choice of format, are left to the caller, and "" comes back before login.
        /// </summary>
        public static string EmpHiredDate
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).EmpHiredDate;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).EmpHiredDate = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on the token's EmpName, with "" before login.
        /// </summary>
        public static string EmpName
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).EmpName;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).EmpName = value;
                }
            }
        }
        /// <summary>
        /// Forwards to EmpNo on the token. CurrentEmpNo and LogEmpNo are separate members, so code
        /// that reads one does not see changes made here through another.
        /// </summary>
        public static string EmpNo
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).EmpNo;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).EmpNo = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for EmpOccupation, which is distinct from ShowEmpOccup below.
        /// </summary>
        public static string EmpOccupation
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).EmpOccupation;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).EmpOccupation = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for EmpSection. It is independent of the Sect... mapping members further
        /// down.
        /// </summary>
        public static string EmpSection
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).EmpSection;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).EmpSection = value;
                }
            }
        }
        /// <summary>
        /// Forwards to EmpSupGrp. It is plain text with no validation on set.
        /// </summary>
        public static string EmpSupGrp
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).EmpSupGrp;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).EmpSupGrp = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on the token's Enterprise member, with the usual "" fallback and dropped
        /// writes when no token exists.
        /// </summary>
        public static string Enterprise
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).Enterprise;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).Enterprise = value;
                }
            }
        }
        /// <summary>
        /// Forwards to EPayrollAccess. Like the other Access members, it is text and is never
        /// converted here.
        /// </summary>
        public static string EPayrollAccess
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).EPayrollAccess;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).EPayrollAccess = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for EPaySlipAccess. RunCGIePaySlip and RunePaySlip are separate
        /// members.
        /// </summary>
        public static string EPaySlipAccess
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).EPaySlipAccess;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).EPaySlipAccess = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for ERecruitAccess, with "" before login.
        /// </summary>
        public static string ERecruitAccess
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).ERecruitAccess;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).ERecruitAccess = value;
                }
            }
        }
        /// <summary>
        /// Forwards to ESharingAccess. RuneSharing below is a separate member.
        /// </summary>
        public static string ESharingAccess
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).ESharingAccess;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).ESharingAccess = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on ETimeSheetAccess, which is distinct from TimeSheetAccess that follows;
        /// the two names map to different token members.
        /// </summary>
        public static string ETimeSheetAccess
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).ETimeSheetAccess;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).ETimeSheetAccess = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for ETrainingAccess. The reflection-backed IsProfileAdminOfeTraining
        /// above resolves a different member.
        /// </summary>
        public static string ETrainingAccess
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).ETrainingAccess;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).ETrainingAccess = value;
                }
            }
        }
        /// <summary>
        /// Forwards to TimeSheetAccess, not ETimeSheetAccess. In the same way, the four
        /// ...OfTimeSheet properties that follow differ from the ...OfeTimeSheet ones further down.
        /// </summary>
        public static string TimeSheetAccess
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).TimeSheetAccess;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).TimeSheetAccess = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for IsHROfTimeSheet. IsHROfeTimeSheet below is a separate token member.
        /// </summary>
        public static string IsHROfTimeSheet
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsHROfTimeSheet;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsHROfTimeSheet = value;
                }
            }
        }
        /// <summary>
        /// Forwards to IsUserAdminOfTimeSheet, which is separate from IsUserAdminOfeTimeSheet
        /// further down.
        /// </summary>
        public static string IsUserAdminOfTimeSheet
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsUserAdminOfTimeSheet;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsUserAdminOfTimeSheet = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for IsSupOfTimeSheet, which is distinct from IsSupOfeTimeSheet.
        /// </summary>
        public static string IsSupOfTimeSheet
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsSupOfTimeSheet;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsSupOfTimeSheet = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on IsEntryOfTimeSheet, which is distinct from IsEntryOfeTimeSheet.
        /// </summary>
        public static string IsEntryOfTimeSheet
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsEntryOfTimeSheet;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsEntryOfTimeSheet = value;
                }
            }
        }
        /// <summary>
        /// Forwards to HrisAccess. RunHris and the reflection-backed IsProfileAdminOfHris are
        /// separate members.
        /// </summary>
        public static string HrisAccess
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).HrisAccess;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).HrisAccess = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for ExitText. The text is returned unmodified.
        /// </summary>
        public static string ExitText
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).ExitText;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).ExitText = value;
                }
            }
        }
        /// <summary>
        /// Forwards to the token's GoTo. Nothing here acts on the value; it is only stored and
        /// returned.
        /// </summary>
        public static string GoTo
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).GoTo;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).GoTo = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on GreetingMsg, with "" before login and writes ignored until a token
        /// exists.
        /// </summary>
        public static string GreetingMsg
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).GreetingMsg;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).GreetingMsg = value;
                }
            }
        }
        /// <summary>
        /// Forwards to GroupID. MainGroupId is a separate member whose name differs in more than
        /// case.
        /// </summary>
        public static string GroupID
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).GroupID;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).GroupID = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for HexPwdEncrypt. This class only stores the text and performs no
        /// encoding.
        /// </summary>
        public static string HexPwdEncrypt
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).HexPwdEncrypt;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).HexPwdEncrypt = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for HgtPendingEmp, which is separate from HgtPendingSubEmp.
        /// </summary>
        public static string HgtPendingEmp
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).HgtPendingEmp;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).HgtPendingEmp = value;
                }
            }
        }
        /// <summary>
        /// Forwards to HgtPendingSubEmp. Writes before login are dropped.
        /// </summary>
        public static string HgtPendingSubEmp
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).HgtPendingSubEmp;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).HgtPendingSubEmp = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on HidCrossCom. The value is returned as stored.
        /// </summary>
        public static string HidCrossCom
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).HidCrossCom;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).HidCrossCom = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for HidResetPwd, with "" before login.
        /// </summary>
        public static string HidResetPwd
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).HidResetPwd;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).HidResetPwd = value;
                }
            }
        }
        /// <summary>
        /// Forwards to IndexPage. The reflection-backed IndexNew at the top is a separate member.
        /// </summary>
        public static string IndexPage
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IndexPage;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IndexPage = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for IndirectView. It is a text value with no conversion.
        /// </summary>
        public static string IndirectView
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IndirectView;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IndirectView = value;
                }
            }
        }
        /// <summary>
        /// Forwards to IsAssignSup. Despite the Is prefix it is a string, so "" and whatever text
        /// was stored are the only possible results.
        /// </summary>
        public static string IsAssignSup
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsAssignSup;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsAssignSup = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on IsAuthenticateFromPortal. It is a string, unlike the bool properties
        /// IsCustomLoginSucceeded and IsMasterUser at the end.
        /// </summary>
        public static string IsAuthenticateFromPortal
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsAuthenticateFromPortal;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsAuthenticateFromPortal = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for IsAuthoriser, with "" before login.
        /// </summary>
        public static string IsAuthoriser
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsAuthoriser;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsAuthoriser = value;
                }
            }
        }
        /// <summary>
        /// Forwards to IsCoverDutyOfficer. No default other than "" is applied.
        /// </summary>
        public static string IsCoverDutyOfficer
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsCoverDutyOfficer;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsCoverDutyOfficer = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for IsEntry. The IsEntryOf... members below are separate token members.
        /// </summary>
        public static string IsEntry
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsEntry;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsEntry = value;
                }
            }
        }
        /// <summary>
        /// Forwards to IsEntryOfeAttendance. It is a string result, and an assignment before login
        /// is lost.
        /// </summary>
        public static string IsEntryOfeAttendance
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsEntryOfeAttendance;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsEntryOfeAttendance = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for IsEntryOfeTimeSheet, which is distinct from IsEntryOfTimeSheet
        /// above.
        /// </summary>
        public static string IsEntryOfeTimeSheet
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsEntryOfeTimeSheet;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsEntryOfeTimeSheet = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on IsEntryOfficerOfeTransfer. Its name differs from the reflection-backed
        /// IsProfileAdminOfeTransfer, and the two map to different members.
        /// </summary>
        public static string IsEntryOfficerOfeTransfer
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsEntryOfficerOfeTransfer;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsEntryOfficerOfeTransfer = value;
                }
            }
        }
        /// <summary>
        /// Forwards to IsEntryQuery, with "" before login.
        /// </summary>
        public static string IsEntryQuery
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsEntryQuery;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsEntryQuery = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for IsHR. The IsHROf... members that follow are separate, and nothing
        /// here derives one from another.
        /// </summary>
        public static string IsHR
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsHR;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsHR = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for IsHROfeAppraisal. The value is returned as stored.
        /// </summary>
        public static string IsHROfeAppraisal
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsHROfeAppraisal;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsHROfeAppraisal = value;
                }
            }
        }
        /// <summary>
        /// Forwards to IsHROfeAttendance. Writes before login are ignored.
        /// </summary>
        public static string IsHROfeAttendance
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsHROfeAttendance;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsHROfeAttendance = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on IsHROfeHR. It is text, not a bool.
        /// </summary>
        public static string IsHROfeHR
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsHROfeHR;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsHROfeHR = value;
                }
            }
        }
        /// <summary>
        /// Forwards to IsHROfeTimeSheet, which is distinct from IsHROfTimeSheet above.
        /// </summary>
        public static string IsHROfeTimeSheet
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsHROfeTimeSheet;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsHROfeTimeSheet = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for IsHROfeTraining, with "" before login.
        /// </summary>
        public static string IsHROfeTraining
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsHROfeTraining;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsHROfeTraining = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for IsHRSelSup. The getter and setter each repeat the session guard.
        /// </summary>
        public static string IsHRSelSup
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsHRSelSup;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsHRSelSup = value;
                }
            }
        }
        /// <summary>
        /// Forwards to IsLeaveSup. It is a string, with "" when no token is stored.
        /// </summary>
        public static string IsLeaveSup
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsLeaveSup;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsLeaveSup = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on IsPayrollSup, with the value returned unchanged.
        /// </summary>
        public static string IsPayrollSup
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsPayrollSup;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsPayrollSup = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for IsProfileAdmin. The IsProfileAdminOf... variants above use
        /// reflection, while the IsProfileAdminOfe... variants below use direct access.
        /// </summary>
        public static string IsProfileAdmin
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsProfileAdmin;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsProfileAdmin = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for IsProfileAdminOfeClaim. It reads a different member from the
        /// reflection-backed IsProfileAdminOfClaim near the top.
        /// </summary>
        public static string IsProfileAdminOfeClaim
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsProfileAdminOfeClaim;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsProfileAdminOfeClaim = value;
                }
            }
        }
        /// <summary>
        /// Forwards to IsProfileAdminOfeHR, with "" before login.
        /// </summary>
        public static string IsProfileAdminOfeHR
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsProfileAdminOfeHR;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsProfileAdminOfeHR = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on IsProfileAdminOfTimeSheet. Writes before login are dropped.
        /// </summary>
        public static string IsProfileAdminOfTimeSheet
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsProfileAdminOfTimeSheet;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsProfileAdminOfTimeSheet = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for IsProfileAdminOfAllocation. RunAllocation further down is a
        /// separate member.
        /// </summary>
        public static string IsProfileAdminOfAllocation
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsProfileAdminOfAllocation;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsProfileAdminOfAllocation = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for IsRijndaelP. It is stored as text, and nothing here acts on it.
        /// </summary>
        public static string IsRijndaelP
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsRijndaelP;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsRijndaelP = value;
                }
            }
        }
        /// <summary>
        /// Forwards to IsSA. It is a string, so only "" or the stored text can be returned.
        /// </summary>
        public static string IsSA
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsSA;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsSA = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on IsSelfSupOfeAppraisal, with "" before login.
        /// </summary>
        public static string IsSelfSupOfeAppraisal
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsSelfSupOfeAppraisal;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsSelfSupOfeAppraisal = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for IsSelfSupOfeHR, which is distinct from IsSupOfeHR below.
        /// </summary>
        public static string IsSelfSupOfeHR
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsSelfSupOfeHR;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsSelfSupOfeHR = value;
                }
            }
        }
        /// <summary>
        /// Forwards to IsSup. The IsSupOf... members that follow are separate token members.
        /// </summary>
        public static string IsSup
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsSup;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsSup = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for IsSupOfeAppraisal. Writes before login are lost.
        /// </summary>
        public static string IsSupOfeAppraisal
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsSupOfeAppraisal;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsSupOfeAppraisal = value;
                }
            }
        }
        /// <summary>
        /// Forwards to IsSupOfeAttendance. The value is returned as stored.
        /// </summary>
        public static string IsSupOfeAttendance
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsSupOfeAttendance;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsSupOfeAttendance = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for IsSupOfeHR, with "" before login.
        /// </summary>
        public static string IsSupOfeHR
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsSupOfeHR;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsSupOfeHR = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on IsSupOfeRecruit. It is text, not a bool.
        /// </summary>
        public static string IsSupOfeRecruit
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsSupOfeRecruit;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsSupOfeRecruit = value;
                }
            }
        }
        /// <summary>
        /// Forwards to IsSupOfeTraining. An entry of the wrong type throws InvalidCastException.
        /// </summary>
        public static string IsSupOfeTraining
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsSupOfeTraining;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsSupOfeTraining = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for IsSupOfeTimeSheet, which is separate from IsSupOfTimeSheet above.
        /// </summary>
        public static string IsSupOfeTimeSheet
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsSupOfeTimeSheet;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsSupOfeTimeSheet = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for IsSupOfeTransfer, with "" before login.
        /// </summary>
        public static string IsSupOfeTransfer
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsSupOfeTransfer;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsSupOfeTransfer = value;
                }
            }
        }
        /// <summary>
        /// Forwards to IsSwapSup. Writes are ignored when no token is stored.
        /// </summary>
        public static string IsSwapSup
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsSwapSup;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsSwapSup = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on IsUserAdmin. The IsUserAdminOf... members are separate.
        /// </summary>
        public static string IsUserAdmin
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsUserAdmin;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsUserAdmin = value;
                }
            }
        }
        /// <summary>
        /// Forwards to IsUserAdminOfeAttendance, with "" before login.
        /// </summary>
        public static string IsUserAdminOfeAttendance
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsUserAdminOfeAttendance;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsUserAdminOfeAttendance = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for IsUserAdminOfeTimeSheet, which is distinct from
        /// IsUserAdminOfTimeSheet above.
        /// </summary>
        public static string IsUserAdminOfeTimeSheet
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsUserAdminOfeTimeSheet;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsUserAdminOfeTimeSheet = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for LastChangePwd, held as text. Any date arithmetic on it needs parsing
        /// by the caller, and "" comes back before login.
        /// </summary>
        public static string LastChangePwd
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).LastChangePwd;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).LastChangePwd = value;
                }
            }
        }
        /// <summary>
        /// Forwards to LastLoginDateTime as a string. ShowLastLogin further down is a separate
        /// member.
        /// </summary>
        public static string LastLoginDateTime
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).LastLoginDateTime;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).LastLoginDateTime = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on LeftFrameWidth, held as a string. A numeric use must parse it; for
        /// example, int.Parse works on a stored "200" but throws FormatException on the "" returned
        /// when no token exists.
        /// </summary>
        public static string LeftFrameWidth
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).LeftFrameWidth;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).LeftFrameWidth = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for LogCategory. The Log... members that follow each map to their own
        /// token member.
        /// </summary>
        public static string LogCategory
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).LogCategory;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).LogCategory = value;
                }
            }
        }
        /// <summary>
        /// Forwards to LogCompany, which is separate from Company and OCompany.
        /// </summary>
        public static string LogCompany
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).LogCompany;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).LogCompany = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for LogDateTime, which is text, not a DateTime; parsing is left to the
        /// caller.
        /// </summary>
        public static string LogDateTime
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).LogDateTime;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).LogDateTime = value;
                }
            }
        }
        /// <summary>
        /// Forwards to LogEmpNo, which is separate from EmpNo and CurrentEmpNo.
        /// </summary>
        public static string LogEmpNo
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).LogEmpNo;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).LogEmpNo = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on LoginDate, held as a string, with "" before login.
        /// </summary>
        public static string LoginDate
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).LoginDate;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).LoginDate = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for LoginGraceDay. It is stored as text, so a count needs parsing,
        /// and "" must be handled before login.
        /// </summary>
        public static string LoginGraceDay
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).LoginGraceDay;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).LoginGraceDay = value;
                }
            }
        }
        /// <summary>
        /// Forwards to LogoutMsg. The text is returned exactly as stored.
        /// </summary>
        public static string LogoutMsg
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).LogoutMsg;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).LogoutMsg = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for LogoutURL. No URL checks are made on set.
        /// </summary>
        public static string LogoutURL
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).LogoutURL;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).LogoutURL = value;
                }
            }
        }
        /// <summary>
        /// Forwards to MailSender. It is stored independently of the SMTP... members below.
        /// </summary>
        public static string MailSender
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).MailSender;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).MailSender = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for MainGroupId, which is separate from GroupID.
        /// </summary>
        public static string MainGroupId
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).MainGroupId;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).MainGroupId = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on MenuText, with "" before login.
        /// </summary>
        public static string MenuText
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).MenuText;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).MenuText = value;
                }
            }
        }
        /// <summary>
        /// Forwards to Module. Writes before login are dropped.
        /// </summary>
        public static string Module
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).Module;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).Module = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for Month, held as text. A caller that needs a number parses it and
        /// handles "".
        /// </summary>
        public static string Month
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).Month;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).Month = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for NeedChangePwd. It is separate from NoChangePwd, and nothing here
        /// keeps the two consistent.
        /// </summary>
        public static string NeedChangePwd
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).NeedChangePwd;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).NeedChangePwd = value;
                }
            }
        }
        /// <summary>
        /// Forwards to NoChangePwd, with "" before login.
        /// </summary>
        public static string NoChangePwd
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).NoChangePwd;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).NoChangePwd = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on NoRedirect. It is a string value, stored as given.
        /// </summary>
        public static string NoRedirect
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).NoRedirect;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).NoRedirect = value;
                }
            }
        }
        /// <summary>
        /// Forwards to OCompany. Company, LogCompany and SwitchCompany are separate members.
        /// </summary>
        public static string OCompany
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).OCompany;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).OCompany = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for OldLogin. The value is returned unchanged.
        /// </summary>
        public static string OldLogin
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).OldLogin;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).OldLogin = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for OrgChartHeight, held as a string. For example, a stored "600" parses
        /// to 600, but the "" returned before login does not parse.
        /// </summary>
        public static string OrgChartHeight
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).OrgChartHeight;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).OrgChartHeight = value;
                }
            }
        }
        /// <summary>
        /// Forwards to OrgChartJobSummary. It is plain text.
        /// </summary>
        public static string OrgChartJobSummary
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).OrgChartJobSummary;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).OrgChartJobSummary = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on OrgChartWidth. Like OrgChartHeight, it is text that needs parsing for
        /// numeric use.
        /// </summary>
        public static string OrgChartWidth
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).OrgChartWidth;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).OrgChartWidth = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor that reads and writes the token member P with the usual guard, ""
        /// fallback and dropped writes.
        /// </summary>
        public static string P
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).P;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).P = value;
                }
            }
        }
        /// <summary>
        /// Forwards to Page. PageSetup and PageSetupLink further down are separate members.
        /// </summary>
        public static string Page
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).Page;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).Page = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for Param, with "" before login.
        /// </summary>
        public static string Param
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).Param;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).Param = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on PayrollLogin. PayrollEntity near the end is a separate, non-string
        /// member.
        /// </summary>
        public static string PayrollLogin
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).PayrollLogin;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).PayrollLogin = value;
                }
            }
        }
        /// <summary>
        /// Forwards to Period, held as text, with "" when no token exists.
        /// </summary>
        public static string Period
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).Period;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).Period = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for PhotoPath. The path is returned as stored, with no combining or
        /// checks here.
        /// </summary>
        public static string PhotoPath
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).PhotoPath;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).PhotoPath = value;
                }
            }
        }
        /// <summary>
        /// Forwards to PhysicalPath. It is separate from AppWebRoot and Root.
        /// </summary>
        public static string PhysicalPath
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).PhysicalPath;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).PhysicalPath = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for ProfileID, which is separate from ProfileName.
        /// </summary>
        public static string ProfileID
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).ProfileID;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).ProfileID = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on ProfileName, with "" before login.
        /// </summary>
        public static string ProfileName
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).ProfileName;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).ProfileName = value;
                }
            }
        }
        /// <summary>
        /// Forwards to PwdChangeDay. It is text, so a numeric comparison needs parsing, and ""
        /// needs handling.
        /// </summary>
        public static string PwdChangeDay
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).PwdChangeDay;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).PwdChangeDay = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for PwdHistory, which is separate from PwdHistoryMsg.
        /// </summary>
        public static string PwdHistory
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).PwdHistory;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).PwdHistory = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for PwdHistoryMsg. The text is returned unchanged.
        /// </summary>
        public static string PwdHistoryMsg
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).PwdHistoryMsg;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).PwdHistoryMsg = value;
                }
            }
        }
        /// <summary>
        /// Forwards to PwdLength, held as a string. For example, a stored "8" must be parsed before
        /// it can be compared with a length, and "" before login does not parse.
        /// </summary>
        public static string PwdLength
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).PwdLength;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).PwdLength = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on PwdLock. Writes before login are dropped.
        /// </summary>
        public static string PwdLock
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).PwdLock;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).PwdLock = value;
                }
            }
        }
        /// <summary>
        /// Forwards to PwdRemindDay, held as text, with "" when no token is stored.
        /// </summary>
        public static string PwdRemindDay
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).PwdRemindDay;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).PwdRemindDay = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for PwdRemindMsg. The value is returned as stored.
        /// </summary>
        public static string PwdRemindMsg
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).PwdRemindMsg;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).PwdRemindMsg = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for QuerySetup. It is a different member from QueryString.
        /// </summary>
        public static string QuerySetup
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).QuerySetup;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).QuerySetup = value;
                }
            }
        }
        /// <summary>
        /// Forwards to the token's QueryString member. It is plain text kept on the token, separate
        /// from the current request's query string.
        /// </summary>
        public static string QueryString
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).QueryString;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).QueryString = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on RandSendPwd, which is separate from SendPwd.
        /// </summary>
        public static string RandSendPwd
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RandSendPwd;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RandSendPwd = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for RijndaelPwdEncrypt. It is separate from IsRijndaelP, and nothing
        /// here performs encryption.
        /// </summary>
        public static string RijndaelPwdEncrypt
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RijndaelPwdEncrypt;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RijndaelPwdEncrypt = value;
                }
            }
        }
        /// <summary>
        /// Forwards to RoleSetup, with "" before login.
        /// </summary>
        public static string RoleSetup
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RoleSetup;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RoleSetup = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for Root. It is separate from AppWebRoot and PhysicalPath.
        /// </summary>
        public static string Root
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).Root;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).Root = value;
                }
            }
        }
        /// <summary>
        /// First of the Run... accessors. Each forwards to the same-named token member as text and
        /// returns "" when no token is present.
        /// </summary>
        public static string RunASPeAppraisal
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RunASPeAppraisal;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RunASPeAppraisal = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on RunASPeBooking. Writes before login are ignored.
        /// </summary>
        public static string RunASPeBooking
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RunASPeBooking;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RunASPeBooking = value;
                }
            }
        }
        /// <summary>
        /// Forwards to RunASPeBulletin. The value is returned as stored.
        /// </summary>
        public static string RunASPeBulletin
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RunASPeBulletin;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RunASPeBulletin = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for RunASPeHR. It is separate from RuneHR and ASPeHRVirtualPath.
        /// </summary>
        public static string RunASPeHR
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RunASPeHR;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RunASPeHR = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for RunASPeTransfer, which is separate from RuneTransfer.
        /// </summary>
        public static string RunASPeTransfer
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RunASPeTransfer;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RunASPeTransfer = value;
                }
            }
        }
        /// <summary>
        /// Forwards to RunCGIeAddress, with "" before login.
        /// </summary>
        public static string RunCGIeAddress
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RunCGIeAddress;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RunCGIeAddress = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on RunCGIeIRAS. It is distinct from RuneIras and EIrasAccess.
        /// </summary>
        public static string RunCGIeIRAS
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RunCGIeIRAS;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RunCGIeIRAS = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for RunCGIePaySlip. It is distinct from RunePaySlip.
        /// </summary>
        public static string RunCGIePaySlip
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RunCGIePaySlip;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RunCGIePaySlip = value;
                }
            }
        }
        /// <summary>
        /// Forwards to RunCGIeTraining, which is separate from RuneTraining.
        /// </summary>
        public static string RunCGIeTraining
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RunCGIeTraining;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RunCGIeTraining = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for RuneAppraisal. It is distinct from RunASPeAppraisal and
        /// RunRPeAppraisal.
        /// </summary>
        public static string RuneAppraisal
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RuneAppraisal;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RuneAppraisal = value;
                }
            }
        }
        /// <summary>
        /// Forwards to RuneAttendance, with "" before login.
        /// </summary>
        public static string RuneAttendance
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RuneAttendance;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RuneAttendance = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on RuneCrew. It is separate from ECrewAccess.
        /// </summary>
        public static string RuneCrew
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RuneCrew;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RuneCrew = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for RuneCert. Writes before login are dropped.
        /// </summary>
        public static string RuneCert
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RuneCert;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RuneCert = value;
                }
            }
        }
        /// <summary>
        /// Forwards to RuneCasualLabor. The value is returned unchanged.
        /// </summary>
        public static string RuneCasualLabor
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RuneCasualLabor;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RuneCasualLabor = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for RuneClaim. It is separate from the claim-related admin flags above.
        /// </summary>
        public static string RuneClaim
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RuneClaim;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RuneClaim = value;
                }
            }
        }
        /// <summary>
        /// Forwards to RuneCustomer, with "" before login.
        /// </summary>
        public static string RuneCustomer
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RuneCustomer;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RuneCustomer = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on RuneDutyRoster. It is plain text.
        /// </summary>
        public static string RuneDutyRoster
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RuneDutyRoster;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RuneDutyRoster = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for RuneEmployee. Writes are ignored without a token.
        /// </summary>
        public static string RuneEmployee
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RuneEmployee;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RuneEmployee = value;
                }
            }
        }
        /// <summary>
        /// Forwards to RuneFAQ. The value is returned as stored.
        /// </summary>
        public static string RuneFAQ
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RuneFAQ;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RuneFAQ = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for RuneHR. It is distinct from RunASPeHR.
        /// </summary>
        public static string RuneHR
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RuneHR;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RuneHR = value;
                }
            }
        }
        /// <summary>
        /// Forwards to RuneInvoice, with "" before login.
        /// </summary>
        public static string RuneInvoice
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RuneInvoice;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RuneInvoice = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on RuneIras. It is separate from RunCGIeIRAS.
        /// </summary>
        public static string RuneIras
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RuneIras;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RuneIras = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for RuneJob, which is separate from EJobAccess.
        /// </summary>
        public static string RuneJob
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RuneJob;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RuneJob = value;
                }
            }
        }
        /// <summary>
        /// Forwards to RuneLeave. It is distinct from RunLeave further down.
        /// </summary>
        public static string RuneLeave
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RuneLeave;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RuneLeave = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for RuneMeal. Writes before login are dropped.
        /// </summary>
        public static string RuneMeal
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RuneMeal;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RuneMeal = value;
                }
            }
        }
        /// <summary>
        /// Forwards to RuneOrgChart. It is separate from the OrgChart... size members.
        /// </summary>
        public static string RuneOrgChart
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RuneOrgChart;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RuneOrgChart = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on RunePayroll, with "" before login.
        /// </summary>
        public static string RunePayroll
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RunePayroll;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RunePayroll = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for RunePaySlip, which is distinct from RunCGIePaySlip.
        /// </summary>
        public static string RunePaySlip
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RunePaySlip;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RunePaySlip = value;
                }
            }
        }
        /// <summary>
        /// Forwards to RuneProject. It is separate from RuneSampleProject.
        /// </summary>
        public static string RuneProject
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RuneProject;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RuneProject = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for RuneRecruit. The value is returned as stored.
        /// </summary>
        public static string RuneRecruit
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RuneRecruit;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RuneRecruit = value;
                }
            }
        }
        /// <summary>
        /// Forwards to RuneSampleProject, with "" before login.
        /// </summary>
        public static string RuneSampleProject
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RuneSampleProject;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RuneSampleProject = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on RuneSharing. It is separate from ESharingAccess.
        /// </summary>
        public static string RuneSharing
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RuneSharing;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RuneSharing = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for RuneTicket. Writes are ignored without a token.
        /// </summary>
        public static string RuneTicket
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RuneTicket;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RuneTicket = value;
                }
            }
        }
        /// <summary>
        /// Forwards to RuneTimeClock. It is plain text.
        /// </summary>
        public static string RuneTimeClock
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RuneTimeClock;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RuneTimeClock = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for RuneTraining. It is distinct from RunCGIeTraining.
        /// </summary>
        public static string RuneTraining
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RuneTraining;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RuneTraining = value;
                }
            }
        }
        /// <summary>
        /// Forwards to RuneUniform, with "" before login.
        /// </summary>
        public static string RuneUniform
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RuneUniform;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RuneUniform = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on RunRPeAppraisal. It is separate from RuneAppraisal and
        /// RunASPeAppraisal.
        /// </summary>
        public static string RunRPeAppraisal
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RunRPeAppraisal;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RunRPeAppraisal = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for RuneTransfer. It is distinct from RunASPeTransfer.
        /// </summary>
        public static string RuneTransfer
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RuneTransfer;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RuneTransfer = value;
                }
            }
        }
        /// <summary>
        /// Forwards to RunTimeSheet. It is separate from TimeSheetAccess and ETimeSheetAccess.
        /// </summary>
        public static string RunTimeSheet
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RunTimeSheet;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RunTimeSheet = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for RunAllocation. Writes before login are dropped.
        /// </summary>
        public static string RunAllocation
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RunAllocation;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RunAllocation = value;
                }
            }
        }
        /// <summary>
        /// Forwards to RunHris, which is separate from HrisAccess.
        /// </summary>
        public static string RunHris
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RunHris;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RunHris = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on RunLeave. It is distinct from RuneLeave above.
        /// </summary>
        public static string RunLeave
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RunLeave;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RunLeave = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for SearchLike. It is stored as given, with no escaping.
        /// </summary>
        public static string SearchLike
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).SearchLike;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).SearchLike = value;
                }
            }
        }
        /// <summary>
        /// Getter only. Like DateFormatEval, AccSetActDep cannot be assigned through this class, so
        /// any change has to be made on the token object itself.
        /// </summary>
        public static string AccSetActDep
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).AccSetActDep;
                else return "";
            }
        }
        /// <summary>
        /// Forwards to SectAccSetup, with "" before login.
        /// </summary>
        public static string SectAccSetup
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).SectAccSetup;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).SectAccSetup = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for SectMapDesc. The Sect... members mirror the Dept... ones above, and
        /// each has its own guard and cast.
        /// </summary>
        public static string SectMapDesc
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).SectMapDesc;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).SectMapDesc = value;
                }
            }
        }
        /// <summary>
        /// Forwards to SectMapField. Nothing here checks that it is set together with SectMapKey.
        /// </summary>
        public static string SectMapField
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).SectMapField;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).SectMapField = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on SectMapKey. Writes before login are lost.
        /// </summary>
        public static string SectMapKey
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).SectMapKey;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).SectMapKey = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for SelectLanguage. The value is returned unchanged.
        /// </summary>
        public static string SelectLanguage
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).SelectLanguage;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).SelectLanguage = value;
                }
            }
        }
        /// <summary>
        /// Forwards to SendPwd, which is separate from RandSendPwd.
        /// </summary>
        public static string SendPwd
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).SendPwd;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).SendPwd = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for ShowEmpAlias. It is independent of EmpAlias.
        /// </summary>
        public static string ShowEmpAlias
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).ShowEmpAlias;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).ShowEmpAlias = value;
                }
            }
        }
        /// <summary>
        /// Forwards to ShowEmpDept. It is separate from EmpDepartment.
        /// </summary>
        public static string ShowEmpDept
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).ShowEmpDept;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).ShowEmpDept = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on ShowEmpOccup, which is separate from EmpOccupation.
        /// </summary>
        public static string ShowEmpOccup
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).ShowEmpOccup;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).ShowEmpOccup = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for ShowLastLogin. It is separate from LastLoginDateTime.
        /// </summary>
        public static string ShowLastLogin
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).ShowLastLogin;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).ShowLastLogin = value;
                }
            }
        }
        /// <summary>
        /// Forwards to ShowLoginCom, with "" before login.
        /// </summary>
        public static string ShowLoginCom
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).ShowLoginCom;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).ShowLoginCom = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for ShowResolution. It is plain text.
        /// </summary>
        public static string ShowResolution
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).ShowResolution;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).ShowResolution = value;
                }
            }
        }
        /// <summary>
        /// First of the SMTP... accessors. Each forwards to its own token member as text, and
        /// nothing here checks that the set is complete or consistent.
        /// </summary>
        public static string SMTPType
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).SMTPType;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).SMTPType = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on SMTPAuth. Writes before login are ignored.
        /// </summary>
        public static string SMTPAuth
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).SMTPAuth;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).SMTPAuth = value;
                }
            }
        }
        /// <summary>
        /// Forwards to SMTPAuthID, which is separate from SMTPAuthName.
        /// </summary>
        public static string SMTPAuthID
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).SMTPAuthID;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).SMTPAuthID = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for SMTPAuthName, with "" before login.
        /// </summary>
        public static string SMTPAuthName
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).SMTPAuthName;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).SMTPAuthName = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for SMTPAuthPwd. The value passes through unchanged in both directions.
        /// </summary>
        public static string SMTPAuthPwd
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).SMTPAuthPwd;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).SMTPAuthPwd = value;
                }
            }
        }
        /// <summary>
        /// Forwards to SMTPPort, held as a string. For example, a stored "25" must be parsed to 25
        /// before numeric use, and the "" returned before login does not parse.
        /// </summary>
        public static string SMTPPort
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).SMTPPort;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).SMTPPort = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on SMTPServer. No host checks are made on set.
        /// </summary>
        public static string SMTPServer
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).SMTPServer;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).SMTPServer = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for SMTPSSL. It is text rather than a bool, so a caller has to
        /// interpret it.
        /// </summary>
        public static string SMTPSSL
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).SMTPSSL;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).SMTPSSL = value;
                }
            }
        }
        /// <summary>
        /// Forwards to SQLUtility, with "" before login.
        /// </summary>
        public static string SQLUtility
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).SQLUtility;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).SQLUtility = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for StopLogout. It is separate from StopLogoutSec.
        /// </summary>
        public static string StopLogout
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).StopLogout;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).StopLogout = value;
                }
            }
        }
        /// <summary>
        /// Forwards to StopLogoutSec, held as text; a seconds count needs parsing, and "" needs
        /// handling.
        /// </summary>
        public static string StopLogoutSec
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).StopLogoutSec;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).StopLogoutSec = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on Style. It is separate from Theme and ThemeEnable.
        /// </summary>
        public static string Style
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).Style;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).Style = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for SummaryList. The value is returned as stored.
        /// </summary>
        public static string SummaryList
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).SummaryList;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).SummaryList = value;
                }
            }
        }
        /// <summary>
        /// Forwards to SwitchApplication. Writes before login are dropped.
        /// </summary>
        public static string SwitchApplication
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).SwitchApplication;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).SwitchApplication = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for SwitchCompany. It is separate from Company and OCompany.
        /// </summary>
        public static string SwitchCompany
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).SwitchCompany;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).SwitchCompany = value;
                }
            }
        }
        /// <summary>
        /// Forwards to Theme, with "" before login.
        /// </summary>
        public static string Theme
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).Theme;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).Theme = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on ThemeEnable. It is a string, and nothing here links it to Theme.
        /// </summary>
        public static string ThemeEnable
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).ThemeEnable;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).ThemeEnable = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for TimeoutKick. The Timeout... members that follow each map to their
        /// own token member.
        /// </summary>
        public static string TimeoutKick
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).TimeoutKick;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).TimeoutKick = value;
                }
            }
        }
        /// <summary>
        /// Forwards to TimeoutLogout. The value is returned unchanged.
        /// </summary>
        public static string TimeoutLogout
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).TimeoutLogout;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).TimeoutLogout = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for TimeoutMin, held as text. For example, a stored "20" has to be
        /// parsed to 20 minutes by the caller, and "" before login does not parse.
        /// </summary>
        public static string TimeoutMin
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).TimeoutMin;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).TimeoutMin = value;
                }
            }
        }
        /// <summary>
        /// Forwards to TimeoutText, with "" before login.
        /// </summary>
        public static string TimeoutText
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).TimeoutText;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).TimeoutText = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on TopLinkExe. The TopLink... members are independent accessors.
        /// </summary>
        public static string TopLinkExe
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).TopLinkExe;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).TopLinkExe = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for TopLinkImg. Writes are ignored without a token.
        /// </summary>
        public static string TopLinkImg
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).TopLinkImg;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).TopLinkImg = value;
                }
            }
        }
        /// <summary>
        /// Forwards to TopLinkUrl. It is stored as given, with no URL checks.
        /// </summary>
        public static string TopLinkUrl
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).TopLinkUrl;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).TopLinkUrl = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for TopMenu. It is separate from MenuText and HighlightMenu.
        /// </summary>
        public static string TopMenu
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).TopMenu;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).TopMenu = value;
                }
            }
        }
        /// <summary>
        /// Forwards to TopMsg, with "" before login.
        /// </summary>
        public static string TopMsg
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).TopMsg;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).TopMsg = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on UploadPwd. The value passes through unchanged.
        /// </summary>
        public static string UploadPwd
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).UploadPwd;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).UploadPwd = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for UserAdmSetup. It is separate from the IsUserAdmin... members.
        /// </summary>
        public static string UserAdmSetup
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).UserAdmSetup;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).UserAdmSetup = value;
                }
            }
        }
        /// <summary>
        /// Forwards to ViewEPwd, which is distinct from ViewPwd.
        /// </summary>
        public static string ViewEPwd
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).ViewEPwd;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).ViewEPwd = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for ViewPwd. It is separate from ViewPwdSort.
        /// </summary>
        public static string ViewPwd
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).ViewPwd;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).ViewPwd = value;
                }
            }
        }
        /// <summary>
        /// Forwards to ViewPwdSort, with "" before login.
        /// </summary>
        public static string ViewPwdSort
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).ViewPwdSort;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).ViewPwdSort = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on VirtualBoss. The value is returned as stored.
        /// </summary>
        public static string VirtualBoss
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).VirtualBoss;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).VirtualBoss = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for WinId. It is separate from AuthByWinId.
        /// </summary>
        public static string WinId
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).WinId;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).WinId = value;
                }
            }
        }
        /// <summary>
        /// Forwards to Year, held as text. A caller needing a number parses it and handles "".
        /// </summary>
        public static string Year
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).Year;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).Year = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for PageSetup, which is separate from Page and PageSetupLink.
        /// </summary>
        public static string PageSetup
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).PageSetup;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).PageSetup = value;
                }
            }
        }
        /// <summary>
        /// Forwards to PageSetupLink. Writes before login are dropped.
        /// </summary>
        public static string PageSetupLink
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).PageSetupLink;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).PageSetupLink = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on PagingPageSize, held as a string. For example, int.Parse on a stored
        /// "20" gives 20, while the "" returned when no token is in session throws FormatException.
        /// </summary>
        public static string PagingPageSize
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).PagingPageSize;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).PagingPageSize = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for DDLDescWithCode. It is a string, and nothing here interprets it.
        /// </summary>
        public static string DDLDescWithCode
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).DDLDescWithCode;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).DDLDescWithCode = value;
                }
            }
        }
        /// <summary>
        /// Forwards to DDLEmptyText. It is returned exactly as stored, so an empty text and "no
        /// token" look the same.
        /// </summary>
        public static string DDLEmptyText
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).DDLEmptyText;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).DDLEmptyText = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for HighlightMenu, with "" before login.
        /// </summary>
        public static string HighlightMenu
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).HighlightMenu;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).HighlightMenu = value;
                }
            }
        }
        /// <summary>
        /// Forwards to EmpBranchCode. It is separate from the other Emp... members.
        /// </summary>
        public static string EmpBranchCode
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).EmpBranchCode;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).EmpBranchCode = value;
                }
            }
        }
        /// <summary>
        /// Direct get/set on RuneCRM. Writes are ignored when no token is stored.
        /// </summary>
        public static string RuneCRM
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).RuneCRM;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).RuneCRM = value;
                }
            }
        }
        /// <summary>
        /// Token pass-through for LeftAutoHide, which is separate from LeftAutoHideSec.
        /// </summary>
        public static string LeftAutoHide
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).LeftAutoHide;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).LeftAutoHide = value;
                }
            }
        }
        /// <summary>
        /// Forwards to LeftAutoHideSec, held as text. A seconds value needs parsing, and "" before
        /// login does not parse.
        /// </summary>
        public static string LeftAutoHideSec
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).LeftAutoHideSec;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).LeftAutoHideSec = value;
                }
            }
        }
        /// <summary>
        /// Direct accessor for IsViewerOfeAppraisal. It is separate from the IsHR/IsSup appraisal
        /// members.
        /// </summary>
        public static string IsViewerOfeAppraisal
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsViewerOfeAppraisal;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsViewerOfeAppraisal = value;
                }
            }
        }
        /// <summary>
        /// Forwards to ASPeHRVirtualPath. The path text is returned as stored, and nothing here
        /// combines it with other paths.
        /// </summary>
        public static string ASPeHRVirtualPath
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).ASPeHRVirtualPath;
                else return "";
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).ASPeHRVirtualPath = value;
                }
            }
        }
        /// <summary>
        /// The only accessor typed as PayrollEntityProperty. It returns null rather than "" when no
        /// token exists, so callers must check for null before using members of the result. The
        /// setter places the given reference on the token.
        /// </summary>
        public static PayrollEntityProperty PayrollEntity
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).PayrollEntity;
                else return null;
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).PayrollEntity = value;
                }
            }
        }
        /// <summary>
        /// Read-only reflective lookup placed after the direct accessors. Like Publish, it can be
        /// changed only on the token object itself.
        /// </summary>
        public static string TabWindow
        {
            get
            {
                return GetString("TabWindow");
            }
        }

        #endregion
        #region [通用方法]
        /// <summary>
        /// Reads a token member by name: it finds the LoginToken in session, looks up a public
        /// property called sKey on the token's runtime type, and returns the value's ToString(). A
        /// missing token or an unknown name gives string.Empty. Example: a bool member holding true
        /// comes back as "True", and a string member holding "abc" as "abc".
        /// </summary>
        public static string GetString(string sKey)
        {
            // Starts as null so that the no-token path falls through to string.Empty below.
            LoginToken tokenLogin = null;
            // Same guard as the direct accessors, but the conversion uses as, so an entry of
            // another type yields null and ends in string.Empty instead of throwing.
            if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                tokenLogin = HttpContext.Current.Session[SessionName] as LoginToken;
            // Null here covers both the missing-entry case and the wrong-type case.
            if (tokenLogin != null)
            {
                // GetProperty with a plain name matches public properties by exact, case-sensitive
                // name, and returns null when nothing matches instead of throwing.
                PropertyInfo p = tokenLogin.GetType().GetProperty(sKey);
                if (p != null)
                {
                    // GetValue with null index arguments reads a non-indexed property. The
                    // following ToString() needs a non-null value, so a member holding null raises
                    // NullReferenceException here.
                    return p.GetValue(tokenLogin, null).ToString();
                }
                else return string.Empty;
            }
            else return string.Empty;
        }
        /// <summary>
        /// Writes a string into the token member named sKey through reflection and then stores the
        /// token back under SessionName. With no usable session entry, or a name the token lacks,
        /// it returns without doing anything.
        /// </summary>
        public static void SetValue(string sKey, string sValue)
        {
            // Same guard as elsewhere. When it fails, the method ends without touching the
            // session.
            if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
            {
                // The next line needs this to be non-null, so an entry of a type other than
                // LoginToken makes that line throw NullReferenceException.
                LoginToken tokenLogin = HttpContext.Current.Session[SessionName] as LoginToken;
                // Same lookup rules as GetString: exact, case-sensitive name on the runtime type.
                PropertyInfo p = tokenLogin.GetType().GetProperty(sKey);
                // An unknown name skips both the assignment and the re-store.
                if (p != null)
                {
                    // The member must be writable and must accept a string; otherwise the
                    // reflective SetValue throws ArgumentException.
                    p.SetValue(tokenLogin, sValue, null);
                    // Stores the same token object under the same key again after the change.
                    HttpContext.Current.Session[SessionName] = tokenLogin;
                }
            }
        }
        /// <summary>
        /// Returns the stored token itself with no guard: a missing entry gives null, and an entry
        /// of another type throws InvalidCastException. Changes made through the returned object
        /// act directly on the token in session, which is also the only route for members that are
        /// read-only here.
        /// </summary>
        public static LoginToken LoginToken
        {
            get
            {
                return (LoginToken)HttpContext.Current.Session[SessionName];
            }
        }
        /// <summary>
        /// true表示自定义Login成功
        /// </summary>
        public static bool IsCustomLoginSucceeded
        {
            // Falls back to false, not "", when no token is stored. The token member is a bool, so
            // GetString on this name would return "True" or "False".
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsCustomLoginSucceeded;
                else return false;
            }
            // Writes are dropped before login, as with the string setters, so this flag can only
            // be raised once a token is in session.
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsCustomLoginSucceeded = value;
                }
            }
        }
        /// <summary>
        /// Bool accessor with the same guard: false when no token exists, and a write before login
        /// has no effect. A caller cannot tell "no session" from a stored false by the result
        /// alone.
        /// </summary>
        public static bool IsMasterUser
        {
            get
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                    return ((LoginToken)HttpContext.Current.Session[SessionName]).IsMasterUser;
                else return false;
            }
            set
            {
                if ((HttpContext.Current.Session[SessionName] != null) && (HttpContext.Current.Session[SessionName].ToString() != ""))
                {
                    ((LoginToken)HttpContext.Current.Session[SessionName]).IsMasterUser = value;
                }
            }
        }
        #endregion
    }
}
