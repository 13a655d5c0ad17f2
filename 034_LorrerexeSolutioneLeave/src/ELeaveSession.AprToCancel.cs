/*
 * Exposes a set of static string properties that read and write fields of one ELeaveToken object
 * kept in the ASP.NET session under the key "ELeaveToken". Every property in this part follows the
 * same path: look up the session entry, and if it exists and its ToString() is not empty, cast it
 * to ELeaveToken and read or assign the matching member. When no usable token is stored, getters
 * return an empty string and setters do nothing. Callers therefore need the token placed in the
 * session before any setter here has an effect. The properties share only that one session entry
 * and do not depend on each other.
 */
namespace Lorrerex.eSolution.eLeave
{
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public partial class ELeaveSession
    {
        /// <summary>
        /// Gives the token's AprRptNextSup, or an empty string when the session holds no usable
        /// token. For example, with no "ELeaveToken" entry, setting this to "X" is silently dropped
        /// and a later read still returns "".
        /// </summary>
        public static string AprRptNextSup
        {
            // The session lookup goes through HttpContext.Current, so this only works while a
            // request is being handled; outside a request Current is null and the access throws.
            get
            {
                // The null test comes first so that ToString() is never called on a missing entry.
                // An entry whose ToString() yields "" is treated the same as no entry at all. A
                // non-null entry of another type gets past this test and then fails the cast with
                // InvalidCastException.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AprRptNextSup;
                else return "";
            }
            // Assigns in place on the object already in the session and never stores a new token.
            // The session entry keeps the same reference, so later reads in the request see the
            // new value.
            set
            {
                // Without a token there is nothing to write to, so the value is discarded with no
                // error or return flag. Code that depends on the write should confirm the token is
                // present first.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AprRptNextSup = value;
            }
        }

        /// <summary>
        /// Same lookup as the other properties. The getter returns the token's ApprSubj as is, so a
        /// null member comes back as null, unlike the no-token case, which yields "".
        /// </summary>
        public static string ApprSubj
        {
            // The session entry is looked up up to three times per read, once for the null test,
            // once for ToString() and once for the cast, each a separate indexer call.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ApprSubj;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ApprSubj = value;
            }
        }

