/*
 * Maps one row of the EMPLEAVE table onto an object through Data attributes, one property per
 * column. Apart from the integer ID, the two bools Sent and IsUrgent and the two doubles Day and
 * Hour, every column is held as a string, dates and times included. Most of the record is five
 * numbered groups of supervisor, STIN, TEMP and approver columns, followed by columns for
 * supporting documents, modified dates and e-mail copies.
 */
namespace Lorrerex.Engine.Leave.Class
{
    [Data.TableAttribute("EMPLEAVE")]
    public class EmpleaveItem
    {
        /// <summary>
        /// The AUTOINC column backs ID, and it is the only field here whose second FieldAttribute
        /// argument is true.
        /// </summary>
        [Data.FieldAttribute("AUTOINC", true)]
        public int ID
        {
            get;
            set;
        }

        [Data.FieldAttribute("EMPCODE", false)]
        public string EmpCode { get; set; }

        [Data.FieldAttribute("LEAVE_CODE", false)]
        public string Leave_Code { get; set; }

        [Data.FieldAttribute("PERIOD", false)]
        public string Period { get; set; }

        /// <summary>
        /// Start_Date and End_Date are strings, and nothing in this class parses or checks them, so
        /// ordering or comparing them rests on their text alone.
        /// </summary>
        [Data.FieldAttribute("START_DATE", false)]
        public string Start_Date { get; set; }

        [Data.FieldAttribute("END_DATE", false)]
        public string End_Date { get; set; }

        [Data.FieldAttribute("YEAR", false)]
        public string Year { get; set; }

        [Data.FieldAttribute("MATE", false)]
        public string Mate { get; set; }

        [Data.FieldAttribute("MONTH", false)]
        public string Month { get; set; }

        /// <summary>
        /// Day and Hour are the only fractional amounts in the record, so a half day or a part hour
        /// is kept as it is, for example 0.5.
        /// </summary>
        [Data.FieldAttribute("DAY", false)]
        public double Day { get; set; }

        [Data.FieldAttribute("HOUR", false)]
        public double Hour { get; set; }

        /// <summary>
        /// The property Approved is bound to the column spelled APRROVED. The attribute's text
        /// picks the column, so changing that text would point at a different column.
        /// </summary>
        [Data.FieldAttribute("APRROVED", false)]
        public string Approved { get; set; }

        [Data.FieldAttribute("REMARKS", false)]
        public string Remarks { get; set; }

        [Data.FieldAttribute("REMARKS2", false)]
        public string Remarks2 { get; set; }

        [Data.FieldAttribute("AMPM", false)]
        public string AmPm { get; set; }

        [Data.FieldAttribute("REFERENCE", false)]
        public string Reference { get; set; }

        [Data.FieldAttribute("SEND_DATE", false)]
        public string Send_Date { get; set; }

        /// <summary>
        /// The send date and the send hour are kept in two separate string columns, not in one
        /// timestamp.
        /// </summary>
        [Data.FieldAttribute("SEND_HOUR", false)]
        public string Send_Hour { get; set; }
        
        [Data.FieldAttribute("SEND_WHO", false)]
        public string Send_Who { get; set; }

        [Data.FieldAttribute("CANCEL_FLAG", false)]
        public string Cancel_Flag { get; set; }

        [Data.FieldAttribute("APPLIER", false)]
        public string Applier { get; set; }

        [Data.FieldAttribute("HR_RECOMMEND", false)]
        public string Hr_Recommend { get; set; }

        [Data.FieldAttribute("APPROVED_DATE", false)]
        public string Approved_Date { get; set; }

        /// <summary>
        /// Sent and IsUrgent are the only bool fields in the record.
        /// </summary>
        [Data.FieldAttribute("SENT", false)]
        public bool Sent { get; set; }

        [Data.FieldAttribute("ISURGENT", false)]
        public bool IsUrgent { get; set; }

        /// <summary>
        /// This starts the first of five groups. Each group holds a SUPERVISOR_CODE column, three
        /// STIN columns, a TEMP column and an APPROVER column. In this first group SUPERVISOR_CODE
        /// and STIN carry no number, while TEMP1 and APPROVER1 do.
        /// </summary>
        [Data.FieldAttribute("SUPERVISOR_CODE", false)]
        public string Supervisor_Code { get; set; }

        [Data.FieldAttribute("STIN", false)]
        public string Stin { get; set; }

        [Data.FieldAttribute("STIN_2", false)]
        public string Stin_2 { get; set; }
        
        [Data.FieldAttribute("STIN_3", false)]
        public string Stin_3 { get; set; }

        [Data.FieldAttribute("TEMP1", false)]
        public string Temp1 { get; set; }

        [Data.FieldAttribute("APPROVER1", false)]
        public string Approver1 { get; set; }

        /// <summary>
        /// From the second group on, the group number follows each base name. For example, STIN2_2
        /// is the second STIN column of group two, and STIN2_3 is its third.
        /// </summary>
        [Data.FieldAttribute("SUPERVISOR_CODE2", false)]
        public string Supervisor_Code2 { get; set; }

        [Data.FieldAttribute("STIN2", false)]
        public string Stin2 { get; set; }

