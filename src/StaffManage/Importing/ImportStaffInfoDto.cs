using System;
using Zalvotia.Ics.StaffManagement.Dto;

namespace Zalvotia.Ics.StaffManagement.StaffManage.Importing;

/// <summary>
/// Holds one imported staff row. Category, post, team and department arrive as names, not ids.
/// Members marked with ? may be left null.
/// </summary>
public class ImportStaffInfoDto : ImportBaseDto
{

    /// <summary>
    /// 姓名
    /// </summary>
    public string Name { get; set; }

    public string? No { get; set; }

    /// <summary>
    /// 人员类型
    /// </summary>
    public string StaffCategoryName { get; set; }

    public string PostName { get; set; }

    /// <summary>
    /// 是否三人伴同 
    /// </summary>
    public bool IsThreePerson { get; set; }

    /// <summary>
    /// This is a plain bool, so it reads as false when no value is set.
    /// </summary>
    public bool IsHasCard { get; set; }

    public string? HasCardCategoryName { get; set; }

    public string? HasCardNo { get; set; }

    /// <summary>
    /// 班组名称
    /// </summary>

    public string? TeamInfoName { get; set; }

    public string DepartmentInfoName { get; set; }

    public string CardNo { get; set; }

    /// <summary>
    /// This is nullable, so a missing date stays null rather than becoming a default date.
    /// </summary>
    public DateTime? InTime { get; set; }
    /// <summary>
    //// 学历
    /// </summary>

    public string? EducationName { get; set; }

    /// <summary>
    //// 民族
    /// </summary>

    public string Nation { get; set; }

    /// <summary>
    //// 家庭住址
    /// </summary>
    public string? Address { get; set; }

    /// <summary>
    //// 手机号
    /// </summary>
    public string PhoneNo { get; set; }

    /// <summary>
    //// 血型
    /// </summary>
    public string? BloodType { get; set; }
    /// <summary>
    //// 健康状况
    /// </summary>
    public string? Health { get; set; }

    /// <summary>
    //// 既往病史
    /// </summary>
    public string? Pmh { get; set; }

    /// <summary>
    //// 银行卡号
    /// </summary>
    public string? BankCardNo { get; set; }
    public string? Remark { get; set; }


}
