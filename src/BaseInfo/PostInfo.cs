/*
 * Post entity with Name and No belonging to a StaffCategory by Id, plus repository and memberless
 * service interfaces; StaffInfo holds both PostId and StaffCategoryId.
 */
using Volo.Abp.Application.Services;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.StaffManagement.BaseInfo;

/// <summary>
/// 岗位
/// </summary>
public class PostInfo : Entity<Guid>
{
    public string Name { get; set; }

    public string No { get; set; }

    /// <summary>
    /// 人员类型
    /// </summary>
    public Guid StaffCategoryId { get; set; }
}

public interface IPostInfoRepository : IRepository<PostInfo, Guid>;

public interface IPostInfoAppService : IApplicationService;
