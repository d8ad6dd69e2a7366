// Stand-in for the ABP package Volo.Abp.EventBus, which is not served here: the local handler
// contract. AbpDbContext hands entity changes to the handlers registered for them.
using System.Threading.Tasks;

namespace Volo.Abp.EventBus;

public interface ILocalEventHandler<in TEvent>
{
    Task HandleEventAsync(TEvent eventData);
}
