/*
 * Sends push messages through a push utility found by reflection in a separately loaded assembly,
 * optionally rendering a template first. Send chooses the path: asynchronous items that are not
 * file exports run on a background delegate with retries and report true at once, others run
 * synchronously and report the real outcome. Failures are recorded in Message, which both paths
 * write, so a later background failure can overwrite an earlier value.
 */
using System;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Threading;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Push
{
    public class PushManager
    {
        public CredentialToken Credential { get; set; }

        /// <summary>
        /// 演算時回傳的錯誤訊息，若演算失敗有值，否則為空值
        /// </summary>
        public string Message { get; set; }

        public PushManager(CredentialToken credential)
        {
            Credential = credential;
        }

        /// <summary>
        /// 送出推送訊息
        /// </summary>
        /// <param name="itm"></param>
        /// <returns>成功則回傳 True，失敗則回傳 False</returns>
        public bool Send(PushMessageItem itm)
        {
            // Rendering happens before the branch, so both paths send the rendered item; if
            // rendering throws, the original item is sent and Message holds the error.
            if (itm.ViewBag != null) itm = RenderTemplate(itm);

            // Export items are always sent synchronously, even with Async set.
            if (itm.Async && !itm.ExportFile)
            {
                AsyncCaller caller = AsyncSend;
                AsyncCallback callbackHandler = AsyncCallback;
                // BeginInvoke runs AsyncSend on a thread-pool thread and AsyncCallback completes
                // it; the true returned here only means the send was queued.
                caller.BeginInvoke(itm, callbackHandler, null);
                return true;
            }

            return SendByUtil(itm);
        }

        /// <summary>
        /// Returns true unless anything throws: loading the assembly, finding the type,
        /// constructing it with Credential, or the Push call.
        /// </summary>
        public bool SendByUtil(PushMessageItem itm)
        {
            bool result = true;
            try
            {
                Assembly assembly = Assembly.Load("Lorrerex.Solution.Web.Misc");
                Type type = assembly.GetType("Lorrerex.Solution.Web.Misc.Utils.PushUtil");
                object instance = Activator.CreateInstance(type, Credential);
                MethodInfo method = type.GetMethod("Push");
                object result2 = method.Invoke(instance, new object[] { itm });
            }
            catch (Exception ex)
            {
                result = false;
                // Exceptions thrown inside Push arrive wrapped in TargetInvocationException;
                // ToString keeps the inner details.
                Message = ex.ToString();
            }

            return result;
        }

        public PushMessageItem RenderTemplate(PushMessageItem itm)
        {
            try
            {
                Assembly assembly = Assembly.Load("Lorrerex.Solution.Web.Misc");
                Type type = assembly.GetType("Lorrerex.Solution.Web.Misc.Push.Sender");
                object instance = Activator.CreateInstance(type, Credential);
                MethodInfo method = type.GetMethod("RenderTemplate");
                // The rendered item replaces the input; on failure Message gets only ex.Message,
                // not the full ToString as in SendByUtil.
                itm = (PushMessageItem)method.Invoke(instance, new object[] { itm });
                
            }
            catch (Exception ex)
            {
                Message = ex.Message;
            }

            return itm;
        }

        #region Async

        private delegate void AsyncCaller(PushMessageItem itm);

        /// <summary>
        /// Repeats SendByUtil until it succeeds or AsyncRetry attempts are used, pausing
        /// AsyncDuration seconds between tries; result means failure. With AsyncRetry 3 and
        /// AsyncDuration 5 that is up to three attempts with 5000 ms waits, and a retry value of 0
        /// or 1 still makes one attempt.
        /// </summary>
        private void AsyncSend(PushMessageItem itm)
        {
            int retry = itm.AsyncRetry;
            int duration = itm.AsyncDuration * 1000;
            int i = 0;
            bool result;
            do
            {
                if (i > 0)
                    Thread.Sleep(duration);
                i++;
                result = !SendByUtil(itm);
            } while (result && (i < retry));

        }

        private void AsyncCallback(IAsyncResult ar)
        {
            try
            {
                AsyncResult ar1 = (AsyncResult)(object)ar;
                AsyncCaller caller = (AsyncCaller)ar1.AsyncDelegate;
                // EndInvoke pairs with BeginInvoke; any exception is swallowed, so background
                // failures show only through Message.
                caller.EndInvoke(ar);
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