        [Data.FieldAttribute("STIN2_2", false)]
        public string Stin2_2 { get; set; }
        
        [Data.FieldAttribute("STIN2_3", false)]
        public string Stin2_3 { get; set; }

        [Data.FieldAttribute("TEMP2", false)]
        public string Temp2 { get; set; }

        [Data.FieldAttribute("APPROVER2", false)]
        public string Approver2 { get; set; }

        [Data.FieldAttribute("SUPERVISOR_CODE3", false)]
        public string Supervisor_Code3 { get; set; }

        [Data.FieldAttribute("STIN3", false)]
        public string Stin3 { get; set; }

        [Data.FieldAttribute("STIN3_2", false)]
        public string Stin3_2 { get; set; }

        [Data.FieldAttribute("STIN3_3", false)]
        public string Stin3_3 { get; set; }

        [Data.FieldAttribute("TEMP3", false)]
        public string Temp3 { get; set; }

        [Data.FieldAttribute("APPROVER3", false)]
        public string Approver3 { get; set; }

        [Data.FieldAttribute("SUPERVISOR_CODE4", false)]
        public string Supervisor_Code4 { get; set; }
        
        [Data.FieldAttribute("STIN4", false)]
        public string Stin4 { get; set; }

        [Data.FieldAttribute("STIN4_2", false)]
        public string Stin4_2 { get; set; }

        [Data.FieldAttribute("STIN4_3", false)]
        public string Stin4_3 { get; set; }

        [Data.FieldAttribute("TEMP4", false)]
        public string Temp4 { get; set; }

        [Data.FieldAttribute("APPROVER4", false)]
        public string Approver4 { get; set; }

        /// <summary>
        /// This is the fifth and last supervisor group. It follows the same naming as groups two to
        /// four.
        /// </summary>
        [Data.FieldAttribute("SUPERVISOR_CODE5", false)]
        public string Supervisor_Code5 { get; set; }

        [Data.FieldAttribute("STIN5", false)]
        public string Stin5 { get; set; }

        [Data.FieldAttribute("STIN5_2", false)]
        public string Stin5_2 { get; set; }

        [Data.FieldAttribute("STIN5_3", false)]
        public string Stin5_3 { get; set; }

        [Data.FieldAttribute("TEMP5", false)]
        public string Temp5 { get; set; }

        [Data.FieldAttribute("APPROVER5", false)]
        public string Approver5 { get; set; }

        /// <summary>
        /// Supporting-document data comes in two sets. The first has a send date and a send hour.
        /// The second, SUPPDOC2, has its own date, send date, SUPPDOC2_TOTALSEND and SUPPDOC2_NO
        /// columns, and all of them are strings.
        /// </summary>
        [Data.FieldAttribute("SUPPDOC_SENDDATE", false)]
        public string Suppdoc_Senddate { get; set; }

        [Data.FieldAttribute("SUPPDOC_SENDHR", false)]
        public string Suppdoc_Sendhr { get; set; }

        /// <summary>
        /// MODIFIED_DATE, EMP_MODIFIED_DATE and SUP_MODIFIED_DATE are three separate properties, so
        /// setting one leaves the other two unchanged.
        /// </summary>
        [Data.FieldAttribute("MODIFIED_DATE", false)]
        public string Modified_Date { get; set; }

        /// <summary>
        /// TimeIn and TimeOut are strings, separate from the Start_Date and End_Date columns.
        /// </summary>
        [Data.FieldAttribute("TIMEIN", false)]
        public string TimeIn { get; set; }

        [Data.FieldAttribute("TIMEOUT", false)]
        public string TimeOut { get; set; }

        /// <summary>
        /// There are two independent copy-address columns, EMAIL_CC and EMAIL_CC2.
        /// </summary>
        [Data.FieldAttribute("EMAIL_CC", false)]
        public string Email_Cc { get; set; }

        [Data.FieldAttribute("EMAIL_CC2", false)]
        public string Email_Cc2 { get; set; }

        [Data.FieldAttribute("ATTACHMENT1", false)]
        public string Attachment1 { get; set; }

        [Data.FieldAttribute("EMP_MODIFIED_DATE", false)]
        public string Emp_Modified_Date { get; set; }

        [Data.FieldAttribute("SUP_MODIFIED_DATE", false)]
        public string Sup_Modified_Date { get; set; }

        [Data.FieldAttribute("SUPPDOC2", false)]
        public string Suppdoc2 { get; set; }

        [Data.FieldAttribute("SUPPDOC2_DATE", false)]
        public string Suppdoc2_Date { get; set; }

        [Data.FieldAttribute("SUPPDOC2_SENDDATE", false)]
        public string Suppdoc2_Senddate { get; set; }

        [Data.FieldAttribute("SUPPDOC2_TOTALSEND", false)]
        public string Suppdoc2_Totalsend { get; set; }

        [Data.FieldAttribute("SUPPDOC2_NO", false)]
        public string Suppdoc2_No { get; set; }

        [Data.FieldAttribute("AUTHORISER", false)]
        public string Authoriser { get; set; }

        [Data.FieldAttribute("SHIFT", false)]
        public string Shift { get; set; }
    }
}
