/*
 * Exposes members of a per-user ELeaveToken object as static string properties, so callers can
 * read and write them without handling session state directly. Every property takes the same path:
 * look up the object stored under the session key "ELeaveToken", and only if it is non-null and
 * its ToString() is non-empty, cast it to ELeaveToken and read or assign the member of the same
 * name. A missing token makes each getter return "" and each setter do nothing, so the token must
 * be stored in session before any setter has an effect. All state lives in that one session
 * object; the class holds none of its own.
 */
using System.Web;

namespace Lorrerex.eSolution.eLeave
{
    public partial class ELeaveSession
    {
        #region eLeave Session

        /// <summary>
        /// Session Variable : DefChkCcEmp
        /// </summary>
        public static string DefChkCcEmp
        {
            get
            {
                // The session is reached through HttpContext.Current, so this must run inside a
                // request whose handler has session state enabled; otherwise Current or Session is
                // null and the lookup throws before the check runs.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DefChkCcEmp;
                else
                    return "";
            }
            set
            {
                // With no token stored yet, the assignment is dropped without error: DefChkCcEmp =
                // "abc" followed by a read returns "" until a token is in session.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DefChkCcEmp = value;
            }
        }

        /// <summary>
        /// Session Variable : DefineQuery
        /// </summary>
        public static string DefineQuery
        {
            get
            {
                // Both tests are needed: the null test keeps ToString() from being called on a
                // missing entry, and the ToString() test treats an entry holding the empty string
                // as absent.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DefineQuery;
                else
                    return "";
            }
            set
            {
                // The setter changes the token object already held in session rather than storing
                // a new one under the key, so later reads through the same entry see the new
                // DefineQuery.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DefineQuery = value;
            }
        }

        /// <summary>
        /// Session Variable : DefDdlVal
        /// </summary>
        public static string DefDdlVal
        {
            get
            {
                // Once both tests pass, the cast requires the entry to be an ELeaveToken; any
                // other non-empty object stored under this key would make the cast throw
                // InvalidCastException.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DefDdlVal;
                else
                    return "";
            }
            set
            {
                // Null is passed through as is, so while a token exists, setting DefDdlVal to null
                // makes the getter return null, not "".
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DefDdlVal = value;
            }
        }

        /// <summary>
        /// Session Variable : DefLvCode
        /// </summary>
        public static string DefLvCode
        {
            get
            {
                // Only a missing token is turned into ""; a token holding "" for DefLvCode looks
                // the same to callers as no token at all, while a null member comes back as null.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DefLvCode;
                else
                    return "";
            }
            set
            {
                // Worked case: with a token present, DefLvCode = "x" then a read returns "x"; with
                // none, the same two calls return "".
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DefLvCode = value;
            }
        }

        /// <summary>
        /// Session Variable : DefSupInbox
        /// </summary>
        public static string DefSupInbox
        {
            get
            {
                // The session entry is looked up by key up to three times here, once each for the
                // null test, the ToString() test and the cast.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DefSupInbox;
                else
                    return "";
            }
            set
            {
                // Setting is a no-op, not an error, without a token, so the caller gets no signal
                // when DefSupInbox was not stored.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DefSupInbox = value;
            }
        }

        /// <summary>
        /// Session Variable : DefSupStr
        /// </summary>
        public static string DefSupStr
        {
            get
            {
                // The key "ELeaveToken" is written out in every accessor; renaming the session key
                // means changing all of them together, or the unchanged ones will see no token.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DefSupStr;
                else
                    return "";
            }
            set
            {
                // Uses the same guard as the getter, so read and write agree on whether a token
                // counts as present.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DefSupStr = value;
            }
        }

        /// <summary>
        /// Session Variable : DiffYearMsg
        /// </summary>
        public static string DiffYearMsg
        {
            // Returns the text stored on the token, or "" when there is no token, so callers need
            // no null check unless the token member itself is null.
            get
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DiffYearMsg;
                else
                    return "";
            }
            set
            {
                // Assigns into the token only; nothing is written back to the session dictionary,
                // and the key still refers to the same ELeaveToken instance afterwards.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DiffYearMsg = value;
            }
        }

        /// <summary>
        /// Session Variable : DirectAppr
        /// </summary>
        public static string DirectAppr
        {
            get
            {
                // Reading DirectAppr with no token returns "" and leaves the session unchanged;
                // the getter never creates a token.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DirectAppr;
                else
                    return "";
            }
            set
            {
                // Writing "" stores an empty string on the token, which a later read cannot tell
                // apart from the no-token case.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DirectAppr = value;
            }
        }

