/*
 * Serves team records through ABP's CRUD base, adding optional filters, a paged list that carries
 * each team's staff, two whole-table lists and two bulk update operations. Read and write paths
 * check the permission names set below before querying. Both setting methods load entities, change
 * them in memory and save them through the team repository, so the effect depends on which rows
 * the initial load returns.
 */
using Zalvotia.Ics.StaffManagement.BaseInfo.Dtos;
using Zalvotia.Ics.StaffManagement.StaffManage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Volo.Abp.BlobStoring;
using Volo.Abp.Domain.Entities;
using Volo.Abp.ObjectMapping;

namespace Zalvotia.Ics.StaffManagement.BaseInfo
{
    public class TeamInfoAppService : CrudAppService<TeamInfo, TeamInfoDto, Guid, TeamInfoGetListInput, CreateTeamInfoDto, UpdateTeamInfoDto>, ITeamInfoAppService
    {
        private readonly ITeamInfoRepository _repository;
        /// <summary>
        /// Used only when replacing a team's staff, to load staff entities by id.
        /// </summary>
        private readonly IStaffInfoRepository _staffRepository;
        /// <summary>
        /// Names read by the base class permission checks; reading and listing share one
        /// permission, while create, update and delete each have their own.
        /// </summary>
        protected override string GetPolicyName { get; set; } = "StaffManagement.TeamInfo";
        protected override string GetListPolicyName { get; set; } = "StaffManagement.TeamInfo";
        protected override string CreatePolicyName { get; set; } = "StaffManagement.TeamInfo.Create";
        protected override string UpdatePolicyName { get; set; } = "StaffManagement.TeamInfo.Update";
        protected override string DeletePolicyName { get; set; } = "StaffManagement.TeamInfo.Delete";
        public TeamInfoAppService(ITeamInfoRepository repository, IStaffInfoRepository staffRepository) : base(repository)
        {
            _repository = repository;
            _staffRepository = staffRepository;
        }

        /// <summary>
        /// Each filter is added only when its input is set, and all of them are combined with AND.
        /// Text fields match by substring and ids or pay standard by equality, so Name "A" with
        /// every other field empty gives only the name-contains filter.
        /// </summary>
        protected override async Task<IQueryable<TeamInfo>> CreateFilteredQueryAsync(TeamInfoGetListInput input)
        {
            return (await base.CreateFilteredQueryAsync(input))
             .WhereIf(!input.Name.IsNullOrWhiteSpace(), x => x.Name.Contains(input.Name))
             .WhereIf(input.LeadId != null, x => x.LeadId == input.LeadId)
             .WhereIf(!input.LeadName.IsNullOrWhiteSpace(), x => x.LeadName.Contains(input.LeadName))
              .WhereIf(!input.LeadPhone.IsNullOrWhiteSpace(), x => x.LeadPhone.Contains(input.LeadPhone))
             .WhereIf(!input.LeadAccount.IsNullOrWhiteSpace(), x => x.LeadAccount.Contains(input.LeadAccount))
             .WhereIf(input.SubItemId != null, x => x.SubItemId == input.SubItemId)
              .WhereIf(!input.TechName.IsNullOrWhiteSpace(), x => x.TechName.Contains(input.TechName))
             .WhereIf(!input.TechPhone.IsNullOrWhiteSpace(), x => x.TechPhone.Contains(input.TechPhone))
              .WhereIf(!input.SafetyerName.IsNullOrWhiteSpace(), x => x.SafetyerName.Contains(input.SafetyerName))
             .WhereIf(!input.SafetyerPhone.IsNullOrWhiteSpace(), x => x.SafetyerPhone.Contains(input.SafetyerPhone))
             .WhereIf(input.DayPayStandard != null, x => x.DayPayStandard == input.DayPayStandard)
             .WhereIf(input.DepartmentInfoId != null, x => x.DepartmentInfoId == input.DepartmentInfoId);
           
        }

