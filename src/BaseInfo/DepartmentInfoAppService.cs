/*
 * Serves create, read, update, delete and paged listing of departments through ABP's
 * CrudAppService, guarded by the policy names set below. The paged list can be narrowed by
 * category and by name or number text. Two unpaged lists return either all departments or only
 * those of a single category, each mapped to DTOs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading.Tasks;
using Zalvotia.Ics.StaffManagement.BaseInfo.Dtos;
using Volo.Abp.Application.Services;
using Volo.Abp.Application.Dtos;
using System.Linq.Expressions;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Http;
using NPOI.HSSF.UserModel;
using NPOI.SS.Formula.Functions;
using Microsoft.AspNetCore.Mvc;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;

namespace Zalvotia.Ics.StaffManagement.BaseInfo
{
    public class DepartmentInfoAppService : CrudAppService<DepartmentInfo, DepartmentInfoDto, Guid, DepartmentInfoGetListInput, CreateDepartmentInfoDto, UpdateDepartmentInfoDto>, IDepartmentInfoAppService
    {
        #region ctor

        private readonly IDepartmentInfoRepository _repository;

        /// <summary>
        /// Reading one department and listing share the base permission, while create, update and
        /// delete each need their own child permission of it.
        /// </summary>
        protected override string GetPolicyName { get; set; } = "StaffManagement.DepartmentInfo";
        protected override string GetListPolicyName { get; set; } = "StaffManagement.DepartmentInfo";
        protected override string CreatePolicyName { get; set; } = "StaffManagement.DepartmentInfo.Create";
        protected override string UpdatePolicyName { get; set; } = "StaffManagement.DepartmentInfo.Update";
        protected override string DeletePolicyName { get; set; } = "StaffManagement.DepartmentInfo.Delete";


        public DepartmentInfoAppService(IDepartmentInfoRepository repository) : base(repository)
        {
            _repository = repository;
        }
        #endregion

        /// <summary>
        /// The base paged list runs this before sorting and paging; the category filter applies
        /// only when an id is given, and the text filters only for non-whitespace input, all joined
        /// by AND, e.g. a category id with No "01" returns that category's departments whose number
        /// contains "01".
        /// </summary>
        protected override async Task<IQueryable<DepartmentInfo>> CreateFilteredQueryAsync(DepartmentInfoGetListInput input)
        {
            return (await base.CreateFilteredQueryAsync(input))
                .WhereIf(input.DepartmentCategoryId.HasValue, x => x.DepartmentCategoryId == input.DepartmentCategoryId)
                .WhereIf(!input.Name.IsNullOrWhiteSpace(), x => x.Name.Contains(input.Name))
                .WhereIf(!input.No.IsNullOrWhiteSpace(), x => x.No.Contains(input.No));
        }

        /// <summary>
        /// Returns departments of every category, unfiltered and unpaged.
        /// </summary>
        public virtual async Task<ListResultDto<DepartmentInfoDto>> GetAllListAsync()
        {
            var entityList = await _repository.GetListAsync();
            return new ListResultDto<DepartmentInfoDto>(
                this.ObjectMapper.Map<List<DepartmentInfo>, List<DepartmentInfoDto>>(entityList)
                );
        }

        /// <summary>
        /// Matches the category id exactly; an id with no departments gives an empty list rather
        /// than an error.
        /// </summary>
        public virtual async Task<ListResultDto<DepartmentInfoDto>> GetAllListByCategoryIdAsync(Guid departmentCategoryId)
        {
            var list = await _repository.GetListAsync(p => p.DepartmentCategoryId == departmentCategoryId);
            return new ListResultDto<DepartmentInfoDto>(ObjectMapper.Map<List<DepartmentInfo>, List<DepartmentInfoDto>>(list));
        }
    }
}
