// Stands in for the unserved ABP packages Volo.Abp.EntityFrameworkCore and Volo.Abp.Ddd.Domain
// (the DbContext base and the EF Core repositories). There is no unit of work: each write saves at once.
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using System.Text.Json;
using Volo.Abp.Data;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Auditing;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.MultiTenancy;
using Volo.Abp.Users;

namespace Volo.Abp.EntityFrameworkCore
{
    /// <summary>
    /// Hides soft-deleted rows and other tenants' rows with query filters, and fills the audit
    /// fields and the tenant of what it saves.
    /// </summary>
    public abstract class AbpDbContext<TDbContext>(DbContextOptions<TDbContext> options) : DbContext(options)
        where TDbContext : DbContext
    {
        private IServiceProvider? AppServices =>
            this.GetService<IDbContextOptions>().FindExtension<CoreOptionsExtension>()?.ApplicationServiceProvider;

        protected Guid? CurrentTenantId => AppServices?.GetService<ICurrentTenant>()?.Id;

        protected Guid? CurrentUserId => AppServices?.GetService<ICurrentUser>()?.Id;

        protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
        {
            configurationBuilder.Conventions.Add(_ => new FilterConvention(this));
            configurationBuilder.Properties<ExtraPropertyDictionary>()
                .HaveConversion<ExtraPropertiesConverter, ExtraPropertiesComparer>();
        }

        public override Task<int> SaveChangesAsync(bool acceptAllChangesOnSuccess, CancellationToken cancellationToken = default)
        {
            ApplyAbpConcepts();
            return base.SaveChangesAsync(acceptAllChangesOnSuccess, cancellationToken);
        }

        public override int SaveChanges(bool acceptAllChangesOnSuccess)
        {
            ApplyAbpConcepts();
            return base.SaveChanges(acceptAllChangesOnSuccess);
        }

        /// <summary>
        /// ABP takes these audit times from its IClock, and it also renews the concurrency stamp
        /// and gathers entity change events. This stub uses DateTime.Now and does neither.
        /// </summary>
        private void ApplyAbpConcepts()
        {
            ChangeTracker.DetectChanges();
            foreach (var entry in ChangeTracker.Entries().ToList())
            {
                if (entry.State == EntityState.Added)
                {
                    if (entry.Entity is IMultiTenant { TenantId: null } && CurrentTenantId != null)
                    {
                        entry.Property(nameof(IMultiTenant.TenantId)).CurrentValue = CurrentTenantId;
                    }
                    if (entry.Entity is IHasCreationTime && entry.Metadata.FindProperty(nameof(IHasCreationTime.CreationTime)) is { } time
                        && Equals(entry.Property(time.Name).CurrentValue, default(DateTime)))
                    {
                        entry.Property(time.Name).CurrentValue = DateTime.Now;
                    }
                    if (entry.Entity is IMayHaveCreator { CreatorId: null } && entry.Metadata.FindProperty(nameof(IMayHaveCreator.CreatorId)) != null)
                    {
                        entry.Property(nameof(IMayHaveCreator.CreatorId)).CurrentValue = CurrentUserId;
                    }
                }
                else if (entry.State == EntityState.Modified && entry.Entity is IHasModificationTime
                         && entry.Metadata.FindProperty(nameof(IHasModificationTime.LastModificationTime)) != null)
                {
                    entry.Property(nameof(IHasModificationTime.LastModificationTime)).CurrentValue = DateTime.Now;
                    if (entry.Entity is IModificationAuditedObject)
                    {
                        entry.Property(nameof(IModificationAuditedObject.LastModifierId)).CurrentValue = CurrentUserId;
                    }
                    if (entry.Entity is IDeletionAuditedObject
                        && entry.Property(nameof(ISoftDelete.IsDeleted)) is { IsModified: true, CurrentValue: true, OriginalValue: false })
                    {
                        entry.Property(nameof(IHasDeletionTime.DeletionTime)).CurrentValue = DateTime.Now;
                        entry.Property(nameof(IDeletionAuditedObject.DeleterId)).CurrentValue = CurrentUserId;
                    }
                }
            }
        }

        /// <summary>
        /// These filters are always on. ABP's filters also test its IDataFilter switches, so
        /// disabling ISoftDelete there shows deleted rows, and nothing here allows that.
        /// </summary>
        internal LambdaExpression? BuildFilter(Type entityType)
        {
            var softDelete = typeof(ISoftDelete).IsAssignableFrom(entityType);
            var multiTenant = typeof(IMultiTenant).IsAssignableFrom(entityType);
            if (!softDelete && !multiTenant)
            {
                return null;
            }
            var entity = Expression.Parameter(entityType, "e");
            Expression body = Expression.Constant(true);
            if (softDelete)
            {
                body = Expression.Not(Expression.Property(entity, nameof(ISoftDelete.IsDeleted)));
            }
            if (multiTenant)
            {
                var tenant = Expression.Equal(
                    Expression.Property(entity, nameof(IMultiTenant.TenantId)),
                    Expression.Property(Expression.Constant(this), nameof(CurrentTenantId)));
                body = softDelete ? Expression.AndAlso(body, tenant) : tenant;
            }
            return Expression.Lambda(body, entity);
        }

        /// <summary>Extra properties are kept as one JSON column.</summary>
        private sealed class ExtraPropertiesConverter() : ValueConverter<ExtraPropertyDictionary, string>(
            value => JsonSerializer.Serialize(value, (JsonSerializerOptions?)null),
            json => Deserialize(json))
        {
            private static ExtraPropertyDictionary Deserialize(string json)
            {
                var result = new ExtraPropertyDictionary();
                foreach (var (key, element) in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(json) ?? new())
                {
                    result[key] = element.ValueKind switch
                    {
                        JsonValueKind.True => true,
                        JsonValueKind.False => false,
                        JsonValueKind.Null => null,
                        JsonValueKind.String => element.GetString(),
                        JsonValueKind.Number => element.GetDecimal(),
                        _ => element.GetRawText()
                    };
                }
                return result;
            }
        }

        private sealed class ExtraPropertiesComparer() : ValueComparer<ExtraPropertyDictionary>(
            (a, b) => JsonSerializer.Serialize(a, (JsonSerializerOptions?)null) == JsonSerializer.Serialize(b, (JsonSerializerOptions?)null),
            value => JsonSerializer.Serialize(value, (JsonSerializerOptions?)null).GetHashCode(),
            value => Deserialize(JsonSerializer.Serialize(value, (JsonSerializerOptions?)null)))
        {
            private static ExtraPropertyDictionary Deserialize(string json) => new ExtraPropertiesConverter().ConvertFromProvider(json) as ExtraPropertyDictionary ?? new();
        }

        private sealed class FilterConvention(AbpDbContext<TDbContext> context) : IModelFinalizingConvention
        {
            public void ProcessModelFinalizing(IConventionModelBuilder modelBuilder, IConventionContext<IConventionModelBuilder> _)
            {
                foreach (var entityType in modelBuilder.Metadata.GetEntityTypes().Where(t => t.BaseType == null && !t.IsOwned()).ToList())
                {
                    if (context.BuildFilter(entityType.ClrType) is { } filter)
                    {
                        entityType.SetQueryFilter(filter);
                    }
                }
            }
        }
    }

