/*
 * Sends an Office365Item either at once on the calling thread or in the background with retries.
 * Failure is reported through a bool and the Message property. Both paths end in SendByUtil, which
 * loads an upload utility by reflection and calls its Upload method with the item.
 */
using System;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Threading;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Office365
{
    public class Office365Manager
    {
        private delegate void AsyncCaller(Office365Item itm);

        public Office365Manager(CredentialToken credential)
        {
            Credential = credential;
        }

        public CredentialToken Credential { get; set; }
        public string Message { get; set; }

        public bool Send(Office365Item itm)
        {
            if (itm.Async)
            {
                var worker = new AsyncCaller(AsyncSend);
                var callback = new AsyncCallback(AsyncCallback);

                // The callback completes the call with EndInvoke. A Message set by a background
                // failure is never returned to this caller.
                worker.BeginInvoke(itm, callback, null);

                return true;
            }

            return SendByUtil(itm);
        }

        public bool SendByUtil(Office365Item itm)
        {
            var ret = true;

            try
            {
                // The assembly, type and method are looked up by name at run time, so if any is
                // missing the result is an exception and a false return.
                var a = Assembly.Load("Lorrerex.Solution.Web.Misc");
                var t = a.GetType("Lorrerex.Solution.Web.Misc.Utils.Office365Util");
                var o = Activator.CreateInstance(t, new object[] {Credential});

                var m = t.GetMethod("Upload");
                // Success means only that no exception was thrown; the value Upload returns is not
                // inspected.
                var obj = m.Invoke(o, new object[] {itm});
            }
            catch (Exception e)
            {
                ret = false;
                Message = e.ToString();
            }

            return ret;
        }

        private void AsyncSend(Office365Item itm)
        {
            // The first attempt runs at once and each later one waits AsyncDuration seconds. With
            // AsyncRetry 3 and AsyncDuration 5, attempts run at 0, 5 and 10 seconds, stopping
            // after the third failure. With AsyncRetry 0 or 1 it tries once.
            var retry = itm.AsyncRetry;
            var duration = itm.AsyncDuration * 1000;
            var i = 0;

            do
            {
                if (i > 0)
                    Thread.Sleep(duration);

                i++;
            } while (!SendByUtil(itm) && i < retry);
        }

        private void AsyncCallback(IAsyncResult ar)
        {
            try
            {
                var result = (AsyncResult) ar;
                var worker = (AsyncCaller) result.AsyncDelegate;

                // Any exception rethrown by EndInvoke is discarded, so nothing escapes on the
                // callback thread.
                worker.EndInvoke(ar);
            }
            catch (Exception)
            {
            }
        }
    }
}
