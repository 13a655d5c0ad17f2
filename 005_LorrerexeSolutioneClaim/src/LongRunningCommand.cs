/*
 * Runs named commands against the session's import status list. Execute dispatches by reflection
 * to one of this class's public methods. LaunchNewProcess adds a ProcessStatus to the list and
 * queues ProcessStatuses.StartProcessing on the thread pool. GetProcessStatuses returns a snapshot
 * of the same list for polling.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Threading;
namespace Lorrerex.eSolution.eClaim
{
          public class LongRunningCommand
          {
                  readonly string _mCommandName = "";
                  public LongRunningCommand(string commandName)
                  {
                            _mCommandName = commandName;
                  }
                  public static LongRunningCommand Create(string commandName)
                  {
                            return new LongRunningCommand(commandName);
                  }
                  public object Execute(object data)
                  {
                            // The name must match a public method that takes one object, such as
                            // LaunchNewProcess. Otherwise mi is null and the Invoke call throws.
                            var mi = GetType().GetMethod(_mCommandName);
                            var parameters = new[] { data };
                            try { return mi.Invoke(this, parameters); }
                            catch (Exception)
                            {
                                throw;
                            }
                  }
                  public object LaunchNewProcess(object data)
                  {
                            // Name takes the form "<data>, started:HH:m:ss", so 09:05:07 gives
                            // started:09:5:07. StartProcessing reads the file path back from the
                            // text before the first comma.
                            ProcessStatus process = new ProcessStatus(String.Format("{0}, started:{1}", data, DateTime.Now.ToString("HH:m:ss")));
                            ArrayList processes = ProcessStatuses.Get();
                            // The Synchronized wrapper locks SyncRoot, which is the same object
                            // GetProcessStatuses locks.
                            ArrayList.Synchronized(processes).Add(process);
                            ThreadPool.QueueUserWorkItem(ProcessStatuses.StartProcessing, new object[] { process, processes });
                            return null;
                  }
                  public object GetProcessStatuses(object data)
                  {
                            ArrayList processes = ProcessStatuses.Get();
                            lock (processes.SyncRoot)
                            {
                                return processes.ToArray();
                            }
                  }
          }
}
