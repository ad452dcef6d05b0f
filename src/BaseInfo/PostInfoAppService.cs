/*
 * Provides create, read, update, delete and list operations for PostInfo records on top of ABP's
 * CrudAppService, which checks the policy names set below before each operation. Paged list
 * requests pass through CreateFilteredQueryAsync, which narrows the base query by optional
 * category and text filters before the base class sorts and pages it. GetAllListAsync skips that
 * path and returns every post at once.
 */
using Zalvotia.Ics.StaffManagement.BaseInfo.Dtos;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.StaffManagement.BaseInfo;

public class PostInfoAppService : CrudAppService<PostInfo, PostInfoDto, Guid, PostInfoGetListInput, CreatePostInfoDto, UpdatePostInfoDto>, IPostInfoAppService
{
    private readonly IPostInfoRepository _repository;

    protected override string GetPolicyName { get; set; } = "StaffManagement.PostInfo";
    protected override string GetListPolicyName { get; set; } = "StaffManagement.PostInfo";
    protected override string CreatePolicyName { get; set; } = "StaffManagement.PostInfo.Create";
    protected override string UpdatePolicyName { get; set; } = "StaffManagement.PostInfo.Update";
    protected override string DeletePolicyName { get; set; } = "StaffManagement.PostInfo.Delete";
    public PostInfoAppService(IPostInfoRepository repository) : base(repository)
    {
        _repository = repository;
    }

    protected async override Task<IQueryable<PostInfo>> CreateFilteredQueryAsync(PostInfoGetListInput input)
    {
        var queryable = await base.CreateFilteredQueryAsync(input);

        // Each WhereIf applies only when its input is set. A null category id, or a blank name or
        // number, leaves that field unfiltered. Name and number match as substrings, so "12"
        // matches "A120".
        return queryable.WhereIf(input.StaffCategoryId.HasValue, x => x.StaffCategoryId == input.StaffCategoryId)
            .WhereIf(!input.Name.IsNullOrWhiteSpace(), x => x.Name.Contains(input.Name))
            .WhereIf(!input.No.IsNullOrWhiteSpace(), x => x.No.Contains(input.No));
    }

    public virtual async Task<ListResultDto<PostInfoDto>> GetAllListAsync()
    {
        var posts = await _repository.GetListAsync();

        return new ListResultDto<PostInfoDto>(
            ObjectMapper.Map<List<PostInfo>, List<PostInfoDto>>(posts)
        );
    }
}
