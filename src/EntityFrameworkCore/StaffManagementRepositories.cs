/*
 * EF Core repositories, one per entity, each binding a repository interface to the generic
 * EfCoreRepository over StaffManagementDbContext. Program registers them scoped, so all
 * repositories in one request share one context and its change tracking. Only the team repository
 * adds anything to the base.
 */
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Zalvotia.Ics.StaffManagement.BaseInfo;
using Zalvotia.Ics.StaffManagement.StaffManage;

namespace Zalvotia.Ics.StaffManagement.EntityFrameworkCore;

public class EfCoreStaffCategoryRepository(StaffManagementDbContext dbContext)
    : EfCoreRepository<StaffManagementDbContext, StaffCategory, Guid>(dbContext), IStaffCategoryRepository;

public class EfCorePostInfoRepository(StaffManagementDbContext dbContext)
    : EfCoreRepository<StaffManagementDbContext, PostInfo, Guid>(dbContext), IPostInfoRepository;

public class EfCoreDepartmentCategoryRepository(StaffManagementDbContext dbContext)
    : EfCoreRepository<StaffManagementDbContext, DepartmentCategory, Guid>(dbContext), IDepartmentCategoryRepository;

public class EfCoreDepartmentInfoRepository(StaffManagementDbContext dbContext)
    : EfCoreRepository<StaffManagementDbContext, DepartmentInfo, Guid>(dbContext), IDepartmentInfoRepository;

public class EfCoreEducationRepository(StaffManagementDbContext dbContext)
    : EfCoreRepository<StaffManagementDbContext, Education, Guid>(dbContext), IEducationRepository;

public class EfCoreHasCardCategoryRepository(StaffManagementDbContext dbContext)
    : EfCoreRepository<StaffManagementDbContext, HasCardCategory, Guid>(dbContext), IHasCardCategoryRepository;

/// <summary>
/// ICompanyInfoRepository lives in the StaffManage namespace, unlike the other BaseInfo repository
/// interfaces, which is why both usings are needed.
/// </summary>
public class EfCoreCompanyInfoRepository(StaffManagementDbContext dbContext)
    : EfCoreRepository<StaffManagementDbContext, CompanyInfo, Guid>(dbContext), ICompanyInfoRepository;

public class EfCoreWorkAreaRepository(StaffManagementDbContext dbContext)
    : EfCoreRepository<StaffManagementDbContext, WorkArea, Guid>(dbContext), IWorkAreaRepository;

/// <summary>
/// The override makes detail queries include StaffInfos; without Include, EF Core leaves the
/// collection as the empty list the entity starts with.
/// </summary>
public class EfCoreTeamInfoRepository(StaffManagementDbContext dbContext)
    : EfCoreRepository<StaffManagementDbContext, TeamInfo, Guid>(dbContext), ITeamInfoRepository
{
    /// <summary>
    /// 带出班组人员
    /// </summary>
    public override async Task<IQueryable<TeamInfo>> WithDetailsAsync() => (await GetQueryableAsync()).Include(t => t.StaffInfos);
}

public class EfCoreStaffInfoRepository(StaffManagementDbContext dbContext)
    : EfCoreRepository<StaffManagementDbContext, StaffInfo, Guid>(dbContext), IStaffInfoRepository;

public class EfCoreStaffInOutRecordRepository(StaffManagementDbContext dbContext)
    : EfCoreRepository<StaffManagementDbContext, StaffInOutRecord, Guid>(dbContext), IStaffInOutRecordRepository;
