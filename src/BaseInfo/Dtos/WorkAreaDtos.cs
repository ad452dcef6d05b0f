/*
 * Work area transfer shapes: output, paged list query and a create input reused for update, all
 * holding the area name, the person in charge (PicId plus name and phone) and a safety officer's
 * name and phone. Only the output has TeamCount; the WorkArea entity has no such field, so a plain
 * entity mapping leaves it at 0 unless it is counted from TeamInfo.WorkAreaId.
 */
using Volo.Abp.Application.Dtos;

namespace Zalvotia.Ics.StaffManagement.BaseInfo.Dtos;

public class WorkAreaDto : EntityDto<Guid>
{
    public string Name { get; set; }

    public Guid? PicId { get; set; }

    public string? PicName { get; set; }

    public string? PicPhone { get; set; }

    public string? SafetyerName { get; set; }

    public string? SafetyerPhone { get; set; }

    /// <summary>
    /// 区域下的班组数量
    /// </summary>
    public int TeamCount { get; set; }
}

public class WorkAreaGetListInput : PagedAndSortedResultRequestDto
{
    public string? Name { get; set; }

    public Guid? PicId { get; set; }

    public string? PicName { get; set; }

    public string? PicPhone { get; set; }

    public string? SafetyerName { get; set; }

    public string? SafetyerPhone { get; set; }
}

public class CreateWorkAreaDto
{
    public string Name { get; set; }

    public Guid? PicId { get; set; }

    public string? PicName { get; set; }

    public string? PicPhone { get; set; }

    public string? SafetyerName { get; set; }

    public string? SafetyerPhone { get; set; }
}

public class UpdateWorkAreaDto : CreateWorkAreaDto;
