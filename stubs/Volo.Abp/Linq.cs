// Stand-in for ABP (Volo.Abp): the query helpers the services call, and the async executer on EF Core.
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Application.Dtos;

namespace System
{
    public static class AbpStringExtensions
    {
        public static bool IsNullOrWhiteSpace(this string? str) => string.IsNullOrWhiteSpace(str);
    }
}

namespace System.Linq
{
    public static class AbpQueryableExtensions
    {
        public static IQueryable<T> WhereIf<T>(this IQueryable<T> query, bool condition, Expression<Func<T, bool>> predicate)
            => condition ? query.Where(predicate) : query;

        public static IQueryable<T> PageBy<T>(this IQueryable<T> query, PagedAndSortedResultRequestDto input)
            => query.Skip(input.SkipCount).Take(input.MaxResultCount);
    }
}

namespace Volo.Abp.Linq
{
    public interface IAsyncQueryableExecuter
    {
        Task<int> CountAsync<T>(IQueryable<T> queryable);

        Task<List<T>> ToListAsync<T>(IQueryable<T> queryable);
    }

    public class EfCoreAsyncQueryableExecuter : IAsyncQueryableExecuter
    {
        public Task<int> CountAsync<T>(IQueryable<T> queryable) => queryable.CountAsync();

        public Task<List<T>> ToListAsync<T>(IQueryable<T> queryable) => queryable.ToListAsync();
    }
}
