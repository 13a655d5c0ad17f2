/*
 * Exposes per-user eLeave settings as static string properties that read and write same-named
 * string fields of one ELeaveToken object kept in ASP.NET session state under the key
 * "ELeaveToken". Each getter checks that the session entry exists and that its ToString() text is
 * not empty, then casts the entry to ELeaveToken and returns the field; if either check fails it
 * returns "". Each setter runs the same check and silently drops the value when it fails. A token
 * therefore has to be placed in session before any setter here can take effect, and every access
 * must happen during a request that has session state enabled.
 */
using System.Web;

using Lorrerex.Solution.Shared;

namespace Lorrerex.eSolution.eLeave
{
    public partial class ELeaveSession
    {
        /// <summary>
        /// if value 'Y'then enable,value 'N' then disable
        /// </summary>
        public static string ShowBalAnnu
        {
            // The getter reads HttpContext.Current on every call. It only works on a thread that
            // is serving a request with session state; outside one, HttpContext.Current is null
            // and the access throws NullReferenceException.
            get
            {
                // Both tests are needed. The null test catches a missing entry, and the ToString()
                // test also treats a stored object whose text form is empty as absent, so such an
                // object is never read through this property.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    // The cast throws InvalidCastException if another object type is stored under
                    // the same key, because the guard only filters out null and empty-text
                    // entries.
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ShowBalAnnu;
                }
                else return "";
            }
            // Assigning before a token exists is a silent no-op. For example, setting "Y" on a
            // fresh session stores nothing, and a later get still returns "" until a token is put
            // in session.
            set
            {
                // Uses the same guard as the getter, so reads and writes agree on when a token
                // counts as present.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ShowBalAnnu = value;
                }
            }
        }

        /// <summary>
        /// in % or number of day
        /// </summary>
        public static string ShowDeptAppr
        {
            // The value is returned as the raw string the token holds. Any conversion of a
            // percentage or day count happens in the caller, not here.
            get
            {
                // This getter looks up the same session key up to three times: once for the null
                // test, once for ToString() and once for the cast.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ShowDeptAppr;
                }
                else return "";
            }
            // The assignment goes through a cast of the session object, and C# does not allow
            // assigning into an unboxed value, so ELeaveToken must be a reference type. The write
            // therefore changes the object the session already holds, and nothing is stored back
            // under the key.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ShowDeptAppr = value;
                }
            }
        }

        /// <summary>
        /// show dept name or dept code
        /// </summary>
        public static string ShowDeptName
        {
            // Returns "" rather than null when there is no token, so callers can compare the
            // result without a null check. When a token is present, its field is returned
            // unchanged.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ShowDeptName;
                }
                else return "";
            }
            // Like every setter in this part, it does not validate the value; any string,
            // including "" or null, is written to the token as given.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ShowDeptName = value;
                }
            }
        }

        /// <summary>
        /// enable to Indicate what employee information will be shown in employee combobox.Values will be: 0: No additional information shown; 1: Show emp joined date; 2: Show emp position; 3: Show employee job title
        /// </summary>
        public static string ShowEmpInfo
        {
            // The codes 0 to 3 come back as text, for example "2". An absent token yields "",
            // which matches none of those codes.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ShowEmpInfo;
                }
                else return "";
            }
            // Storing a code here changes what later reads in the same session return, because the
            // value lives on the shared token object rather than under a separate session key.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ShowEmpInfo = value;
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as the properties above: the getter returns the token's
        /// ShowHrAmPm field or "", and the setter writes only when a token is in session.
        /// </summary>
        public static string ShowHrAmPm
        {
            get
            {
                // The guard runs on every access, so if the token is removed from session between
                // two reads, the second read returns "".
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ShowHrAmPm;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ShowHrAmPm = value;
                }
            }
        }

        /// <summary>
        /// Indicate what time at Departmental Leave Max Days screen will be shown.
        /// </summary>
        public static string ShowLvInfo
        {
            // Nothing is cached in this class; each read goes to the session. A change made
            // through the setter, or directly on the token, is seen on the next get.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ShowLvInfo;
                }
                else return "";
            }
            // Writes only to the token in the current user's session. Other sessions hold their
            // own token objects and are not affected.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ShowLvInfo = value;
                }
            }
        }

        /// <summary>
        /// Backed by the token's ShowOccuMail field, with "" as the fallback when no token is
        /// stored.
        /// </summary>
        public static string ShowOccuMail
        {
            get
            {
                // The && short-circuits, so ToString() is called only after the entry is known not
                // to be null; a missing entry therefore yields "" instead of a
                // NullReferenceException.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ShowOccuMail;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ShowOccuMail = value;
                }
            }
        }

        /// <summary>
        /// Backed by the token's ShowOilMailBal field; nothing in this part reads it back or
        /// combines it with other settings.
        /// </summary>
        public static string ShowOilMailBal
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ShowOilMailBal;
                }
                else return "";
            }
            // A failed guard gives the caller no feedback. Code that must know whether the write
            // landed has to check the session for a token itself.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ShowOilMailBal = value;
                }
            }
        }

        /// <summary>
        /// enable for show number of day employee's appraised
        /// </summary>
        public static string ShowRealAppr
        {
            // Returns the string the token holds for this switch. Whether it counts as enabled is
            // decided by the caller, since no parsing happens here.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ShowRealAppr;
                }
                else return "";
            }
            // The value replaces the token's field outright; there is no merge with the previous
            // value.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ShowRealAppr = value;
                }
            }
        }

        /// <summary>
        /// enable for approval sequence either up, down, left or right.Ex: value '1' will be vertically arrange
        /// </summary>
        public static string ShowRelation
        {
            // With the documented example, a token holding "1" returns "1" here. A session without
            // a token returns "", which does not equal "1".
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ShowRelation;
                }
                else return "";
            }
            // Changing this value affects later reads of ShowRelation in the same session only,
            // because it is held on that session's token.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ShowRelation = value;
                }
            }
        }

        /// <summary>
        /// turn on to show report to HR. if value = 1,then def = show,if value = 2,concealed. 
        /// </summary>
        public static string ShowRptHr
        {
            // The documented codes 1 and 2 come back as strings. The no-token fallback "" is a
            // third outcome that equals neither code.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ShowRptHr;
                }
                else return "";
            }
            // Writing "1" or "2" here stores exactly that text; the setter does not check that the
            // value is one of the documented codes.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ShowRptHr = value;
                }
            }
        }

        /// <summary>
        /// enable to show or unshow secret emails
        /// </summary>
        public static string ShowSecMail
        {
            // A token holding either state comes back unchanged; only a missing or empty-text
            // token turns the result into "".
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ShowSecMail;
                }
                else return "";
            }
            // The same guard as the getter decides whether the token is written, so a value set
            // before login is lost.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ShowSecMail = value;
                }
            }
        }

        /// <summary>
        /// enable to show or unshow cc on email
        /// </summary>
        public static string ShowSupCc
        {
            // The return is the token's field, not a copy of a default. Two reads in one request
            // give the same text unless something writes the field in between.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ShowSupCc;
                }
                else return "";
            }
            // Writes through the cast reference; no other session key is touched.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ShowSupCc = value;
                }
            }
        }

        /// <summary>
        /// enable to show or unshow Email To(Urgent)
        /// </summary>
        public static string ShowUrgent
        {
            // The result is the token's string as held, with no trimming or case change;
            // comparisons against it are exact unless the caller normalises.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ShowUrgent;
                }
                else return "";
            }
            // A null value passes straight to the token, because the setter checks only the token,
            // not the incoming value.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ShowUrgent = value;
                }
            }
        }

        /// <summary>
        /// Calculate on Sick Leave Based On Hired Date
        /// </summary>
        public static string SickHiredDate
        {
            // Hands back the token's setting for this calculation switch. No date arithmetic
            // happens in this class; the string is passed through unchanged.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SickHiredDate;
                }
                else return "";
            }
            // Updating the token changes what any later sick-leave logic in the same session reads
            // from this property.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SickHiredDate = value;
                }
            }
        }

        /// <summary>
        /// Limit minus out on sick leave balance equal to day of mc
        /// </summary>
        public static string SickLv
        {
            // Returns the token's SickLv string. With no token the empty fallback carries no limit
            // information, so the caller decides what an empty value means.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SickLv;
                }
                else return "";
            }
            // Stores the given text on the token without checking it against any balance or day
            // count.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SickLv = value;
                }
            }
        }

        /// <summary>
        /// SMS sending method, enable to indicate what SMS sending method to use:0: No SMS sending involved1: Direct SMS sending method.2: SMS via email method.
        /// </summary>
        public static string SMSMethod
        {
            // The documented values are "0", "1" and "2". With no token the result is "" rather
            // than "0", so a test for "0" does not catch the missing-token case.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SMSMethod;
                }
                else return "";
            }
            // Any text can be stored, including values outside 0 to 2; the setter performs no
            // range check.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SMSMethod = value;
                }
            }
        }

        /// <summary>
        /// enable for reply to specific email id
        /// </summary>
        public static string SMSReply
        {
            // Passes the token's SMSReply string through unchanged; nothing here checks that it is
            // a well-formed address.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SMSReply;
                }
                else return "";
            }
            // The write lasts as long as the session keeps this token object.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SMSReply = value;
                }
            }
        }

        /// <summary>
        /// SMTP authentication.Tell the server whether or not the SMTP (email) server requires authentication. Use 1 for Yes if your SMTP server requires username and password. Use 0 for no
        /// </summary>
        public static string SMTPAuth
        {
            // A token holding "1" returns "1" here. Without a token the result is "", which is
            // neither the "1" nor the "0" the setting is documented to hold.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SMTPAuth;
                }
                else return "";
            }
            // Storing "1" or "0" is taken as given; no conversion to a boolean happens in this
            // class.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SMTPAuth = value;
                }
            }
        }

        /// <summary>
        /// SMTP authentication name.SMTP server authentication ID (if required)
        /// </summary>
        public static string SMTPAuthID
        {
            // Returns the token's SMTPAuthID string, or "" when no token is present.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SMTPAuthID;
                }
                else return "";
            }
            // The identifier is stored as the exact string supplied.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SMTPAuthID = value;
                }
            }
        }

        /// <summary>
        /// SMTP Authentication Organization Name.SMTP authentication user name
        /// </summary>
        public static string SMTPAuthName
        {
            // Reads the token's SMTPAuthName field, with the same empty fallback as the
            // neighbouring SMTP settings.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SMTPAuthName;
                }
                else return "";
            }
            // Stores the name on the token without trimming or other changes.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SMTPAuthName = value;
                }
            }
        }

        /// <summary>
        /// SMTP authentication password. SMTP server authentication password (if required)
        /// </summary>
        public static string SMTPAuthPwd
        {
            // Returns the stored string exactly as held on the token; this property does not
            // encode or transform it in either direction.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SMTPAuthPwd;
                }
                else return "";
            }
            // The value is written as given onto the session's token object.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SMTPAuthPwd = value;
                }
            }
        }

        /// <summary>
        /// SMTP port.Port that the email client on the PC usually uses. (usually 25)
        /// </summary>
        public static string SMTPPort
        {
            // The port is kept as text, for example "25". A caller converting it with int.Parse
            // gets 25 from a token holding "25", but a FormatException from the "" fallback.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SMTPPort;
                }
                else return "";
            }
            // Accepts any string, so text that is not a port number is stored just as readily as
            // "25".
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SMTPPort = value;
                }
            }
        }

        /// <summary>
        /// SMTP SSL.enable to indicate whether SMTP server requires SSL to communicate:0: No SSL1: Yes SSL
        /// </summary>
        public static string SMTPSSL
        {
            // The documented codes "0" and "1" come back as text. The "" fallback matches neither,
            // so "0" and "no token" are different results.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SMTPSSL;
                }
                else return "";
            }
            // Writes the flag without checking that it is "0" or "1".
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SMTPSSL = value;
                }
            }
        }

        /// <summary>
        /// SMTP type.Usually set to TEXT, unless otherwise instructed
        /// </summary>
        public static string SMTPType
        {
            // A token holding "TEXT" returns "TEXT". This getter does not change case or trim, so
            // the caller's comparison determines matching.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SMTPType;
                }
                else return "";
            }
            // The stored text replaces the previous type value on the token.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SMTPType = value;
                }
            }
        }

        /// <summary>
        /// Check whether holder is qualified to take child care leave. Ex: value = 'Y'
        /// </summary>
        public static string StdChkChild
        {
            // With the documented example, a token holding "Y" returns "Y". Without a token the
            // result is "", which does not equal "Y".
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).StdChkChild;
                }
                else return "";
            }
            // Stores the flag text as given; the setter does not restrict it to "Y" or "N".
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).StdChkChild = value;
                }
            }
        }

        /// <summary>
        /// Allow report to employee after approval. Ex: value = 'Y'
        /// </summary>
        public static string StdRptEmp
        {
            // Returns the token's StdRptEmp flag, such as "Y", or "" when no token is present.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).StdRptEmp;
                }
                else return "";
            }
            // Writes the flag onto the same token object that the other StdRpt properties read
            // from.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).StdRptEmp = value;
                }
            }
        }

        /// <summary>
        /// Allow report to origin place. Ex: value = '1'
        /// </summary>
        public static string StdRptEntry
        {
            // The documented example value "1" comes back as the string "1"; the no-token result
            // is "".
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).StdRptEntry;
                }
                else return "";
            }
            // Stores the value without checking it against the documented example.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).StdRptEntry = value;
                }
            }
        }

        /// <summary>
        /// Allow report to hr after approval. Ex: value = 'N'
        /// </summary>
        public static string StdRptHr
        {
            // A token holding "N" returns "N", while a missing token returns "". Those are
            // distinct results even though neither is "Y".
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).StdRptHr;
                }
                else return "";
            }
            // Writes the flag text as given onto the session's token.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).StdRptHr = value;
                }
            }
        }

        /// <summary>
        /// Allow report to section after approval. Ex: value = 'N'
        /// </summary>
        public static string StdRptSa
        {
            // Reads the token's StdRptSa flag with the same two-part guard used throughout this
            // part.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).StdRptSa;
                }
                else return "";
            }
            // No check ties this flag to StdRptHr or StdRptSup; each is written independently.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).StdRptSa = value;
                }
            }
        }

        /// <summary>
        /// Allow report immediate supervisor after approval. Ex: value = 'Y'
        /// </summary>
        public static string StdRptSup
        {
            // Returns the token's StdRptSup flag, for example "Y", or "" when no token is stored.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).StdRptSup;
                }
                else return "";
            }
            // The flag is replaced on the token for the rest of the session, or until written
            // again.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).StdRptSup = value;
                }
            }
        }

        /// <summary>
        /// Returned by Only
        /// </summary>
        public static string StinBy
        {
            // Returns the token's StinBy string unchanged, falling back to "".
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).StinBy;
                }
                else return "";
            }
            // Writes the value to the token only when a token is present.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).StinBy = value;
                }
            }
        }

        /// <summary>
        /// Leave Calculation
        /// </summary>
        public static string StinLvlCal
        {
            // The value is passed through as text; no leave calculation is done in this getter.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).StinLvlCal;
                }
                else return "";
            }
            // Stores the given string on the token without validation.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).StinLvlCal = value;
                }
            }
        }

        /// <summary>
        /// Notes Required
        /// </summary>
        public static string StinNote
        {
            // Returns the token's StinNote string, or "" if no token is stored.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).StinNote;
                }
                else return "";
            }
            // Writes the value to the token's StinNote field only when the guard passes.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).StinNote = value;
                }
            }
        }

        /// <summary>
        /// where if the leave applied within 14 days needs approval email from both STORE-HQ
        /// </summary>
        public static string StoreEmail
        {
            // The 14-day rule belongs to whatever code reads this flag; the property itself only
            // passes the token's string through.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).StoreEmail;
                }
                else return "";
            }
            // Sets the token's StoreEmail field; no email is sent and no date is checked here.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).StoreEmail = value;
                }
            }
        }

        /// <summary>
        /// enable to store a backup of leave transaction before save state.if value=1 system will save a physical copy of leave transaction before leave save completed.
        /// </summary>
        public static string StoreLvTrxBak
        {
            // A token holding "1" returns "1"; a missing token returns "", not "0".
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).StoreLvTrxBak;
                }
                else return "";
            }
            // Storing "1" only records the setting. This setter does not itself save any backup of
            // leave transactions.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).StoreLvTrxBak = value;
                }
            }
        }

        /// <summary>
        /// if value 'Y' then Supervisor 1 is mandatory
        /// </summary>
        public static string Sup1Mandatory
        {
            // A token holding "Y" returns "Y". The "" fallback does not equal "Y", so a missing
            // token reads as a value other than "Y".
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).Sup1Mandatory;
                }
                else return "";
            }
            // The flag is written independently of Sup2Mandatory through Sup5Mandatory; no
            // ordering between supervisor levels is enforced here.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).Sup1Mandatory = value;
                }
            }
        }

        /// <summary>
        /// Supervisor 2 is mandatory
        /// </summary>
        public static string Sup2Mandatory
        {
            // Returns the token's Sup2Mandatory string or "", with no relation checked against
            // Sup1Mandatory.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).Sup2Mandatory;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).Sup2Mandatory = value;
                }
            }
        }

        /// <summary>
        /// Supervisor 2 Prompt
        /// </summary>
        public static string Sup2Prompt
        {
            // Reads the token's Sup2Prompt field, with the same empty fallback as the other
            // supervisor settings.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).Sup2Prompt;
                }
                else return "";
            }
            // Writes the prompt text as given onto the session's token.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).Sup2Prompt = value;
                }
            }
        }

        /// <summary>
        /// Supervisor 3 is mandatory
        /// </summary>
        public static string Sup3Mandatory
        {
            // Returns the token's Sup3Mandatory flag, or "" when no token is present.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).Sup3Mandatory;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).Sup3Mandatory = value;
                }
            }
        }

        /// <summary>
        /// Supervisor 4 is mandatory
        /// </summary>
        public static string Sup4Mandatory
        {
            // Returns the token's Sup4Mandatory flag, or "" when no token is present.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).Sup4Mandatory;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).Sup4Mandatory = value;
                }
            }
        }

        /// <summary>
        /// Supervisor 5 is mandatory
        /// </summary>
        public static string Sup5Mandatory
        {
            // Returns the token's Sup5Mandatory flag; nothing here compares it with SupLevel.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).Sup5Mandatory;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).Sup5Mandatory = value;
                }
            }
        }

        /// <summary>
        /// Adjust +-
        /// </summary>
        public static string SupAdjust
        {
            // The adjustment is returned as text. Any sign or number in it has to be parsed by the
            // caller, and the "" fallback holds no number.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SupAdjust;
                }
                else return "";
            }
            // Stores the text on the token without parsing it as a number.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SupAdjust = value;
                }
            }
        }

        /// <summary>
        /// enable true if allow supervisor to apply leave behalf for employee.
        /// </summary>
        public static string SupAppBehalf
        {
            // The value is held as a string, not a bool, so a caller has to compare or parse the
            // text. bool.Parse on the "" fallback throws a FormatException.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SupAppBehalf;
                }
                else return "";
            }
            // Writes the text as given, so "true", "True" and "Y" are all stored exactly as
            // supplied.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SupAppBehalf = value;
                }
            }
        }

        /// <summary>
        /// up to how many level of supervisor to be used.
        /// </summary>
        public static string SupLevel
        {
            // Holds a level count as text, for example "3". int.Parse turns that into 3, but
            // throws a FormatException on the "" fallback.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SupLevel;
                }
                else return "";
            }
            // The setter does not check the value against the five supervisor levels that have
            // mandatory flags in this part.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SupLevel = value;
                }
            }
        }

        /// <summary>
        /// enable to specify how many days before the current date can a leave be modified after approval.
        /// </summary>
        public static string SupModAppr
        {
            // The day count comes back as text, for example "7". A caller doing date arithmetic
            // must parse it and handle the "" fallback first.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SupModAppr;
                }
                else return "";
            }
            // Stores the day count string without checking that it is numeric or non-negative.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SupModAppr = value;
                }
            }
        }

        /// <summary>
        /// Supporting document.
        /// </summary>
        public static string SuppDoc
        {
            // Returns the token's SuppDoc string, or "" when no token is stored.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SuppDoc;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SuppDoc = value;
                }
            }
        }

        /// <summary>
        /// Uses switch for supervisor to log in
        /// </summary>
        public static string SupSwitchOn
        {
            // Returns the token's SupSwitchOn setting, or "" when the session has no usable token.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SupSwitchOn;
                }
                else return "";
            }
            // The last setter in this part follows the same rule as the others: without a token,
            // the assignment is silently dropped.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).SupSwitchOn = value;
                }
            }
        }
    }
}
