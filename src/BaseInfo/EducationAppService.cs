/*
 * Provides create, read, update, delete and list operations for education records by deriving from
 * the ABP CRUD service, which checks the policy names declared below before each matching
 * operation. The list path starts from the base query and narrows it with optional Name and No
 * substring filters. The base class then counts, sorts and pages the result. A separate method
 * returns every record mapped to DTOs, with none of those filters or paging.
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
/// 学历 服务实现
/// </summary>
public class EducationAppService : CrudAppService<
        Education,
        EducationDto,
        Guid,
        EducationGetListInput,
        CreateEducationDto,
        UpdateEducationDto>,
    IEducationAppService
{

    /// <summary>
    /// 此服务操作的权限策略名称
    /// /// </summary>
    protected override string GetPolicyName { get; set; } = "StaffManagement.Education";

    /// <summary>
    /// 获取列表方法的权限策略名称
    /// /// </summary>
    protected override string GetListPolicyName { get; set; } = "StaffManagement.Education";

    /// <summary>
    /// 创建实体方法的权限策略名称
    /// /// </summary>
    protected override string CreatePolicyName { get; set; } = "StaffManagement.Education.Create";

    /// <summary>
    /// 更新实体方法的权限策略名称
    /// /// </summary>
    protected override string UpdatePolicyName { get; set; } = "StaffManagement.Education.Update";

    /// <summary>
    /// 删除实体方法的权限策略名称
    /// /// </summary>
    protected override string DeletePolicyName { get; set; } = "StaffManagement.Education.Delete";

    private readonly IEducationRepository _repository;

    public EducationAppService(IEducationRepository repository)
        : base(repository)
    {
        _repository = repository;
    }

    /// <summary>
    /// Each filter is added only when its input is not blank, and both filters combine with AND.
    /// For example, Name set and No blank yields only a Name substring match, while both blank
    /// returns the base query unchanged.
    /// </summary>
    protected override async Task<IQueryable<Education>> CreateFilteredQueryAsync(EducationGetListInput input)
    {
        var queryable = await base.CreateFilteredQueryAsync(input);
        //添加查询条件

        return queryable.WhereIf(!input.Name.IsNullOrWhiteSpace(), x => x.Name.Contains(input.Name)
            ).WhereIf(!input.No.IsNullOrWhiteSpace(),x => x.No.Contains(input.No));
    }

    /// <summary>
    /// 查询学历全部数据
    /// /// </summary>
    /// <returns></returns>
    public virtual async Task<ListResultDto<EducationDto>> GetAllListAsync()
    {
        // Reads the whole table through the typed repository and ignores any paging or filter
        // input.
        var list = await _repository.GetListAsync();
        return new ListResultDto<EducationDto>(
            ObjectMapper.Map<List<Education>, List<EducationDto>>(list)
        );
    }
}