        /// <summary>
        /// Session Variable : DisableEmail
        /// </summary>
        public static string DisableEmail
        {
            get
            {
                // The value is a string, not a bool; the accessor does no parsing, so any meaning
                // given to DisableEmail is up to the caller.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DisableEmail;
                else
                    return "";
            }
            set
            {
                // The setter is static but the target is per user: each session holds its own
                // token, so one user's write to DisableEmail does not change another's.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DisableEmail = value;
            }
        }

        /// <summary>
        /// Session Variable : DisablePromote
        /// </summary>
        public static string DisablePromote
        {
            get
            {
                // Presence is judged by the token's ToString() result; an object that keeps the
                // default ToString() yields its type name, which is non-empty, so it counts as
                // present.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DisablePromote;
                else
                    return "";
            }
            set
            {
                // The assignment lands on DisablePromote of the session's token; with no token
                // there is nowhere to keep the value, hence the silent skip.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DisablePromote = value;
            }
        }

        /// <summary>
        /// Session Variable : DtlCancel
        /// </summary>
        public static string DtlCancel
        {
            get
            {
                // Worked trace: with Session["ELeaveToken"] null, the first test fails,
                // short-circuit && never reaches ToString(), and "" is returned.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DtlCancel;
                else
                    return "";
            }
            set
            {
                // Worked trace for the write: an entry of "" fails the second test, so no cast is
                // attempted and DtlCancel is not assigned.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).DtlCancel = value;
            }
        }

        /// <summary>
        /// Session Variable : EasyApprSetup
        /// </summary>
        public static string EasyApprSetup
        {
            get
            {
                // The cast result is not kept, so each access re-reads the session; a token
                // replaced under the key between calls is picked up on the next read.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EasyApprSetup;
                else
                    return "";
            }
            set
            {
                // Like the other setters here, this needs a request context with session state and
                // an ELeaveToken already stored under the key.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EasyApprSetup = value;
            }
        }

        /// <summary>
        /// Session Variable : EcalDefFilter
        /// </summary>
        public static string EcalDefFilter
        {
            get
            {
                // Returns EcalDefFilter exactly as held, with no trimming or case change, so
                // comparisons must match the stored text.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EcalDefFilter;
                else
                    return "";
            }
            set
            {
                // A repeated set simply overwrites; the last write in the session wins.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EcalDefFilter = value;
            }
        }

        /// <summary>
        /// Session Variable : ECalDeptField
        /// </summary>
        public static string ECalDeptField
        {
            get
            {
                // The getter reads the token member of the same name, here ECalDeptField with a
                // capital C, unlike EcalDefFilter and EcalFilter; a rename must change both the
                // accessor and the member.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ECalDeptField;
                else
                    return "";
            }
            set
            {
                // Without a token the assignment is skipped, so a later read of ECalDeptField
                // gives "" rather than the value just set.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ECalDeptField = value;
            }
        }

        /// <summary>
        /// Session Variable : EcalFilter
        /// </summary>
        public static string EcalFilter
        {
            get
            {
                // A missing token yields "", so a filter read before a token is stored behaves as
                // an empty string wherever the caller uses it.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EcalFilter;
                else
                    return "";
            }
            set
            {
                // Changes the shared token, so any later read of EcalFilter through the same
                // session sees this value.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EcalFilter = value;
            }
        }

        /// <summary>
        /// Session Variable : ECalShowAll
        /// </summary>
        public static string ECalShowAll
        {
            get
            {
                // ECalShowAll is held as text; the accessor does not turn it into a flag, and ""
                // comes back for a missing token as well as for a stored empty string.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ECalShowAll;
                else
                    return "";
            }
            set
            {
                // The guard is evaluated again on set rather than shared with the getter, so
                // presence is checked at the moment of each write.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).ECalShowAll = value;
            }
        }

        /// <summary>
        /// Session Variable : EditByAdm
        /// </summary>
        public static string EditByAdm
        {
            get
            {
                // Reads EditByAdm straight from the token; the accessor applies no validation or
                // default beyond the "" for a missing token.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EditByAdm;
                else
                    return "";
            }
            set
            {
                // Stored as given; the setter does not check the value, so any string, including
                // null, becomes the new EditByAdm.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EditByAdm = value;
            }
        }

