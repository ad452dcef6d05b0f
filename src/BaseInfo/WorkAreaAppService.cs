/*
 * Provides create, read, update and delete for work areas on top of the framework's generic CRUD
 * service, with a permission name set for each operation. The list call builds on the base query,
 * adds optional filters, and pairs each area with a count of the team records whose WorkAreaId
 * matches it. That projection is then counted, sorted, paged and mapped to DTOs. A separate method
 * returns every area with no filtering or paging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading.Tasks;
using Zalvotia.Ics.StaffManagement.BaseInfo.Dtos;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.StaffManagement.BaseInfo
{
    public class WorkAreaAppService
        : CrudAppService<WorkArea, WorkAreaDto, Guid, WorkAreaGetListInput, CreateWorkAreaDto, UpdateWorkAreaDto>,
            IWorkAreaAppService
    {
        private readonly IWorkAreaRepository _repository;
        private readonly ITeamInfoRepository _teamInfoRepository;
        /// <summary>
        /// Get and GetList share one policy name, while create, update and delete each need their
        /// own.
        /// </summary>
        protected override string GetPolicyName { get; set; } = "StaffManagement.WorkArea";
        protected override string GetListPolicyName { get; set; } = "StaffManagement.WorkArea";
        protected override string CreatePolicyName { get; set; } = "StaffManagement.WorkArea.Create";
        protected override string UpdatePolicyName { get; set; } = "StaffManagement.WorkArea.Update";
        protected override string DeletePolicyName { get; set; } = "StaffManagement.WorkArea.Delete";

        public WorkAreaAppService(IWorkAreaRepository repository, ITeamInfoRepository teamInfoRepository) : base(repository)
        {
            _repository = repository;
            _teamInfoRepository = teamInfoRepository;
        }

        /// <summary>
        /// Each filter applies only when its input is set, so the filters combine with AND. PicId
        /// matches exactly, and the text fields match by substring.
        /// </summary>
        protected override async Task<IQueryable<WorkArea>> CreateFilteredQueryAsync(WorkAreaGetListInput input)
        {
            var query = await base.CreateFilteredQueryAsync(input);
            //区域名称
            query = query.WhereIf(!input.Name.IsNullOrWhiteSpace(), x => x.Name.Contains(input.Name));
            //负责人
            query = query.WhereIf(input.PicId.HasValue, x => x.PicId == input.PicId);
            //负责人名称
            query = query.WhereIf(!input.PicName.IsNullOrWhiteSpace(), x => x.PicName.Contains(input.PicName));
            //负责人手机号
            query = query.WhereIf(!input.PicPhone.IsNullOrWhiteSpace(), x => x.PicPhone.Contains(input.PicPhone));
            //安全员名称
            query = query.WhereIf(!input.SafetyerName.IsNullOrWhiteSpace(), x => x.SafetyerName.Contains(input.SafetyerName));
            //安全员手机号
            query = query.WhereIf(!input.SafetyerPhone.IsNullOrWhiteSpace(), x => x.SafetyerPhone.Contains(input.SafetyerPhone));

            return query;
        }

        /// <summary>
        /// 根据区域Id，获取班组数量
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public override async Task<PagedResultDto<WorkAreaDto>> GetListAsync(WorkAreaGetListInput input)
        {
            // The override does not call the base GetListAsync, so the policy check has to be made
            // here.
            await CheckGetListPolicyAsync();

            var query = await CreateFilteredQueryAsync(input);
            var teamQuery = await _teamInfoRepository.GetQueryableAsync();
            // The team count is a subquery inside the projection, so teams are counted per area in
            // the query rather than loaded.
            var groupedQuery = query.Select(workArea => new
            {
                workArea,
                count = teamQuery.Count(p => p.WorkAreaId == workArea.Id)
            });

            // The total is counted before paging, so it covers every filtered area and not just
            // the current page.
            var totalCount = await AsyncExecuter.CountAsync(groupedQuery);
            // Sorting applies to the anonymous projection, so entity fields need the workArea
            // prefix, for example "workArea.Name desc".
            groupedQuery = groupedQuery
                .OrderBy(input.Sorting ?? "workArea.id asc")
                .PageBy(input);

            var groupedResult = await AsyncExecuter.ToListAsync(groupedQuery);

            var dtoList = new List<WorkAreaDto>();
            foreach (var g in groupedResult)
            {
                // The mapper sees only the entity, so TeamCount is set after mapping.
                var dto = await MapToGetListOutputDtoAsync(g.workArea);
                dto.TeamCount = g.count;
                dtoList.Add(dto);
            }

            return new PagedResultDto<WorkAreaDto>(totalCount, dtoList);
        }

        public virtual async Task<ListResultDto<WorkAreaDto>> GetAllListAsync()
        {
            // Loads all areas with no filters or paging.
            var result = await _repository.GetListAsync();
            return new ListResultDto<WorkAreaDto>(
                ObjectMapper.Map<List<WorkArea>, List<WorkAreaDto>>(result)
            );
        }
    }
}
