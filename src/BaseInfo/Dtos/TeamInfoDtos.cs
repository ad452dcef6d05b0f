/*
 * Team transfer shapes mirroring TeamInfo's lead, SubItemId, Tech, Safetyer, day pay and
 * department fields. The output also carries WorkAreaId and the team's members as StaffInfoDto
 * items, while the list query has no WorkAreaId. Two further inputs set a batch of teams into one
 * work area and a batch of staff into one team, each as a list of Guids.
 */
using Volo.Abp.Application.Dtos;
using Zalvotia.Ics.StaffManagement.StaffManage.Dtos;

namespace Zalvotia.Ics.StaffManagement.BaseInfo.Dtos;

public class TeamInfoDto : EntityDto<Guid>
{
    public string Name { get; set; }

    public Guid? LeadId { get; set; }

    public string? LeadName { get; set; }

    public string? LeadPhone { get; set; }

    public string? LeadAccount { get; set; }

    public Guid? SubItemId { get; set; }

    public string? TechName { get; set; }

    public string? TechPhone { get; set; }

    public string? SafetyerName { get; set; }

    public string? SafetyerPhone { get; set; }

    /// <summary>
    /// Null means no day pay standard is set; decimal keeps the amount free of binary rounding.
    /// </summary>
    public decimal? DayPayStandard { get; set; }

    public Guid? DepartmentInfoId { get; set; }

    public Guid? WorkAreaId { get; set; }

    /// <summary>
    /// 班组人员
    /// </summary>
    public List<StaffInfoDto> Staffs { get; set; }
}

/// <summary>
/// Unlike TeamInfoDto, this query has neither WorkAreaId nor a staff list.
/// </summary>
public class TeamInfoGetListInput : PagedAndSortedResultRequestDto
{
    public string? Name { get; set; }

    public Guid? LeadId { get; set; }

    public string? LeadName { get; set; }

    public string? LeadPhone { get; set; }

    public string? LeadAccount { get; set; }

    public Guid? SubItemId { get; set; }

    public string? TechName { get; set; }

    public string? TechPhone { get; set; }

    public string? SafetyerName { get; set; }

    public string? SafetyerPhone { get; set; }

    public decimal? DayPayStandard { get; set; }

    public Guid? DepartmentInfoId { get; set; }
}

/// <summary>
/// Create input carries no staff list; membership lives on StaffInfo.TeamInfoId, and
/// SettingTeamStaffsInput names the staff for a team.
/// </summary>
public class CreateTeamInfoDto
{
    public string Name { get; set; }

    public Guid? LeadId { get; set; }

    public string? LeadName { get; set; }

    public string? LeadPhone { get; set; }

    public string? LeadAccount { get; set; }

    public Guid? SubItemId { get; set; }

    public string? TechName { get; set; }

    public string? TechPhone { get; set; }

    public string? SafetyerName { get; set; }

    public string? SafetyerPhone { get; set; }

    public decimal? DayPayStandard { get; set; }

    public Guid? DepartmentInfoId { get; set; }

    public Guid? WorkAreaId { get; set; }
}

/// <summary>
/// Update reuses every create field, WorkAreaId included, so a single team's area can also be
/// changed here.
/// </summary>
public class UpdateTeamInfoDto : CreateTeamInfoDto;

/// <summary>
/// 设置区域下的班组
/// </summary>
public class SettingTeamWorkAreaInput
{
    public Guid WorkAreaId { get; set; }

    /// <summary>
    /// The type does no validation, so an empty or repeated Id list reaches its consumer as sent.
    /// </summary>
    public List<Guid> TeamIds { get; set; }
}

/// <summary>
/// 设置班组人员
/// </summary>
public class SettingTeamStaffsInput
{
    public Guid TeamId { get; set; }

    /// <summary>
    /// Each Guid names a StaffInfo; the team link is stored per person in StaffInfo.TeamInfoId,
    /// whose foreign key to TeamInfo is set up in StaffManagementDbContext.
    /// </summary>
    public List<Guid> StaffIds { get; set; }
}
