/*
 * Hosts the module in a new ABP application for each test, backed by a SQLite file in the temp
 * folder named by a new GUID. TestModule loads the EF Core module and has every ABP-configured
 * DbContext use SQLite with the connection string it resolves. InitializeAsync builds an in-memory
 * configuration, starts the host, opens the one scope that Get reads from, and creates the schema.
 * DisposeAsync undoes these steps in reverse and then deletes the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.Modularity;
using Xunit;
using Zalvotia.Ics.AsphaltMixingStation.EntityFrameworkCore;

namespace Zalvotia.Ics.AsphaltMixingStation.Tests;

[DependsOn(typeof(AsphaltMixingStationEntityFrameworkCoreModule))]
public class TestModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        // Without this the contexts would have no database provider; each context receives the
        // connection string ABP resolves for it, here the one from the test configuration.
        Configure<AbpDbContextOptions>(options => options.Configure(c => c.DbContextOptions.UseSqlite(c.ConnectionString)));
    }
}

/// <summary>
/// Starts the module in an ABP host on a new SQLite file for each test and opens one scope.
/// </summary>
public abstract class AsphaltMixingStationTestBase : IAsyncLifetime
{
    /// <summary>
    /// xUnit builds a new instance of the test class for every test, so the new GUID gives each
    /// test its own empty database file.
    /// </summary>
    protected readonly string ConnectionString = $"Data Source={Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db")}";
    private IAbpApplicationWithInternalServiceProvider _application;
    private IServiceScope _scope;

    public virtual async Task InitializeAsync()
    {
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
        {
            ["ConnectionStrings:AsphaltMixingStation"] = ConnectionString,
            ["Abp:Telemetry:IsEnabled"] = "false"
        }).Build();
        // ReplaceConfiguration makes the host read only the in-memory values above, so the test
        // uses this file whatever settings files exist.
        _application = await AbpApplicationFactory.CreateAsync<TestModule>(o => o.Services.ReplaceConfiguration(configuration));
        await _application.InitializeAsync();
        // Every Get call in a test goes through this one scope, so they share the same scoped
        // instances, including the DbContext.
        _scope = _application.ServiceProvider.CreateScope();
        // EnsureCreatedAsync builds the tables straight from the model, with no migrations.
        await Get<AsphaltMixingStationDbContext>().Database.EnsureCreatedAsync();
    }

    public async Task DisposeAsync()
    {
        _scope.Dispose();
        await _application.ShutdownAsync();
        _application.Dispose();
        // Pooled connections would keep the file open, and the delete could then fail.
        SqliteConnection.ClearAllPools();
        File.Delete(new SqliteConnectionStringBuilder(ConnectionString).DataSource);
    }

    protected T Get<T>() => _scope.ServiceProvider.GetRequiredService<T>();

    /// <summary>
    /// The caller must dispose this scope; it yields a fresh DbContext whose reads come from the
    /// file rather than from entities tracked in the shared scope.
    /// </summary>
    protected IServiceScope NewScope() => _application.ServiceProvider.CreateScope();
}
