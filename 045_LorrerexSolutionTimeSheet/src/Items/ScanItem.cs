/*
 * Carries one scan record as text fields: employee, in/out, date, time, location, coordinates,
 * job, activity and task numbers, device, network and image identifiers. It also holds display
 * flags for the job fields, face mode, country, two optional temperatures and a per-employee
 * temperature list.
 */
using System.Collections.Generic;
using Lorrerex.Misc;

namespace Lorrerex.Solution.TimeSheet.Items
{
    public class ScanItem
    {
      
        /// <summary>
        /// Leaves every string and list property null, every flag false and both temperatures null.
        /// </summary>
        public ScanItem()
        {
        }

        /// <summary>
        /// Passes the source object to the CopyValue extension from Lorrerex.Misc to fill this
        /// instance.
        /// </summary>
        public ScanItem(object obj)
        {
            this.CopyValue(obj);
        }

        public string EmpNo { get; set; }
        public string EmpNos { get; set; }
        public string InOut { get; set; }
        /// <summary>
        /// Date and Time stay plain strings here, and no parsing or format check happens in this
        /// class.
        /// </summary>
        public string Date { get; set; }
        public string Time { get; set; }
        public string Location { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string JobNo { get; set; }
        public string ActivityNo { get; set; }
        public string TaskNo { get; set; }

        public bool ShowJobNo { get; set; }
        public bool ShowActivityNo { get; set; }
        public bool ShowTaskNo { get; set; }
        public string Timezone { get; set; }
        public string Ip { get; set; }
        public string DeviceId { get; set; }

        public string WifiId { get; set; }
        public string ImageId { get; set; }

        public string Password { get; set; }
        public string FaceMode { get; set; }
        public string Country { get; set; }
        /// <summary>
        /// The temperatures are nullable integers, so a missing reading stays distinct from zero.
        /// </summary>
        public int? Temperature1 { get; set; }
        public int? Temperature2 { get; set; }
        public List<EmpTemperatureItem> EmpsTemperature { get; set; }
        public bool IsCardNo { get; set; }
    }

    /// <summary>
    /// Pairs an employee number and name with the same two nullable temperature readings that
    /// ScanItem holds.
    /// </summary>
    public class EmpTemperatureItem
    {
        public string EmpNo { get; set; }
        public string EmpName { get; set; }
        public int? Temperature1 { get; set; }
        public int? Temperature2 { get; set; }
    }
}