        /// <summary>
        /// Session Variable : EditBySa
        /// </summary>
        public static string EditBySa
        {
            get
            {
                // EditBySa has a value only while the token is stored; once the session entry is
                // removed or the session ends, this read falls back to "".
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EditBySa;
                else
                    return "";
            }
            set
            {
                // With a token present, EditBySa = "a" then EditBySa = "b" leaves "b" on the
                // token; both writes are skipped if the token is absent.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EditBySa = value;
            }
        }

        /// <summary>
        /// Session Variable : EditDtl
        /// </summary>
        public static string EditDtl
        {
            get
            {
                // The getter never throws for a missing token, but it does throw when there is no
                // current HTTP context, as on a thread started outside a request.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EditDtl;
                else
                    return "";
            }
            set
            {
                // Writes EditDtl on the token object, which is the same instance every other
                // property here reaches through the session key.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EditDtl = value;
            }
        }

        /// <summary>
        /// Session Variable : EditDtlPay
        /// </summary>
        public static string EditDtlPay
        {
            get
            {
                // The accessor supplies no default for EditDtlPay other than "" for a missing
                // token; any initial value comes from the token itself.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EditDtlPay;
                else
                    return "";
            }
            set
            {
                // Skipped silently with no token, so EditDtlPay assignments made before the token
                // is stored have no lasting effect.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EditDtlPay = value;
            }
        }

        /// <summary>
        /// Session Variable : EditDtlSup
        /// </summary>
        public static string EditDtlSup
        {
            get
            {
                // Read path: key lookup, null test, ToString() test, cast to ELeaveToken, then
                // EditDtlSup; a break anywhere before the cast gives "".
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EditDtlSup;
                else
                    return "";
            }
            set
            {
                // The write has to pass the same chain to reach the cast; only then does
                // EditDtlSup change.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EditDtlSup = value;
            }
        }

        /// <summary>
        /// Session Variable : EditMain
        /// </summary>
        public static string EditMain
        {
            get
            {
                // The property is static but keeps nothing itself: each read of EditMain goes to
                // the current request's session.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EditMain;
                else
                    return "";
            }
            set
            {
                // Assigning EditMain changes the token held in this user's session, so later reads
                // of EditMain through the same entry return the new value.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EditMain = value;
            }
        }

        /// <summary>
        /// Session Variable : EditMainSup
        /// </summary>
        public static string EditMainSup
        {
            get
            {
                // Gives "" with no token, so a caller testing EditMainSup == "" treats "not set to
                // anything" and "no token" alike.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EditMainSup;
                else
                    return "";
            }
            set
            {
                // Either a null entry or an entry whose ToString() is "" blocks this write.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EditMainSup = value;
            }
        }

        /// <summary>
        /// Session Variable : EdtDetLess1
        /// </summary>
        public static string EdtDetLess1
        {
            get
            {
                // The accessor and the token member share the name EdtDetLess1; the getter reads
                // it directly, so renaming one requires renaming the other.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EdtDetLess1;
                else
                    return "";
            }
            set
            {
                // Skipped without a token, as in each setter in this region.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EdtDetLess1 = value;
            }
        }

        /// <summary>
        /// Session Variable : EJobSync
        /// </summary>
        public static string EJobSync
        {
            get
            {
                // Fetching EJobSync never adds, replaces or removes the session entry; the getter
                // only reads.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EJobSync;
                else
                    return "";
            }
            set
            {
                // Setting EJobSync changes a member of the stored token; the session entry keeps
                // the same object reference.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EJobSync = value;
            }
        }

        /// <summary>
        /// Session Variable : EmailErrMsg
        /// </summary>
        public static string EmailErrMsg
        {
            get
            {
                // Returns the text last assigned to EmailErrMsg on the token, or "" with no token;
                // it is safe for concatenation without a null check only if the stored value is
                // non-null.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EmailErrMsg;
                else
                    return "";
            }
            set
            {
                // Each set replaces EmailErrMsg on the token; earlier text is neither kept nor
                // appended to.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EmailErrMsg = value;
            }
        }

        /// <summary>
        /// Session Variable : EmailErrType
        /// </summary>
        public static string EmailErrType
        {
            get
            {
                // EmailErrType is returned as a raw string; the accessor maps no codes and checks
                // no range.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EmailErrType;
                else
                    return "";
            }
            set
            {
                // A write made while the token is missing is lost, so EmailErrType and EmailErrMsg
                // can only be read back after they were set while a token was stored.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EmailErrType = value;
            }
        }