    public static class AbpEfCoreServiceCollectionExtensions
    {
        /// <summary>
        /// Registers the context (scoped) and a repository for every entity it maps; a custom
        /// repository deriving from EfCoreRepository is registered by convention.
        /// </summary>
        public static IServiceCollection AddAbpDbContext<TDbContext>(this IServiceCollection services,
            Action<IServiceProvider, DbContextOptionsBuilder> optionsAction) where TDbContext : DbContext
        {
            services.AddDbContext<TDbContext>(optionsAction);
            services.AddScoped<DbContext>(provider => provider.GetRequiredService<TDbContext>());
            // ABP adds default repositories only when its registration options ask for them, while
            // these open generic registrations give a DefaultRepository for any entity type.
            services.AddTransient(typeof(IRepository<>), typeof(DefaultRepository<>));
            services.AddTransient(typeof(IRepository<,>), typeof(DefaultRepository<,>));
            return services;
        }
    }
}

namespace Volo.Abp.Domain.Repositories.EntityFrameworkCore
{
    public class EfCoreRepository<TDbContext, TEntity>(TDbContext dbContext) : IRepository<TEntity>, ITransientDependency
        where TDbContext : DbContext
        where TEntity : class, IEntity
    {
        protected TDbContext DbContext { get; } = dbContext;

        public Task<TDbContext> GetDbContextAsync() => Task.FromResult(DbContext);

        public Task<DbSet<TEntity>> GetDbSetAsync() => Task.FromResult(DbContext.Set<TEntity>());

        public Task<IQueryable<TEntity>> GetQueryableAsync() => Task.FromResult<IQueryable<TEntity>>(DbContext.Set<TEntity>());

        public async Task<long> GetCountAsync(CancellationToken cancellationToken = default)
            => await DbContext.Set<TEntity>().LongCountAsync(cancellationToken);

        /// <summary>
        /// Every write method here ignores autoSave and saves at once, while in ABP a false
        /// autoSave leaves the save to the end of the unit of work.
        /// </summary>
        public async Task<TEntity> InsertAsync(TEntity entity, bool autoSave = false, CancellationToken cancellationToken = default)
        {
            await DbContext.Set<TEntity>().AddAsync(entity, cancellationToken);
            await DbContext.SaveChangesAsync(cancellationToken);
            return entity;
        }

        public async Task InsertManyAsync(IEnumerable<TEntity> entities, bool autoSave = false, CancellationToken cancellationToken = default)
        {
            await DbContext.Set<TEntity>().AddRangeAsync(entities, cancellationToken);
            await DbContext.SaveChangesAsync(cancellationToken);
        }

        public async Task<TEntity> UpdateAsync(TEntity entity, bool autoSave = false, CancellationToken cancellationToken = default)
        {
            MarkUpdated(entity);
            await DbContext.SaveChangesAsync(cancellationToken);
            return entity;
        }

        public async Task UpdateManyAsync(IEnumerable<TEntity> entities, bool autoSave = false, CancellationToken cancellationToken = default)
        {
            foreach (var entity in entities)
            {
                MarkUpdated(entity);
            }
            await DbContext.SaveChangesAsync(cancellationToken);
        }

        public async Task DeleteAsync(TEntity entity, bool autoSave = false, CancellationToken cancellationToken = default)
        {
            MarkDeleted(entity);
            await DbContext.SaveChangesAsync(cancellationToken);
        }

        public async Task DeleteAsync(Expression<Func<TEntity, bool>> predicate, bool autoSave = false, CancellationToken cancellationToken = default)
            => await DeleteManyAsync(await DbContext.Set<TEntity>().Where(predicate).ToListAsync(cancellationToken), autoSave, cancellationToken);

        public async Task DeleteManyAsync(IEnumerable<TEntity> entities, bool autoSave = false, CancellationToken cancellationToken = default)
        {
            foreach (var entity in entities.ToList())
            {
                MarkDeleted(entity);
            }
            await DbContext.SaveChangesAsync(cancellationToken);
        }

        private void MarkUpdated(TEntity entity)
        {
            if (DbContext.Entry(entity).State == EntityState.Detached)
            {
                DbContext.Update(entity);
            }
        }

        /// <summary>
        /// A soft-delete entity is marked deleted and kept (the context fills its deletion audit);
        /// any other is removed.
        /// </summary>
        private void MarkDeleted(TEntity entity)
        {
            if (entity is ISoftDelete && DbContext.Model.FindEntityType(typeof(TEntity))?.FindProperty(nameof(ISoftDelete.IsDeleted)) != null)
            {
                MarkUpdated(entity);
                DbContext.Entry(entity).Property(nameof(ISoftDelete.IsDeleted)).CurrentValue = true;
                return;
            }
            DbContext.Remove(entity);
        }
    }

