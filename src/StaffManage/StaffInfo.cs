using System.Text.Json;
using Volo.Abp.Application.Services;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;
using Zalvotia.Ics.StaffManagement.FileManage;

namespace Zalvotia.Ics.StaffManagement.StaffManage;

/// <summary>
/// 人员
/// </summary>
public class StaffInfo : Entity<Guid>
{
    /// <summary>
    /// 姓名
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// 人员编码
    /// </summary>
    public string? Code { get; set; }

    /// <summary>
    /// 许可号
    /// </summary>
    public string? No { get; set; }

    /// <summary>
    /// 人员类型
    /// </summary>
    public Guid StaffCategoryId { get; set; }

    /// <summary>
    /// 岗位
    /// </summary>
    public Guid PostId { get; set; }

    /// <summary>
    /// 是否三人伴同
    /// </summary>
    public bool IsThreePerson { get; set; }

    /// <summary>
    /// 是否持证
    /// </summary>
    public bool IsHasCard { get; set; }

    public string? HasCardCategoryName { get; set; }

    public string? HasCardNo { get; set; }

    /// <summary>
    /// 班组
    /// </summary>
    public Guid? TeamInfoId { get; set; }

    /// <summary>
    /// 部门
    /// </summary>
    public Guid DepartmentInfoId { get; set; }

    /// <summary>
    /// 身份证号
    /// </summary>
    public string CardNo { get; set; }

    /// <summary>
    /// 出生日期（由身份证号得出）
    /// </summary>
    public DateTime? Birthday { get; set; }

    /// <summary>
    /// 性别（true 为男，由身份证号得出）
    /// </summary>
    public bool Sex { get; set; }

    /// <summary>
    /// 进出场状态
    /// </summary>
    public InOutState CurrentInOutState { get; set; }

    /// <summary>
    /// 进场时间
    /// </summary>
    public DateTime? InTime { get; set; }

    /// <summary>
    /// 出场时间
    /// </summary>
    public DateTime? OutTime { get; set; }

    /// <summary>
    /// 学历
    /// </summary>
    public Guid? EducationId { get; set; }

    /// <summary>
    /// 民族
    /// </summary>
    public string Nation { get; set; }

    /// <summary>
    /// 家庭住址
    /// </summary>
    public string? Address { get; set; }

    /// <summary>
    /// 手机号
    /// </summary>
    public string PhoneNo { get; set; }

    /// <summary>
    /// 血型
    /// </summary>
    public string? BloodType { get; set; }

    /// <summary>
    /// 健康状况
    /// </summary>
    public string? Health { get; set; }

    /// <summary>
    /// 既往病史
    /// </summary>
    public string? Pmh { get; set; }

    /// <summary>
    /// 银行卡号
    /// </summary>
    public string? BankCardNo { get; set; }

    public string? Remark { get; set; }

    /// <summary>
    /// 身份证照片（JSON）
    /// </summary>
    public string? CardNoImgsJson { get; set; }

    /// <summary>
    /// 人员照片（JSON）
    /// </summary>
    public string? StaffImgInfoJson { get; set; }

    public void SetCardNoImgs(List<FileInfoModel> cardNoImgs) => CardNoImgsJson = JsonSerializer.Serialize(cardNoImgs);

    public List<FileInfoModel> GetCardNoImgs() => FromJson<List<FileInfoModel>>(CardNoImgsJson);

    public void SetStaffImgInfo(FileInfoModel staffImgInfo) => StaffImgInfoJson = JsonSerializer.Serialize(staffImgInfo);

    public FileInfoModel GetStaffImgInfo() => FromJson<FileInfoModel>(StaffImgInfoJson);

    private static T FromJson<T>(string? json) => string.IsNullOrEmpty(json) ? default : JsonSerializer.Deserialize<T>(json);
}

public interface IStaffInfoRepository : IRepository<StaffInfo, Guid>;

public interface IStaffInfoAppService : IApplicationService;