        public override async Task<PagedResultDto<TeamInfoDto>> GetListAsync(TeamInfoGetListInput input)
        {
            await base.CheckGetListPolicyAsync();
            var queryable = await CreateFilteredQueryAsync(input);
            // Projecting the team together with its StaffInfos navigation brings back each team's
            // staff in the same query.
            var query = from teamInfo in queryable
                        select new
            {
                teamInfo,
                staffs = teamInfo.StaffInfos
            };
            // Counted before sorting and paging, so the total reflects every filtered row, not
            // just the current page.
            var totalCount = await AsyncExecuter.CountAsync(query);
            // Sorting is applied as dynamic LINQ over the projected shape, so property paths need
            // the "teamInfo." prefix. The default is id ascending, and PageBy then applies the
            // input's skip and page size.
            query = query.OrderBy(input.Sorting ?? "teamInfo.id asc").PageBy(input);

            var queryResult = await AsyncExecuter.ToListAsync(query);
            var teamInfoDtos = new List<TeamInfoDto>();
            foreach (var item in queryResult)
            {
                var teamInfoDto = await MapToGetListOutputDtoAsync(item.teamInfo);
                // Staff come from the projected collection rather than from the team mapping.
                teamInfoDto.Staffs = ObjectMapper.Map<List<StaffInfo>, List<StaffManage.Dtos.StaffInfoDto>>(item.staffs.ToList());
                teamInfoDtos.Add(teamInfoDto);
            }
            return new PagedResultDto<TeamInfoDto>(totalCount, teamInfoDtos);
        }

        public virtual async Task<ListResultDto<TeamInfoDto>> GetAllListAsync()
        {
            var teams = await _repository.GetListAsync();

            return new ListResultDto<TeamInfoDto>(ObjectMapper.Map<List<TeamInfo>, List<TeamInfoDto>>(teams));
        }



        public virtual async Task<ListResultDto<TeamInfoDto>> GetAllListByWorkAreaIdAsync(Guid workAreaId)
        {

            // Teams with no work area are returned alongside the teams assigned to this one.
            var teams = await _repository.GetListAsync(p => p.WorkAreaId == workAreaId || p.WorkAreaId == null);

            return new ListResultDto<TeamInfoDto>(ObjectMapper.Map<List<TeamInfo>, List<TeamInfoDto>>(teams));
        }

        public virtual async Task SettingTeamWorkAreaAsync(SettingTeamWorkAreaInput settingTeamWorkAreaInput)
        {
            await CheckUpdatePolicyAsync();
            // Only teams in this work area or in none are loaded, so teams in any other area can't
            // be changed here.
            var teams = await _repository.GetListAsync(p => p.WorkAreaId == settingTeamWorkAreaInput.WorkAreaId || p.WorkAreaId == null);
            foreach (var team in teams)
            {
                // Clearing the area first makes every loaded team that is absent from TeamIds end
                // up unassigned.
                team.WorkAreaId = null;
            }
            foreach (var id in settingTeamWorkAreaInput.TeamIds)
            {
                // Ids that are not in the loaded set are skipped. For example, with area W, team A
                // in W, team B unassigned, team C in area X and TeamIds [B, C], A becomes
                // unassigned, B moves to W and C stays in X.
                var team = teams.FirstOrDefault(p => p.Id == id);
                if (team != null)
                {
                    team.WorkAreaId = settingTeamWorkAreaInput.WorkAreaId;
                }
            }
           await  _repository.UpdateManyAsync(teams);
        }


        public virtual async Task SettingTeamStaffsAsync(SettingTeamStaffsInput settingTeamStaffsInput)
        {
            await CheckUpdatePolicyAsync();
            // The details query includes the staff navigation, so StaffInfos is populated before
            // it is edited.
            var queryTeam = await _repository.WithDetailsAsync();
            var teamInfo =  queryTeam.FirstOrDefault(p => p.Id == settingTeamStaffsInput.TeamId) ?? throw new EntityNotFoundException(typeof(TeamInfo), settingTeamStaffsInput.TeamId);
            // ToList takes a snapshot, because removing items while enumerating the live
            // collection would throw. An empty StaffIds removes every staff member.
            foreach (var staff in teamInfo.StaffInfos.Where(p => !settingTeamStaffsInput.StaffIds.Contains(p.Id)).ToList())
            {
                teamInfo.StaffInfos.Remove(staff);
            }

            var queryStaff = await _staffRepository.GetQueryableAsync();
            // Requested ids that match no staff record are ignored without error.
            var staffs = queryStaff.Where(p => settingTeamStaffsInput.StaffIds.Contains(p.Id)).ToList();
            foreach (var staff in staffs)
            {
                teamInfo.StaffInfos.Add(staff);
            }
           // Saves the team with its edited staff collection.
           await _repository.UpdateAsync(teamInfo);
        }
    }
}
