/*
 * Collects error objects in memory in insertion order, and GetErrorMessages returns the live list
 * itself, not a copy.
 */
namespace Lorrerex.Enterprise.Epayroll.IRAS.Services
{
    public class ErrorMessageService<T> where T : class, new()
    {
        private List<T> _Errors = new List<T>();
        public void AddError(T error)
        {
            _Errors.Add(error);
        }
        public IEnumerable<T> GetErrorMessages()
        {
            return _Errors;
        }
    }
}
