// Stand-in for the ABP package Volo.Abp.EntityFrameworkCore, which is not served here: DbContext
// registration, the tenant filter, entity change events and the base repository, on
// Microsoft.EntityFrameworkCore.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Volo.Abp.Data;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Entities.Events;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.EventBus;
using Volo.Abp.Modularity;
using Volo.Abp.MultiTenancy;

namespace Volo.Abp.EntityFrameworkCore
{
    public interface IEfCoreDbContext
    {
        DbSet<TEntity> Set<TEntity>() where TEntity : class;
        Task<int> SaveChangesAsync(CancellationToken cancellationToken = default);
    }

    public interface IDbContextProvider<TDbContext> where TDbContext : IEfCoreDbContext
    {
        Task<TDbContext> GetDbContextAsync();
    }

    /// <summary>
    /// Hands out the context of the current scope, so the repositories of one scope share it.
    /// </summary>
    public class DbContextProvider<TDbContext>(IServiceProvider serviceProvider) : IDbContextProvider<TDbContext> where TDbContext : IEfCoreDbContext
    {
        /// <summary>
        /// Unlike ABP, whose provider takes the context from the current unit of work, this stub
        /// resolves it from the scope the provider came from, so all repositories of one scope use
        /// one context.
        /// </summary>
        public Task<TDbContext> GetDbContextAsync() => Task.FromResult(serviceProvider.GetRequiredService<TDbContext>());
    }

    public class AbpDbContextConfigurationContext(string connectionString, DbContextOptionsBuilder dbContextOptions)
    {
        public string ConnectionString { get; } = connectionString;
        public DbContextOptionsBuilder DbContextOptions { get; } = dbContextOptions;
    }

    /// <summary>
    /// The host picks the database provider here, such as
    /// <c>options.Configure(c => c.DbContextOptions.UseSqlite(c.ConnectionString))</c>.
    /// </summary>
    public class AbpDbContextOptions
    {
        internal Action<AbpDbContextConfigurationContext> Configurer { get; private set; }

        public void Configure(Action<AbpDbContextConfigurationContext> action) => Configurer = action;
    }

    public class AbpDbContextRegistrationOptions
    {
        internal List<Type> RepositoryTypes { get; } = new();

        public void AddRepository<TEntity, TRepository>() => RepositoryTypes.Add(typeof(TRepository));
    }

    public static class AbpEfCoreServiceCollectionExtensions
    {
        /// <summary>
        /// Registers the context per scope, opened on the connection string that its
        /// [ConnectionStringName] names, also under its context interfaces; each repository is
        /// registered under its own type and its interfaces.
        /// </summary>
        public static IServiceCollection AddAbpDbContext<TDbContext>(this IServiceCollection services, Action<AbpDbContextRegistrationOptions> optionsBuilder)
            where TDbContext : AbpDbContext<TDbContext>
        {
            services.AddScoped(provider =>
            {
                var name = typeof(TDbContext).GetCustomAttribute<ConnectionStringNameAttribute>()?.Name ?? "Default";
                var builder = new DbContextOptionsBuilder<TDbContext>();
                provider.GetRequiredService<IOptions<AbpDbContextOptions>>().Value.Configurer(
                    new AbpDbContextConfigurationContext(provider.GetRequiredService<IConfiguration>().GetConnectionString(name), builder));
                var dbContext = ActivatorUtilities.CreateInstance<TDbContext>(provider, builder.Options);
                dbContext.ServiceProvider = provider;
                return dbContext;
            });
            foreach (var contextInterface in typeof(TDbContext).GetInterfaces().Where(typeof(IEfCoreDbContext).IsAssignableFrom))
            {
                services.AddScoped(contextInterface, provider => provider.GetRequiredService<TDbContext>());
            }

            var options = new AbpDbContextRegistrationOptions();
            optionsBuilder(options);
            foreach (var repositoryType in options.RepositoryTypes)
            {
                foreach (var serviceType in repositoryType.GetInterfaces().Append(repositoryType))
                {
                    services.AddTransient(serviceType, provider =>
                    {
                        var repository = ActivatorUtilities.CreateInstance(provider, repositoryType);
                        repositoryType.GetProperty("LazyServiceProvider")!.SetValue(repository, provider.GetRequiredService<IAbpLazyServiceProvider>());
                        return repository;
                    });
                }
            }

            return services;
        }
    }

    public class AbpEntityFrameworkCoreModule : AbpModule
    {
        public override void ConfigureServices(ServiceConfigurationContext context)
        {
            context.Services.AddTransient(typeof(IDbContextProvider<>), typeof(DbContextProvider<>));
        }
    }

