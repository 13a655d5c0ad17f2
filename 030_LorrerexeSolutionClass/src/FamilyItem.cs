/*
 * Holds one family-member row for an employee, together with two query settings, ViewTable and
 * OrderBy, as plain properties over fields. Most strings start empty rather than null, the two
 * flags start false, and ViewTable starts as "*". No member contains logic, so the defaults below
 * are all the behaviour there is.
 */
namespace Lorrerex.eSolution.Class
{
    public class FamilyItem
    {
        /// <summary>
        /// ViewTable and OrderBy are protected, unlike the private row fields, so subclasses can
        /// read them directly; OrderBy starts as an empty string.
        /// </summary>
        protected string sViewTable = "*";
        protected string sOrderBy = "";
        /// <summary>
        /// sId, sBirthDate and sgeBirthDate have no initializer and start null, while the other row
        /// strings start empty; a test for "unset" has to allow for both.
        /// </summary>
        private string sId;
        private string sEmpNo = string.Empty;
        private string sName = string.Empty;
        private string sBirthDate;
        private string sgeBirthDate;
        /// <summary>
        /// Relationship, Sex, IcPassportNum and the adoption dates are free text; no value list or
        /// date format is applied.
        /// </summary>
        private string sRelationship = string.Empty;
        private string sSex = string.Empty;
        private string sIcPassportNum = string.Empty;
        /// <summary>
        /// Adop and SharedPL are plain flags; setting Adop does not clear or fill AdopDate or
        /// leAdopDate.
        /// </summary>
        private bool bAdop = false;
        private string sAdopDate = string.Empty;
        private string sleAdopDate = string.Empty;
        private bool bSharedPL = false;

        public string ViewTable
        {
            get
            {
                return this.sViewTable;
            }
            set
            {
                this.sViewTable = value;
            }
        }

        public string OrderBy
        {
            get
            {
                return this.sOrderBy;
            }
            set
            {
                this.sOrderBy = value;
            }
        }

        public string ID
        {
            get
            {
                return this.sId;
            }
            set
            {
                this.sId = value;
            }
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

        public string Name
        {
            get
            {
                return this.sName;
            }
            set
            {
                this.sName = value;
            }
        }

        public string BirthDate
        {
            get
            {
                return this.sBirthDate;
            }
            set
            {
                this.sBirthDate = value;
            }
        }

        /// <summary>
        /// Held beside BirthDate as a separate value; neither property reads the other.
        /// </summary>
        public string geBirthDate
        {
            get
            {
                return this.sgeBirthDate;
            }
            set
            {
                this.sgeBirthDate = value;
            }
        }

        public string Relationship
        {
            get
            {
                return this.sRelationship;
            }
            set
            {
                this.sRelationship = value;
            }
        }

        public string Sex
        {
            get
            {
                return this.sSex;
            }
            set
            {
                this.sSex = value;
            }
        }

        public string IcPassportNum
        {
            get
            {
                return this.sIcPassportNum;
            }
            set
            {
                this.sIcPassportNum = value;
            }
        }

        public string AdopDate
        {
            get
            {
                return this.sAdopDate;
            }
            set
            {
                this.sAdopDate = value;
            }
        }

        public string leAdopDate
        {
            get
            {
                return this.sleAdopDate;
            }
            set
            {
                this.sleAdopDate = value;
            }
        }

        public bool Adop
        {
            get
            {
                return this.bAdop;
            }
            set
            {
                this.bAdop = value;
            }
        }

        public bool SharedPL
        {
            get
            {
                return this.bSharedPL;
            }
            set
            {
                this.bSharedPL = value;
            }
        }
    }
}
