/*
 * EF Core context with one DbSet per module entity; every repository and the SQLite registration
 * in Program go through it. The only relationship configured beyond conventions is team
 * membership, where deleting a team nulls StaffInfo.TeamInfoId and keeps the staff rows.
 */
using Microsoft.EntityFrameworkCore;
using Zalvotia.Ics.StaffManagement.BaseInfo;
using Zalvotia.Ics.StaffManagement.StaffManage;

namespace Zalvotia.Ics.StaffManagement.EntityFrameworkCore;

public class StaffManagementDbContext(DbContextOptions<StaffManagementDbContext> options) : DbContext(options)
{
    public DbSet<StaffCategory> StaffCategories { get; set; }

    public DbSet<PostInfo> PostInfos { get; set; }

    public DbSet<DepartmentCategory> DepartmentCategories { get; set; }

    public DbSet<DepartmentInfo> DepartmentInfos { get; set; }

    public DbSet<Education> Educations { get; set; }

    public DbSet<HasCardCategory> HasCardCategories { get; set; }

    public DbSet<CompanyInfo> CompanyInfos { get; set; }

    public DbSet<WorkArea> WorkAreas { get; set; }

    public DbSet<TeamInfo> TeamInfos { get; set; }

    public DbSet<StaffInfo> StaffInfos { get; set; }

    public DbSet<StaffInOutRecord> StaffInOutRecords { get; set; }

    /// <summary>
    /// WithOne() takes no argument because StaffInfo has no navigation back to its team; only the
    /// TeamInfoId property links them.
    /// </summary>
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        //班组人员：人员的 TeamInfoId 指向班组，删除班组时人员离开班组
        modelBuilder.Entity<TeamInfo>()
            .HasMany(t => t.StaffInfos)
            .WithOne()
            .HasForeignKey(s => s.TeamInfoId)
            .OnDelete(DeleteBehavior.SetNull);
    }
}
