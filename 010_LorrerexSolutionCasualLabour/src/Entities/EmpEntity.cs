/*
 * Adds photo, server date, tenure and job level columns to the shared employee entity. Each setter
 * calls Set with its column name before it stores the value.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.CasualLabour.Entities
{
    public class EmpEntity : Shared.Entities.EmpEntity
    {
        #region Declarations
        /// <summary>
        /// The setter stores the array reference it is given without copying it, so later changes
        /// to the caller's array show through Photo.
        /// </summary>
        byte[] _photo;
        DateTime? _serverDate;
        string _empType;
        string _jobLevel;
        #endregion

        #region Properties

        [Field("PHOTO_ID", true)]
        public byte[] Photo
        {
            get
            {
                return _photo;
            }
            set
            {
                Set("PHOTO_ID");
                _photo = value;
            }
        }

        [Field("SERVER_DATE", true)]
        public DateTime? ServerDate
        {
            get
            {
                return _serverDate;
            }
            set
            {
                Set("SERVER_DATE");
                _serverDate = value;
            }
        }

        /// <summary>
        /// EmpType reads the TENURE_SERV column, as EmploymentEntity does. Requisition and rate
        /// detail rows use EMP_TYPE instead.
        /// </summary>
        [Field("TENURE_SERV", true)]
        public string EmpType
        {
            get
            {
                return _empType;
            }
            set
            {
                Set("TENURE_SERV");
                _empType = value;
            }
        }

        [Field("JOBLEVEL", true)]
        public string JobLevel
        {
            get
            {
                return _jobLevel;
            }
            set
            {
                Set("JOBLEVEL");
                _jobLevel = value;
            }
        }
        #endregion
    }
}
