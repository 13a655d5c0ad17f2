/*
 * Holds sixteen named text settings. Each is a property over a private field that starts with a
 * fixed dotted string, and the setter overwrites it for that instance only. The constructor does
 * nothing, so every new instance gets the initial values from the field initialisers. Several
 * properties share the same initial text yet keep separate fields.
 */
namespace Lorrerex.eSolution.Class
{
    public class Module
    {
        public Module()
        {
            
        }

        private string seAppraisal = "11.01.03";
        public string eAppraisal
        {
            set { seAppraisal = value; }
            get { return seAppraisal; }
        }

        private string seAttendance = "10.07.08";
        public string eAttendance
        {
            set { seAttendance = value; }
            get { return seAttendance; }
        }

        private string seCasualLabor = "10.03.10";
        public string eCasualLabor
        {
            set { seCasualLabor = value; }
            get { return seCasualLabor; }
        }

        private string seClaim = "10.02.12";
        public string eClaim
        {
            set { seClaim = value; }
            get { return seClaim; }
        }

        private string seHR = "10.08.08";
        public string eHR
        {
            set { seHR = value; }
            get { return seHR; }
        }

        /// <summary>
        /// Starts with the same text as eHR but has its own field, so setting one leaves the other
        /// unchanged.
        /// </summary>
        private string seEmployee = "10.08.08";
        public string eEmployee
        {
            set { seEmployee = value; }
            get { return seEmployee; }
        }

        private string seIRAS = "10.03.10";
        public string eIRAS
        {
            set { seIRAS = value; }
            get { return seIRAS; }
        }

        private string seJob = "10.07.08";
        public string eJob
        {
            set { seJob = value; }
            get { return seJob; }
        }

        private string seLeave = "11.04.08";
        public string eLeave
        {
            set { seLeave = value; }
            get { return seLeave; }
        }

        private string seMealTracking = "10.03.10";
        public string eMealTracking
        {
            set { seMealTracking = value; }
            get { return seMealTracking; }
        }

        private string sePaySlip = "10.03.10";
        public string ePaySlip
        {
            set { sePaySlip = value; }
            get { return sePaySlip; }
        }

        private string seRecruit = "11.01.26";
        public string eRecruit
        {
            set { seRecruit = value; }
            get { return seRecruit; }
        }

        private string seTraining = "10.07.08";
        public string eTraining
        {
            set { seTraining = value; }
            get { return seTraining; }
        }

        private string sMain = "11.04.08";
        public string Main
        {
            set { sMain = value; }
            get { return sMain; }
        }

        private string sSystem = "11.04.08";
        /// <summary>
        /// Inside this class the simple name System binds to this property before the System
        /// namespace, so code added here must write global::System to reach framework types.
        /// </summary>
        public string System
        {
            set { sSystem = value; }
            get { return sSystem; }
        }

        private string sePayroll = "03.00.00";
        public string ePayroll
        {
            set { sePayroll = value; }
            get { return sePayroll; }
        }
    }
}
