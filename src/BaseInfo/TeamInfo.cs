using Volo.Abp.Application.Services;
using Zalvotia.Ics.StaffManagement.StaffManage;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.StaffManagement.BaseInfo;

/// <summary>
/// 班组
/// </summary>
public class TeamInfo : Entity<Guid>
{
    /// <summary>
    /// 班组名称
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// 班组长
    /// </summary>
    public Guid? LeadId { get; set; }

    public string? LeadName { get; set; }

    public string? LeadPhone { get; set; }

    public string? LeadAccount { get; set; }

    /// <summary>
    /// 分项
    /// </summary>
    public Guid? SubItemId { get; set; }

    /// <summary>
    /// 技术员
    /// </summary>
    public string? TechName { get; set; }

    public string? TechPhone { get; set; }

    /// <summary>
    /// 安全员
    /// </summary>
    public string? SafetyerName { get; set; }

    public string? SafetyerPhone { get; set; }

    /// <summary>
    /// 日工资标准
    /// </summary>
    public decimal? DayPayStandard { get; set; }

    public Guid? DepartmentInfoId { get; set; }

    /// <summary>
    /// 所属区域
    /// </summary>
    public Guid? WorkAreaId { get; set; }

    /// <summary>
    /// 班组人员（TeamInfoId 为本班组的人员）
    /// </summary>
    public ICollection<StaffInfo> StaffInfos { get; set; } = new List<StaffInfo>();
}

public interface ITeamInfoRepository : IRepository<TeamInfo, Guid>;

public interface ITeamInfoAppService : IApplicationService;
