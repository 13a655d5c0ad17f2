/*
 * Holds one import's progress for polling: a display name, an error message and an integer Status
 * that the worker sets to ApprovalFlowProcessStep values.
 */
namespace Lorrerex.eSolution.eClaim
{
          public class ProcessStatus
          {
                  /// <summary>
                  /// The values rise from 5 to 100 in step order. StartProcessing treats Status 100
                  /// (Completed) as finished and skips the import.
                  /// </summary>
                  public enum ApprovalFlowProcessStep
                  { 
                      Validation=5, ClearFlow=15, ManageLimit=30, ManagerApprover=45, 
                      ManageApprovalPath=60, ManageMasterFlow=75, ManageFlowMisc=90, 
                      ManageOverviewFlow=95, Completed=100 
                  };

                  int _mStatus;
                  string _mName = "";
                  public ProcessStatus(string name)
                  {
                            _mName = name;
                  }
                  public int Status
                  {
                            get { return _mStatus; }
                            set { _mStatus = value; }
                  }
                  public string ErrorMsg { get; set; }
                  public string Name
                  {
                            get { return _mName; }
                            set { _mName = value; }
                  }
                  public void IncrementStatus()
                  {
                      // The lock stops concurrent increments from losing counts.
                      lock (this)
                      {
                          _mStatus++;
                      }
                  }
          }
}
