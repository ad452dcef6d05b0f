/*
 * Serves create, read, update, delete and paged listing of department categories through ABP's
 * CrudAppService, guarded by the policy names set below. This class narrows the base paged list by
 * optional name and number text. It adds an unpaged full list and a lookup that turns an exact
 * category number into its id.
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
    public class DepartmentCategoryAppService : CrudAppService<DepartmentCategory, DepartmentCategoryDto, Guid, DepartmentCategoryGetListInput, CreateDepartmentCategoryDto, UpdateDepartmentCategoryDto>, IDepartmentCategoryAppService
    {
        #region ctor

        private readonly IDepartmentCategoryRepository _repository;

        /// <summary>
        /// Reading one category and listing share the base permission, while create, update and
        /// delete each need their own child permission of it.
        /// </summary>
        protected override string GetPolicyName { get; set; } = "StaffManagement.DepartmentCategory";
        protected override string GetListPolicyName { get; set; } = "StaffManagement.DepartmentCategory";
        protected override string CreatePolicyName { get; set; } = "StaffManagement.DepartmentCategory.Create";
        protected override string UpdatePolicyName { get; set; } = "StaffManagement.DepartmentCategory.Update";
        protected override string DeletePolicyName { get; set; } = "StaffManagement.DepartmentCategory.Delete";

        public DepartmentCategoryAppService(IDepartmentCategoryRepository repository) : base(repository)
        {
            _repository = repository;
        }
        #endregion

        /// <summary>
        /// The base paged list runs this before sorting and paging; each WhereIf adds its condition
        /// only when that input field has non-whitespace text, so filled fields combine with AND,
        /// e.g. Name "Fin" with an empty No returns every category whose name contains "Fin".
        /// </summary>
        protected override async Task<IQueryable<DepartmentCategory>> CreateFilteredQueryAsync(DepartmentCategoryGetListInput input)
        {
            return (await base.CreateFilteredQueryAsync(input))
                .WhereIf(!input.Name.IsNullOrWhiteSpace(), x => x.Name.Contains(input.Name))
                .WhereIf(!input.No.IsNullOrWhiteSpace(), x => x.No.Contains(input.No));
        }

        /// <summary>
        /// Loads every category with no filter or paging and maps the whole list to DTOs in one
        /// call.
        /// </summary>
        public virtual async Task<ListResultDto<DepartmentCategoryDto>> GetAllListAsync()
        {
            var entityList = await _repository.GetListAsync();
            return new ListResultDto<DepartmentCategoryDto>(
                this.ObjectMapper.Map<List<DepartmentCategory>, List<DepartmentCategoryDto>>(entityList)
                );
        }

        public virtual async Task<Guid> QueryIdByNoAsync(string no)
        {
            // Matches the number exactly, unlike the substring filter of the paged list; when no
            // row has this number the repository's GetAsync throws instead of returning an id.
            return (await _repository.GetAsync(p => p.No == no)).Id;
        }
    }
}
