/*
 * Work area entity with its repository and a memberless service interface. Teams point to an area
 * through TeamInfo.WorkAreaId; the area keeps no list of its teams.
 */
using Volo.Abp.Application.Services;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.StaffManagement.BaseInfo;

/// <summary>
/// 区域
/// </summary>
public class WorkArea : Entity<Guid>
{
    /// <summary>
    /// 区域名称
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// 负责人
    /// </summary>
    public Guid? PicId { get; set; }

    /// <summary>
    /// Stored as text next to the optional PicId rather than looked up through it.
    /// </summary>
    public string? PicName { get; set; }

    public string? PicPhone { get; set; }

    /// <summary>
    /// 安全员
    /// </summary>
    public string? SafetyerName { get; set; }

    public string? SafetyerPhone { get; set; }
}

public interface IWorkAreaRepository : IRepository<WorkArea, Guid>;

public interface IWorkAreaAppService : IApplicationService;
