/*
 * Pings a list of host addresses in parallel and records which ones answer, and can also look up
 * their DNS host names. GetComputerList puts Mark in front of each entry of the constructor's
 * array and creates one Computer per address, keyed by that address. It then queues one pool task
 * per address, and each task starts an asynchronous ping whose completion writes the result back
 * through UpdateComputerList. A counter guarded by objLock, together with a ManualResetEvent,
 * makes GetComputerList block until every ping has reported. ComputerArray and ComputerNames are
 * meant to be read after that call returns.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Threading;
using System.Net;






namespace Lorrerex.WebUtil
{
    public class ComputerBrowser : IDisposable
    {
        #region Variables

        private string[] ipArray;

        /// <summary>
        /// Results keyed by full address; rebuilt on every GetComputerList call and written from
        /// ping completion threads under objLock.
        /// </summary>
        private Dictionary<string, Computer> computerList;
        private Computer[] computerArray;

        private List<string> computerNames;

        private bool retrieveCompName = false;
        private string mark = "192.168.1.";

        private ManualResetEvent manualResetEvent;
        private bool isThreadEnd = false;
        /// <summary>
        /// Number of pings still outstanding, plus one guard count that GetComputerList holds while
        /// queuing; the event is set when this reaches zero.
        /// </summary>
        private int remainingWorkItems = 0;
        private object objLock = new object();

        #endregion

        #region Properties

        public bool RetrieveCompName
        {
            get { return retrieveCompName; }
            set { retrieveCompName = value; }
        }

        public string Mark
        {
            get { return mark; }
            set { mark = value; }
        }

        private string[] IpArray
        {
            get { return ipArray; }
            set { ipArray = value; }
        }

        public bool IsThreadEnd
        {
            get { return isThreadEnd; }
            set { isThreadEnd = value; }
        }

        public Dictionary<string, Computer> ComputerList
        {
            get { return computerList; }
            set { computerList = value; }
        }
        /// <summary>
        /// Builds a fresh array copy of the current results on every read, so a value given to the
        /// setter is replaced on the next get; needs GetComputerList to have run and Dispose not to
        /// have.
        /// </summary>
        public Computer[] ComputerArray
        {
            get
            {
                computerArray = new Computer[computerList.Count];
                computerList.Values.CopyTo(computerArray, 0);

                return computerArray;
            }
            set { computerArray = value; }
        }

        /// <summary>
        /// Returns a new list holding only the names of hosts that answered; a responding host
        /// whose name was not looked up, or did not resolve, adds an empty string.
        /// </summary>
        public List<string> ComputerNames
        {
            get
            {
                computerNames = new List<string>();

                foreach (Computer comp in computerList.Values)
                {
                    if (comp.IsOnline)
                        computerNames.Add(comp.Name);
                }

                return computerNames;
            }
            set { computerNames = value; }
        }

        #endregion

        public ComputerBrowser(string[] ips)
        {
            this.IpArray = ips;
        }

        #region Methods

        /// <summary>
        /// Blocks the calling thread until every address has reported; a duplicate suffix makes
        /// Dictionary.Add throw ArgumentException before any ping is sent.
        /// </summary>
        public void GetComputerList()
        {
            int i = IpArray.Length;
            computerList = new Dictionary<string, Computer>();

            for (int j = 0; j < i; j++)
            {
                Computer comp = new Computer();
                string newIp = Mark + ipArray[j];

                comp.IP = newIp;

                computerList.Add(newIp, comp);
            }


            manualResetEvent = new ManualResetEvent(false);

            // Starting at 1 rather than 0 stops early completions from bringing the count to zero
            // and setting the event before all pings are queued.
            lock (objLock)
            {
                remainingWorkItems = 1;
            }

            for (int k = 0; k < i; k++)
            {
                lock (objLock)
                {
                    remainingWorkItems++;
                }

                string ip = mark + ipArray[k];
                ThreadPool.QueueUserWorkItem(new WaitCallback(DoTask), ip);
            }

            // Releases the guard: three addresses raise the count to 4, it drops to 3 here, and
            // the third completion brings it to 0; with an empty array it goes from 1 to 0 here
            // and the wait below returns at once.
            lock (objLock)
            {
                remainingWorkItems--;
                if (remainingWorkItems == 0)
                {
                    manualResetEvent.Set();
                }
            }

            manualResetEvent.WaitOne();
            manualResetEvent.Close();
            manualResetEvent = null;

            IsThreadEnd = true;

        }

        private void DoTask(Object stateList)
        {
            if (stateList != null)
            {
                // A Ping instance serves one asynchronous request at a time, so each address gets
                // its own, which the completion handler disposes.
                Ping myPing = new Ping();
                myPing.PingCompleted += new PingCompletedEventHandler(myPing_PingCompleted);
                string defaultIp = stateList.ToString();
                // Uses a 1000 ms timeout and a one-byte payload; the address is passed as user
                // state so the handler can find its entry.
                myPing.SendAsync(defaultIp, 1000, new byte[1], defaultIp);
            }
        }

        private void myPing_PingCompleted(Object sender, PingCompletedEventArgs e)
        {
            string ip = e.UserState.ToString();
            string name = string.Empty;

            // A null reply or any status other than Success is recorded as offline with an empty
            // name.
            if (e.Reply != null && e.Reply.Status == IPStatus.Success)
            {
                if (RetrieveCompName)
                {


                    // Lookup failures are swallowed, leaving the name empty while the host still
                    // counts as online.
                    try
                    {
                        name = Dns.GetHostEntry(IPAddress.Parse(e.Reply.Address.ToString())).HostName;
                    }
                    catch
                    {
                    }

                }

                UpdateComputerList(ip, name, true);
            }
            else
            {
                ip = e.UserState.ToString();
                UpdateComputerList(ip, string.Empty, false);
            }

            if (sender != null)
            {
                ((Ping)sender).Dispose();
            }

        }

        /// <summary>
        /// Only addresses present in computerList decrement the counter, so each tracked address
        /// must report exactly once for the wait to end.
        /// </summary>
        private void UpdateComputerList(string ip, string name, bool isOnline)
        {
            lock (objLock)
            {
                if (computerList.ContainsKey(ip) && computerList[ip] != null)
                {
                    remainingWorkItems--;
                    computerList[ip].Name = name;
                    computerList[ip].IsOnline = isOnline;


                    if (remainingWorkItems == 0)
                    {
                        manualResetEvent.Set();
                    }
                }
            }
        }


        #endregion
        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Only drops the references to the address and result collections; after this the result
        /// properties can no longer be read.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.computerArray = null;
                this.computerList = null;
                this.ipArray = null;
                this.computerNames = null;

            }
        }

        #endregion
    }


    /// <summary>
    /// Result for one address, starting with an empty IP and name and marked offline until a ping
    /// result is written into it.
    /// </summary>
    public class Computer
    {
        #region Variables

        private string ip = string.Empty;
        private string name = string.Empty;
        private bool isOnline = false;

        #endregion

        #region Properties

        public string IP
        {
            get { return ip; }
            set { ip = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public bool IsOnline
        {
            get { return isOnline; }
            set { isOnline = value; }
        }

        #endregion
    }
}
