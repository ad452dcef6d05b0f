using Microsoft.EntityFrameworkCore;
using Volo.Abp.AspNetCore.Authentication;
using Volo.Abp.AspNetCore.Mvc;
using Volo.Abp.BlobStoring;
using Volo.Abp.Features;
using Volo.Abp.Linq;
using Volo.Abp.ObjectMapping;
using Volo.Abp.Settings;
using Zalvotia.Ics.StaffManagement.BaseInfo;
using Zalvotia.Ics.StaffManagement.EntityFrameworkCore;
using Zalvotia.Ics.StaffManagement.StaffManage;
using Zalvotia.Ics.StaffManagement.StaffManage.Importing;
using Zalvotia.Ics.StaffManagement.StaffManage.StaffInfos.Exporting;

var builder = WebApplication.CreateBuilder(args);
var services = builder.Services;

//数据库：SQLite，每个请求一个 DbContext
services.AddDbContext<StaffManagementDbContext>(options => options.UseSqlite(builder.Configuration.GetConnectionString("Default")));
// Code asking for a plain DbContext gets the same scoped StaffManagementDbContext instance, not a
// second one.
services.AddScoped<DbContext>(sp => sp.GetRequiredService<StaffManagementDbContext>());
services.AddScoped<IStaffCategoryRepository, EfCoreStaffCategoryRepository>();
services.AddScoped<IPostInfoRepository, EfCorePostInfoRepository>();
services.AddScoped<IDepartmentCategoryRepository, EfCoreDepartmentCategoryRepository>();
services.AddScoped<IDepartmentInfoRepository, EfCoreDepartmentInfoRepository>();
services.AddScoped<IEducationRepository, EfCoreEducationRepository>();
services.AddScoped<IHasCardCategoryRepository, EfCoreHasCardCategoryRepository>();
services.AddScoped<ICompanyInfoRepository, EfCoreCompanyInfoRepository>();
services.AddScoped<IWorkAreaRepository, EfCoreWorkAreaRepository>();
services.AddScoped<ITeamInfoRepository, EfCoreTeamInfoRepository>();
services.AddScoped<IStaffInfoRepository, EfCoreStaffInfoRepository>();
services.AddScoped<IStaffInOutRecordRepository, EfCoreStaffInOutRecordRepository>();

//导入、导出
services.AddTransient<IStaffInfoExcelExporter, StaffInfoExcelExporter>();
services.AddTransient<IStaffInfoListExcelDataReader, StaffInfoListExcelDataReader>();

//ABP 的替身（stubs/Volo.Abp）：文件容器、设置、功能、对象映射、异步查询
services.AddSingleton(typeof(IBlobContainer<>), typeof(FileSystemBlobContainer<>));
services.AddSingleton<ISettingProvider, ConfigurationSettingProvider>();
services.AddSingleton<IFeatureChecker, ConfigurationFeatureChecker>();
services.AddSingleton<IObjectMapper, MapsterObjectMapper>();
services.AddSingleton<IAsyncQueryableExecuter, EfCoreAsyncQueryableExecuter>();

//应用服务按约定成为 api/app/... 接口；登录替身：Bearer Auth:AdminToken 为管理员
services.AddAbpHttpApi();
services.AddAdminTokenSignIn();

var app = builder.Build();

using (var scope = app.Services.CreateScope())
{
    // EnsureCreated does nothing when the database already has tables, so later model changes are
    // not applied to an existing database.
    scope.ServiceProvider.GetRequiredService<StaffManagementDbContext>().Database.EnsureCreated();
}

// Authentication must run before authorization so policies see the signed-in user.
app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();
app.Run();
