/*
 * Entity keyed by Guid Id; DepartmentInfo.CompanyInfoId may point here.
 */
using Volo.Abp.Domain.Entities;

namespace Zalvotia.Ics.StaffManagement.BaseInfo;

/// <summary>
/// 单位（由上层系统维护，本模块只读取）
/// </summary>
public class CompanyInfo : Entity<Guid>
{
    public string Name { get; set; }
}
