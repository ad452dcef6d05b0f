/*
 * Post transfer shapes mirroring PostInfo, including the owning StaffCategoryId: output with Id, a
 * paged list query whose three extra fields are nullable, and create input reused for update.
 */
using Volo.Abp.Application.Dtos;

namespace Zalvotia.Ics.StaffManagement.BaseInfo.Dtos;

public class PostInfoDto : EntityDto<Guid>
{
    public string Name { get; set; }

    public string No { get; set; }

    public Guid StaffCategoryId { get; set; }
}

public class PostInfoGetListInput : PagedAndSortedResultRequestDto
{
    public Guid? StaffCategoryId { get; set; }

    public string? Name { get; set; }

    public string? No { get; set; }
}

public class CreatePostInfoDto
{
    public string Name { get; set; }

    public string No { get; set; }

    public Guid StaffCategoryId { get; set; }
}

public class UpdatePostInfoDto : CreatePostInfoDto;
