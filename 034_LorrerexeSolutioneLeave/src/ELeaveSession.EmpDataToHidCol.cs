/*
 * Exposes per-user values as static string properties on ELeaveSession. Each property passes
 * straight through to the member of the same name on the ELeaveToken object stored in the current
 * ASP.NET session under the key "ELeaveToken". On every get or set, the accessor fetches that
 * entry through HttpContext.Current, checks that it is present, casts it to ELeaveToken and reads
 * or writes the one matching member. All properties share that single session entry and no other
 * state, so they work only while that token object stays in the session. The token has to be
 * stored before any setter is used, and removing or replacing the entry changes what every
 * property returns at once.
 */
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using Lorrerex.eSolution.Controls;
using Lorrerex.Solution.Shared;

namespace Lorrerex.eSolution.eLeave
{
    public partial class ELeaveSession
    {  


        /// <summary>
        /// Every property in this class repeats one pattern. A change to the presence test or the
        /// fallback has to be made in all of them, or they stop behaving alike. The properties are
        /// static only as an access path: no value sits in a static field. Each value lives in the
        /// token of the session served by the current request, so concurrent users never share
        /// them. HttpContext.Current and its Session must both be non-null. On a thread with no
        /// request, or in a handler without session state, every accessor throws
        /// NullReferenceException instead of returning the empty fallback.
        /// </summary>
        public static string EmpDataQuery6
        {
            // When no token is present, the assigned value is discarded without an error. The
            // token must be placed in the session before the first write of a request. A value
            // written before that is lost, and the next read returns "".
            set
            {
                // The token counts as present only when the session entry is non-null and its
                // ToString() result is non-empty. An empty string stored under "ELeaveToken"
                // therefore behaves exactly like a missing token. Any other non-empty object under
                // that key passes this test and then fails the cast below with
                // InvalidCastException, so only an ELeaveToken instance may be stored there.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EmpDataQuery6 = value;
                }
            }
            // After a session times out, the new session has no token. A postback then reads ""
            // from every property and silently drops its writes rather than raising an error.
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    // The empty fallback is used only when no token exists. With a token present,
                    // the value is returned exactly as the token holds it. A caller therefore
                    // cannot use "" to tell a missing token from an empty field.
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EmpDataQuery6;

                }
                else return "";
            }
        }
        /// <summary>
        /// Like the rest, EmpDataQuery7 has no storage of its own. Assigning it changes only the
        /// token's EmpDataQuery7 member and leaves every other property, EmpDataQuery6 included, as
        /// it was.
        /// </summary>
        public static string EmpDataQuery7
        {
            // A compound assignment such as EmpDataQuery7 += "x" runs the getter and then this
            // setter. If the token holds "ab", the assignment reads "ab" and writes "abx". With no
            // token, the getter gives "" and the setter drops "x", so nothing changes.
            set
            {
                // As in every setter here, the token object is changed in place and the session
                // entry is never reassigned. With in-process session state, the next read sees the
                // new value at once. With an out-of-process store, the token is serialized and
                // saved with the session at the end of the request.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EmpDataQuery7 = value;
                }
            }
            // Each read repeats the session lookup, the ToString test and the cast, and nothing is
            // cached here. Code that reads several of these values in a loop can copy them to
            // locals first.
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    // The session entry is fetched again here rather than reused from the test
                    // above. A successful read therefore looks up the key three times: twice in
                    // the condition and once for the cast.
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EmpDataQuery7;

                }
                else return "";
            }
        }
        /// <summary>
        /// Both accessors are public and static, so any page or control can change EmpResetPwd for
        /// the current user without holding an ELeaveSession instance.
        /// </summary>
        public static string EmpResetPwd
        {
            set
            {
                // The order of the && operands matters. When the entry is null, ToString() is
                // never called, so a missing key leads to the quiet fallback path instead of a
                // NullReferenceException from the presence test itself.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EmpResetPwd = value;
                }
            }
            // The branch is chosen by the session entry, not by the value. After
            // Session["ELeaveToken"] = token and then Session.Remove("ELeaveToken"), this read
            // returns "" whatever was written to EmpResetPwd before the removal.
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EmpResetPwd;

                }
                else return "";
            }
        }
        /// <summary>
        /// The setter tests only the session entry and never the assigned value. A null or "" is
        /// therefore handed to the token's EmpSearch member in the same way as any other string.
        /// </summary>
        public static string EmpSearch
        {
            set
            {
                // If the session entry is replaced with a new ELeaveToken, every later write lands
                // on the new object. Any other reference to the old token no longer sees writes
                // made through this property.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EmpSearch = value;
                }
            }
            // The presence test calls the stored object's own ToString(). The inherited
            // object.ToString() returns the type name, which is never empty. If ELeaveToken
            // overrode it to return "", a real token would be treated as missing and this read
            // would return "".
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EmpSearch;

                }
                else return "";
            }
        }
        /// <summary>
        /// The getter and setter both name the token member EmpSupCal directly. Renaming that
        /// member on ELeaveToken alone causes a compile error here rather than silently mixing
        /// values between members.
        /// </summary>
        public static string EmpSupCal
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EmpSupCal = value;
                }
            }
            // Reads have no side effects. When no token is present, nothing is created or stored
            // in the session, so repeated reads keep returning "" until other code stores a token.
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EmpSupCal;

                }
                else return "";
            }
        }
        /// <summary>
        /// EntInfoAnnu passes through whatever string is assigned while a token exists. This
        /// accessor does no trimming, checking or conversion.
        /// </summary>
        public static string EntInfoAnnu
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EntInfoAnnu = value;
                }
            }
            // The fallback is decided on each call. Two reads of EntInfoAnnu in one request can
            // therefore differ if code between them stores or removes the token.
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EntInfoAnnu;

                }
                else return "";
            }
        }
        /// <summary>
        /// EntpGrp1Desc, EntpGrp1Field and EntpGrp1Key are three independent setters as far as this
        /// code goes, and nothing keeps them consistent. A caller that treats them as a set must
        /// assign all three while the token is present.
        /// </summary>
        public static string EntpGrp1Desc
        {
            set
            {
                // If the token appears partway through such a group of writes, only some of them
                // are kept. For example, if the token is stored after EntpGrp1Desc is set but
                // before EntpGrp1Field, the Desc write is dropped and the Field write is kept.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EntpGrp1Desc = value;
                }
            }
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EntpGrp1Desc;

                }
                else return "";
            }
        }
        /// <summary>
        /// A read returns the token's EntpGrp1Field member, or "" when there is no token. It never
        /// falls back to EntpGrp1Desc or EntpGrp1Key.
        /// </summary>
        public static string EntpGrp1Field
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EntpGrp1Field = value;
                }
            }
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EntpGrp1Field;

                }
                else return "";
            }
        }
        /// <summary>
        /// EntpGrp1Key maps to its own token member. Writing "" here leaves EntpGrp1Desc and
        /// EntpGrp1Field as they were.
        /// </summary>
        public static string EntpGrp1Key
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EntpGrp1Key = value;
                }
            }
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EntpGrp1Key;

                }
                else return "";
            }
        }
        /// <summary>
        /// The EntpGrp2 properties repeat the EntpGrp1 layout but map to distinct token members.
        /// Writing EntpGrp2Desc never changes EntpGrp1Desc, and the reverse holds too.
        /// </summary>
        public static string EntpGrp2Desc
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EntpGrp2Desc = value;
                }
            }
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EntpGrp2Desc;

                }
                else return "";
            }
        }
        /// <summary>
        /// EntpGrp2Field can be written only through its own setter. Assigning EntpGrp2Desc or
        /// EntpGrp2Key leaves it untouched.
        /// </summary>
        public static string EntpGrp2Field
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EntpGrp2Field = value;
                }
            }
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EntpGrp2Field;

                }
                else return "";
            }
        }
        /// <summary>
        /// To tell a missing token from an empty EntpGrp2Key, a caller has to test
        /// Session["ELeaveToken"] itself, because this getter returns "" in both cases.
        /// </summary>
        public static string EntpGrp2Key
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EntpGrp2Key = value;
                }
            }
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EntpGrp2Key;

                }
                else return "";
            }
        }
        /// <summary>
        /// EntRptDateRg is held as a single string. Parsing it into dates is left to the caller,
        /// which must also handle the "" fallback.
        /// </summary>
        public static string EntRptDateRg
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EntRptDateRg = value;
                }
            }
            // In a fresh session that has no token, this returns "" from the fallback. It never
            // returns a default date or range.
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EntRptDateRg;

                }
                else return "";
            }
        }
        /// <summary>
        /// Any test such as EntryChkAppr == "1" is false when no token exists. Code that branches
        /// on it takes the not-equal path after the token is gone.
        /// </summary>
        public static string EntryChkAppr
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EntryChkAppr = value;
                }
            }
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EntryChkAppr;

                }
                else return "";
            }
        }
        /// <summary>
        /// This setter itself touches no page control. It only assigns the token's EntryDivDdl
        /// member.
        /// </summary>
        public static string EntryDivDdl
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EntryDivDdl = value;
                }
            }
            // After Session.Clear() in the same request, the key is gone, so this read takes the
            // fallback path and returns "".
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EntryDivDdl;

                }
                else return "";
            }
        }
        /// <summary>
        /// EntryText passes through text of any length, and this accessor applies no limit.
        /// </summary>
        public static string EntryText
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EntryText = value;
                }
            }
            // ELeaveSession keeps no copy of EntryText. Each read goes back to the token, so it
            // reflects the latest write made through any page or control in the same session.
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EntryText;

                }
                else return "";
            }
        }
        /// <summary>
        /// ExcDayBalMsg and ExcHrBalMsg are separate token members. Setting one leaves the other as
        /// it was.
        /// </summary>
        public static string ExcDayBalMsg
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ExcDayBalMsg = value;
                }
            }
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ExcDayBalMsg;

                }
                else return "";
            }
        }
        /// <summary>
        /// The setter gives no feedback. A caller cannot tell from the assignment alone whether
        /// ExcEntToNpl was kept or dropped.
        /// </summary>
        public static string ExcEntToNpl
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ExcEntToNpl = value;
                }
            }
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ExcEntToNpl;

                }
                else return "";
            }
        }
        /// <summary>
        /// When the session entry has just been replaced by a new ELeaveToken, this getter reads
        /// the new object's ExcEntQuest, not a value written to the old one.
        /// </summary>
        public static string ExcEntQuest
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ExcEntQuest = value;
                }
            }
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ExcEntQuest;

                }
                else return "";
            }
        }
        /// <summary>
        /// The ExcelRpt accessor only stores and returns a string and produces no file.
        /// </summary>
        public static string ExcelRpt
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ExcelRpt = value;
                }
            }
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ExcelRpt;

                }
                else return "";
            }
        }
        /// <summary>
        /// ExcHrBalMsg has the same shape as ExcDayBalMsg. Keeping the two in step is the caller's
        /// job.
        /// </summary>
        public static string ExcHrBalMsg
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ExcHrBalMsg = value;
                }
            }
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ExcHrBalMsg;

                }
                else return "";
            }
        }
        /// <summary>
        /// Any structure inside ExcludeEmail, such as several entries packed into one string, is
        /// the caller's to encode and decode. This accessor passes the text through.
        /// </summary>
        public static string ExcludeEmail
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ExcludeEmail = value;
                }
            }
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ExcludeEmail;

                }
                else return "";
            }
        }
        /// <summary>
        /// When the guard fails, the setter returns normally. An assignment to ExportCcSetup inside
        /// a try block therefore raises nothing to catch.
        /// </summary>
        public static string ExportCcSetup
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ExportCcSetup = value;
                }
            }
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ExportCcSetup;

                }
                else return "";
            }
        }
        /// <summary>
        /// Browser tabs that send the same session cookie share one session and so one token. A
        /// write to FeedbackForm in one tab is what the other tab reads next.
        /// </summary>
        public static string FeedbackForm
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).FeedbackForm = value;
                }
            }
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).FeedbackForm;

                }
                else return "";
            }
        }
        /// <summary>
        /// No HTML encoding is applied here. Rendering FinalText in markup relies on whatever
        /// encoding the caller applies.
        /// </summary>
        public static string FinalText
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).FinalText = value;
                }
            }
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).FinalText;

                }
                else return "";
            }
        }
        /// <summary>
        /// ForbidMsg1 and ForbidMsg2 are independent members. Writing one never clears or changes
        /// the other.
        /// </summary>
        public static string ForbidMsg1
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ForbidMsg1 = value;
                }
            }
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ForbidMsg1;

                }
                else return "";
            }
        }
        /// <summary>
        /// ForbidMsg2 reads "" without a token. Code that shows it only when non-empty therefore
        /// shows nothing once the token is gone.
        /// </summary>
        public static string ForbidMsg2
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ForbidMsg2 = value;
                }
            }
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ForbidMsg2;

                }
                else return "";
            }
        }
        /// <summary>
        /// Reading GetCheckedSup runs no lookup beyond the session entry. It returns the string the
        /// token's GetCheckedSup member holds, and the setter only stores one.
        /// </summary>
        public static string GetCheckedSup
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).GetCheckedSup = value;
                }
            }
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).GetCheckedSup;

                }
                else return "";
            }
        }
        /// <summary>
        /// GroupCode is text, and leading zeros or spaces in the assigned value are not altered by
        /// this accessor.
        /// </summary>
        public static string GroupCode
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).GroupCode = value;
                }
            }
            // With a token present, this read returns what the token's GroupCode holds, for
            // example "007" as a string rather than the number 7. With no token it returns "",
            // which int.TryParse rejects.
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).GroupCode;

                }
                else return "";
            }
        }
        /// <summary>
        /// The setter and getter name the same token member, GrpAdvLv. If either were pointed at
        /// another member, values written would be read back from a different place.
        /// </summary>
        public static string GrpAdvLv
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).GrpAdvLv = value;
                }
            }
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).GrpAdvLv;

                }
                else return "";
            }
        }
        /// <summary>
        /// GrpAppSetup is forwarded to the token member of that name and is independent of
        /// GrpAppUpdtEmp.
        /// </summary>
        public static string GrpAppSetup
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).GrpAppSetup = value;
                }
            }
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).GrpAppSetup;

                }
                else return "";
            }
        }
        /// <summary>
        /// GrpAppUpdtEmp keeps the same guard. A write made before the token exists is not replayed
        /// once the token is stored.
        /// </summary>
        public static string GrpAppUpdtEmp
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).GrpAppUpdtEmp = value;
                }
            }
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).GrpAppUpdtEmp;

                }
                else return "";
            }
        }
        /// <summary>
        /// GSMDevName and GSMDevSpeed are two separate strings in the token. Nothing here checks
        /// that they were set together.
        /// </summary>
        public static string GSMDevName
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).GSMDevName = value;
                }
            }
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).GSMDevName;

                }
                else return "";
            }
        }
        /// <summary>
        /// Stored as text, not as a number. Any conversion by the caller has to handle the ""
        /// returned when no token exists.
        /// </summary>
        public static string GSMDevSpeed
        {
            // The setter does not check that the text is numeric, so any string assigned while a
            // token exists reaches the token's GSMDevSpeed member.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).GSMDevSpeed = value;
                }
            }
            // A non-numeric value stored earlier comes back unchanged here. Any parse failure
            // therefore appears in the caller, not in this getter.
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).GSMDevSpeed;

                }
                else return "";
            }
        }
        /// <summary>
        /// No check here limits HidAmPm to particular values. Callers comparing it must expect ""
        /// as well as any other string.
        /// </summary>
        public static string HidAmPm
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidAmPm = value;
                }
            }
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidAmPm;

                }
                else return "";
            }
        }
        /// <summary>
        /// Because HidApprover reads "" without a token, a test like HidApprover != "" passes only
        /// when a token is present and its HidApprover member is non-empty.
        /// </summary>
        public static string HidApprover
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidApprover = value;
                }
            }
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidApprover;

                }
                else return "";
            }
        }
        /// <summary>
        /// Held as text, like every value in this class. A caller that reads it as a number must
        /// allow for the empty fallback. int.Parse("") throws FormatException, while
        /// int.TryParse("", out n) returns false and leaves n at 0.
        /// </summary>
        public static string HidCalCount
        {
            // The setter takes the string as given. A count written as HidCalCount = n.ToString()
            // for a non-negative int n, for example 12, is stored as the digits "12".
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidCalCount = value;
                }
            }
            // Example: a caller that reads HidCalCount, adds one and writes it back turns "4" into
            // "5" when a token is present. Without a token, the read gives "" and the write that
            // follows is dropped.
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidCalCount;

                }
                else return "";
            }
        }
        /// <summary>
        /// HidCalPopUp follows the shared pattern. Its value lasts across postbacks only as long as
        /// the token stays in the session.
        /// </summary>
        public static string HidCalPopUp
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidCalPopUp = value;
                }
            }
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidCalPopUp;

                }
                else return "";
            }
        }
        /// <summary>
        /// The same rule as for HidCalCount applies here. A numeric reading of this value must
        /// handle "" from the fallback; for example, int.TryParse("", out y) gives false and y = 0.
        /// </summary>
        public static string HidCalYear
        {
            // Storing the year as text means this setter accepts a value that is not numeric.
            // Nothing here checks its form.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidCalYear = value;
                }
            }
            // A value written to HidCalYear earlier in the session comes back here unchanged, as
            // long as the same token is still stored.
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidCalYear;

                }
                else return "";
            }
        }
        /// <summary>
        /// HidCancel is written and read only through the token member of the same name. Clearing
        /// it means assigning "" while the token exists.
        /// </summary>
        public static string HidCancel
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidCancel = value;
                }
            }
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidCancel;

                }
                else return "";
            }
        }
        /// <summary>
        /// HidCboChild keeps the same guard, so assigning it before the token is stored has no
        /// lasting effect.
        /// </summary>
        public static string HidCboChild
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidCboChild = value;
                }
            }
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidCboChild;

                }
                else return "";
            }
        }
        /// <summary>
        /// HidCcReason passes through text of any length, and this accessor does no trimming or
        /// checking.
        /// </summary>
        public static string HidCcReason
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidCcReason = value;
                }
            }
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidCcReason;

                }
                else return "";
            }
        }
        /// <summary>
        /// HidChangePwd is held in the session token. Like every member here, it stays in the token
        /// until overwritten or until the token leaves the session.
        /// </summary>
        public static string HidChangePwd
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidChangePwd = value;
                }
            }
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidChangePwd;

                }
                else return "";
            }
        }
        /// <summary>
        /// HidColAmPm and HidAmPm are separate token members. Writing one does not update the
        /// other.
        /// </summary>
        public static string HidColAmPm
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidColAmPm = value;
                }
            }
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidColAmPm;

                }
                else return "";
            }
        }
        /// <summary>
        /// HidColAppDate and HidColApprDate map to different token members. Each must be set
        /// through its own property.
        /// </summary>
        public static string HidColAppDate
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidColAppDate = value;
                }
            }
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidColAppDate;

                }
                else return "";
            }
        }
        /// <summary>
        /// HidColApprDate stays a string, so any date parsing and the "" fallback are the caller's
        /// to handle.
        /// </summary>
        public static string HidColApprDate
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidColApprDate = value;
                }
            }
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidColApprDate;

                }
                else return "";
            }
        }
        /// <summary>
        /// HidColAttch uses the same guard and cast as the others. Only its layout differs.
        /// </summary>
        public static string HidColAttch
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidColAttch = value;
                }
            }
            // The else branch is taken whenever the entry is null or its ToString() is empty. In
            // that case this getter returns "" without touching any token.
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidColAttch;

                }
                else return "";

            }



        }
        /// <summary>
        /// HidColChkLv forwards to the token member of the same name, with the presence test
        /// written the same way in both accessors.
        /// </summary>
        public static string HidColChkLv
        {
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidColChkLv = value;
                }
            }
            // Apart from its brace layout, this getter does the same three lookups and cast as
            // every other getter in the class.
            get
            {
                // A change to the presence test has to be made here and in the setter above, or
                // the getter and setter would disagree on when a token exists.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    // The member is returned exactly as the token holds it. This getter does not
                    // swap a null from the token for "".
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidColChkLv;

                }
                else return "";
            }
        }


    }
}
