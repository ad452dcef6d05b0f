/*
 * Department category transfer shapes: an output carrying the Id, a paged and sorted list query
 * adding nullable Name and No, and a create input that update reuses unchanged.
 */
using Volo.Abp.Application.Dtos;

namespace Zalvotia.Ics.StaffManagement.BaseInfo.Dtos;

public class DepartmentCategoryDto : EntityDto<Guid>
{
    public string Name { get; set; }

    public string No { get; set; }
}

public class DepartmentCategoryGetListInput : PagedAndSortedResultRequestDto
{
    public string? Name { get; set; }

    public string? No { get; set; }
}

public class CreateDepartmentCategoryDto
{
    public string Name { get; set; }

    public string No { get; set; }
}

public class UpdateDepartmentCategoryDto : CreateDepartmentCategoryDto;