    /// <summary>
    /// Keeps multi-tenant entities to the current tenant while that filter is enabled, and after
    /// saving hands each added, changed or deleted entity to its local event handlers.
    /// </summary>
    public abstract class AbpDbContext<TDbContext>(DbContextOptions<TDbContext> options) : DbContext(options), IEfCoreDbContext
        where TDbContext : DbContext
    {
        public IServiceProvider ServiceProvider { get; set; }

        protected bool IsMultiTenantFilterEnabled => ServiceProvider.GetRequiredService<IDataFilter>().IsEnabled<IMultiTenant>();

        protected Guid? CurrentTenantId => ServiceProvider.GetRequiredService<ICurrentTenant>().Id;

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            var filter = typeof(AbpDbContext<TDbContext>).GetMethod(nameof(ConfigureTenantFilter), BindingFlags.NonPublic | BindingFlags.Instance)!;
            foreach (var entityType in modelBuilder.Model.GetEntityTypes().Where(t => typeof(IMultiTenant).IsAssignableFrom(t.ClrType)).ToList())
            {
                filter.MakeGenericMethod(entityType.ClrType).Invoke(this, [modelBuilder]);
            }
        }

        private void ConfigureTenantFilter<TEntity>(ModelBuilder modelBuilder) where TEntity : class, IMultiTenant
        {
            modelBuilder.Entity<TEntity>().HasQueryFilter(e => !IsMultiTenantFilterEnabled || e.TenantId == CurrentTenantId);
        }

        public override async Task<int> SaveChangesAsync(bool acceptAllChangesOnSuccess, CancellationToken cancellationToken = default)
        {
            var changed = ChangeTracker.Entries()
                .Where(e => e.State is EntityState.Added or EntityState.Modified or EntityState.Deleted)
                .Select(e => e.Entity)
                .ToList();
            var result = await base.SaveChangesAsync(acceptAllChangesOnSuccess, cancellationToken);
            // ABP publishes entity events through its local event bus, also as created, updated
            // and deleted events, and fills audit and soft-delete values on save; this stub does
            // none of that and only, after the base save has stored the data, calls each
            // registered ILocalEventHandler of EntityChangedEventData for the entity's runtime
            // type in turn.
            foreach (var entity in changed)
            {
                var eventType = typeof(EntityChangedEventData<>).MakeGenericType(entity.GetType());
                var handlerType = typeof(ILocalEventHandler<>).MakeGenericType(eventType);
                var eventData = Activator.CreateInstance(eventType, entity);
                foreach (var handler in ServiceProvider.GetServices(handlerType))
                {
                    await (Task)handlerType.GetMethod("HandleEventAsync")!.Invoke(handler, [eventData])!;
                }
            }

            return result;
        }
    }
}

namespace Volo.Abp.EntityFrameworkCore.Modeling
{
    public class AbpModelBuilderConfigurationOptions(string tablePrefix, string? schema)
    {
        public string TablePrefix { get; set; } = tablePrefix;

        public string? Schema { get; set; } = schema;
    }
}

namespace Volo.Abp.Domain.Repositories.EntityFrameworkCore
{
    public class EfCoreAsyncQueryableExecuter
    {
        public Task<T> FirstOrDefaultAsync<T>(IQueryable<T> queryable) => queryable.FirstOrDefaultAsync();

        public Task<List<T>> ToListAsync<T>(IQueryable<T> queryable) => queryable.ToListAsync();
    }

    public class EfCoreRepository<TDbContext, TEntity, TKey>(IDbContextProvider<TDbContext> dbContextProvider) : IRepository<TEntity, TKey>
        where TDbContext : IEfCoreDbContext
        where TEntity : Entity<TKey>
    {
        public IAbpLazyServiceProvider LazyServiceProvider { get; set; }

        public IDataFilter DataFilter => LazyServiceProvider.LazyGetRequiredService<IDataFilter>();

        public EfCoreAsyncQueryableExecuter AsyncExecuter { get; } = new();

        public async Task<IQueryable<TEntity>> GetQueryableAsync() => (await dbContextProvider.GetDbContextAsync()).Set<TEntity>();

        /// <summary>
        /// ABP's InsertAsync first assigns a Guid Id through its Guid generator; this stub leaves
        /// the key to EF Core, which generates Guid keys when Add tracks the entity.
        /// </summary>
        public async Task<TEntity> InsertAsync(TEntity entity, bool autoSave = false)
        {
            var dbContext = await dbContextProvider.GetDbContextAsync();
            dbContext.Set<TEntity>().Add(entity);
            await SaveAsync(dbContext, autoSave);
            return entity;
        }

        public async Task<TEntity> UpdateAsync(TEntity entity, bool autoSave = false)
        {
            var dbContext = await dbContextProvider.GetDbContextAsync();
            dbContext.Set<TEntity>().Update(entity);
            await SaveAsync(dbContext, autoSave);
            return entity;
        }

        public async Task DeleteAsync(TEntity entity, bool autoSave = false)
        {
            var dbContext = await dbContextProvider.GetDbContextAsync();
            dbContext.Set<TEntity>().Remove(entity);
            await SaveAsync(dbContext, autoSave);
        }

        public async Task<TEntity> FindAsync(TKey id) => await (await dbContextProvider.GetDbContextAsync()).Set<TEntity>().FindAsync(id);

        private static async Task SaveAsync(TDbContext dbContext, bool autoSave)
        {
            if (autoSave)
            {
                await dbContext.SaveChangesAsync();
            }
        }
    }
}
