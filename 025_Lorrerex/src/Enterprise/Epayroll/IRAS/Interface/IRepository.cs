/*
 * Defines generic create, read, update and delete operations for entity types that have a
 * parameterless constructor. Reads take either an int id or any class-typed parameter object, and
 * GetsAsync returns many rows where GetAsync returns one.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Interface
{
    public interface IRepository<T>  where T : class, new()
    {
        Task<IEnumerable<T>> GetsAsync<TModel>(TModel Param) where TModel : class;
        Task<T> GetAsync<TModel>(TModel Param) where TModel : class;
        Task<int> AddAsync(T entity);
        Task<int> UpdateAsync(T entity);
        Task DeleteAsync(int id);
        Task<T> GetByIdAsync(int id);
   
    }
}
