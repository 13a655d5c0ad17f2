/*
 * Carries a report request: a type string, a number and an untyped parameter object. The fields
 * are protected, so derived classes can read and set them directly without going through the
 * properties.
 */
using System;

namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// 實例化Report處理
    /// </summary>
    public class ReportItem
    {
        protected string sReportType;
        protected int iReportNo;
        protected Object oParameters;

        public string reportType
        {
            set 
            {
                sReportType = value;
            }
            get 
            {
                return sReportType;
            }
        }

        public int reportNo
        {
            set 
            {
                iReportNo = value;
            }
            get 
            {
                return iReportNo;
            }        
        }

        /// <summary>
        /// Accepts any object, so the consumer must cast it to the type the report expects; it
        /// starts null, and reportNo starts at 0.
        /// </summary>
        public Object parameters
        {
            set 
            {
                oParameters = value;
            }
            get 
            {
                return oParameters;
            }        
        }

    }
	
}
