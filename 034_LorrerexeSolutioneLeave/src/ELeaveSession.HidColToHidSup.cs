/*
 * Exposes the members of the ELeaveToken object held in the ASP.NET session under the key
 * "ELeaveToken" as static string properties, so page code can read and write them without touching
 * the session. Every accessor looks up HttpContext.Current.Session, so each call acts on the token
 * of the user whose request is running. When the entry is null or its ToString() gives an empty
 * string, getters return "" and setters do nothing. Because setters change the stored object in
 * place, nothing is written back to the session afterwards.
 */
using System.Web;

namespace Lorrerex.eSolution.eLeave
{
    public partial class ELeaveSession
    {
        /// <summary>
        /// HidColDay keeps no state of its own. The static property is only a view onto the current
        /// session's token, so two users reading it at once get their own values.
        /// </summary>
        public static string HidColDay
        {
            // The null test must run before ToString(), because calling ToString() on a missing
            // entry would throw NullReferenceException. The && operator stops evaluation as soon
            // as the entry is null.
            get { if (HttpContext.Current.Session["ELeaveToken"] != null&& HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidColDay; else return ""; }
            // The cast result can only be assigned to because ELeaveToken is a reference type; a
            // struct would not compile here. So this assignment changes the very object kept in
            // the session.
            set {if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidColDay = value; }
        }
        /// <summary>
        /// Example: with a token stored, setting HidColEndDate to "a" sets
        /// ELeaveToken.HidColEndDate to "a". A later read in that session returns "a" for as long
        /// as the same token object stays there.
        /// </summary>
        public static string HidColEndDate
        {
            // If an object of another type is stored under "ELeaveToken" and its ToString() is not
            // empty, the cast throws InvalidCastException instead of returning "".
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidColEndDate; else return ""; }
            set {if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidColEndDate = value; }
        }
        /// <summary>
        /// HidColRef reads and writes the token member of the same name. Property and member names
        /// match in every accessor of this class part, so renaming one side means renaming the
        /// other in both the get and the set.
        /// </summary>
        public static string HidColRef
        {
            // The session indexer is called once for the null test, again for ToString() and again
            // for the cast, instead of the entry being kept in a local variable.
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidColRef; else return ""; }
            set {if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidColRef = value; }
        }
        /// <summary>
        /// A read returns "" both when the token is missing and when HidColRemark itself holds "".
        /// Callers cannot tell the two cases apart from the result alone.
        /// </summary>
        public static string HidColRemark
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidColRemark; else return ""; }
            // When a token exists, an assigned null goes straight into the token member. The ""
            // fallback covers only a missing token, not a null member.
            set {if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidColRemark = value; }
        }
        /// <summary>
        /// Example: before any token is stored, HidColRemark2 = "x" is discarded, and reading
        /// HidColRemark2 afterwards returns "".
        /// </summary>
        public static string HidColRemark2
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidColRemark2; else return ""; }
            set {if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidColRemark2 = value; }
        }
        /// <summary>
        /// Any string can be written. No trimming, length check or format check happens on the way
        /// into the token.
        /// </summary>
        public static string HidColSel
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidColSel; else return ""; }
            // Assigning the same value twice simply overwrites the member again. The setter has no
            // change tracking and raises no event.
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidColSel = value; }
        }
        /// <summary>
        /// The value passes through as a string. This accessor does no date parsing or culture
        /// conversion, so the token receives exactly the text the caller supplied.
        /// </summary>
        public static string HidColStrDate
        {
            // HttpContext.Current is null outside an ASP.NET request, for example on a background
            // thread. There this getter throws NullReferenceException rather than returning "".
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidColStrDate; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidColStrDate = value; }
        }
        /// <summary>
        /// HidColSup1 through HidColSup5 form a numbered set of five properties. Each one is bound
        /// to the token member with the same name and suffix.
        /// </summary>
        public static string HidColSup1
        {
            // The getter returns the member as stored. The "" default comes only from the else
            // branch, when no usable token is present.
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidColSup1; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidColSup1 = value; }
        }
        /// <summary>
        /// Example: with a token present, setting HidColSup2 to "7" leaves HidColSup1 and
        /// HidColSup3 as they were, since this setter assigns only HidColSup2 on the token.
        /// </summary>
        public static string HidColSup2
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidColSup2; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidColSup2 = value; }
        }
        /// <summary>
        /// HidColSup3 follows the same rules as the other numbered properties. A read with no token
        /// gives "", and a write with no token is dropped.
        /// </summary>
        public static string HidColSup3
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidColSup3; else return ""; }
            // In a fresh session that has no token yet, for example after the old session timed
            // out, this assignment is silently ignored and the value is not kept anywhere.
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidColSup3 = value; }
        }
        /// <summary>
        /// In a new session, reads return "" until some code stores an ELeaveToken under the
        /// "ELeaveToken" key.
        /// </summary>
        public static string HidColSup4
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidColSup4; else return ""; }
            // Because the write goes into the shared token object, any later request of the same
            // session that reads HidColSup4 sees this value.
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidColSup4 = value; }
        }
        /// <summary>
        /// HidColSup5 is the last of the numbered HidColSup properties shown. Its getter and setter
        /// use the same token test as the others.
        /// </summary>
        public static string HidColSup5
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidColSup5; else return ""; }
            // The setter returns normally whether or not the value was stored. Callers that need
            // confirmation must read the property back and compare.
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidColSup5 = value; }
        }
        /// <summary>
        /// HidCrossCom maps directly onto ELeaveToken.HidCrossCom, with the same empty-string
        /// default on reads when no token exists.
        /// </summary>
        public static string HidCrossCom
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidCrossCom; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidCrossCom = value; }
        }
        /// <summary>
        /// HidDDLSup2 to HidDDLSup5 form a numbered set starting at 2. Each is bound to the
        /// matching token member.
        /// </summary>
        public static string HidDDLSup2
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidDDLSup2; else return ""; }
            // Example: with a token stored, HidDDLSup2 = "3" sets ELeaveToken.HidDDLSup2 to "3"
            // and does not touch HidColSup2, which is a differently named member.
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidDDLSup2 = value; }
        }
        /// <summary>
        /// Reads and writes of HidDDLSup3 follow the shared guard. A null entry, or one whose
        /// ToString() is empty, counts as no token.
        /// </summary>
        public static string HidDDLSup3
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidDDLSup3; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidDDLSup3 = value; }
        }
        /// <summary>
        /// The getter gives "" with no token, so code that parses HidDDLSup4 should expect an empty
        /// string as a possible result.
        /// </summary>
        public static string HidDDLSup4
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidDDLSup4; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidDDLSup4 = value; }
        }
        /// <summary>
        /// HidDDLSup5 completes the numbered HidDDLSup set. Its accessors behave exactly like those
        /// of HidDDLSup2.
        /// </summary>
        public static string HidDDLSup5
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidDDLSup5; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidDDLSup5 = value; }
        }
        /// <summary>
        /// HidDtlGrid is stored as a plain string on the token. Any structure a caller puts into it
        /// must be encoded and decoded by that caller.
        /// </summary>
        public static string HidDtlGrid
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidDtlGrid; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidDtlGrid = value; }
        }
        /// <summary>
        /// HidECalLv reads the token member of the same name. With no token it reports "" rather
        /// than throwing.
        /// </summary>
        public static string HidECalLv
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidECalLv; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidECalLv = value; }
        }
        /// <summary>
        /// HidEditDtl and HidEditDtlSup are backed by two separately named token members, so each
        /// needs its own assignment.
        /// </summary>
        public static string HidEditDtl
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidEditDtl; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidEditDtl = value; }
        }
        /// <summary>
        /// As with the other setters, a write to HidEditDtlSup takes effect only while the session
        /// holds a token.
        /// </summary>
        public static string HidEditDtlSup
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidEditDtlSup; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidEditDtlSup = value; }
        }
        /// <summary>
        /// HidEditMain and HidEditMainSup follow the same pairing as HidEditDtl and HidEditDtlSup,
        /// each bound to its own token member.
        /// </summary>
        public static string HidEditMain
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidEditMain; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidEditMain = value; }
        }
        /// <summary>
        /// A read of HidEditMainSup with no token gives "", the same default as every other getter
        /// in this class part.
        /// </summary>
        public static string HidEditMainSup
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidEditMainSup; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidEditMainSup = value; }
        }
        /// <summary>
        /// HidEmailErr holds whatever string was last assigned while the token existed. Nothing
        /// here clears it, so it keeps its value until code writes to it again or the token is
        /// replaced.
        /// </summary>
        public static string HidEmailErr
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidEmailErr; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidEmailErr = value; }
        }
        /// <summary>
        /// HidEmpCal maps onto the token member of the same name with the shared guard.
        /// </summary>
        public static string HidEmpCal
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidEmpCal; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidEmpCal = value; }
        }
        /// <summary>
        /// HidEmpCc reads and writes the token member HidEmpCc.
        /// </summary>
        public static string HidEmpCc
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidEmpCc; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidEmpCc = value; }
        }
        /// <summary>
        /// Example: with a token stored, HidEmpNo = "100" makes ELeaveToken.HidEmpNo "100". With no
        /// token, the same read returns "".
        /// </summary>
        public static string HidEmpNo
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidEmpNo; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidEmpNo = value; }
        }
        /// <summary>
        /// HidEmpNoCCEmp, HidColCCEmp and HidResignCCEmp are three separate token members sharing
        /// the CCEmp suffix. Writing one does not assign the others.
        /// </summary>
        public static string HidEmpNoCCEmp
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidEmpNoCCEmp; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidEmpNoCCEmp = value; }
        }
        public static string HidColCCEmp
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidColCCEmp; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidColCCEmp = value; }
        }
        /// <summary>
        /// HidResignCCEmp uses the same session lookup and the same empty-string default as the
        /// other properties.
        /// </summary>
        public static string HidResignCCEmp
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidResignCCEmp; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidResignCCEmp = value; }
        }
        /// <summary>
        /// CCEmpDefVal has no Hid prefix but uses the same session token and guard as the others.
        /// It reads and writes ELeaveToken.CCEmpDefVal.
        /// </summary>
        public static string CCEmpDefVal
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CCEmpDefVal; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).CCEmpDefVal = value; }
        }
        /// <summary>
        /// HidEndDate is bound to a different token member than HidColEndDate. Setting one leaves
        /// the other unchanged.
        /// </summary>
        public static string HidEndDate
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidEndDate; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidEndDate = value; }
        }
        /// <summary>
        /// HidEntryApp and HidEntryRpt each map onto their own token member of the same name.
        /// </summary>
        public static string HidEntryApp
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidEntryApp; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidEntryApp = value; }
        }
        public static string HidEntryRpt
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidEntryRpt; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidEntryRpt = value; }
        }
        /// <summary>
        /// HidGlobalSet is exposed as a string like the rest. No conversion to another type happens
        /// in this accessor.
        /// </summary>
        public static string HidGlobalSet
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidGlobalSet; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidGlobalSet = value; }
        }
        /// <summary>
        /// Example: with a token present, HidHour = "8" stores the text "8". Callers that need a
        /// number must parse it themselves and should handle "" when no token exists.
        /// </summary>
        public static string HidHour
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidHour; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidHour = value; }
        }
        /// <summary>
        /// HidLvMailBal, HidLvMailCom and HidLvMailEnt are three sibling properties, each
        /// forwarding to its own token member.
        /// </summary>
        public static string HidLvMailBal
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidLvMailBal; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidLvMailBal = value; }
        }
        public static string HidLvMailCom
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidLvMailCom; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidLvMailCom = value; }
        }
        public static string HidLvMailEnt
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidLvMailEnt; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidLvMailEnt = value; }
        }
        /// <summary>
        /// HidOilInRpt uses the same guard. Without a token, reads return "" and writes are
        /// dropped.
        /// </summary>
        public static string HidOilInRpt
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidOilInRpt; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidOilInRpt = value; }
        }
        /// <summary>
        /// HidReference reads and writes ELeaveToken.HidReference, which is a separate member from
        /// HidColRef.
        /// </summary>
        public static string HidReference
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidReference; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidReference = value; }
        }
        /// <summary>
        /// HidRemarks is a separate token member from HidColRemark and HidColRemark2.
        /// </summary>
        public static string HidRemarks
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidRemarks; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidRemarks = value; }
        }
        /// <summary>
        /// HidReport forwards to the token member of the same name.
        /// </summary>
        public static string HidReport
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidReport; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidReport = value; }
        }
        /// <summary>
        /// HidResetPwd is held on the session token like the other values, so it lasts only as long
        /// as that token stays in the session.
        /// </summary>
        public static string HidResetPwd
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidResetPwd; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidResetPwd = value; }
        }
        /// <summary>
        /// HidStandInSup maps onto ELeaveToken.HidStandInSup. With no token, reads return "".
        /// </summary>
        public static string HidStandInSup
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidStandInSup; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidStandInSup = value; }
        }
        /// <summary>
        /// HidStinMsg forwards to the token member of the same name under the same guard.
        /// </summary>
        public static string HidStinMsg
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidStinMsg; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidStinMsg = value; }
        }
        /// <summary>
        /// HidSubGrid, like HidDtlGrid, is a plain string on the token. Any structure in it is left
        /// to callers.
        /// </summary>
        public static string HidSubGrid
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidSubGrid; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidSubGrid = value; }
        }
        /// <summary>
        /// HidSupCal is the last property in this part of the class. Like all the others, it yields
        /// "" when no usable token is in the session.
        /// </summary>
        public static string HidSupCal
        {
            get { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") return ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidSupCal; else return ""; }
            set { if (HttpContext.Current.Session["ELeaveToken"] != null && HttpContext.Current.Session["ELeaveToken"].ToString() != "") ((ELeaveToken)HttpContext.Current.Session["ELeaveToken"]).HidSupCal = value; }
        }
    }
}
