// Stand-in for ABP (Volo.Abp): the repository the services call, and its EF Core implementation on the
// request's one DbContext. Changes not saved at once are saved when the request's service call ends.
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Entities;

namespace Volo.Abp.Domain.Repositories
{
    public interface IRepository<TEntity, TKey> where TEntity : Entity<TKey>
    {
        Task<IQueryable<TEntity>> GetQueryableAsync();

        Task<IQueryable<TEntity>> WithDetailsAsync();

        Task<List<TEntity>> GetListAsync();

        Task<List<TEntity>> GetListAsync(Expression<Func<TEntity, bool>> predicate);

        Task<TEntity?> FindAsync(TKey id);

        Task<TEntity?> FindAsync(Expression<Func<TEntity, bool>> predicate);

        Task<TEntity> GetAsync(TKey id);

        Task<TEntity> GetAsync(Expression<Func<TEntity, bool>> predicate);

        Task<TEntity?> FirstOrDefaultAsync(Expression<Func<TEntity, bool>> predicate);

        Task<TEntity> InsertAsync(TEntity entity, bool autoSave = false);

        Task InsertManyAsync(IEnumerable<TEntity> entities, bool autoSave = false);

        Task<TEntity> UpdateAsync(TEntity entity, bool autoSave = false);

        Task UpdateManyAsync(IEnumerable<TEntity> entities, bool autoSave = false);

        Task DeleteAsync(TKey id, bool autoSave = false);
    }
}

namespace Volo.Abp.Domain.Repositories.EntityFrameworkCore
{
    public class EfCoreRepository<TDbContext, TEntity, TKey>(TDbContext dbContext) : IRepository<TEntity, TKey>
        where TDbContext : DbContext
        where TEntity : Entity<TKey>
    {
        protected TDbContext DbContext { get; } = dbContext;

        protected DbSet<TEntity> DbSet => DbContext.Set<TEntity>();

        public virtual Task<IQueryable<TEntity>> GetQueryableAsync() => Task.FromResult<IQueryable<TEntity>>(DbSet);

        public virtual Task<IQueryable<TEntity>> WithDetailsAsync() => GetQueryableAsync();

        public virtual Task<List<TEntity>> GetListAsync() => DbSet.ToListAsync();

        public virtual Task<List<TEntity>> GetListAsync(Expression<Func<TEntity, bool>> predicate) => DbSet.Where(predicate).ToListAsync();

        public virtual async Task<TEntity?> FindAsync(TKey id) => await DbSet.FindAsync(id);

        /// <summary>
        /// This takes the first match. ABP's FindAsync with a predicate uses SingleOrDefault and
        /// throws when more than one entity matches, so here GetAsync with a predicate also returns
        /// the first match without that check.
        /// </summary>
        public virtual Task<TEntity?> FindAsync(Expression<Func<TEntity, bool>> predicate) => FirstOrDefaultAsync(predicate);

        public virtual async Task<TEntity> GetAsync(TKey id) => await FindAsync(id) ?? throw new EntityNotFoundException(typeof(TEntity), id);

        public virtual async Task<TEntity> GetAsync(Expression<Func<TEntity, bool>> predicate) => await FirstOrDefaultAsync(predicate) ?? throw new EntityNotFoundException(typeof(TEntity));

        public virtual Task<TEntity?> FirstOrDefaultAsync(Expression<Func<TEntity, bool>> predicate) => DbSet.FirstOrDefaultAsync(predicate);

        public virtual async Task<TEntity> InsertAsync(TEntity entity, bool autoSave = false)
        {
            DbSet.Add(entity);
            await SaveIfAsync(autoSave);
            return entity;
        }

        public virtual Task InsertManyAsync(IEnumerable<TEntity> entities, bool autoSave = false)
        {
            DbSet.AddRange(entities);
            return SaveIfAsync(autoSave);
        }

        public virtual async Task<TEntity> UpdateAsync(TEntity entity, bool autoSave = false)
        {
            DbSet.Update(entity);
            await SaveIfAsync(autoSave);
            return entity;
        }

        public virtual Task UpdateManyAsync(IEnumerable<TEntity> entities, bool autoSave = false)
        {
            DbSet.UpdateRange(entities);
            return SaveIfAsync(autoSave);
        }

        public virtual async Task DeleteAsync(TKey id, bool autoSave = false)
        {
            var entity = await FindAsync(id);
            if (entity != null)
            {
                DbSet.Remove(entity);
            }
            await SaveIfAsync(autoSave);
        }

        private Task SaveIfAsync(bool autoSave) => autoSave ? DbContext.SaveChangesAsync() : Task.CompletedTask;
    }
}
