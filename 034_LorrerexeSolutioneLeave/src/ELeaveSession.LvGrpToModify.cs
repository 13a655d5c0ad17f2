/*
 * Exposes members of the session-held ELeaveToken as static string properties of ELeaveSession, so
 * page code can read or change them without touching the session itself. Each getter and setter
 * looks up Session["ELeaveToken"] through HttpContext.Current. A null entry, or one whose
 * ToString() is empty, counts as no token; otherwise the entry is cast to ELeaveToken. Without a
 * token a getter returns "" and a setter drops the value. With a token, the setter writes onto the
 * stored object, so a later getter reading that same object sees the change. A token must already
 * be in the session before any setter here has an effect, and every property needs a live request
 * context.
 */
using System.Web;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eLeave
{
    public partial class ELeaveSession
    {
        /// <summary>
        /// LvGrpApp2Desc passes straight through to the token member of the same name. Every
        /// property below repeats this exact get/set shape, so a change to the lookup, the
        /// emptiness test or the "" fallback has to be made in each one to keep them consistent.
        /// </summary>
        public static string LvGrpApp2Desc
        {
            get
            {
                // The && short-circuits, so ToString() is never called on a null entry. The
                // session is indexed again for each test and again for the cast rather than held
                // in a local, so each access is a separate lookup.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    // The cast is unchecked: an entry of another type with a non-empty ToString()
                    // makes it throw InvalidCastException. The member is returned without
                    // substitution, so a null held in the token comes back as null; the ""
                    // fallback covers only the missing-token case.
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).LvGrpApp2Desc;
                }
                else return "";
            }
            // With no token the setter does nothing and raises no error. For example, with an
            // empty session, setting LvGrpApp2Desc to "A" stores nothing, and the next get still
            // returns "". No token is ever created here.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).LvGrpApp2Desc = value;
                }
            }
        }

        /// <summary>
        /// LvGrpApp2Field mirrors the token member of the same name. With no token it reads as "",
        /// exactly like a token holding an empty value, so this property alone can't tell a missing
        /// token from an empty field.
        /// </summary>
        public static string LvGrpApp2Field
        {
            get
            {
                // HttpContext.Current is null outside a request (for example on a background
                // thread). There this line throws NullReferenceException instead of reaching the
                // "" fallback.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).LvGrpApp2Field;
                }
                else return "";
            }
            // The value is written onto the object already held in the session. The session entry
            // is not reassigned, so the key keeps pointing at the same token instance.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).LvGrpApp2Field = value;
                }
            }
        }

        /// <summary>
        /// LvGrpApp2Key is a plain pass-through. The text is neither trimmed nor checked in either
        /// direction, so whatever string is set, including "" or whitespace, is what a later get
        /// returns.
        /// </summary>
        public static string LvGrpApp2Key
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).LvGrpApp2Key;
                }
                else return "";
            }
            // Assigning null while a token exists stores null in the token. The next get then
            // returns null rather than "", because the fallback applies only when the token is
            // absent.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).LvGrpApp2Key = value;
                }
            }
        }

        /// <summary>
        /// LvGrpAppDesc follows the same pattern. Reading it never changes the session, so it can
        /// be called any number of times without side effects.
        /// </summary>
        public static string LvGrpAppDesc
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    // This evaluates the session entry a third time. If the entry were replaced
                    // between the checks and this cast, the value would come from the newer
                    // object.
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).LvGrpAppDesc;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).LvGrpAppDesc = value;
                }
            }
        }

        /// <summary>
        /// LvGrpAppField is read from and written to the token's LvGrpAppField. The getter gives ""
        /// only when the session lacks a usable token entry.
        /// </summary>
        public static string LvGrpAppField
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).LvGrpAppField;
                }
                else return "";
            }
            // The setter has no return value or flag, so callers can't learn whether the write
            // landed. They have to check for the token themselves if that matters.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).LvGrpAppField = value;
                }
            }
        }

        /// <summary>
        /// LvGrpAppKey is a pass-through to the token member. For example, with a token present,
        /// setting "K1" and then reading gives "K1"; with no token, the same two steps give "".
        /// </summary>
        public static string LvGrpAppKey
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).LvGrpAppKey;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).LvGrpAppKey = value;
                }
            }
        }

        /// <summary>
        /// LvGrpAppQuery mirrors the token's LvGrpAppQuery unchanged. No escaping or formatting is
        /// applied here, so the text returned is exactly the text stored.
        /// </summary>
        public static string LvGrpAppQuery
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    // The value is returned as a reference to the string held in the token.
                    // Strings are immutable, so callers can't change the token through the
                    // returned value.
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).LvGrpAppQuery;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).LvGrpAppQuery = value;
                }
            }
        }

        /// <summary>
        /// LvGrpAppQuery2 is kept separate from LvGrpAppQuery: each reads and writes its own token
        /// member, so setting one leaves the other as it was.
        /// </summary>
        public static string LvGrpAppQuery2
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).LvGrpAppQuery2;
                }
                else return "";
            }
            // As with every setter here, the write depends on the token being present at the
            // moment of the call. A token added to the session later does not receive values that
            // were set before it existed.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).LvGrpAppQuery2 = value;
                }
            }
        }

        /// <summary>
        /// LvGrpSup is a pass-through to the token's LvGrpSup. The session lookup runs again on
        /// each access, so nothing is cached between reads.
        /// </summary>
        public static string LvGrpSup
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).LvGrpSup;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).LvGrpSup = value;
                }
            }
        }

        /// <summary>
        /// LvRmd mirrors the token member. For example, with an empty session, LvRmd = "1" followed
        /// by a read still returns "".
        /// </summary>
        public static string LvRmd
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).LvRmd;
                }
                else return "";
            }
            // The write goes through the same emptiness test as the getter, so a token whose
            // ToString() returns "" can be neither read nor written through this property.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).LvRmd = value;
                }
            }
        }

        /// <summary>
        /// LvRmdMsg and LvRmd are independent token members. Writing one through these properties
        /// never touches the other.
        /// </summary>
        public static string LvRmdMsg
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).LvRmdMsg;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).LvRmdMsg = value;
                }
            }
        }

        /// <summary>
        /// LvShowCode passes through to the token's LvShowCode. The text is returned unchanged; any
        /// meaning given to particular values is decided where the property is used, not here.
        /// </summary>
        public static string LvShowCode
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).LvShowCode;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).LvShowCode = value;
                }
            }
        }

        /// <summary>
        /// LvShowEmpNo reads and writes the token member of the same name. When there is no token
        /// it reports "", the same as every other property in this class.
        /// </summary>
        public static string LvShowEmpNo
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).LvShowEmpNo;
                }
                else return "";
            }
            // The write uses the object found in the session at this moment. It does not add or
            // replace the session entry, so session state is changed only through that object.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).LvShowEmpNo = value;
                }
            }
        }

        /// <summary>
        /// LvSortEmpNo is a string pass-through. Text such as "Y" or "" is stored and returned as
        /// given, with no normalising of case or whitespace.
        /// </summary>
        public static string LvSortEmpNo
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).LvSortEmpNo;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).LvSortEmpNo = value;
                }
            }
        }

        /// <summary>
        /// MailALink mirrors the token's MailALink. With a token present, setting a value and
        /// reading it back within the same request gives back that value.
        /// </summary>
        public static string MailALink
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailALink;
                }
                else return "";
            }
            // The setter is a silent no-op without a token. Code that composes mail parts through
            // these properties will read "" for them afterwards if the token was missing when they
            // were set.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailALink = value;
                }
            }
        }

        /// <summary>
        /// MailALinkText is a separate member from MailALink: each property reads and writes only
        /// its own token member.
        /// </summary>
        public static string MailALinkText
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailALinkText;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailALinkText = value;
                }
            }
        }

        /// <summary>
        /// MailALink2 has its own token member, independent of MailALink. Writing "x" here leaves
        /// MailALink's value as it was.
        /// </summary>
        public static string MailALink2
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailALink2;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailALink2 = value;
                }
            }
        }

        /// <summary>
        /// MailALinkText2 is a pass-through to the token member of the same name, with the same ""
        /// fallback when no token is present.
        /// </summary>
        public static string MailALinkText2
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailALinkText2;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailALinkText2 = value;
                }
            }
        }

        /// <summary>
        /// MailAppr mirrors the token's MailAppr. Reading it has no side effects, and it returns ""
        /// when the session entry is missing or its ToString() is empty.
        /// </summary>
        public static string MailAppr
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailAppr;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailAppr = value;
                }
            }
        }

        /// <summary>
        /// MailApprId is stored as a string in the token, and the getter returns it with no parsing
        /// or conversion.
        /// </summary>
        public static string MailApprId
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailApprId;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailApprId = value;
                }
            }
        }

        /// <summary>
        /// MailApprMth is a plain pass-through. A null written while a token exists comes back as
        /// null, not "".
        /// </summary>
        public static string MailApprMth
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailApprMth;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailApprMth = value;
                }
            }
        }

        /// <summary>
        /// MailApprRsn reads and writes the token member of the same name. Text of any length is
        /// passed through without trimming or truncation here.
        /// </summary>
        public static string MailApprRsn
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailApprRsn;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailApprRsn = value;
                }
            }
        }

        /// <summary>
        /// MailAttachment mirrors the token's MailAttachment. Only the string itself is handled;
        /// nothing in this property checks whether the text refers to anything that exists.
        /// </summary>
        public static string MailAttachment
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailAttachment;
                }
                else return "";
            }
            // The write changes only the in-memory token object. Whether it lasts past the request
            // depends on the session state mode, which this property does not control.
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailAttachment = value;
                }
            }
        }

        /// <summary>
        /// MailBalText1 and MailBalText2 are separate token members. Each of these two properties
        /// touches only its own member.
        /// </summary>
        public static string MailBalText1
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailBalText1;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailBalText1 = value;
                }
            }
        }

        /// <summary>
        /// MailBalText2 is a pass-through with the same no-token fallback of "".
        /// </summary>
        public static string MailBalText2
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailBalText2;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailBalText2 = value;
                }
            }
        }

        /// <summary>
        /// MailBLink is read from and written to the token's MailBLink. With no token, a read gives
        /// "" and a write is dropped.
        /// </summary>
        public static string MailBLink
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailBLink;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailBLink = value;
                }
            }
        }

        /// <summary>
        /// MailByAdm mirrors the token member of the same name. The text is returned unchanged, so
        /// comparisons against it are up to the caller.
        /// </summary>
        public static string MailByAdm
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailByAdm;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailByAdm = value;
                }
            }
        }

        /// <summary>
        /// MailByName passes through to the token's MailByName. The session is looked up afresh on
        /// every access.
        /// </summary>
        public static string MailByName
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailByName;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailByName = value;
                }
            }
        }

        /// <summary>
        /// MailDtl reads and writes the token's MailDtl. No formatting or escaping is applied in
        /// either direction.
        /// </summary>
        public static string MailDtl
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailDtl;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailDtl = value;
                }
            }
        }

        /// <summary>
        /// MailFontSize is held as a string. The getter does no conversion, so text such as "10"
        /// comes back as the string "10".
        /// </summary>
        public static string MailFontSize
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailFontSize;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailFontSize = value;
                }
            }
        }

        /// <summary>
        /// MailMessage is a pass-through. For example, with a token present, setting "Hello" and
        /// then reading returns "Hello"; with no token, the read returns "".
        /// </summary>
        public static string MailMessage
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailMessage;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailMessage = value;
                }
            }
        }

        /// <summary>
        /// MailOnLvCncl mirrors the token member of the same name, with the same null and
        /// empty-token handling as every other property here.
        /// </summary>
        public static string MailOnLvCncl
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailOnLvCncl;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailOnLvCncl = value;
                }
            }
        }

        /// <summary>
        /// MailQLink and MailQLink2 map to two distinct token members and never affect each other.
        /// </summary>
        public static string MailQLink
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailQLink;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailQLink = value;
                }
            }
        }

        /// <summary>
        /// MailQLink2 is read and written exactly like MailQLink, but on its own token member.
        /// </summary>
        public static string MailQLink2
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailQLink2;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailQLink2 = value;
                }
            }
        }

        /// <summary>
        /// MailRjct mirrors the token's MailRjct. It follows the same shape as MailAppr, but the
        /// two properties read and write separate members.
        /// </summary>
        public static string MailRjct
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailRjct;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailRjct = value;
                }
            }
        }

        /// <summary>
        /// MailRjctId is a string pass-through. Like MailApprId, it returns the stored text without
        /// parsing it.
        /// </summary>
        public static string MailRjctId
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailRjctId;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailRjctId = value;
                }
            }
        }

        /// <summary>
        /// MailRjctMth reads and writes the token member of the same name. A write with no token in
        /// the session is lost without notice.
        /// </summary>
        public static string MailRjctMth
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailRjctMth;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailRjctMth = value;
                }
            }
        }

        /// <summary>
        /// MailRjctRsn is a pass-through to the token's MailRjctRsn, with "" returned when no token
        /// is present.
        /// </summary>
        public static string MailRjctRsn
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailRjctRsn;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailRjctRsn = value;
                }
            }
        }

        /// <summary>
        /// MailTblSize is stored and returned as text, with no numeric check or conversion in this
        /// property.
        /// </summary>
        public static string MailTblSize
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailTblSize;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailTblSize = value;
                }
            }
        }

        /// <summary>
        /// MailTemplate mirrors the token's MailTemplate. Whatever text is stored is returned whole
        /// and unchanged.
        /// </summary>
        public static string MailTemplate
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailTemplate;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailTemplate = value;
                }
            }
        }

        /// <summary>
        /// MailYBalText1 is separate from MailBalText1: each property reads and writes its own
        /// token member.
        /// </summary>
        public static string MailYBalText1
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailYBalText1;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailYBalText1 = value;
                }
            }
        }

        /// <summary>
        /// MailYBalText2 is a pass-through with the same "" fallback and silent-drop setter as the
        /// rest of this class.
        /// </summary>
        public static string MailYBalText2
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailYBalText2;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MailYBalText2 = value;
                }
            }
        }

        /// <summary>
        /// MateLvCd reads and writes the token member of the same name. The value is held as a
        /// string, not a typed code.
        /// </summary>
        public static string MateLvCd
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MateLvCd;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MateLvCd = value;
                }
            }
        }

        /// <summary>
        /// MateMaxNo is held as a string. A value such as "3" is stored and returned as text, and
        /// no range is enforced here.
        /// </summary>
        public static string MateMaxNo
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MateMaxNo;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MateMaxNo = value;
                }
            }
        }

        /// <summary>
        /// MaxHrPerDay mirrors the token's MaxHrPerDay as text. Nothing here parses it or checks
        /// its range.
        /// </summary>
        public static string MaxHrPerDay
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MaxHrPerDay;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MaxHrPerDay = value;
                }
            }
        }

        /// <summary>
        /// MinSickSupDoc is a string pass-through to the token member of the same name.
        /// </summary>
        public static string MinSickSupDoc
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MinSickSupDoc;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).MinSickSupDoc = value;
                }
            }
        }

        /// <summary>
        /// Migrate reads and writes the token's Migrate. As with every property here, the getter
        /// returns "" when the session holds no usable token.
        /// </summary>
        public static string Migrate
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).Migrate;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).Migrate = value;
                }
            }
        }

        /// <summary>
        /// ModifyUpdSup mirrors the token member of the same name. Like every setter in this class,
        /// its write takes effect only while an ELeaveToken is stored under "ELeaveToken" in the
        /// current session.
        /// </summary>
        public static string ModifyUpdSup
        {
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    return ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).ModifyUpdSup;
                }
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                {
                    ((ELeaveToken)(HttpContext.Current.Session["ELeaveToken"])).ModifyUpdSup = value;
                }
            }
        }
    }
}
