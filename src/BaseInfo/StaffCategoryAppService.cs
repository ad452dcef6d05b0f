/*
 * Provides create, read, update, delete and list operations for StaffCategory records through
 * ABP's CrudAppService, guarded by the policy names set below. Reads share one policy, while
 * create, update and delete each need their own. Paged list queries are narrowed in
 * CreateFilteredQueryAsync, and GetAllListAsync returns the full set without paging.
 */
using Zalvotia.Ics.StaffManagement.BaseInfo.Dtos;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.StaffManagement.BaseInfo;

public class StaffCategoryAppService : CrudAppService<StaffCategory, StaffCategoryDto, Guid, StaffCategoryGetListInput, CreateStaffCategoryDto, UpdateStaffCategoryDto>, IStaffCategoryAppService
{
    private readonly IStaffCategoryRepository _repository;

    protected override string GetPolicyName { get; set; } = "StaffManagement.StaffCategory";
    protected override string GetListPolicyName { get; set; } = "StaffManagement.StaffCategory";
    protected override string CreatePolicyName { get; set; } = "StaffManagement.StaffCategory.Create";
    protected override string UpdatePolicyName { get; set; } = "StaffManagement.StaffCategory.Update";
    protected override string DeletePolicyName { get; set; } = "StaffManagement.StaffCategory.Delete";
    public StaffCategoryAppService(IStaffCategoryRepository repository) : base(repository)
    {
        _repository = repository;
    }

    protected async override Task<IQueryable<StaffCategory>> CreateFilteredQueryAsync(StaffCategoryGetListInput input)
    {
        var queryable = await base.CreateFilteredQueryAsync(input);

        // Both filters are optional and match by substring. With name and number both blank, the
        // base query comes back unchanged and every category is listed.
        return queryable.WhereIf(!input.Name.IsNullOrWhiteSpace(), x => x.Name.Contains(input.Name))
            .WhereIf(!input.No.IsNullOrWhiteSpace(), x => x.No.Contains(input.No));
    }

    /// <summary>
    /// Loads all categories with no filter, sorting or paging and maps them in one call, so the
    /// result grows with the table.
    /// </summary>
    public virtual async Task<ListResultDto<StaffCategoryDto>> GetAllListAsync()
    {
        var staffCategories = await _repository.GetListAsync();

        return new ListResultDto<StaffCategoryDto>(
            ObjectMapper.Map<List<StaffCategory>, List<StaffCategoryDto>>(staffCategories)
        );
    }
}
