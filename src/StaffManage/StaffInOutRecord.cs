/*
 * Entry or exit event for one person, linked only by StaffInfoId with no configured foreign key;
 * StaffInfo separately keeps CurrentInOutState, InTime and OutTime.
 */
using Volo.Abp.Application.Services;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.StaffManagement.StaffManage;

/// <summary>
/// 人员进出场记录
/// </summary>
public class StaffInOutRecord : Entity<Guid>
{
    public Guid StaffInfoId { get; set; }

    public InOutState InOutState { get; set; }

    /// <summary>
    /// 进场或出场时间
    /// </summary>
    public DateTime InOrOutTime { get; set; }
}

public interface IStaffInOutRecordRepository : IRepository<StaffInOutRecord, Guid>;

public interface IStaffInOutRecordAppService : IApplicationService;
