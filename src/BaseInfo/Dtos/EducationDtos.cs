/*
 * Education transfer shapes: output with Id, paged and sorted list query adding nullable Name and
 * No, and a create input reused as is for update.
 */
using Volo.Abp.Application.Dtos;

namespace Zalvotia.Ics.StaffManagement.BaseInfo.Dtos;

public class EducationDto : EntityDto<Guid>
{
    public string Name { get; set; }

    public string No { get; set; }
}

public class EducationGetListInput : PagedAndSortedResultRequestDto
{
    public string? Name { get; set; }

    public string? No { get; set; }
}

public class CreateEducationDto
{
    public string Name { get; set; }

    public string No { get; set; }
}

public class UpdateEducationDto : CreateEducationDto;
