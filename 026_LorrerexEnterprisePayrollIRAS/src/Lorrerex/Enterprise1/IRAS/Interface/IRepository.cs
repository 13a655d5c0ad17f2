/*
 * Declares generic create, read, update and delete members for class entities with a parameterless
 * constructor; each returns a plain value or void, not a Task.
 */
using System.Collections.Generic;

namespace Lorrerex.Enterprise1.IRAS.Interface
{
    public interface IRepository<T> where T : class, new()
    {
        IEnumerable<T> GetsAsync<TModel>(TModel Param) where TModel : class;
        T GetAsync<TModel>(TModel Param) where TModel : class;
        int AddAsync(T entity);
        void UpdateAsync(T entity);
        void DeleteAsync(int id);
        T GetByIdAsync(int id);
    }
}
