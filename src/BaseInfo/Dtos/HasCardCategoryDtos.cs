/*
 * Certificate category transfer shapes: output with Id, paged and sorted list query adding
 * nullable Name and No, and a create input that update reuses unchanged.
 */
using Volo.Abp.Application.Dtos;

namespace Zalvotia.Ics.StaffManagement.BaseInfo.Dtos;

public class HasCardCategoryDto : EntityDto<Guid>
{
    public string Name { get; set; }

    public string No { get; set; }
}

public class HasCardCategoryGetListInput : PagedAndSortedResultRequestDto
{
    public string? Name { get; set; }

    public string? No { get; set; }
}

public class CreateHasCardCategoryDto
{
    public string Name { get; set; }

    public string No { get; set; }
}

public class UpdateHasCardCategoryDto : CreateHasCardCategoryDto;