    public class EfCoreRepository<TDbContext, TEntity, TKey>(TDbContext dbContext)
        : EfCoreRepository<TDbContext, TEntity>(dbContext), IRepository<TEntity, TKey>
        where TDbContext : DbContext
        where TEntity : class, IEntity<TKey>
    {
        /// <summary>
        /// includeDetails is ignored here, while in ABP a true value makes the repository load the
        /// entity's configured details.
        /// </summary>
        public async Task<TEntity> GetAsync(TKey id, bool includeDetails = true, CancellationToken cancellationToken = default)
            => await FindAsync(id, cancellationToken) ?? throw new EntityNotFoundException(typeof(TEntity), id);

        public async Task DeleteAsync(TKey id, bool autoSave = false, CancellationToken cancellationToken = default)
        {
            if (await FindAsync(id, cancellationToken) is { } entity)
            {
                await DeleteAsync(entity, autoSave, cancellationToken);
            }
        }

        public async Task DeleteManyAsync(IEnumerable<TKey> ids, bool autoSave = false, CancellationToken cancellationToken = default)
        {
            var keys = ids.ToList();
            await DeleteManyAsync(await DbContext.Set<TEntity>().Where(e => keys.Contains(e.Id)).ToListAsync(cancellationToken), autoSave, cancellationToken);
        }

        protected Task<TEntity?> FindAsync(TKey id, CancellationToken cancellationToken = default)
            => DbContext.Set<TEntity>().FirstOrDefaultAsync(e => e.Id!.Equals(id), cancellationToken);
    }

    /// <summary>The repository of an entity that has no custom one.</summary>
    public class DefaultRepository<TEntity>(DbContext dbContext) : EfCoreRepository<DbContext, TEntity>(dbContext)
        where TEntity : class, IEntity;

    public class DefaultRepository<TEntity, TKey>(DbContext dbContext) : EfCoreRepository<DbContext, TEntity, TKey>(dbContext)
        where TEntity : class, IEntity<TKey>;
}
