/*
 * Finds a plant's recipes by client id: one by its recipe name, or all of them, whose names
 * Program.cs prints.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.AsphaltMixingStation.Clients;

public interface IAsphaltMixingStationClientRecipeRepository : IRepository<AsphaltMixingStationClientRecipe, Guid>
{
    Task<AsphaltMixingStationClientRecipe> GetAsync(Guid clientId, string recipe);
    Task<List<AsphaltMixingStationClientRecipe>> GetListAsync(Guid clientId);
}
