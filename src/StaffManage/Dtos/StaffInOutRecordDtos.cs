/*
 * Entry and exit record transfer shapes mirroring the entity, a list query with an optional
 * StaffInfoId, and a batch input that gives many staff one state and time.
 */
using Volo.Abp.Application.Dtos;

namespace Zalvotia.Ics.StaffManagement.StaffManage.Dtos;

public class StaffInOutRecordDto : EntityDto<Guid>
{
    public Guid StaffInfoId { get; set; }

    public InOutState InOutState { get; set; }

    public DateTime InOrOutTime { get; set; }
}

public class StaffInOutRecordGetListInput : PagedAndSortedResultRequestDto
{
    public Guid? StaffInfoId { get; set; }
}

public class CreateStaffInOutRecordDto
{
    public Guid StaffInfoId { get; set; }

    public InOutState InOutState { get; set; }

    public DateTime InOrOutTime { get; set; }
}

public class UpdateStaffInOutRecordDto : CreateStaffInOutRecordDto;

/// <summary>
/// 批量进场或出场
/// </summary>
public class CreateInOutRecordsDto
{
    /// <summary>
    /// Every Id here shares the single InOutState and InOrOutTime below.
    /// </summary>
    public List<Guid> StaffInfoIds { get; set; }

    public InOutState InOutState { get; set; }

    public DateTime InOrOutTime { get; set; }
}
