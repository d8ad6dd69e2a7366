// Stand-in for the ABP package Volo.Abp.Json, which is not served here: serialization on
// System.Text.Json.
using System.Text.Json;
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.Json;

public interface IJsonSerializer
{
    string Serialize(object obj);
}

public class SystemTextJsonSerializer : IJsonSerializer, ITransientDependency
{
    public string Serialize(object obj) => JsonSerializer.Serialize(obj);
}
