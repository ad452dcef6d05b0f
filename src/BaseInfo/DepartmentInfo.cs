/*
 * Department entity tied by Guid to a required DepartmentCategory and an optional CompanyInfo,
 * with its repository and a memberless service interface. The links are plain Id values;
 * StaffManagementDbContext configures no foreign key or navigation for them.
 */
using Volo.Abp.Application.Services;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.StaffManagement.BaseInfo;

/// <summary>
/// 部门
/// </summary>
public class DepartmentInfo : Entity<Guid>
{
    public string Name { get; set; }

    public string No { get; set; }

    /// <summary>
    /// 部门类型
    /// </summary>
    public Guid DepartmentCategoryId { get; set; }

    /// <summary>
    /// 所属单位
    /// </summary>
    public Guid? CompanyInfoId { get; set; }
}

public interface IDepartmentInfoRepository : IRepository<DepartmentInfo, Guid>;

public interface IDepartmentInfoAppService : IApplicationService;
