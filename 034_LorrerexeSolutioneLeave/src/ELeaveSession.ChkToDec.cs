/*
 * Exposes fields of the ELeaveToken object stored in ASP.NET session state under the key
 * "ELeaveToken" as static string properties, so pages can read and write per-user settings without
 * touching the session. Each getter looks up the entry, casts it to ELeaveToken and returns the
 * matching field. When no token is stored, or the entry's text form is empty, the getter returns
 * "". Each setter applies the same check and writes into the stored token only when one exists;
 * otherwise the value is dropped. A token must therefore be stored before any setter runs, and
 * every call needs a live request with session state.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using Lorrerex.eSolution.eLeave;
namespace Lorrerex.eSolution.eLeave
{
    public partial class ELeaveSession
    {
        /// <summary>
        /// Reads and writes ChkMaxDay on the session's ELeaveToken. The getter evaluates
        /// HttpContext.Current.Session up to three times, so it must run inside a request whose
        /// session state is available. A null HttpContext.Current or a disabled session throws
        /// NullReferenceException before the guard is reached.
        /// </summary>
        public static string ChkMaxDay
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ChkMaxDay; else return ""; }
            // The write lands only when a token is present. With no token the assignment is
            // ignored and nothing signals the lost value, so the token has to be stored first.
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ChkMaxDay = value; }
        }
        /// <summary>
        /// The session entry is converted with a direct cast. An object under "ELeaveToken" that is
        /// not an ELeaveToken makes both accessors throw InvalidCastException once it passes the
        /// null and empty checks.
        /// </summary>
        public static string ChkMChild
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ChkMChild; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ChkMChild = value; }
        }
        /// <summary>
        /// A token holding null in ChkMPate yields null here, not "". The empty-string fallback
        /// applies only when the token itself is missing, so callers comparing with "" must also
        /// allow for null.
        /// </summary>
        public static string ChkMPate
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ChkMPate; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ChkMPate = value; }
        }
        /// <summary>
        /// The empty check calls ToString() on the stored entry on every access. An entry whose
        /// ToString() returns "" is treated as if no token were stored: the getter returns "" and
        /// the setter does nothing.
        /// </summary>
        public static string ChkNextEnt
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ChkNextEnt; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ChkNextEnt = value; }
        }
        /// <summary>
        /// Static only in how it is called. The value comes from the current user's session, so two
        /// users reading ChkPreEnt at the same time each get their own token's field.
        /// </summary>
        public static string ChkPreEnt
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ChkPreEnt; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ChkPreEnt = value; }
        }
        /// <summary>
        /// Example trace: set ChkSick = "Y" in a request where the token exists, then read ChkSick
        /// later in that request. The setter changed the token object held by the session, so the
        /// read returns "Y".
        /// </summary>
        public static string ChkSick
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ChkSick; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ChkSick = value; }
        }
        /// <summary>
        /// Writing "" here stores an empty string in the token. A later read then returns "", which
        /// cannot be told apart from the result when no token is in the session.
        /// </summary>
        public static string ChkYtdBal
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ChkYtdBal; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ChkYtdBal = value; }
        }
        /// <summary>
        /// The key "ELeaveToken" is written out literally in every accessor of this class. Renaming
        /// the key means changing each occurrence, or some properties will read an entry that is
        /// never stored.
        /// </summary>
        public static string ClearLvMeth
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ClearLvMeth; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ClearLvMeth = value; }
        }
        /// <summary>
        /// After the session is abandoned or expires, the token is gone. This getter then returns
        /// "" and assignments are discarded until a new ELeaveToken is placed under the key.
        /// </summary>
        public static string ClearNPLEnt
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ClearNPLEnt; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ClearNPLEnt = value; }
        }
        /// <summary>
        /// The setter repeats the getter's two guard lookups, then does a third lookup and cast for
        /// the assignment. It is a no-op rather than an error whenever the guard fails.
        /// </summary>
        public static string ClearOILEnt
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ClearOILEnt; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ClearOILEnt = value; }
        }
        /// <summary>
        /// Returns the token's CLType field directly, with no trimming, parsing or default. The
        /// string comes back exactly as the last setter, or the code that built the token, left it.
        /// </summary>
        public static string CLType
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CLType; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CLType = value; }
        }
        /// <summary>
        /// Both accessors redo the session lookup on every call. Code that reads many of these
        /// properties in a row repeats the lookup and cast per property, because no token is
        /// cached.
        /// </summary>
        public static string CLTypeLvCd
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CLTypeLvCd; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CLTypeLvCd = value; }
        }
        /// <summary>
        /// Example: with a token present and CLTypePGrp = "A", assigning "B" replaces it and a read
        /// in the same request gives "B". With no token, assigning "B" and reading back gives "".
        /// </summary>
        public static string CLTypePGrp
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CLTypePGrp; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CLTypePGrp = value; }
        }
        /// <summary>
        /// The guard tests for null before calling ToString(), and &amp;&amp; short-circuits. A
        /// missing entry therefore never reaches ToString() and cannot throw there.
        /// </summary>
        public static string COCalDept
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).COCalDept; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).COCalDept = value; }
        }
        /// <summary>
        /// Assigning null passes straight through to the token when one exists. After that, this
        /// getter returns null instead of the "" seen when the token is absent.
        /// </summary>
        public static string CodeColHide
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CodeColHide; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CodeColHide = value; }
        }
        /// <summary>
        /// The value is a string. A caller that parses it must handle the "" returned when no token
        /// is stored, which int.Parse and decimal.Parse reject with FormatException.
        /// </summary>
        public static string CodeFactor
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CodeFactor; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CodeFactor = value; }
        }
        /// <summary>
        /// Reading never creates a token; the getter only inspects the session. Calling it before
        /// any code has stored a token leaves the session without an "ELeaveToken" entry and
        /// returns "".
        /// </summary>
        public static string COGrouping
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).COGrouping; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).COGrouping = value; }
        }
        /// <summary>
        /// ColAuthText, ColRemarksText and the five ColSup text properties each map to the token
        /// field of the same name. None derives its value from another.
        /// </summary>
        public static string ColAuthText
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ColAuthText; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ColAuthText = value; }
        }
        /// <summary>
        /// Example: if the entry is removed partway through a request, a later read of
        /// ColRemarksText returns "", even though an earlier read in the same request returned
        /// text.
        /// </summary>
        public static string ColRemarksText
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ColRemarksText; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ColRemarksText = value; }
        }
        /// <summary>
        /// Getter and setter share one guard. A read returns "" under exactly the conditions in
        /// which a write is ignored.
        /// </summary>
        public static string ColSup1Text
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ColSup1Text; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ColSup1Text = value; }
        }
        /// <summary>
        /// Assigning here changes only the token's ColSup2Text field; the token's other ColSup
        /// fields keep their values.
        /// </summary>
        public static string ColSup2Text
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ColSup2Text; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ColSup2Text = value; }
        }
        /// <summary>
        /// A setter call in a request without session state throws NullReferenceException at the
        /// first HttpContext.Current.Session access, before the guard can skip the write.
        /// </summary>
        public static string ColSup3Text
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ColSup3Text; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ColSup3Text = value; }
        }
        /// <summary>
        /// Example: reading ColSup4Text with HttpContext.Current set but no "ELeaveToken" entry
        /// takes the else branch and returns the literal "", not null.
        /// </summary>
        public static string ColSup4Text
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ColSup4Text; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ColSup4Text = value; }
        }
        /// <summary>
        /// Assigning the value the field already holds still performs the lookups and the write,
        /// because the setter does not compare old and new values.
        /// </summary>
        public static string ColSup5Text
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ColSup5Text; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ColSup5Text = value; }
        }
        /// <summary>
        /// The property type is string, so the token field read here is a string as well. The
        /// getter returns it without conversion.
        /// </summary>
        public static string CompCategory
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CompCategory; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CompCategory = value; }
        }
        /// <summary>
        /// Reads and writes the token's ComplexPwd string under the same guard. The value is handed
        /// back exactly as held, and as "" when no token is stored.
        /// </summary>
        public static string ComplexPwd
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ComplexPwd; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ComplexPwd = value; }
        }
        /// <summary>
        /// Setting two properties in sequence, such as CompLv and then ConfirmRule, checks the
        /// session once per property. If the token is removed between the two calls, the first
        /// write lands and the second is dropped.
        /// </summary>
        public static string CompLv
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CompLv; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CompLv = value; }
        }
        /// <summary>
        /// Same access pattern as CompLv. Each assignment is independent, so there is no way to set
        /// several token fields as one step through these properties.
        /// </summary>
        public static string ConfirmRule
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ConfirmRule; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ConfirmRule = value; }
        }
        /// <summary>
        /// Example: if a token exists but its ConsEntMth was never assigned, the getter returns
        /// whatever the ELeaveToken holds in that field, possibly null. No default is supplied
        /// here.
        /// </summary>
        public static string ConsEntMth
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ConsEntMth; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ConsEntMth = value; }
        }
        /// <summary>
        /// The getter's else branch is the only source of the "" fallback. Every other path returns
        /// the token's own field value.
        /// </summary>
        public static string CrossComCc
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CrossComCc; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CrossComCc = value; }
        }
        /// <summary>
        /// The cast result is not kept in a local variable. After the guard has already read the
        /// entry twice, the setter casts the session entry again for the assignment.
        /// </summary>
        public static string CrossComCDO
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CrossComCDO; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CrossComCDO = value; }
        }
        /// <summary>
        /// Each CrossCom property reads one token field and consults none of the others. Changing
        /// CrossComSup leaves CrossComCc, CrossComCDO and CrossComView as they were.
        /// </summary>
        public static string CrossComSup
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CrossComSup; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CrossComSup = value; }
        }
        /// <summary>
        /// Returns "" when no token is stored, so a caller that tests this value for a particular
        /// setting sees "no match" for a missing token.
        /// </summary>
        public static string CrossComView
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CrossComView; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CrossComView = value; }
        }
        /// <summary>
        /// CrossYYAlert and CrossYYAlertLv are separate token fields; setting one neither sets nor
        /// clears the other.
        /// </summary>
        public static string CrossYYAlert
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CrossYYAlert; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CrossYYAlert = value; }
        }
        /// <summary>
        /// Example: with a token whose CrossYYAlertLv is "AL", removing the session key makes this
        /// getter return "", and assigning "SL" before a new token is stored has no effect.
        /// </summary>
        public static string CrossYYAlertLv
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CrossYYAlertLv; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CrossYYAlertLv = value; }
        }
        /// <summary>
        /// Passes the token's CrystalRpt string through unchanged. Any interpretation of its
        /// content happens in the caller.
        /// </summary>
        public static string CrystalRpt
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CrystalRpt; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CrystalRpt = value; }
        }
        /// <summary>
        /// The guard and the cast run on every read of CutOffCnclLv, so its value always reflects
        /// the token currently stored under the key at the moment of the call.
        /// </summary>
        public static string CutOffCnclLv
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CutOffCnclLv; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CutOffCnclLv = value; }
        }
        /// <summary>
        /// Replacing the session entry with a different ELeaveToken changes what CycleSetting
        /// returns on the next read, because the token is looked up fresh on each call.
        /// </summary>
        public static string CycleSetting
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CycleSetting; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CycleSetting = value; }
        }
        /// <summary>
        /// DDLCDOByName and DDLSupByName are stored separately, so a caller that needs both reads
        /// each property and goes through the guard twice.
        /// </summary>
        public static string DDLCDOByName
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DDLCDOByName; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DDLCDOByName = value; }
        }
        /// <summary>
        /// Returns the token's DDLEmpInfo text, or "" without a token. An empty result does not
        /// show whether the token was missing or the field was empty.
        /// </summary>
        public static string DDLEmpInfo
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DDLEmpInfo; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DDLEmpInfo = value; }
        }
        /// <summary>
        /// DDLHrInc, DDLHrList, DDLHrMax and DDLHrMin are independent string fields. Nothing here
        /// checks that they are consistent with one another.
        /// </summary>
        public static string DDLHrInc
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DDLHrInc; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DDLHrInc = value; }
        }
        /// <summary>
        /// The setter stores the given string as is, so a caller that needs a particular format
        /// must build it before assigning.
        /// </summary>
        public static string DDLHrList
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DDLHrList; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DDLHrList = value; }
        }
        /// <summary>
        /// Example: assigning DDLHrMax = "18" while a token exists, then reading it in the same
        /// request, returns "18". Without a token the read returns "".
        /// </summary>
        public static string DDLHrMax
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DDLHrMax; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DDLHrMax = value; }
        }
        /// <summary>
        /// DDLHrMin is not compared with DDLHrMax on assignment. A minimum above the maximum is
        /// kept exactly as given.
        /// </summary>
        public static string DDLHrMin
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DDLHrMin; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DDLHrMin = value; }
        }
        /// <summary>
        /// Like the other DDL properties, DDLProEntLst hides the session lookup. The caller gets ""
        /// rather than an exception when the token is absent.
        /// </summary>
        public static string DDLProEntLst
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DDLProEntLst; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DDLProEntLst = value; }
        }
        /// <summary>
        /// Same guard as DDLCDOByName. A write made while no token is stored is lost and must be
        /// repeated after the token is created.
        /// </summary>
        public static string DDLSupByName
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DDLSupByName; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DDLSupByName = value; }
        }
        /// <summary>
        /// DecYtd and DecYtdMail are distinct token fields. Assigning one leaves the other
        /// unchanged, so code that keeps them aligned must set both.
        /// </summary>
        public static string DecYtd
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DecYtd; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DecYtd = value; }
        }
        /// <summary>
        /// The last accessor in this part follows the same rules as the rest: the value comes from
        /// the session token, "" is returned without one, and writes are ignored until a token is
        /// stored.
        /// </summary>
        public static string DecYtdMail
        { get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DecYtdMail; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DecYtdMail = value; }
        }
    }
}