        /// <summary>
        /// Reads or writes AttachInfo on the session token. Each Attach* property here maps to its
        /// own token member, so changing one leaves the others as they were.
        /// </summary>
        public static string AttachInfo
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AttachInfo;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AttachInfo = value;
            }
        }

        /// <summary>
        /// AttachMand is kept as a string with no parsing or checking here. Any flag-like meaning
        /// depends on how callers compare the text, so "Y" and "y" stay distinct values.
        /// </summary>
        public static string AttachMand
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AttachMand;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AttachMand = value;
            }
        }

        /// <summary>
        /// Proxies AttachMandUsr on the session token. It is a separate member from AttachMand, so
        /// writing one does not update the other.
        /// </summary>
        public static string AttachMandUsr
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AttachMandUsr;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AttachMandUsr = value;
            }
        }

        /// <summary>
        /// AttachPos is held as text. Any position or number it encodes is not validated on the way
        /// in or out.
        /// </summary>
        public static string AttachPos
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AttachPos;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AttachPos = value;
            }
        }

        /// <summary>
        /// AttachSize is a string, so a value such as "1024" passes through unchanged. No numeric
        /// conversion or limit check happens in either accessor.
        /// </summary>
        public static string AttachSize
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AttachSize;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AttachSize = value;
            }
        }

        /// <summary>
        /// Proxies AttachURL on the session token. The text is stored and returned verbatim, with
        /// no URL parsing, encoding or validation in these accessors.
        /// </summary>
        public static string AttachURL
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AttachURL;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AttachURL = value;
            }
        }

        /// <summary>
        /// AttachURLDesc is stored independently of AttachURL. Setting the address does not set or
        /// clear its description, so callers must keep the two in step themselves.
        /// </summary>
        public static string AttachURLDesc
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AttachURLDesc;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AttachURLDesc = value;
            }
        }

        /// <summary>
        /// Gives the token's AuditTrail text. The setter replaces the whole string rather than
        /// appending, so adding an entry means reading, extending and writing back.
        /// </summary>
        public static string AuditTrail
        {
            // Returns "" when the token is missing, which cannot be told apart from a token whose
            // AuditTrail is itself "".
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AuditTrail;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AuditTrail = value;
            }
        }

        /// <summary>
        /// Proxies AuthoriseLv on the session token with the same guard. A write made before the
        /// token exists is lost without notice.
        /// </summary>
        public static string AuthoriseLv
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AuthoriseLv;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AuthoriseLv = value;
            }
        }

        /// <summary>
        /// Reads or writes AuthrEJob on the session token. The value is plain text with no format
        /// check in either direction.
        /// </summary>
        public static string AuthrEJob
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AuthrEJob;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AuthrEJob = value;
            }
        }

        /// <summary>
        /// AutoApprEmail is stored as given; no address syntax check takes place in these
        /// accessors.
        /// </summary>
        public static string AutoApprEmail
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AutoApprEmail;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AutoApprEmail = value;
            }
        }

        /// <summary>
        /// Proxies AutoApprName, a separate member from AutoApprEmail. Updating one leaves the
        /// other unchanged.
        /// </summary>
        public static string AutoApprName
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AutoApprName;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).AutoApprName = value;
            }
        }

        /// <summary>
        /// BatchAlert is kept as text on the session token and follows the same rules: "" when no
        /// token, and the write is ignored when no token.
        /// </summary>
        public static string BatchAlert
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).BatchAlert;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).BatchAlert = value;
            }
        }

        /// <summary>
        /// Proxies BfTakenLvCd. The guard is repeated in the setter, so the code stays correct even
        /// if the getter is never called first.
        /// </summary>
        public static string BfTakenLvCd
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).BfTakenLvCd;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).BfTakenLvCd = value;
            }
        }

        /// <summary>
        /// BirthDayLeave is a string, so any yes/no or numeric meaning is decided by whoever reads
        /// it. Nothing here normalises case or whitespace.
        /// </summary>
        public static string BirthDayLeave
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).BirthDayLeave;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).BirthDayLeave = value;
            }
        }

        /// <summary>
        /// Gives the token's BirthDayMsg. Message text, including any markup it may contain, is
        /// returned exactly as stored, without encoding.
        /// </summary>
        public static string BirthDayMsg
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).BirthDayMsg;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).BirthDayMsg = value;
            }
        }

        /// <summary>
        /// Proxies BlankLvCode on the session token. An empty string here may mean either "no
        /// token" or a stored empty value.
        /// </summary>
        public static string BlankLvCode
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).BlankLvCode;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).BlankLvCode = value;
            }
        }

        /// <summary>
        /// BlockIfNoSup is stored as text and read back unchanged. A caller testing it must match
        /// the exact stored spelling.
        /// </summary>
        public static string BlockIfNoSup
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).BlockIfNoSup;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).BlockIfNoSup = value;
            }
        }

        /// <summary>
        /// Reads or writes BlockLvEntField. Like every Block* property here, it is a separate token
        /// member with no link to the others in this code.
        /// </summary>
        public static string BlockLvEntField
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).BlockLvEntField;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).BlockLvEntField = value;
            }
        }

        /// <summary>
        /// BlockLvExc and BlockLvInc are independent members. Setting one does not clear or adjust
        /// the other, so both may hold values at once.
        /// </summary>
        public static string BlockLvExc
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).BlockLvExc;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).BlockLvExc = value;
            }
        }

        /// <summary>
        /// Proxies BlockLvFilter with the usual token guard. The string is passed through with no
        /// parsing of any list or pattern it might hold.
        /// </summary>
        public static string BlockLvFilter
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).BlockLvFilter;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).BlockLvFilter = value;
            }
        }

        /// <summary>
        /// Gives the token's BlockLvInc, kept apart from BlockLvExc. Reads return "" when the token
        /// is missing, whatever the stored value would have been.
        /// </summary>
        public static string BlockLvInc
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).BlockLvInc;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).BlockLvInc = value;
            }
        }

        /// <summary>
        /// BlockLvMsg text is returned exactly as stored, with no trimming or encoding applied in
        /// either accessor.
        /// </summary>
        public static string BlockLvMsg
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).BlockLvMsg;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).BlockLvMsg = value;
            }
        }

        /// <summary>
        /// Proxies BlockLvNonPH on the session token. Writes before the token is created are
        /// dropped without an error.
        /// </summary>
        public static string BlockLvNonPH
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).BlockLvNonPH;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).BlockLvNonPH = value;
            }
        }

        /// <summary>
        /// BlockLvType is stored as a string, so the set of allowed values is not enforced here and
        /// any text is accepted.
        /// </summary>
        public static string BlockLvType
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).BlockLvType;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).BlockLvType = value;
            }
        }

        /// <summary>
        /// Reads or writes BlockLvStatus. The cast to ELeaveToken happens on every access, so a
        /// wrong-typed session entry fails here on both get and set.
        /// </summary>
        public static string BlockLvStatus
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).BlockLvStatus;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).BlockLvStatus = value;
            }
        }

        /// <summary>
        /// CalAllDefault is plain text on the session token with the same missing-token handling as
        /// the rest: "" on read, no-op on write.
        /// </summary>
        public static string CalAllDefault
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CalAllDefault;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CalAllDefault = value;
            }
        }

        /// <summary>
        /// CalDefMonth is a string with no range check, so "13" or "abc" is stored and returned
        /// unchanged. Only the reader decides whether it parses as a month.
        /// </summary>
        public static string CalDefMonth
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CalDefMonth;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CalDefMonth = value;
            }
        }

        /// <summary>
        /// CalDefYear is separate from CalDefMonth and likewise unchecked. A caller setting a month
        /// and year must assign both properties, and each write is guarded on its own.
        /// </summary>
        public static string CalDefYear
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CalDefYear;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CalDefYear = value;
            }
        }

        /// <summary>
        /// Gives the token's CalDivStyle string exactly as stored. No style syntax is validated.
        /// </summary>
        public static string CalDivStyle
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CalDivStyle;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CalDivStyle = value;
            }
        }

        /// <summary>
        /// Proxies CalExcel on the session token. The string form means any on/off meaning rests on
        /// the exact text callers use.
        /// </summary>
        public static string CalExcel
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CalExcel;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CalExcel = value;
            }
        }

        /// <summary>
        /// CalExcLvCd holds text with no parsing of any code list it may contain. The setter
        /// replaces the whole value.
        /// </summary>
        public static string CalExcLvCd
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CalExcLvCd;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CalExcLvCd = value;
            }
        }

        /// <summary>
        /// Reads or writes CalIndirect with the standard guard: "" when no token is stored, ignored
        /// write when no token.
        /// </summary>
        public static string CalIndirect
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CalIndirect;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CalIndirect = value;
            }
        }

        /// <summary>
        /// CalPendColor is stored verbatim; no colour format check happens in these accessors.
        /// </summary>
        public static string CalPendColor
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CalPendColor;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CalPendColor = value;
            }
        }

        /// <summary>
        /// CalShowDDLDep is one of three separate CalShowDDL* members. Each is read and written
        /// independently, with no shared default.
        /// </summary>
        public static string CalShowDDLDep
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CalShowDDLDep;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CalShowDDLDep = value;
            }
        }

        /// <summary>
        /// Proxies CalShowDDLEmp. Setting it leaves CalShowDDLDep and CalShowDDLSec untouched.
        /// </summary>
        public static string CalShowDDLEmp
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CalShowDDLEmp;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CalShowDDLEmp = value;
            }
        }

        /// <summary>
        /// CalShowDDLSec follows the same pattern. Its value survives across requests only as long
        /// as the session token object does.
        /// </summary>
        public static string CalShowDDLSec
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CalShowDDLSec;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CalShowDDLSec = value;
            }
        }

        /// <summary>
        /// Gives the token's CalShowLegend string. A missing token reads as "", which a caller
        /// comparing against a specific flag value will see as not set.
        /// </summary>
        public static string CalShowLegend
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CalShowLegend;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CalShowLegend = value;
            }
        }

        /// <summary>
        /// Proxies CalShowName on the session token with no transformation of the stored text.
        /// </summary>
        public static string CalShowName
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CalShowName;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CalShowName = value;
            }
        }

        /// <summary>
        /// CalShowOff is plain text, so any on/off meaning depends on exact comparison by its
        /// readers.
        /// </summary>
        public static string CalShowOff
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CalShowOff;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CalShowOff = value;
            }
        }

        /// <summary>
        /// Reads or writes CalShowReason. The write goes straight onto the shared token object, so
        /// later reads in the same session return the new value.
        /// </summary>
        public static string CalShowReason
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CalShowReason;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CalShowReason = value;
            }
        }

        /// <summary>
        /// CalShowRef is stored and returned unchanged. The guard makes a write before login or
        /// token creation a silent no-op.
        /// </summary>
        public static string CalShowRef
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CalShowRef;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CalShowRef = value;
            }
        }

        /// <summary>
        /// Proxies CalShowTime with the standard session token guard and no conversion of the
        /// value.
        /// </summary>
        public static string CalShowTime
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CalShowTime;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CalShowTime = value;
            }
        }

        /// <summary>
        /// Gives the token's CalStandIn string. As with the other Cal* members, it is independent
        /// of the rest and has no default besides "" for a missing token.
        /// </summary>
        public static string CalStandIn
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CalStandIn;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CalStandIn = value;
            }
        }

        /// <summary>
        /// CalYearLv is kept as a string with no numeric or range validation in either accessor.
        /// </summary>
        public static string CalYearLv
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CalYearLv;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CalYearLv = value;
            }
        }

        /// <summary>
        /// Proxies Cancel1stLvl on the session token. Reads return "" and writes are discarded when
        /// the session holds no usable token, the same as every other property in this part.
        /// </summary>
        public static string Cancel1stLvl
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).Cancel1stLvl;
                else return "";
            }
            // The setter checks the session again rather than relying on an earlier getter call,
            // because the session entry can be removed between calls.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).Cancel1stLvl = value;
            }
        }

    }

}
