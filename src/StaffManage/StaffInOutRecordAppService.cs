/*
 * Provides create, read, update, delete and list operations for staff in/out records through the
 * ABP CrudAppService base. Every operation is checked against StaffManagement.StaffInfo
 * permissions. Paged list queries can be narrowed to one staff member. GetAllListAsync returns
 * every record unpaged. CreateInOutRecords handles a batch of staff. For each one it sets the
 * current in/out state and the matching time, then builds one record per staff id and inserts them
 * all together at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading.Tasks;
using Zalvotia.Ics.StaffManagement.StaffManage.Dtos;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Volo.Abp.ObjectMapping;

namespace Zalvotia.Ics.StaffManagement.StaffManage;

public class StaffInOutRecordAppService : CrudAppService<StaffInOutRecord, StaffInOutRecordDto, Guid,
    StaffInOutRecordGetListInput,CreateStaffInOutRecordDto,UpdateStaffInOutRecordDto>, IStaffInOutRecordAppService
{
    private readonly IStaffInOutRecordRepository _repository;
    private readonly IStaffInfoRepository _staffRepository;

    /// <summary>
    /// PolicyName
    /// </summary>
    protected override string? GetPolicyName { get; set; } = "StaffManagement.StaffInfo";

    /// <summary>
    /// PolicyName
    /// </summary>
    protected override string? GetListPolicyName { get; set; } = "StaffManagement.StaffInfo";

    /// <summary>
    /// PolicyName
    /// </summary>
    protected override string? CreatePolicyName { get; set; } = "StaffManagement.StaffInfo.Create";

    /// <summary>
    /// PolicyName
    /// </summary>
    protected override string? UpdatePolicyName { get; set; } = "StaffManagement.StaffInfo.Update";

    /// <summary>
    /// PolicyName
    /// </summary>
    protected override string? DeletePolicyName { get; set; } = "StaffManagement.StaffInfo.Delete";



    public StaffInOutRecordAppService(IStaffInOutRecordRepository repository, IStaffInfoRepository staffRepository) : base(repository)
    {
        _repository = repository;
        _staffRepository = staffRepository;
    }


    protected override async Task<IQueryable<StaffInOutRecord>> CreateFilteredQueryAsync(StaffInOutRecordGetListInput input)
    {
        // When StaffInfoId is null no extra condition is added, so the base query applies alone.
        return (await base.CreateFilteredQueryAsync(input)).WhereIf(
            input.StaffInfoId.HasValue
            , x => x.StaffInfoId == input.StaffInfoId); //人员Id
    }

    /// <summary>
    /// Loads the whole table with no paging and no StaffInfoId filter. It still requires the list
    /// permission.
    /// </summary>
    public virtual async Task<ListResultDto<StaffInOutRecordDto>> GetAllListAsync() 
    {
        await CheckGetListPolicyAsync();
        var list = await _repository.GetListAsync();
        return new ListResultDto<StaffInOutRecordDto>
        (
            ObjectMapper.Map<List<StaffInOutRecord>,List<StaffInOutRecordDto>>(list)
        );
    }

    public virtual async Task CreateInOutRecords(CreateInOutRecordsDto createInOutRecordsDto) 
    {
        await CheckCreatePolicyAsync();
        List<StaffInOutRecord> staffInOutRecords = new List<StaffInOutRecord>();
        List<StaffInfo> staffs = new List<StaffInfo>();
        foreach (var item in createInOutRecordsDto.StaffInfoIds)
        {
            // GetAsync throws when an id has no staff entity, so one unknown id ends the whole
            // batch before the insert below.
            var entity =await _staffRepository.GetAsync(item);
            entity.CurrentInOutState = createInOutRecordsDto.InOutState;
            // Any state other than In is treated as leaving, so OutTime is set and InTime is left
            // unchanged.
            if (createInOutRecordsDto.InOutState == InOutState.In)
            {
                entity.InTime = createInOutRecordsDto.InOrOutTime;
            }
            else 
            {
                entity.OutTime = createInOutRecordsDto.InOrOutTime;
            }
            staffs.Add(entity);
            // Duplicate ids in the input produce duplicate records with the same state and time.
            var inOutRecord = new StaffInOutRecord();
            inOutRecord.StaffInfoId = item;
            inOutRecord.InOutState = createInOutRecordsDto.InOutState;
            inOutRecord.InOrOutTime = createInOutRecordsDto.InOrOutTime;
            // Assigns the current tenant when the entity supports multi-tenancy. This keeps
            // records from being created without a tenant in a tenant context.
            TryToSetTenantId(inOutRecord);
            staffInOutRecords.Add(inOutRecord);
        }

        // Records are inserted in one batch only after every staff id has been loaded and updated.
        await _repository.InsertManyAsync(staffInOutRecords);
    }
}
