/*
 * Staff category transfer shapes: output with Id, paged and sorted list query adding nullable Name
 * and No, and create input reused unchanged for update.
 */
using Volo.Abp.Application.Dtos;

namespace Zalvotia.Ics.StaffManagement.BaseInfo.Dtos;

public class StaffCategoryDto : EntityDto<Guid>
{
    public string Name { get; set; }

    public string No { get; set; }
}

public class StaffCategoryGetListInput : PagedAndSortedResultRequestDto
{
    public string? Name { get; set; }

    public string? No { get; set; }
}

public class CreateStaffCategoryDto
{
    public string Name { get; set; }

    public string No { get; set; }
}

public class UpdateStaffCategoryDto : CreateStaffCategoryDto;
