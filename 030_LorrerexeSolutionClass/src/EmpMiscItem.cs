/*
 * Holds extra values for one employee: EmpNo, the text slots Char1, Char10 and Char32, and a date
 * slot. PrepareForUpdate writes the "DoNotUpdate" marker into Char10 only.
 */
namespace Lorrerex.eSolution.Class
{
    using System;

    public class EmpMiscItem
    {
        protected string sEmpNo;
        protected string sChar10;
        protected string sChar1;
        /// <summary>
        /// As a DateTime this field is never null; an unset Date1 reads as DateTime.MinValue.
        /// </summary>
        protected DateTime dtDate1;
        protected string sChar32;

        public EmpMiscItem()
        {
        }

        /// <summary>
        /// Only Char10 is marked. EmpNo, Char1, Char32 and Date1 keep their values, and a Char10
        /// set before this call is lost.
        /// </summary>
        public void PrepareForUpdate()
        {
            this.Char10 = "DoNotUpdate";
        }

        public string EmpNo
        {
            get
            {
                return this.sEmpNo;
            }
            set
            {
                this.sEmpNo = value;
            }
        }

        public string Char1
        {
            get
            {
                return this.sChar1;
            }
            set
            {
                this.sChar1 = value;
            }
        }

        public string Char10
        {
            get
            {
                return this.sChar10;
            }
            set
            {
                this.sChar10 = value;
            }
        }

        public string Char32
        {
            get
            {
                return this.sChar32;
            }
            set
            {
                this.sChar32 = value;
            }
        }

        public DateTime Date1
        {
            get
            {
                return this.dtDate1;
            }
            set
            {
                this.dtDate1 = value;
            }
        }
    }
}
