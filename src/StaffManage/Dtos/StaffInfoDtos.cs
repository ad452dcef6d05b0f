/*
 * Holds the data shapes for a staff record. StaffInfoDto carries a full record with its Guid id
 * from EntityDto, a text field beside most referenced ids, and a computed Age.
 * StaffInfoGetListInput adds optional filters on top of the SkipCount, MaxResultCount and Sorting
 * it inherits from PagedAndSortedResultRequestDto. CreateStaffInfoDto holds the writable fields,
 * and UpdateStaffInfoDto extends it with Birthday and Sex, which the create body lacks. Photos
 * travel as FileInfoModel values: one for the person and a list for the ID card.
 */
using Volo.Abp.Application.Dtos;
using Zalvotia.Ics.StaffManagement.FileManage;

namespace Zalvotia.Ics.StaffManagement.StaffManage.Dtos;

public class StaffInfoDto : EntityDto<Guid>
{
    public string Name { get; set; }

    public string? Code { get; set; }

    public string? No { get; set; }

    public Guid StaffCategoryId { get; set; }

    public Guid PostId { get; set; }

    public bool IsThreePerson { get; set; }

    public bool IsHasCard { get; set; }

    public string? HasCardCategoryName { get; set; }

    public string? HasCardNo { get; set; }

    public Guid? TeamInfoId { get; set; }

    /// <summary>
    /// Unlike TeamInfoId this id is not nullable, so a JSON body that omits it binds Guid.Empty
    /// rather than null.
    /// </summary>
    public Guid DepartmentInfoId { get; set; }

    public string CardNo { get; set; }

    public DateTime? InTime { get; set; }

    public Guid? EducationId { get; set; }

    public string Nation { get; set; }

    public string? Address { get; set; }

    public string PhoneNo { get; set; }

    public string? BloodType { get; set; }

    public string? Health { get; set; }

    public string? Pmh { get; set; }

    public string? BankCardNo { get; set; }

    public string? Remark { get; set; }

    public DateTime? Birthday { get; set; }

    /// <summary>
    /// 性别（true 为男）
    /// </summary>
    public bool Sex { get; set; }

    /// <summary>
    /// 年龄（周岁：今年生日未到时少一岁）
    /// </summary>
    public int Age
    {
        // Age is worked out on every read from the server's local DateTime.Today; there is no
        // setter, so it is output only.
        get
        {
            // A record without a birthday reads as 0, which cannot be told apart from a child
            // under one year old.
            if (Birthday == null) return 0;
            var age = DateTime.Today.Year - Birthday.Value.Year;
            // For a birthday of 1990-03-07 read on 2026-03-01: age is 36, Today.AddYears(-36) is
            // 1990-03-01, and the birthday is later, so the result is 35; from 2026-03-07 on it is
            // 36. A 29 February birthday counts the new year from 1 March in non-leap years,
            // because AddYears lands on 28 February.
            return Birthday.Value.Date > DateTime.Today.AddYears(-age) ? age - 1 : age;
        }
    }

    /// <summary>
    /// Serialized as the enum's number unless the host sets a string converter: In is 0 and Out is
    /// 1.
    /// </summary>
    public InOutState CurrentInOutState { get; set; }

    public DateTime? OutTime { get; set; }

    public string StaffCategoryName { get; set; }

    public string DepartmentInfoName { get; set; }

    public string PostName { get; set; }

    public string TeamName { get; set; }

    public string EducationName { get; set; }

    /// <summary>
    /// 人员照片
    /// </summary>
    public FileInfoModel ImgFileModel { get; set; }

    /// <summary>
    /// 身份证照片
    /// </summary>
    public List<FileInfoModel> CardNoImgs { get; set; }
}

/// <summary>
/// Every filter here is nullable, so a query parameter that is left out stays null instead of
/// taking a default value; the CurrentInOutState filter is a plain int that uses InOutState's
/// numbers (0 in, 1 out).
/// </summary>
public class StaffInfoGetListInput : PagedAndSortedResultRequestDto
{
    public string? Name { get; set; }

    public string? Code { get; set; }

    public string? No { get; set; }

    public Guid? StaffCategoryId { get; set; }

    public Guid? PostId { get; set; }

    public bool? IsThreePerson { get; set; }

    public bool? IsHasCard { get; set; }

    public Guid? TeamInfoId { get; set; }

    public Guid? DepartmentInfoId { get; set; }

    public string? CardNo { get; set; }

    /// <summary>
    /// 进出场状态（InOutState 的值）
    /// </summary>
    public int? CurrentInOutState { get; set; }

    public DateTime? InTime { get; set; }

    public DateTime? OutTime { get; set; }

    public Guid? EducationId { get; set; }

    public string? Nation { get; set; }

    public string? Address { get; set; }

    public string? PhoneNo { get; set; }

    public string? BloodType { get; set; }

    public string? Health { get; set; }

    public string? Pmh { get; set; }

    public string? BankCardNo { get; set; }

    public string? Remark { get; set; }

    /// <summary>
    /// 进场时间范围：[开始, 结束)
    /// </summary>
    public List<DateTime?> InTimes { get; set; }

    /// <summary>
    /// 隐藏已出场人员
    /// </summary>
    public bool OutHide { get; set; }
}

/// <summary>
/// No id, Birthday, Sex, CurrentInOutState or OutTime field exists here, so a create body cannot
/// set them.
/// </summary>
public class CreateStaffInfoDto
{
    public string Name { get; set; }

    public string? Code { get; set; }

    public string? No { get; set; }

    public Guid StaffCategoryId { get; set; }

    public Guid PostId { get; set; }

    public bool IsThreePerson { get; set; }

    public bool IsHasCard { get; set; }

    public string? HasCardCategoryName { get; set; }

    public string? HasCardNo { get; set; }

    public Guid? TeamInfoId { get; set; }

    public Guid DepartmentInfoId { get; set; }

    /// <summary>
    /// When this is 18 characters long, IdCardHelper can read Birthday and Sex from it. For
    /// example, 110101199003074518 gives 1990-03-07 and male.
    /// </summary>
    public string CardNo { get; set; }

    public DateTime? InTime { get; set; }

    public Guid? EducationId { get; set; }

    public string Nation { get; set; }

    public string? Address { get; set; }

    public string PhoneNo { get; set; }

    public string? BloodType { get; set; }

    public string? Health { get; set; }

    public string? Pmh { get; set; }

    public string? BankCardNo { get; set; }

    public string? Remark { get; set; }

    /// <summary>
    /// 人员照片
    /// </summary>
    public FileInfoModel ImgFileModel { get; set; }

    /// <summary>
    /// 身份证照片
    /// </summary>
    public List<FileInfoModel> CardNoImgs { get; set; }
}

/// <summary>
/// Inherits every create field and adds only Birthday and Sex, so an update body can carry those
/// two values explicitly.
/// </summary>
public class UpdateStaffInfoDto : CreateStaffInfoDto
{
    public DateTime? Birthday { get; set; }

    /// <summary>
    /// True means male, as in StaffInfoDto. A body that omits it binds false.
    /// </summary>
    public bool Sex { get; set; }
}
