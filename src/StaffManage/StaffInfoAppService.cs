/*
 * Serves CRUD, filtered listing, Excel export, Excel import and an anonymous mobile profile for
 * staff records on top of ABP's CrudAppService. Every filtered list path starts from
 * CreateFilteredQueryAsync, so a filter added there reaches paging, export and the base
 * GetListAsync alike. Related names for post, department, category, team and education are looked
 * up by id and become empty strings when missing. Create and update both derive birthday and sex
 * from the ID card number and store image data through entity accessors, which
 * MapToGetOutputDtoAsync reads back. Import reads a temporary blob, matches each row to an
 * existing staff record by a chosen key, reuses CreateAsync or UpdateAsync per row and collects
 * failed rows for a summary message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Linq.Expressions;
using System.Text;
using System.Threading.Tasks;
using Zalvotia.Ics.StaffManagement.BaseInfo.Dtos;
using Zalvotia.Ics.StaffManagement.FileManage;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Volo.Abp.BlobStoring;
using Volo.Abp.Domain.Repositories;
using Volo.Abp;
using Zalvotia.Ics.StaffManagement.BaseInfo;
using Zalvotia.Ics.StaffManagement.StaffManage.Dtos;
using Zalvotia.Ics.StaffManagement.StaffManage.Importing;
using Zalvotia.Ics.StaffManagement.StaffManage.StaffInfos.Exporting;
using Zalvotia.Ics.StaffManagement.StaffManage.StaffInfos;
using Volo.Abp.Domain.Entities;
using Microsoft.AspNetCore.Authorization;
using Volo.Abp.Settings;
using Volo.Abp.Features;

namespace Zalvotia.Ics.StaffManagement.StaffManage
{


    /// <summary>
    /// Generic arguments fix the entity, output DTO, Guid key, list filter input and create/update
    /// DTOs; the base class supplies paging and the Get/Update/Delete plumbing that the overrides
    /// below hook into.
    /// </summary>
    public  class StaffInfoAppService
     : CrudAppService<StaffInfo, StaffInfoDto, Guid, StaffInfoGetListInput, CreateStaffInfoDto, UpdateStaffInfoDto>, IStaffInfoAppService
    {
        /// <summary>
        /// Holds uploaded Excel files between upload and import; ImportCreateOrUpdateStaffInfos
        /// reads a file by its token and deletes it once rows are parsed.
        /// </summary>
        private readonly IBlobContainer<TempFileSystemBlobContainer> _tempBlobContainer;
        /// <summary>
        /// Turns raw Excel bytes into ImportStaffInfoDto rows, each carrying its ExcelRowIndex for
        /// error messages.
        /// </summary>
        private readonly IStaffInfoListExcelDataReader _staffInfoListExcelDataReader;


        private readonly IStaffInfoExcelExporter _staffInfoExcelExporter;
        /// <summary>
        /// Same repository passed to the base class, kept typed so custom lookups such as
        /// FirstOrDefaultAsync by name, phone or card number can run on it.
        /// </summary>
        private readonly IStaffInfoRepository _repository;
        /// <summary>
        /// Receives the entry record that CreateAsync writes alongside each new staff member.
        /// </summary>
        private readonly IStaffInOutRecordRepository _inOutRecordRepository;
        private readonly IStaffCategoryRepository _staffCategoryRepository;
        private readonly IDepartmentInfoRepository _departmentInfoRepository;
        private readonly IPostInfoRepository _postInfoRepository;
        private readonly ITeamInfoRepository _teamInfoRepository;
        private readonly IEducationRepository _educationRepository;
        private readonly IHasCardCategoryRepository _hasCardCategoryRepository;
        private readonly IDepartmentCategoryRepository _departmentCategoryRepository;
        private readonly ISettingProvider _settingProvider;
        /// <summary>
        /// Read only by GetNoPermissionAsync to switch sections of the mobile view on or off.
        /// </summary>
        private readonly IFeatureChecker _featureChecker;
        /// <summary>
        /// Used only to resolve the company that owns a staff member's department in the mobile
        /// view.
        /// </summary>
        private readonly ICompanyInfoRepository _companyInfoRepository;

        /// <summary>
        /// Get and GetList share one read policy; create, update and delete each need their own
        /// sub-permission, checked by the base class before those operations run.
        /// </summary>
        protected override string GetPolicyName { get; set; } = "StaffManagement.StaffInfo";
        protected override string GetListPolicyName { get; set; } = "StaffManagement.StaffInfo";
        protected override string CreatePolicyName { get; set; } = "StaffManagement.StaffInfo.Create";
        protected override string UpdatePolicyName { get; set; } = "StaffManagement.StaffInfo.Update";
        protected override string DeletePolicyName { get; set; } = "StaffManagement.StaffInfo.Delete";


        /// <summary>
        /// Every dependency is injected; only the staff repository goes to the base class, which
        /// uses it for the generic CRUD operations.
        /// </summary>
        public StaffInfoAppService(
        IStaffInfoRepository repository,
        IStaffInOutRecordRepository inOutRecordRepository,
         IStaffInfoExcelExporter staffInfoExcelExporter
            , IStaffCategoryRepository staffCategoryRepository,
            IDepartmentInfoRepository departmentInfoRepository,
            IPostInfoRepository postInfoRepository,
             ITeamInfoRepository teamInfoRepository,
             IEducationRepository educationRepository,
              IHasCardCategoryRepository hasCardCategoryRepository,
             IDepartmentCategoryRepository departmentCategoryRepository,
             ISettingProvider settingProvider,
             IFeatureChecker  featureChecker,
            IBlobContainer<TempFileSystemBlobContainer> tempBlobContainer, IStaffInfoListExcelDataReader staffInfoListExcelDataReader,
              ICompanyInfoRepository companyInfoRepository
    ) 
      : base(repository)
        {
            _featureChecker = featureChecker;
            _repository = repository;
            _inOutRecordRepository = inOutRecordRepository;
            _staffInfoExcelExporter = staffInfoExcelExporter;
            _staffCategoryRepository = staffCategoryRepository;
            _departmentInfoRepository = departmentInfoRepository;
            _postInfoRepository = postInfoRepository;
            _teamInfoRepository = teamInfoRepository;
            _educationRepository = educationRepository;
            _settingProvider = settingProvider;
            _companyInfoRepository = companyInfoRepository;
            _tempBlobContainer = tempBlobContainer;
            _staffInfoListExcelDataReader = staffInfoListExcelDataReader;


            _hasCardCategoryRepository = hasCardCategoryRepository;
            _departmentCategoryRepository = departmentCategoryRepository;

        }

        /// <summary>
        /// Returns null when the setting has no value, since GetOrNullAsync is used instead of a
        /// throwing lookup.
        /// </summary>
        public virtual async Task<string> GetSettingValue(string settingName)
        {
            return await _settingProvider.GetOrNullAsync(settingName);
        }
        /// <summary>
        /// Adds the staff-specific filters on top of the base query; the result feeds the paged
        /// list, the Excel export and the base list.
        /// </summary>
        protected override async Task<IQueryable<StaffInfo>> CreateFilteredQueryAsync(StaffInfoGetListInput input)
        {
            // Each WhereIf adds its condition only when its test is true, so an input with nothing
            // set returns the base query unchanged. Text filters match by substring, e.g. Name
            // "Li" keeps any name containing "Li"; ids, flags, state and InTime/OutTime compare
            // exactly. InTimes adds InTime >= InTimes[0] and < InTimes[1], so a time equal to the
            // end value is excluded. OutHide keeps only staff whose current state is In.
            return (await base.CreateFilteredQueryAsync(input))  .WhereIf(!string.IsNullOrWhiteSpace(input.Name), x => x.Name.Contains(input.Name))
                    .WhereIf(!string.IsNullOrWhiteSpace(input.Code), x => x.Code.Contains(input.Code))
                   .WhereIf(!string.IsNullOrWhiteSpace(input.No), x => x.No.Contains(input.No))
                   .WhereIf(input.StaffCategoryId.HasValue, x => x.StaffCategoryId == input.StaffCategoryId)
                   .WhereIf(input.PostId.HasValue, x => x.PostId == input.PostId)
                   .WhereIf(input.IsThreePerson.HasValue, x => x.IsThreePerson == input.IsThreePerson)
                   .WhereIf(input.IsHasCard.HasValue, x => x.IsHasCard == input.IsHasCard)
                   .WhereIf(input.TeamInfoId.HasValue, x => x.TeamInfoId == input.TeamInfoId)
                   .WhereIf(input.DepartmentInfoId.HasValue, x => x.DepartmentInfoId == input.DepartmentInfoId)
                .WhereIf(!string.IsNullOrWhiteSpace(input.CardNo), x => x.CardNo.Contains(input.CardNo))
                .WhereIf(input.CurrentInOutState.HasValue, x => x.CurrentInOutState == (InOutState)input.CurrentInOutState)
                .WhereIf(input.InTime.HasValue, x => x.InTime == input.InTime)
                .WhereIf(input.OutTime.HasValue, x => x.OutTime == input.OutTime)
                .WhereIf(input.EducationId.HasValue, x => x.EducationId == input.EducationId)
                .WhereIf(!string.IsNullOrWhiteSpace(input.Nation), x => x.Nation.Contains(input.Nation))
                .WhereIf(!string.IsNullOrWhiteSpace(input.Address), x => x.Address.Contains(input.Address))
                .WhereIf(!string.IsNullOrWhiteSpace(input.PhoneNo), x => x.PhoneNo.Contains(input.PhoneNo))
                .WhereIf(!string.IsNullOrWhiteSpace(input.BloodType), x => x.BloodType.Contains(input.BloodType))
                .WhereIf(!string.IsNullOrWhiteSpace(input.Health), x => x.Health.Contains(input.Health))
                .WhereIf(!string.IsNullOrWhiteSpace(input.Pmh), x => x.Pmh.Contains(input.Pmh))
                .WhereIf(!string.IsNullOrWhiteSpace(input.BankCardNo), x => x.BankCardNo.Contains(input.BankCardNo))
                .WhereIf(!string.IsNullOrWhiteSpace(input.Remark), x => x.Remark.Contains(input.Remark))

                .WhereIf(input.InTimes != null && input.InTimes.Count > 0 && input.InTimes[0].HasValue, x => x.InTime >= input.InTimes[0] && x.InTime < input.InTimes[1])
                .WhereIf(input.OutHide, x => x.CurrentInOutState == InOutState.In);
        }




        /// <summary>
        /// Paged list that counts the filtered rows before sorting and paging, so totalCount
        /// reflects all matches, not just the returned page.
        /// </summary>
        public virtual async Task<PagedResultDto<StaffInfoDto>> GetListAsync_20250915(StaffInfoGetListInput input)
        {
            // Runs before any query, so a caller without the read permission fails before the
            // database is touched.
            await CheckGetListPolicyAsync();

            var query = await CreateFilteredQueryAsync(input);
         
            // Wraps each entity in an anonymous object with a staffInfo member; the dynamic sort
            // string is evaluated against this wrapper, which is why the default names
            // staffInfo.id rather than id.
            var staffInfo = from s in query
                            select new { staffInfo = s };
            //计算总数
            var totalCount = await AsyncExecuter.CountAsync(staffInfo);

            //排序  
            if (string.IsNullOrWhiteSpace(input.Sorting))
            {
                // A caller-supplied Sorting is parsed by System.Linq.Dynamic.Core against the same
                // wrapper, so it needs the staffInfo. prefix as well.
                input.Sorting = "staffInfo.id asc";
            }
             

            //分页
            staffInfo = staffInfo.OrderBy(input.Sorting).PageBy(input);
            // PageBy on the line above applies SkipCount and MaxResultCount, e.g. 20 and 10 fetch
            // rows 21 to 30 in sort order; only that page is materialised here.
            var result = await AsyncExecuter.ToListAsync(staffInfo);
 
            var staffInfos = new List< StaffInfoDto >();
            // Maps each entity one at a time through the single-entity list hook, keeping the page
            // order.
            foreach (var r in result)
            {
               var dto=  await MapToGetListOutputDtoAsync(r.staffInfo);
                staffInfos.Add(dto);
            }
            return new PagedResultDto<StaffInfoDto>(
                totalCount,
                staffInfos
            );
        }


        /// <summary>
        /// Loads all posts, departments and staff categories once and resolves names in memory, so
        /// a page costs three extra queries regardless of its size. An id with no match gives an
        /// empty string.
        /// </summary>
        protected override async Task<List<StaffInfoDto>> MapToGetListOutputDtosAsync(List<StaffInfo> entities)
        {
            var posts = await _postInfoRepository.GetListAsync();
            var departments = await _departmentInfoRepository.GetListAsync();
            var staffCategories = await _staffCategoryRepository.GetListAsync();
            var dtos = ObjectMapper.Map<List<StaffInfo>, List<StaffInfoDto>>(entities);
            // Each name is found by a linear scan of the preloaded list for every DTO.
            foreach (var dto in dtos)
            {
                var post = posts.FirstOrDefault(p => p.Id == dto.PostId);
                dto.PostName = post?.Name ?? "";

                var dep = departments.FirstOrDefault(p => p.Id == dto.DepartmentInfoId);
                dto.DepartmentInfoName = dep?.Name ?? "";



                var staffCategory = staffCategories.FirstOrDefault(p => p.Id == dto.StaffCategoryId);
                dto.StaffCategoryName = staffCategory?.Name ?? "";
            }
            return dtos;
        }

        /// <summary>
        /// Returns every staff record with no filter or paging; the read permission still applies.
        /// </summary>
        public virtual async Task<ListResultDto<StaffInfoDto>> GetAllListAsync()
        {
            await CheckGetListPolicyAsync();
            var staffInfos = await _repository.GetListAsync();

            return new ListResultDto<StaffInfoDto>(
              base.ObjectMapper.Map<List<StaffInfo>, List<StaffInfoDto>>(staffInfos)
              );
        }
        /// <summary>
        /// Builds the entity from the DTO, then overrides birthday and sex with values derived from
        /// input.CardNo, so values sent for those fields do not survive. New staff always start in
        /// the In state with a matching entry record.
        /// </summary>
        public async override Task<StaffInfoDto> CreateAsync(CreateStaffInfoDto input)
        {
            await CheckCreatePolicyAsync();

            var entity = await MapToEntityAsync(input);


            entity.Birthday = IdCardHelper.GetBirthdayFromIdCard(input.CardNo);
            entity.Sex = IdCardHelper.GetSexFromIdCard(input.CardNo);

            entity.CurrentInOutState = InOutState.In;
            entity.SetCardNoImgs(input.CardNoImgs);
            entity.SetStaffImgInfo(input.ImgFileModel);
            // Sets the current tenant on the entity before anything is saved.
            TryToSetTenantId(entity);
            // The entry record references entity.Id, so it relies on the id already being assigned
            // during mapping. InTime must have a value: a null InTime makes .Value throw
            // InvalidOperationException before either insert runs.
            await _inOutRecordRepository.
            InsertAsync(new StaffInOutRecord
            { StaffInfoId = entity.Id, InOutState = InOutState.In, InOrOutTime = entity.InTime.Value });
            // autoSave writes the entity at once, so a later key lookup in the same import already
            // finds it and updates instead of creating again.
            await Repository.InsertAsync(entity, autoSave: true);

            return await MapToGetOutputDtoAsync(entity);
        }
        /// <summary>
        /// Image data lives on the entity behind Set/Get accessors and is copied onto the DTO here
        /// after the standard mapping, for single-entity outputs such as CreateAsync and
        /// GetNoPermissionAsync.
        /// </summary>
        protected async override Task<StaffInfoDto> MapToGetOutputDtoAsync(StaffInfo entity)
        {
            var dto = await base.MapToGetOutputDtoAsync(entity);
            dto.ImgFileModel = entity.GetStaffImgInfo();
            dto.CardNoImgs = entity.GetCardNoImgs();
            return dto;
        }

        /// <summary>
        /// Adds display names for category, department and post to the base result with one lookup
        /// per relation; a missing record gives an empty string.
        /// </summary>
        public override async Task<StaffInfoDto> GetAsync(Guid id)
        {
            var dto = await base.GetAsync(id);
            if (dto == null)
            {
                throw new Exception("未找到实体。");
            }
            var staffCategory = await _staffCategoryRepository.FindAsync(dto.StaffCategoryId);

            dto.StaffCategoryName = staffCategory?.Name ?? "";

            var departmentInfo = await _departmentInfoRepository.FindAsync(dto.DepartmentInfoId);

            dto.DepartmentInfoName = departmentInfo?.Name ?? "";


            var post = await _postInfoRepository.FindAsync(dto.PostId);

            dto.PostName = post?.Name ?? "";


            // Team and education ids are nullable: a null id skips the query and gives an empty
            // name, as does an id whose record is missing.
            dto.TeamName = dto.TeamInfoId == null ? "" : (await _teamInfoRepository.FindAsync(dto.TeamInfoId.Value))?.Name ?? "";
            dto.EducationName = dto.EducationId == null ? "" : (await _educationRepository.FindAsync(dto.EducationId.Value))?.Name ?? "";


            return dto;
        }



        /// <summary>
        /// Images go straight onto the entity, while birthday and sex are written into the DTO
        /// first so the base mapping copies the derived values; moving the base call earlier would
        /// let the caller's values reach the entity instead.
        /// </summary>
        protected override async Task MapToEntityAsync(UpdateStaffInfoDto updateInput, StaffInfo entity)
        {
            entity.SetCardNoImgs(updateInput.CardNoImgs);
            entity.SetStaffImgInfo(updateInput.ImgFileModel);
            updateInput.Birthday = IdCardHelper.GetBirthdayFromIdCard(updateInput.CardNo);
            updateInput.Sex = IdCardHelper.GetSexFromIdCard(updateInput.CardNo);
            await base.MapToEntityAsync(updateInput, entity);
        }
        /// <summary>
        /// Unpaged, unsorted list of every row matching the filters, with category, department and
        /// post names joined in the database. Each join uses into with DefaultIfEmpty, making it a
        /// left join, so a staff member with no matching category, department or post still
        /// appears, with that name empty.
        /// </summary>
        public virtual async Task<List<StaffInfoDto>> GetExcelListAsync(StaffInfoGetListInput input)
        {
            await CheckGetListPolicyAsync();

            var query = await CreateFilteredQueryAsync(input);

           var  joinedQuery= from staffInfo in query
                    join staffCategory in await _staffCategoryRepository.GetQueryableAsync() on staffInfo.StaffCategoryId equals staffCategory.Id into staffCategories
                    from staffCategory in staffCategories.DefaultIfEmpty()
                     join departmentInfo in await _departmentInfoRepository.GetQueryableAsync() on staffInfo.DepartmentInfoId equals departmentInfo.Id into departmentInfos
                     from departmentInfo in departmentInfos.DefaultIfEmpty()
                     join postInfo in await _postInfoRepository.GetQueryableAsync() on staffInfo.PostId equals postInfo.Id into postInfos
                     from postInfo in postInfos.DefaultIfEmpty()
                        select new { staffInfo, staffCategory, departmentInfo, postInfo };
            // Materialises the whole filtered set in one query.
            var rows= await  AsyncExecuter.ToListAsync(joinedQuery);

            var staffInfoDtos = new List<StaffInfoDto>();
            foreach (var row in rows)
            {
               
                var dto = ObjectMapper.Map<StaffInfo, StaffInfoDto>(row.staffInfo);
                
                dto.PostName = row.postInfo == null ? "" : row.postInfo.Name;

                dto.DepartmentInfoName = row.departmentInfo == null ? "" : row.departmentInfo.Name ;



                dto.StaffCategoryName = row.staffCategory == null ? "" : row.staffCategory.Name ;

                staffInfoDtos.Add(dto);
            }
            return staffInfoDtos;


        }

        //导出到Excel
        public virtual async Task<FileInfoModel> GetStaffInfosToExcel(StaffInfoGetListInput input)
        {
            // Reuses the list filters, so the export contains what the list shows; the read
            // permission is checked inside GetExcelListAsync.
            var staffInfos = await GetExcelListAsync(input);
            // The exporter receives DTOs whose post, department and category names are already
            // filled and returns the file information.
            return await _staffInfoExcelExporter.ExportToFile(staffInfos);
        }

         /// <summary>
         /// Builds a mobile view of one staff member with no permission check: three feature flags,
         /// name and photo, a list of labelled profile rows and a list of health rows.
         /// </summary>
         [AllowAnonymous]
        public virtual  async Task<MobileStaffInfoDto> GetNoPermissionAsync(Guid id)
        {
            // GetEntityByIdAsync comes from the base class; MapToGetOutputDtoAsync adds the image
            // data used for ImgFileModel below.
            var entity = await GetEntityByIdAsync(id);

            var dto = await this.MapToGetOutputDtoAsync(entity);


            // Category, post, team and education names are resolved the same way as in GetAsync,
            // with empty strings for missing records.
            var staffCategory = await _staffCategoryRepository.FindAsync(dto.StaffCategoryId);

            dto.StaffCategoryName = staffCategory?.Name ?? "";



            var post = await _postInfoRepository.FindAsync(dto.PostId);

            dto.PostName = post?.Name ?? "";
            dto.TeamName = dto.TeamInfoId == null ? "" : (await _teamInfoRepository.FindAsync(dto.TeamInfoId.Value))?.Name ?? "";
            dto.EducationName = dto.EducationId == null ? "" : (await _educationRepository.FindAsync(dto.EducationId.Value))?.Name ?? "";

            // Each flag is a separate feature check and tells the client whether to show that
            // section.
            var mobileStaffInfoDto = new MobileStaffInfoDto()
            {
                SafeInfo = await  _featureChecker.IsEnabledAsync("StaffManagement.Safe.Info"),
                TeamTrainingInfo = await _featureChecker.IsEnabledAsync("StaffManagement.Safe.TeamTraining"),
                TchDiscInfo = await _featureChecker.IsEnabledAsync("StaffManagement.Safe.TchDisc"),


                ImgFileModel = dto.ImgFileModel,

                Name = dto.Name
               

            };

            // The department record is needed twice, for its name and for the company lookup; no
            // department means an empty department name and no company.
            var departmentInfo = await _departmentInfoRepository.FindAsync(dto.DepartmentInfoId);
            dto.DepartmentInfoName = departmentInfo?.Name ?? "";


            //获取部门 属于的单位
            var company = departmentInfo == null ? null : await _companyInfoRepository.FindAsync(p => p.Id == departmentInfo.CompanyInfoId);

            // Profile rows in display order; capacity 7 is only an initial size and the list grows
            // as later rows are added. Sex true selects the first label and false the second; the
            // company row's Desc is null when no company was found.
            var staffInfos = new List<StaffInfoKey>(7)
            {
                new StaffInfoKey { Label = "性别", Desc = dto.Sex ?"男":"女"},
                new StaffInfoKey { Label = "身份证号", Desc = dto.CardNo},
                new StaffInfoKey { Label = "籍贯", Desc = dto.Address},
                new StaffInfoKey { Label = "单位名称", Desc = company?.Name},

                 new StaffInfoKey { Label = "人员编码", Desc = dto.Code},
                new StaffInfoKey { Label = "部门名称", Desc = dto.DepartmentInfoName},
                new StaffInfoKey { Label = "岗位名称", Desc = dto.PostName},


            };
            // The card row appears only for staff with a card, labelled by the card category name
            // and showing the card number; without it the later rows move up one place.
            if (dto.IsHasCard)
            {
                staffInfos.Add( new StaffInfoKey { Label = dto.HasCardCategoryName, Desc = dto.HasCardNo }); ;
            }
            staffInfos.Add(new StaffInfoKey { Label = "班组", Desc = dto.TeamName });
            staffInfos.Add(new StaffInfoKey { Label = "人员种类", Desc = dto.StaffCategoryName });
            // Any state other than In is shown with the out label.
            staffInfos.Add(new StaffInfoKey { Label = "进出场状态", Desc = dto.CurrentInOutState ==  InOutState.In ? "在场" : "出场" });
            // InTime is formatted as year-month-day, or an empty string when unset.
            staffInfos.Add(new StaffInfoKey { Label = "进场时间", Desc = dto.InTime?.ToString("yyyy-MM-dd") ?? "" });


            staffInfos.Add(new StaffInfoKey { Label = "备注", Desc = dto.Remark });

            mobileStaffInfoDto.StaffInfos = staffInfos;
            // Age is turned into text; the other health rows may carry null descriptions.
            var healthInfos = new List<StaffInfoKey>(4)
            {
                new StaffInfoKey { Label = "姓名", Desc = dto.Name},
                new StaffInfoKey { Label = "年龄", Desc = dto.Age.ToString()},
                new StaffInfoKey { Label = "血型", Desc = dto.BloodType},
                new StaffInfoKey { Label = "既往病史", Desc = dto.Pmh},
            };
            mobileStaffInfoDto.HealthInfos = healthInfos;

            return mobileStaffInfoDto;
        }




        /// <summary>
        /// Needs only the create permission to start, even when rows end up updating existing
        /// staff. Returns a message string instead of throwing: one fixed text when no rows were
        /// read, another when every row succeeded, otherwise a line per failed row plus a count.
        /// </summary>
        [Authorize("StaffManagement.StaffInfo.Create")]
        public virtual async Task<string> ImportCreateOrUpdateStaffInfos(ImportStaffInfosDto importStaffInfosDto)
        {
            // The upload's token locates the temporary file; GetAllBytesOrNullAsync gives null
            // when no blob exists under that token.
            var bytes = await _tempBlobContainer.GetAllBytesOrNullAsync(importStaffInfosDto.ExcelFileInfo.FileToken);
            var staffInfos = _staffInfoListExcelDataReader.GetStaffInfosFromExcel(bytes);
            // Returns before the delete below, so an upload that yields no rows stays in the
            // temporary container.
            if (staffInfos == null || !staffInfos.Any())
            {
                return "未读取到有效的客户信息数据！";
            }
            // Removed after parsing but before any row is saved, so the token cannot be imported a
            // second time even if saving fails.
            await _tempBlobContainer.DeleteAsync(importStaffInfosDto.ExcelFileInfo.FileToken);
            var invalidStaffInfos = await CreateStaffInfos(staffInfos, importStaffInfosDto.ImportKey, importStaffInfosDto.uploadStaffFolderImages);
            if (!invalidStaffInfos.Any()) return "全部导入成功！";
            StringBuilder errMsg = new();
            foreach (var invalidStaffInfo in invalidStaffInfos)
            {
                // Each failed row adds its Excel row number and error text, ended by an HTML line
                // break for display.
                errMsg.Append($"第{invalidStaffInfo.ExcelRowIndex}行数据：" + invalidStaffInfo.Exception + "</br>");
            }
            // Example: 10 rows read with 3 failures gives three error lines followed by a line
            // reporting 7 imported; 10 of 10 failing gives the nothing-imported line instead.
            if (invalidStaffInfos.Count == staffInfos.Count)
            {
                errMsg.Append($"没有一条数据被成功导入！</br>");
            }
            else
            {
                errMsg.Append($"有{staffInfos.Count - invalidStaffInfos.Count} 条数据被成功导入！" + "</br>");
            }
            return errMsg.ToString();
        }
        /// <summary>
        /// Loads every lookup table once, then handles rows in order. Rows failing CanBeImported
        /// are returned as they are; the rest are matched to an existing staff member by the chosen
        /// key and then created or updated. An error in one row is caught and recorded on that row,
        /// so earlier rows stay saved and later rows still run.
        /// </summary>
        private async Task<List<ImportStaffInfoDto>> CreateStaffInfos(List<ImportStaffInfoDto> importDtos, string importKey, List<UploadStaffFolderImages> uploadStaffFolderImagesList)
        {
            var invalidStaffInfos = new List<ImportStaffInfoDto>();
            var staffCategories = await _staffCategoryRepository.GetListAsync();
            var posts = await _postInfoRepository.GetListAsync();
            var teamInfos = await _teamInfoRepository.GetListAsync();
            var departments = await _departmentInfoRepository.GetListAsync();
            var educations = await _educationRepository.GetListAsync();
            var departmentCategories = await _departmentCategoryRepository.GetListAsync();
            foreach (var importDto in importDtos)
            {
                if (importDto.CanBeImported())
                {
                    StaffInfo? staffInfo = null;
                    // Starts as an empty object, so with an unknown importKey no record is
                    // matched, staffInfo stays null and every row is created using this empty
                    // object's image fields.
                    UploadStaffFolderImages? uploadModel = new UploadStaffFolderImages();
                    // Each key compares one field of the row with the same database field and with
                    // ImportKeyField of the uploaded image folders; FirstOrDefault takes the first
                    // match, and uploadModel becomes null when no folder matches.
                    switch (importKey)
                    {
                        case "姓名":
                            staffInfo = await _repository.FirstOrDefaultAsync(p => p.Name == importDto.Name);
                            uploadModel = uploadStaffFolderImagesList.FirstOrDefault(p => p.ImportKeyField == importDto.Name);
                            break;
                        case "手机号":
                            staffInfo = await _repository.FirstOrDefaultAsync(p => p.PhoneNo == importDto.PhoneNo);
                            uploadModel = uploadStaffFolderImagesList.FirstOrDefault(p => p.ImportKeyField == importDto.PhoneNo);
                            break;
                        case "身份证号":
                            staffInfo = await _repository.FirstOrDefaultAsync(p => p.CardNo == importDto.CardNo);
                            uploadModel = uploadStaffFolderImagesList.FirstOrDefault(p => p.ImportKeyField == importDto.CardNo);
                            break;
                        default:
                            break;
                    }
                    try
                    {
                        // Related records are matched by exact name; a name with no match leaves
                        // that id at the DTO's default instead of failing the row.
                        var staffCategory = staffCategories.FirstOrDefault(p => p.Name == importDto.StaffCategoryName);
                        var post = posts.FirstOrDefault(p => p.Name == importDto.PostName);
                        var teamInfo = teamInfos.FirstOrDefault(p => p.Name == importDto.TeamInfoName);

                        var departmentInfo = departments.FirstOrDefault(p => p.Name == importDto.DepartmentInfoName);
                        var education = educations.FirstOrDefault(p => p.Name == importDto.EducationName);
                        // No existing record for the key leads to a create DTO; otherwise the
                        // branch below fills an update DTO with the same fields.
                        if (staffInfo == null)
                        {
                            var createStaffInfoDto = new CreateStaffInfoDto();
                            // Images are taken from the matched upload folder only when one was
                            // found for this row's key.
                            if (uploadModel != null)
                            {
                                createStaffInfoDto.CardNoImgs = uploadModel?.CardNoImgs;
                                createStaffInfoDto.ImgFileModel = uploadModel?.ImgFileModel;
                            }
                            createStaffInfoDto.Name = importDto.Name;
                            createStaffInfoDto.PhoneNo = importDto.PhoneNo;
                            createStaffInfoDto.CardNo = importDto.CardNo;
                            createStaffInfoDto.BankCardNo = importDto.BankCardNo;
                            createStaffInfoDto.No = importDto.No;
                            createStaffInfoDto.Address = importDto.Address;
                            createStaffInfoDto.Nation = importDto.Nation;
                            createStaffInfoDto.BloodType = importDto.BloodType;
                            createStaffInfoDto.HasCardCategoryName = importDto.HasCardCategoryName;
                            createStaffInfoDto.Health = importDto.Health;
                            createStaffInfoDto.InTime = importDto.InTime;
                            createStaffInfoDto.Remark = importDto.Remark;
                            createStaffInfoDto.IsHasCard = importDto.IsHasCard;
                            createStaffInfoDto.Pmh = importDto.Pmh;
                            createStaffInfoDto.IsThreePerson = importDto.IsThreePerson;
                            createStaffInfoDto.HasCardNo = importDto.HasCardNo;

                            if (staffCategory != null)
                                createStaffInfoDto.StaffCategoryId = staffCategory.Id;

                            if (post != null)
                                createStaffInfoDto.PostId = post.Id;
                            if (teamInfo != null)
                                createStaffInfoDto.TeamInfoId = teamInfo.Id;

                            // The staff code is generated only when the department, its category
                            // and the post all resolve, joining the category's No, the
                            // department's No, the post's No and the row's No in that order; with
                            // string parts "A", "01", "P2" and "0007" it becomes "A01P20007".
                            // Otherwise Code stays unset.
                            if (departmentInfo != null)
                            {
                                createStaffInfoDto.DepartmentInfoId = departmentInfo.Id;

                                //生成 人员编码
                                var depCategory = departmentCategories.FirstOrDefault(p => p.Id == departmentInfo.DepartmentCategoryId);
                                if (depCategory != null && departmentInfo != null && post != null)
                                {
                                    createStaffInfoDto.Code = depCategory.No + departmentInfo.No + post.No + createStaffInfoDto.No;
                                }
                            }

                            if (education != null)
                                createStaffInfoDto.EducationId = education.Id;

                            // CreateAsync checks the create permission, derives birthday and sex
                            // from CardNo and writes the entry record; any exception from it lands
                            // in the catch blocks below.
                            await CreateAsync(createStaffInfoDto);
                        }
                        else
                        {
                            // Mirrors the create mapping field by field; a field added to one
                            // branch needs adding to the other.
                            var updateStaffInfoDto = new UpdateStaffInfoDto();
                            if (uploadModel != null)
                            {
                                updateStaffInfoDto.CardNoImgs = uploadModel?.CardNoImgs;
                                updateStaffInfoDto.ImgFileModel = uploadModel?.ImgFileModel;
                            }
                            updateStaffInfoDto.Name = importDto.Name;
                            updateStaffInfoDto.PhoneNo = importDto.PhoneNo;
                            updateStaffInfoDto.CardNo = importDto.CardNo;
                            updateStaffInfoDto.BankCardNo = importDto.BankCardNo;
                            updateStaffInfoDto.No = importDto.No;
                            updateStaffInfoDto.Address = importDto.Address;
                            updateStaffInfoDto.Nation = importDto.Nation;
                            updateStaffInfoDto.BloodType = importDto.BloodType;
                            updateStaffInfoDto.HasCardCategoryName = importDto.HasCardCategoryName;
                            updateStaffInfoDto.Health = importDto.Health;
                            updateStaffInfoDto.InTime = importDto.InTime;
                            updateStaffInfoDto.Remark = importDto.Remark;
                            updateStaffInfoDto.IsHasCard = importDto.IsHasCard;
                            updateStaffInfoDto.Pmh = importDto.Pmh;
                            updateStaffInfoDto.IsThreePerson = importDto.IsThreePerson;
                            updateStaffInfoDto.HasCardNo = importDto.HasCardNo;
                            if (staffCategory != null)
                                updateStaffInfoDto.StaffCategoryId = staffCategory.Id;

                            if (post != null)
                                updateStaffInfoDto.PostId = post.Id;
                            if (teamInfo != null)
                                updateStaffInfoDto.TeamInfoId = teamInfo.Id;

                            if (departmentInfo != null)
                            {
                                updateStaffInfoDto.DepartmentInfoId = departmentInfo.Id;

                                //生成 人员编码
                                var depCategory = departmentCategories.FirstOrDefault(p => p.Id == departmentInfo.DepartmentCategoryId);
                                // Same code rule as on create.
                                if (depCategory != null && post != null)
                                {
                                    updateStaffInfoDto.Code = depCategory.No + departmentInfo.No + post.No + updateStaffInfoDto.No;
                                }
                            }

                            // Last id set before UpdateAsync, which checks the update permission
                            // and runs the overridden MapToEntityAsync, so matched rows also need
                            // that permission.
                            if (education != null)
                                updateStaffInfoDto.EducationId = education.Id;
                            //更新
                            await UpdateAsync(staffInfo.Id, updateStaffInfoDto);
                        }
                    }
                    catch (UserFriendlyException ex)
                    {
                        // User-facing exceptions keep only their message; any other exception
                        // stores its full ToString, stack trace included, which then appears in
                        // the returned message.
                        importDto.Exception = ex.Message;
                        invalidStaffInfos.Add(importDto);
                    }
                    catch (Exception ex)
                    {
                        importDto.Exception = ex.ToString();
                        invalidStaffInfos.Add(importDto);
                    }
                }
                else
                {
                    // Rows that fail CanBeImported skip every database call.
                    invalidStaffInfos.Add(importDto);
                }
            }
            // Follows input order, which keeps the summary message in Excel row order.
            return invalidStaffInfos;
        }

    }

}
