/*
 * Department category entity holding Name and No strings, with its repository interface and an
 * application service interface that declares no members; DepartmentInfo.DepartmentCategoryId
 * refers to these rows.
 */
using Volo.Abp.Application.Services;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.StaffManagement.BaseInfo;

/// <summary>
/// 部门类型
/// </summary>
public class DepartmentCategory : Entity<Guid>
{
    public string Name { get; set; }

    public string No { get; set; }
}

public interface IDepartmentCategoryRepository : IRepository<DepartmentCategory, Guid>;

public interface IDepartmentCategoryAppService : IApplicationService;
