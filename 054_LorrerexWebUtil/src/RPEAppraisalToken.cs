/*
 * Loads configuration strings from table E_SETUP0 into string properties when an instance is
 * constructed, using only rows whose CATEGORY is 'RPeAppraisal'. The constructor passes its
 * DbConnect straight to InitializeRPEAppraisalToken. That method runs the query through
 * FillReader, walks the reader and copies the trimmed VALUE column into the property whose key
 * matches the trimmed PARAM column. Rows with keys outside the fixed list are skipped, and
 * properties with no matching row stay "". AppraisalPeriod through ResetPage, and hashtableStatus,
 * are never filled here and hold whatever callers assign.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections;
using System.Xml.Serialization;
using Lorrerex.DbUtil;

namespace Lorrerex.WebUtil
{
/// <summary>
/// Each construction runs the query again, so an instance reflects the table as it was when that
/// instance was built.
/// </summary>
public class RPEAppraisalToken
{
    /// <summary>
    /// The DbConnect is shared with the caller. If the query fails, the initializer calls
    /// CloseConnection on it. On success, only the reader is closed here.
    /// </summary>
    public RPEAppraisalToken(ref DbConnect DbConn)
	{
        InitializeRPEAppraisalToken(ref DbConn);
	}

    #region 
    /// <summary>
    /// Filled from the row whose PARAM is view_past_year, and left at "" if no such row exists.
    /// </summary>
    public string ViewPastYear
    {
        get
        {
            return sViewPastYear;
        }
        set
        {
            sViewPastYear = value;
        }
    }
    protected string sViewPastYear = "";
    // End -- ViewPastYear
    #endregion

    #region
    public string ViewPast2Year
    {
        // Filled from the view_past2_year row, independently of ViewPastYear.
        get
        {
            return sViewPast2Year;
        }
        set
        {
            sViewPast2Year = value;
        }
    }
    protected string sViewPast2Year = "";
    #endregion


    #region
    /// <summary>
    /// AppraisalPeriod through ResetPage are not touched by InitializeRPEAppraisalToken. They start
    /// as "" and change only when a caller assigns them.
    /// </summary>
    public string AppraisalPeriod
    {
        get
        {
            return sAppraisalPeriod;
        }
        set
        {
            sAppraisalPeriod = value;
        }
    }
    protected string sAppraisalPeriod = "";
    #endregion

    #region
    public string ActiveTab
    {
        get
        {
            return sActiveTab;
        }
        set
        {
            sActiveTab = value;
        }
    }
    protected string sActiveTab = "";
    #endregion

    #region
    public string SelectedEmp
    {
        get
        {
            return sSelectedEmp;
        }
        set
        {
            sSelectedEmp = value;
        }
    }
    protected string sSelectedEmp = "";
    #endregion

    #region
    public string Status
    {
        get
        {
            return sStatus;
        }
        set
        {
            sStatus = value;
        }
    }
    protected string sStatus = "";
    #endregion

    #region
    public string AppraisalCycle
    {
        get
        {
            return sAppraisalCycle;
        }
        set
        {
            sAppraisalCycle = value;
        }
    }
    protected string sAppraisalCycle = "";
    #endregion

    #region
    public string EmpType
    {
        get
        {
            return sEmpType;
        }
        set
        {
            sEmpType = value;
        }
    }
    protected string sEmpType = "";
    #endregion

    #region
    public string HasEmpList
    {
        get
        {
            return sHasEmpList;
        }
        set
        {
            sHasEmpList = value;
        }
    }
    protected string sHasEmpList = "";
    #endregion

    #region
    public string IndirectIndex
    {
        get
        {
            return sIndirectIndex;
        }
        set
        {
            sIndirectIndex = value;
        }
    }
    protected string sIndirectIndex = "";
    #endregion

    #region
    public string ResetPage
    {
        get
        {
            return sResetPage;
        }
        set
        {
            sResetPage = value;
        }
    }
    protected string sResetPage = "";
    // End -- ResetPage
    #endregion

    public Hashtable hashtableStatus = new Hashtable();

    #region
    /// <summary>
    /// AR2006 through AR2012 each map to one lowercase PARAM key with an underscore before the
    /// year. For example, ar_2006 sets AR2006 and myr_2010 sets MYR2010. The list starts with
    /// ar_2006 and ar_2007 and adds wp_ and myr_ keys from 2008 on.
    /// </summary>
    public string AR2006
    {
        get
        {
            return sAR2006;
        }
        set
        {
            sAR2006 = value;
        }
    }
    protected string sAR2006 = "";
    #endregion

    #region
    public string AR2007
    {
        get
        {
            return sAR2007;
        }
        set
        {
            sAR2007 = value;
        }
    }
    protected string sAR2007 = "";
    #endregion

    #region
    public string WP2008
    {
        get
        {
            return sWP2008;
        }
        set
        {
            sWP2008 = value;
        }
    }
    protected string sWP2008 = "";
    #endregion

    #region
    public string MYR2008
    {
        get
        {
            return sMYR2008;
        }
        set
        {
            sMYR2008 = value;
        }
    }
    protected string sMYR2008 = "";
    #endregion

    #region
    public string AR2008
    {
        get
        {
            return sAR2008;
        }
        set
        {
            sAR2008 = value;
        }
    }
    protected string sAR2008 = "";
    #endregion

    #region
    public string WP2009
    {
        get
        {
            return sWP2009;
        }
        set
        {
            sWP2009 = value;
        }
    }
    protected string sWP2009 = "";
    #endregion

    #region
    public string MYR2009
    {
        get
        {
            return sMYR2009;
        }
        set
        {
            sMYR2009 = value;
        }
    }
    protected string sMYR2009 = "";
    #endregion

    #region
    public string AR2009
    {
        get
        {
            return sAR2009;
        }
        set
        {
            sAR2009 = value;
        }
    }
    protected string sAR2009 = "";
    #endregion

    #region
    public string WP2010
    {
        get
        {
            return sWP2010;
        }
        set
        {
            sWP2010 = value;
        }
    }
    protected string sWP2010 = "";
    #endregion

    #region
    public string MYR2010
    {
        get
        {
            return sMYR2010;
        }
        set
        {
            sMYR2010 = value;
        }
    }
    protected string sMYR2010 = "";
    #endregion

    #region
    public string AR2010
    {
        get
        {
            return sAR2010;
        }
        set
        {
            sAR2010 = value;
        }
    }
    protected string sAR2010 = "";
    #endregion

    #region
    public string WP2011
    {
        get
        {
            return sWP2011;
        }
        set
        {
            sWP2011 = value;
        }
    }
    protected string sWP2011 = "";
    #endregion

    #region
    public string MYR2011
    {
        get
        {
            return sMYR2011;
        }
        set
        {
            sMYR2011 = value;
        }
    }
    protected string sMYR2011 = "";
    #endregion

    #region
    public string AR2011
    {
        get
        {
            return sAR2011;
        }
        set
        {
            sAR2011 = value;
        }
    }
    protected string sAR2011 = "";
    #endregion

    #region
    /// <summary>
    /// Adding a year needs both a new property and a new branch in the loop. A row with an unlisted
    /// key such as ar_2013 is read and ignored.
    /// </summary>
    public string WP2012
    {
        get
        {
            return sWP2012;
        }
        set
        {
            sWP2012 = value;
        }
    }
    protected string sWP2012 = "";
    #endregion

    #region
    public string MYR2012
    {
        get
        {
            return sMYR2012;
        }
        set
        {
            sMYR2012 = value;
        }
    }
    protected string sMYR2012 = "";
    #endregion

    #region
    public string AR2012
    {
        get
        {
            return sAR2012;
        }
        set
        {
            sAR2012 = value;
        }
    }
    protected string sAR2012 = "";
    #endregion


    #region
    /// <summary>
    /// Runs from the constructor but is public, so calling it again re-reads the table. That
    /// overwrites every property that has a matching row and leaves the others as they were.
    /// </summary>
    public void InitializeRPEAppraisalToken(ref DbConnect DbConn)
    {
        string lstrsql ;
        // Columns are read by position: index 0 is PARAM, the key, and index 1 is VALUE. MEMO and
        // DESCR are selected but not used.
        lstrsql = "select PARAM,VALUE,MEMO,DESCR from E_SETUP0 where CATEGORY = 'RPeAppraisal'";

        IDataReader lobjIDataReader = null;
        // FillReader reports the outcome through its bool result and fills lobjIDataReader through
        // the ref argument. The reader is used only after a true result.
        bool lbooIsSuccess = DbConn.FillReader(lstrsql, false, ref lobjIDataReader);
        if (lbooIsSuccess == false)
        {
            // On a false result, the connection is closed and the method returns without an
            // exception. Every property keeps its earlier value, which is "" on first
            // construction.
            DbConn.CloseConnection();
            return;
        }
        
        // Each row is compared against the keys in order, and the first matching branch sets one
        // property. If the table holds the same PARAM twice, the later row overwrites the earlier
        // one, so the last one read decides the value.
        while (lobjIDataReader.Read())
        {        
            // The match is exact and case-sensitive after Trim. "ar_2006 " trims to "ar_2006" and
            // matches, but "AR_2006" does not. A DBNull PARAM becomes "" through ToString, so it
            // matches no key, and a DBNull VALUE stores "".
            if (lobjIDataReader.GetValue(0).ToString().Trim() == "view_past_year")
                ViewPastYear = lobjIDataReader.GetValue(1).ToString().Trim();
            else if (lobjIDataReader.GetValue(0).ToString().Trim() == "view_past2_year")
                ViewPast2Year = lobjIDataReader.GetValue(1).ToString().Trim();
            else if (lobjIDataReader.GetValue(0).ToString().Trim() == "ar_2006")
                AR2006 = lobjIDataReader.GetValue(1).ToString().Trim();
            else if (lobjIDataReader.GetValue(0).ToString().Trim() == "ar_2007")
                AR2007 = lobjIDataReader.GetValue(1).ToString().Trim();
            else if (lobjIDataReader.GetValue(0).ToString().Trim() == "wp_2008")
                WP2008 = lobjIDataReader.GetValue(1).ToString().Trim();
            else if (lobjIDataReader.GetValue(0).ToString().Trim() == "myr_2008")
                MYR2008 = lobjIDataReader.GetValue(1).ToString().Trim();
            else if (lobjIDataReader.GetValue(0).ToString().Trim() == "ar_2008")
                AR2008 = lobjIDataReader.GetValue(1).ToString().Trim();
            else if (lobjIDataReader.GetValue(0).ToString().Trim() == "wp_2009")
                WP2009 = lobjIDataReader.GetValue(1).ToString().Trim();
            else if (lobjIDataReader.GetValue(0).ToString().Trim() == "myr_2009")
                MYR2009 = lobjIDataReader.GetValue(1).ToString().Trim();
            else if (lobjIDataReader.GetValue(0).ToString().Trim() == "ar_2009")
                AR2009 = lobjIDataReader.GetValue(1).ToString().Trim();
            else if (lobjIDataReader.GetValue(0).ToString().Trim() == "wp_2010")
                WP2010 = lobjIDataReader.GetValue(1).ToString().Trim();
            else if (lobjIDataReader.GetValue(0).ToString().Trim() == "myr_2010")
                MYR2010 = lobjIDataReader.GetValue(1).ToString().Trim();
            else if (lobjIDataReader.GetValue(0).ToString().Trim() == "ar_2010")
                AR2010 = lobjIDataReader.GetValue(1).ToString().Trim();
            else if (lobjIDataReader.GetValue(0).ToString().Trim() == "wp_2011")
                WP2011= lobjIDataReader.GetValue(1).ToString().Trim();
            else if (lobjIDataReader.GetValue(0).ToString().Trim() == "myr_2011")
                MYR2011 = lobjIDataReader.GetValue(1).ToString().Trim();
            else if (lobjIDataReader.GetValue(0).ToString().Trim() == "ar_2011")
                AR2011 = lobjIDataReader.GetValue(1).ToString().Trim();
            else if (lobjIDataReader.GetValue(0).ToString().Trim() == "wp_2012")
                WP2012 = lobjIDataReader.GetValue(1).ToString().Trim();
            else if (lobjIDataReader.GetValue(0).ToString().Trim() == "myr_2012")
                MYR2012 = lobjIDataReader.GetValue(1).ToString().Trim();
            else if (lobjIDataReader.GetValue(0).ToString().Trim() == "ar_2012")
                AR2012 = lobjIDataReader.GetValue(1).ToString().Trim();
        }
        // Releases the reader after the last row; the connection itself is not closed on this
        // path.
        lobjIDataReader.Close();
    }    

    #endregion
}
}
