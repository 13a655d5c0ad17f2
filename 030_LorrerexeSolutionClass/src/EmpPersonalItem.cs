/*
 * Holds one employee's personal details as a serializable set of properties, each reading and
 * writing its own protected field with no checks and no links to the others. Most property names
 * are lower camel case, unlike the other record classes, so a lookup by member name must use this
 * exact casing. DOB is the only DateTime; every other value is a string that starts null.
 */
namespace Lorrerex.eSolution.Class
{
    using System;

    [Serializable]
    public class EmpPersonalItem
    {
        /// <summary>
        /// No constructor is declared, so the implicit one leaves these fields null and DOB at
        /// DateTime.MinValue.
        /// </summary>
        protected string sGroupId;
        protected string sEmpNo;
        /// <summary>
        /// surname, empName, empAlias, firstName, lastName, middleName, maidenName and initial are
        /// stored separately. Setting one never updates another, and no full name is built from the
        /// parts here.
        /// </summary>
        protected string sSurname;
        protected string sEmpName;
        protected string sEmpAlias;
        protected string sFirstName;
        protected string sLastName;
        /// <summary>
        /// Unlike EmpItem.DOB, which is a string, this is a DateTime, so an unset birth date cannot
        /// be told apart from DateTime.MinValue.
        /// </summary>
        protected DateTime dDOB;
        protected string sRaceCode;
        protected string sNationalCode;
        protected string sNewIC;
        protected string sSex;
        protected string sSexTitle;
        protected string sReligionCode;
        protected string sBloodType;
        protected string sDOBCtry;
        protected string sMaritalStatus;
        protected string sPhotoId;
        protected string sEmail;
        protected string sRemark;
        protected string sMiddleName;
        protected string sMaidenName;
        protected string sInitial;

        public string groupId
        {
            get
            {
                return this.sGroupId;
            }
            set
            {
                this.sGroupId = value;
            }
        }

        public string empNo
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

        public string surname
        {
            get
            {
                return this.sSurname;
            }
            set
            {
                this.sSurname = value;
            }
        }

        public string empName
        {
            get
            {
                return this.sEmpName;
            }
            set
            {
                this.sEmpName = value;
            }
        }

        public string empAlias
        {
            get
            {
                return this.sEmpAlias;
            }
            set
            {
                this.sEmpAlias = value;
            }
        }

        public string firstName
        {
            get
            {
                return this.sFirstName;
            }
            set
            {
                this.sFirstName = value;
            }
        }

        public string lastName
        {
            get
            {
                return this.sLastName;
            }
            set
            {
                this.sLastName = value;
            }
        }

        /// <summary>
        /// DOB and DOBCtry keep upper-case names, the exceptions to the camel-case pattern of this
        /// class.
        /// </summary>
        public DateTime DOB
        {
            get
            {
                return this.dDOB;
            }
            set
            {
                this.dDOB = value;
            }
        }

        /// <summary>
        /// Values are stored exactly as set, with no trimming or upper-casing, so anything compared
        /// against them sees the raw text.
        /// </summary>
        public string raceCode
        {
            get
            {
                return this.sRaceCode;
            }
            set
            {
                this.sRaceCode = value;
            }
        }

        public string nationalCode
        {
            get
            {
                return this.sNationalCode;
            }
            set
            {
                this.sNationalCode = value;
            }
        }

        public string newIC
        {
            get
            {
                return this.sNewIC;
            }
            set
            {
                this.sNewIC = value;
            }
        }

        /// <summary>
        /// sex and sexTitle are two separate strings; nothing keeps them consistent with each
        /// other.
        /// </summary>
        public string sex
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

        public string sexTitle
        {
            get
            {
                return this.sSexTitle;
            }
            set
            {
                this.sSexTitle = value;
            }
        }

        public string religionCode
        {
            get
            {
                return this.sReligionCode;
            }
            set
            {
                this.sReligionCode = value;
            }
        }

        public string bloodType
        {
            get
            {
                return this.sBloodType;
            }
            set
            {
                this.sBloodType = value;
            }
        }

        public string DOBCtry
        {
            get
            {
                return this.sDOBCtry;
            }
            set
            {
                this.sDOBCtry = value;
            }
        }

        public string maritalStatus
        {
            get
            {
                return this.sMaritalStatus;
            }
            set
            {
                this.sMaritalStatus = value;
            }
        }

        /// <summary>
        /// A plain string, with no lookup or validation here.
        /// </summary>
        public string photoId
        {
            get
            {
                return this.sPhotoId;
            }
            set
            {
                this.sPhotoId = value;
            }
        }

        /// <summary>
        /// No format check is made; any string is accepted, including empty or null.
        /// </summary>
        public string email
        {
            get
            {
                return this.sEmail;
            }
            set
            {
                this.sEmail = value;
            }
        }

        public string remark
        {
            get
            {
                return this.sRemark;
            }
            set
            {
                this.sRemark = value;
            }
        }

        public string middleName
        {
            get
            {
                return this.sMiddleName;
            }
            set
            {
                this.sMiddleName = value;
            }
        }

        public string maidenName
        {
            get
            {
                return this.sMaidenName;
            }
            set
            {
                this.sMaidenName = value;
            }
        }

        public string initial
        {
            get
            {
                return this.sInitial;
            }
            set
            {
                this.sInitial = value;
            }
        }
    }
}
