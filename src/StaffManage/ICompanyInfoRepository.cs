/*
 * Repository interface for CompanyInfo, implemented by EfCoreCompanyInfoRepository.
 */
using Volo.Abp.Domain.Repositories;
using Zalvotia.Ics.StaffManagement.BaseInfo;

namespace Zalvotia.Ics.StaffManagement.StaffManage;

public interface ICompanyInfoRepository : IRepository<CompanyInfo, Guid>;
