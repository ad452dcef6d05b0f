/*
 * Education entity with Name and No, its repository interface and a memberless service interface;
 * StaffInfo.EducationId optionally refers to one.
 */
using Volo.Abp.Application.Services;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.StaffManagement.BaseInfo;

/// <summary>
/// 学历
/// </summary>
public class Education : Entity<Guid>
{
    public string Name { get; set; }

    public string No { get; set; }
}

public interface IEducationRepository : IRepository<Education, Guid>;

public interface IEducationAppService : IApplicationService;
