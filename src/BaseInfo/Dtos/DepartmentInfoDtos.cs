/*
 * Department transfer shapes mirroring the entity: output with Id, a paged list query adding
 * nullable category, Name and No fields, and create input reused for update.
 */
using Volo.Abp.Application.Dtos;

namespace Zalvotia.Ics.StaffManagement.BaseInfo.Dtos;

public class DepartmentInfoDto : EntityDto<Guid>
{
    public string Name { get; set; }

    public string No { get; set; }

    public Guid DepartmentCategoryId { get; set; }

    public Guid? CompanyInfoId { get; set; }
}

public class DepartmentInfoGetListInput : PagedAndSortedResultRequestDto
{
    public Guid? DepartmentCategoryId { get; set; }

    public string? Name { get; set; }

    public string? No { get; set; }
}

public class CreateDepartmentInfoDto
{
    public string Name { get; set; }

    public string No { get; set; }

    public Guid DepartmentCategoryId { get; set; }

    public Guid? CompanyInfoId { get; set; }
}

/// <summary>
/// Update takes every create field, so the category and company links can be changed as well as
/// Name and No.
/// </summary>
public class UpdateDepartmentInfoDto : CreateDepartmentInfoDto;
