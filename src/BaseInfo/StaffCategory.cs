/*
 * Staff category entity with Name and No, plus repository and memberless service interfaces;
 * PostInfo and StaffInfo refer to it by StaffCategoryId.
 */
using Volo.Abp.Application.Services;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.StaffManagement.BaseInfo;

/// <summary>
/// 人员类型
/// </summary>
public class StaffCategory : Entity<Guid>
{
    public string Name { get; set; }

    public string No { get; set; }
}

public interface IStaffCategoryRepository : IRepository<StaffCategory, Guid>;

public interface IStaffCategoryAppService : IApplicationService;
