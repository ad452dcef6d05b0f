/*
 * Certificate category entity with Name and No, plus repository and memberless service interfaces;
 * StaffInfo keeps the category as a name string, not an Id.
 */
using Volo.Abp.Application.Services;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.StaffManagement.BaseInfo;

/// <summary>
/// 证件类型
/// </summary>
public class HasCardCategory : Entity<Guid>
{
    public string Name { get; set; }

    public string No { get; set; }
}

public interface IHasCardCategoryRepository : IRepository<HasCardCategory, Guid>;

public interface IHasCardCategoryAppService : IApplicationService;
