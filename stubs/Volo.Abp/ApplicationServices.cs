// Stand-in for ABP (Volo.Abp): the application service bases. The HTTP stand-in (HttpApi.cs) hands each
// service the request's services before a call; a policy is granted to the signed-in user (SignIn.cs).
using System.Linq.Dynamic.Core;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Linq;
using Volo.Abp.ObjectMapping;

namespace Volo.Abp.Application.Services;

/// <summary>Every public method of a class that implements it is an HTTP endpoint.</summary>
public interface IApplicationService;

public abstract class ApplicationService : IApplicationService
{
    public IServiceProvider LazyServiceProvider { get; internal set; }

    protected IObjectMapper ObjectMapper => LazyServiceProvider.GetRequiredService<IObjectMapper>();

    protected IAsyncQueryableExecuter AsyncExecuter => LazyServiceProvider.GetRequiredService<IAsyncQueryableExecuter>();
}

public abstract class CrudAppService<TEntity, TEntityDto, TKey, TGetListInput, TCreateInput, TUpdateInput>(IRepository<TEntity, TKey> repository)
    : ApplicationService
    where TEntity : Entity<TKey>
    where TGetListInput : PagedAndSortedResultRequestDto
{
    protected IRepository<TEntity, TKey> Repository { get; } = repository;

    protected virtual string? GetPolicyName { get; set; }

    protected virtual string? GetListPolicyName { get; set; }

    protected virtual string? CreatePolicyName { get; set; }

    protected virtual string? UpdatePolicyName { get; set; }

    protected virtual string? DeletePolicyName { get; set; }

    public virtual async Task<TEntityDto> GetAsync(TKey id)
    {
        await CheckGetPolicyAsync();
        return await MapToGetOutputDtoAsync(await GetEntityByIdAsync(id));
    }

    public virtual async Task<PagedResultDto<TEntityDto>> GetListAsync(TGetListInput input)
    {
        await CheckGetListPolicyAsync();
        var query = await CreateFilteredQueryAsync(input);
        var totalCount = await AsyncExecuter.CountAsync(query);
        query = string.IsNullOrWhiteSpace(input.Sorting) ? query.OrderBy(e => e.Id) : query.OrderBy(input.Sorting);
        var entities = await AsyncExecuter.ToListAsync(query.PageBy(input));
        return new PagedResultDto<TEntityDto>(totalCount, await MapToGetListOutputDtosAsync(entities));
    }

    public virtual async Task<TEntityDto> CreateAsync(TCreateInput input)
    {
        await CheckCreatePolicyAsync();
        var entity = await MapToEntityAsync(input);
        TryToSetTenantId(entity);
        await Repository.InsertAsync(entity, autoSave: true);
        return await MapToGetOutputDtoAsync(entity);
    }

    public virtual async Task<TEntityDto> UpdateAsync(TKey id, TUpdateInput input)
    {
        await CheckUpdatePolicyAsync();
        var entity = await GetEntityByIdAsync(id);
        await MapToEntityAsync(input, entity);
        await Repository.UpdateAsync(entity, autoSave: true);
        return await MapToGetOutputDtoAsync(entity);
    }

    public virtual async Task DeleteAsync(TKey id)
    {
        await CheckDeletePolicyAsync();
        await Repository.DeleteAsync(id, autoSave: true);
    }

    protected virtual Task CheckGetPolicyAsync() => CheckPolicyAsync(GetPolicyName);

    protected virtual Task CheckGetListPolicyAsync() => CheckPolicyAsync(GetListPolicyName);

    protected virtual Task CheckCreatePolicyAsync() => CheckPolicyAsync(CreatePolicyName);

    protected virtual Task CheckUpdatePolicyAsync() => CheckPolicyAsync(UpdatePolicyName);

    protected virtual Task CheckDeletePolicyAsync() => CheckPolicyAsync(DeletePolicyName);

    protected virtual async Task CheckPolicyAsync(string? policyName)
    {
        if (string.IsNullOrEmpty(policyName))
        {
            return;
        }
        var user = LazyServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext!.User;
        var result = await LazyServiceProvider.GetRequiredService<IAuthorizationService>().AuthorizeAsync(user, policyName);
        if (!result.Succeeded)
        {
            // A denied policy throws UnauthorizedAccessException in this stub, whereas ABP throws
            // its own AbpAuthorizationException.
            throw new UnauthorizedAccessException($"Authorization failed: policy {policyName} is not granted.");
        }
    }

    protected virtual Task<IQueryable<TEntity>> CreateFilteredQueryAsync(TGetListInput input) => Repository.GetQueryableAsync();

    protected virtual Task<TEntity> GetEntityByIdAsync(TKey id) => Repository.GetAsync(id);

    protected virtual Task<TEntityDto> MapToGetOutputDtoAsync(TEntity entity) => Task.FromResult(ObjectMapper.Map<TEntity, TEntityDto>(entity));

    protected virtual Task<TEntityDto> MapToGetListOutputDtoAsync(TEntity entity) => Task.FromResult(ObjectMapper.Map<TEntity, TEntityDto>(entity));

    protected virtual async Task<List<TEntityDto>> MapToGetListOutputDtosAsync(List<TEntity> entities)
    {
        var dtos = new List<TEntityDto>();
        foreach (var entity in entities)
        {
            dtos.Add(await MapToGetListOutputDtoAsync(entity));
        }
        return dtos;
    }

    /// <summary>Maps a new entity and gives it its Guid Id, which callers read before inserting.</summary>
    protected virtual Task<TEntity> MapToEntityAsync(TCreateInput createInput)
    {
        var entity = ObjectMapper.Map<TCreateInput, TEntity>(createInput);
        if (entity.Id is Guid id && id == Guid.Empty)
        {
            // New Ids come from Guid.NewGuid in this stub; ABP takes them from its IGuidGenerator,
            // which by default gives sequential Guids.
            entity.Id = (TKey)(object)Guid.NewGuid();
        }
        return Task.FromResult(entity);
    }

    protected virtual Task MapToEntityAsync(TUpdateInput updateInput, TEntity entity)
    {
        ObjectMapper.Map(updateInput, entity);
        return Task.CompletedTask;
    }

    /// <summary>The stand-in host has no tenants.</summary>
    protected virtual void TryToSetTenantId(TEntity entity)
    {
    }
}
