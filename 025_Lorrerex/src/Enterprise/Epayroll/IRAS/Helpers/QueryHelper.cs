/*
 * Extension methods on DbContext that start queries from SQL text. One takes a raw string with
 * separate parameter values, one takes an interpolated string whose holes EF Core turns into
 * parameters, and one reads rows of a given type straight through Database. Each returns an
 * IQueryable, so nothing runs until the caller enumerates it.
 */
using Microsoft.EntityFrameworkCore;
using System;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Helpers
{
    public static class QueryHelper
    {
        /// <summary>
        /// Executes a raw SQL query and returns an IQueryable 
        /// </summary>
        /// <typeparam name="T">Entity type</typeparam>
        /// <param name="dbContext">DbContext</param>
        /// <param name="sql">Raw SQL</param>
        /// <param name="parameters">SQL parameters</param>
        /// <returns>IQueryable<T></returns>
        public static IQueryable<T> SelectQuery<T>(this DbContext dbContext, string sql, params object[] parameters) where T : class
        {
            // Placeholders in sql such as {0} are bound to the parameters array in order.
            return dbContext.Set<T>().FromSqlRaw(sql, parameters).AsQueryable();
        }

        public static IQueryable<TEntity> FromSql<TEntity>(
            this DbContext dbContext,
            FormattableString sql,
            bool asNoTracking = true)
            where TEntity : class
        {
            var query = dbContext
                .Set<TEntity>()
                .FromSqlInterpolated(sql);

            // Results are untracked by default; pass false when they will be changed and saved.
            return asNoTracking ? query.AsNoTracking() : query;
        }

        public static IQueryable<TDto> SqlQuery<TDto>(this DbContext dbContext, FormattableString sql) where TDto : class
        {
            return dbContext.Database.SqlQuery<TDto>(sql);
        }


    }
}
