/*
 * Provides create, read, update, delete and list operations for card category records by deriving
 * from the ABP CRUD service, which enforces the policy names declared below on each matching call.
 * The list path takes the base queryable and narrows it with optional Name and No substring
 * conditions. It then lets the base class count, sort and page the result. A separate method skips
 * that path and maps every stored record to DTOs.
 */
using Microsoft.AspNetCore.Authorization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Volo.Abp.Domain.Repositories;
using Zalvotia.Ics.StaffManagement.BaseInfo.Dtos;
using System.Threading.Tasks;
using Volo.Abp.ObjectMapping;
namespace Zalvotia.Ics.StaffManagement.BaseInfo;

/// <summary>
/// 证件类型 服务实现
/// </summary>
public class HasCardCategoryAppService : CrudAppService<
        HasCardCategory,
        HasCardCategoryDto,
        Guid,
        HasCardCategoryGetListInput,
        CreateHasCardCategoryDto,
        UpdateHasCardCategoryDto>,
    IHasCardCategoryAppService
{

    /// <summary>
    /// 此服务操作的权限策略名称
    /// /// </summary>
    protected override string GetPolicyName { get; set; } = "StaffManagement.HasCardCategory";

    /// <summary>
    /// 获取列表方法的权限策略名称
    /// /// </summary>
    protected override string GetListPolicyName { get; set; } = "StaffManagement.HasCardCategory";

    /// <summary>
    /// 创建实体方法的权限策略名称
    /// /// </summary>
    protected override string CreatePolicyName { get; set; } = "StaffManagement.HasCardCategory.Create";

    /// <summary>
    /// 更新实体方法的权限策略名称
    /// /// </summary>
    protected override string UpdatePolicyName { get; set; } = "StaffManagement.HasCardCategory.Update";

    /// <summary>
    /// 删除实体方法的权限策略名称
    /// /// </summary>
    protected override string DeletePolicyName { get; set; } = "StaffManagement.HasCardCategory.Delete";

    private readonly IHasCardCategoryRepository _repository;

    public HasCardCategoryAppService(IHasCardCategoryRepository repository)
        : base(repository)
    {
        // The typed repository is kept so that the unpaged full-list method can query it directly.
        _repository = repository;
    }

    /// <summary>
    /// A null or whitespace-only Name or No adds no condition. When both are set, a record must
    /// contain both substrings, so Name "A" and No "01" match only rows that satisfy each.
    /// </summary>
    protected override async Task<IQueryable<HasCardCategory>> CreateFilteredQueryAsync(HasCardCategoryGetListInput input)
    {
        var queryable = await base.CreateFilteredQueryAsync(input);
        //添加查询条件

        return queryable.WhereIf(!input.Name.IsNullOrWhiteSpace(), x => x.Name.Contains(input.Name)
            ).WhereIf(!input.No.IsNullOrWhiteSpace(),x => x.No.Contains(input.No));
    }

    /// <summary>
    /// 查询证件类型全部数据
    /// /// </summary>
    /// <returns></returns>
    public virtual async Task<ListResultDto<HasCardCategoryDto>> GetAllListAsync()
    {
        var list = await _repository.GetListAsync();
        return new ListResultDto<HasCardCategoryDto>(
            ObjectMapper.Map<List<HasCardCategory>, List<HasCardCategoryDto>>(list)
        );
    }
}
