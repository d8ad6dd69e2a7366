// Stand-in for the ABP package Volo.Abp.Ddd.Domain, which is not served here: the entity base
// class, the repository contract and the entity change event that this module uses.
using System.Threading.Tasks;
using Volo.Abp.Domain.Entities;

namespace Volo.Abp.Domain.Entities
{
    public abstract class Entity<TKey>
    {
        public virtual TKey Id { get; protected set; }
    }
}

namespace Volo.Abp.Domain.Entities.Events
{
    /// <summary>
    /// Published after an entity was inserted, updated or deleted.
    /// </summary>
    public class EntityChangedEventData<TEntity>(TEntity entity)
    {
        public TEntity Entity { get; } = entity;
    }
}

namespace Volo.Abp.Domain.Repositories
{
    /// <summary>
    /// Without a unit of work, changes reach the database when autoSave is set or when the
    /// context of the scope is saved.
    /// </summary>
    public interface IRepository<TEntity, TKey> where TEntity : Entity<TKey>
    {
        Task<TEntity> InsertAsync(TEntity entity, bool autoSave = false);
        Task<TEntity> UpdateAsync(TEntity entity, bool autoSave = false);
        Task DeleteAsync(TEntity entity, bool autoSave = false);
        Task<TEntity> FindAsync(TKey id);
    }
}
