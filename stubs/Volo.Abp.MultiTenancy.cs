// Stand-in for the ABP package Volo.Abp.MultiTenancy, which is not served here: the tenant marker
// and the current tenant, which a host or a test changes.
using System;
using System.Threading;
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.MultiTenancy;

public interface IMultiTenant
{
    Guid? TenantId { get; }
}

public interface ICurrentTenant
{
    Guid? Id { get; }
    IDisposable Change(Guid? id);
}

/// <summary>
/// The host (null) is current until Change is called; disposing its handle restores the tenant
/// from before.
/// </summary>
public class CurrentTenant : ICurrentTenant, ISingletonDependency
{
    private readonly AsyncLocal<Guid?> _id = new();

    public Guid? Id => _id.Value;

    public IDisposable Change(Guid? id)
    {
        var previous = _id.Value;
        _id.Value = id;
        return new DisposeAction(() => _id.Value = previous);
    }
}