        /// <summary>
        /// Session Variable : EmailRetry
        /// </summary>
        public static string EmailRetry
        {
            get
            {
                // Held as a string, so code that needs a count must parse it; int.Parse("") on the
                // missing-token result throws FormatException, while int.TryParse returns false.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EmailRetry;
                else
                    return "";
            }
            set
            {
                // Any string is accepted, so a non-numeric EmailRetry is stored as given and only
                // fails where it is parsed.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EmailRetry = value;
            }
        }

        /// <summary>
        /// Session Variable : EmailRetrySec
        /// </summary>
        public static string EmailRetrySec
        {
            get
            {
                // EmailRetrySec comes back as text such as "30", or "" with no token, so
                // conversion to seconds and its failure handling belong to the caller.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EmailRetrySec;
                else
                    return "";
            }
            set
            {
                // Example: EmailRetrySec = 5.ToString() stores "5" on the token; without a token
                // nothing is stored and a read returns "".
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EmailRetrySec = value;
            }
        }

        /// <summary>
        /// Session Variable : EMateIncPH
        /// </summary>
        public static string EMateIncPH
        {
            get
            {
                // Reads EMateIncPH from the token; the "" for a missing token is the only value
                // this accessor produces itself.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EMateIncPH;
                else
                    return "";
            }
            set
            {
                // The write targets the token in place; this class keeps no other copy of
                // EMateIncPH.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EMateIncPH = value;
            }
        }

        /// <summary>
        /// Session Variable : EMatePhBlock
        /// </summary>
        public static string EMatePhBlock
        {
            get
            {
                // Each of the three indexer calls returns whatever the entry holds at that moment;
                // the checks and the cast all use the same key.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EMatePhBlock;
                else
                    return "";
            }
            set
            {
                // No token, no write: the value assigned to EMatePhBlock is discarded.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EMatePhBlock = value;
            }
        }

        /// <summary>
        /// Session Variable : EMate2DOBChk
        /// </summary>
        public static string EMate2DOBChk
        {
            get
            {
                // Returns the stored EMate2DOBChk text; the accessor does no date or number
                // handling of its own.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EMate2DOBChk;
                else
                    return "";
            }
            set
            {
                // Same guard as the read, so after a successful set a read in the same request
                // returns the value unless it is written again or the token is replaced.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EMate2DOBChk = value;
            }
        }

        /// <summary>
        /// Session Variable : EMate2DOBMth
        /// </summary>
        public static string EMate2DOBMth
        {
            get
            {
                // A numeric-looking value such as "6" comes back as the string "6"; converting it,
                // and handling "" from a missing token, is left to the caller.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EMate2DOBMth;
                else
                    return "";
            }
            set
            {
                // Stores EMate2DOBMth on the token only when the entry passes both tests.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EMate2DOBMth = value;
            }
        }

        /// <summary>
        /// Session Variable : EMate2MinMth
        /// </summary>
        public static string EMate2MinMth
        {
            get
            {
                // Reads EMate2MinMth alone; no comparison with EMate2DOBMth or EMate2WthinMth
                // happens here.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EMate2MinMth;
                else
                    return "";
            }
            set
            {
                // No ordering between related values is enforced by these setters; each one is
                // stored as given.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EMate2MinMth = value;
            }
        }

        /// <summary>
        /// Session Variable : EMate2WthinMth
        /// </summary>
        public static string EMate2WthinMth
        {
            get
            {
                // Without a token, EMate2WthinMth reads as "" even if it was assigned earlier in
                // the request before the token was stored.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EMate2WthinMth;
                else
                    return "";
            }
            set
            {
                // Changes the shared token, so every accessor using the same key sees one
                // consistent object.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EMate2WthinMth = value;
            }
        }

        /// <summary>
        /// Session Variable : EMateDOBMth
        /// </summary>
        public static string EMateDOBMth
        {
            get
            {
                // EMateDOBMth and EMate2DOBMth are separate members on the token; reading one
                // never returns the other.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EMateDOBMth;
                else
                    return "";
            }
            set
            {
                // Setting EMateDOBMth leaves EMate2DOBMth untouched.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EMateDOBMth = value;
            }
        }

        /// <summary>
        /// Session Variable : EMateMinMth
        /// </summary>
        public static string EMateMinMth
        {
            get
            {
                // The order of the two tests matters: swapping them would call ToString() on a
                // null entry and throw NullReferenceException.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EMateMinMth;
                else
                    return "";
            }
            set
            {
                // The same short-circuit order protects the setter.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EMateMinMth = value;
            }
        }

