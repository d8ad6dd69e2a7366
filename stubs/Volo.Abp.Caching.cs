// Stand-in for the ABP package Volo.Abp.Caching, which is not served here: a typed cache kept in
// Microsoft.Extensions.Caching.Memory.
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Modularity;

namespace Volo.Abp.Caching;

public interface IDistributedCache<TCacheItem, TCacheKey> where TCacheItem : class
{
    Task<TCacheItem> GetAsync(TCacheKey key);
    Task SetAsync(TCacheKey key, TCacheItem value);
    Task RemoveAsync(TCacheKey key);
}

/// <summary>
/// Each item type has its own keys, so equal keys of two item types do not meet.
/// </summary>
public class DistributedCache<TCacheItem, TCacheKey>(IMemoryCache cache) : IDistributedCache<TCacheItem, TCacheKey> where TCacheItem : class
{
    public Task<TCacheItem> GetAsync(TCacheKey key) => Task.FromResult(cache.Get<TCacheItem>((typeof(TCacheItem), key)));

    public Task SetAsync(TCacheKey key, TCacheItem value)
    {
        cache.Set((typeof(TCacheItem), key), value);
        return Task.CompletedTask;
    }

    public Task RemoveAsync(TCacheKey key)
    {
        cache.Remove((typeof(TCacheItem), key));
        return Task.CompletedTask;
    }
}

public class AbpCachingModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        context.Services.AddMemoryCache();
        context.Services.AddSingleton(typeof(IDistributedCache<,>), typeof(DistributedCache<,>));
    }
}