        /// <summary>
        /// Session Variable : EMateMthd
        /// </summary>
        public static string EMateMthd
        {
            get
            {
                // Reads EMateMthd; with a token present, a null member value is returned as null.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EMateMthd;
                else
                    return "";
            }
            set
            {
                // The token must already be stored; this setter never creates one.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EMateMthd = value;
            }
        }

        /// <summary>
        /// Session Variable : EMateWthinMth
        /// </summary>
        public static string EMateWthinMth
        {
            get
            {
                // Setting EMateWthinMth to "" and having no token at all look the same through
                // this getter.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EMateWthinMth;
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EMateWthinMth = value;
            }
        }

        /// <summary>
        /// Session Variable : EmpCatAttdRpt
        /// </summary>
        public static string EmpCatAttdRpt
        {
            get
            {
                // Reads EmpCatAttdRpt from the current request's session token, so two users
                // reading it at once each get their own session's value.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EmpCatAttdRpt;
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EmpCatAttdRpt = value;
            }
        }

        /// <summary>
        /// Session Variable : EmpData
        /// </summary>
        public static string EmpData
        {
            get
            {
                // EmpData is typed string, so it holds text only; the accessor does no
                // serialization or parsing.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EmpData;
                else
                    return "";
            }
            set
            {
                // Assigning EmpData replaces the whole string on the token.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EmpData = value;
            }
        }

        /// <summary>
        /// Session Variable : EmpDataView
        /// </summary>
        public static string EmpDataView
        {
            get
            {
                // EmpDataView and EmpDataViewValue are separate token members, read and written
                // independently.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EmpDataView;
                else
                    return "";
            }
            set
            {
                // Writing EmpDataView does not update EmpDataViewValue; callers that need both in
                // step must set both.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EmpDataView = value;
            }
        }

        /// <summary>
        /// Session Variable : EmpDataViewValue
        /// </summary>
        public static string EmpDataViewValue
        {
            get
            {
                // After a session times out, the new session has no token, so EmpDataViewValue
                // reads as "" until a token is stored again.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EmpDataViewValue;
                else
                    return "";
            }
            set
            {
                // In such a fresh session the write is ignored until a token exists.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EmpDataViewValue = value;
            }
        }

        /// <summary>
        /// Session Variable : EmpDataQuery1
        /// </summary>
        public static string EmpDataQuery1
        {
            get
            {
                // EmpDataQuery1 to EmpDataQuery5 are five independent string slots on the token,
                // each with its own accessor of this shape.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EmpDataQuery1;
                else
                    return "";
            }
            set
            {
                // Writing EmpDataQuery1 leaves the other four slots unchanged.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EmpDataQuery1 = value;
            }
        }

        /// <summary>
        /// Session Variable : EmpDataQuery2
        /// </summary>
        public static string EmpDataQuery2
        {
            get
            {
                // The string is returned as stored; the accessor does not build, check or run any
                // query from it.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EmpDataQuery2;
                else
                    return "";
            }
            set
            {
                // The setter does not validate EmpDataQuery2; the text is kept on the token as
                // given.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EmpDataQuery2 = value;
            }
        }

        /// <summary>
        /// Session Variable : EmpDataQuery3
        /// </summary>
        public static string EmpDataQuery3
        {
            get
            {
                // With no token, EmpDataQuery3 reads as "", which a caller concatenating it into a
                // larger string will treat as empty.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EmpDataQuery3;
                else
                    return "";
            }
            set
            {
                // Skipped silently without a token, as for the other query slots.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EmpDataQuery3 = value;
            }
        }

        /// <summary>
        /// Session Variable : EmpDataQuery4
        /// </summary>
        public static string EmpDataQuery4
        {
            get
            {
                // Reads EmpDataQuery4 from the token fetched by key on each call; nothing is
                // cached between calls.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EmpDataQuery4;
                else
                    return "";
            }
            set
            {
                // Null assigned here is kept as null on the token.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EmpDataQuery4 = value;
            }
        }

        /// <summary>
        /// Session Variable : EmpDataQuery5
        /// </summary>
        public static string EmpDataQuery5
        {
            get
            {
                // Reads EmpDataQuery5; the value lasts across requests only as long as the session
                // entry holds the same token.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EmpDataQuery5;
                else
                    return "";
            }
            set
            {
                // A write here changes only EmpDataQuery5 on the token, and only when the token is
                // present.
                if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "")
                    ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).EmpDataQuery5 = value;
            }
        }
        #endregion
    }
}
