using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Threading;
using System.Threading.Tasks;
using Telbebex.Core.Model;
using Telbebex.Core.Models;
using Telbebex.Hotel.Core.Models;

namespace Telbebex.Hotel.Core.DataContext
{
    /// <summary>
    /// The application database on SQL Server, through Entity Framework 6.
    /// </summary>
    public class ApplicationDataContext : DbContext, IDataContext
    {
        private readonly SemaphoreSlim semaphore = new SemaphoreSlim(1, 1);

        static ApplicationDataContext()
        {
            // The database is made by the scripting service, never by Entity Framework.
            System.Data.Entity.Database.SetInitializer<ApplicationDataContext>(null);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationDataContext"/> class.
        /// </summary>
        /// <param name="connectionString">The application connection string.</param>
        public ApplicationDataContext(string connectionString)
            : base(connectionString)
        {
        }

        public Task WaitAsync()
        {
            return this.semaphore.WaitAsync();
        }

        public int Release()
        {
            return this.semaphore.Release();
        }

        IDbSet<TEntity> IDataContext.Set<TEntity>()
        {
            return base.Set<TEntity>();
        }

        public bool Exists()
        {
            try
            {
                return this.Database.Exists();
            }
            catch (DbException)
            {
                // The server cannot be reached.
                return false;
            }
            catch (DataException)
            {
                // The provider cannot open the connection.
                return false;
            }
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // The foreign keys that the conventions cannot pair with their navigation properties.
            // A status's id is its identifier (the code reads StatusId == 3 as Current): not generated.
            modelBuilder.Entity<Status>().Property(s => s.StatusId).HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);
            modelBuilder.Entity<User>().HasRequired(u => u.UserRole).WithMany(r => r.Users).HasForeignKey(u => u.UserRoleId);
            modelBuilder.Entity<User>().HasRequired(u => u.EntityStatus).WithMany().HasForeignKey(u => u.StatusId);
            modelBuilder.Entity<UserRole>().HasOptional(r => r.Parent).WithMany(r => r.UserRoles).HasForeignKey(r => r.ParentId);
            modelBuilder.Entity<Permission>().HasOptional(p => p.Parent).WithMany(p => p.Permissions).HasForeignKey(p => p.ParentId);
            modelBuilder.Entity<UserRolePermission>().HasRequired(v => v.Permission).WithMany(p => p.UserRolePermissions).HasForeignKey(v => v.PermissionId);
            modelBuilder.Entity<UserRolePermission>().HasOptional(v => v.UserRole).WithMany(r => r.UserRolePermissions).HasForeignKey(v => v.UserRoleId);
            modelBuilder.Entity<UserRolePermission>().HasOptional(v => v.User).WithMany(u => u.UserRolePermissions).HasForeignKey(v => v.UserId);
            modelBuilder.Entity<Configuration>().HasOptional(c => c.User).WithMany(u => u.Configurations).HasForeignKey(c => c.UserId);
            modelBuilder.Entity<CompanyGroup>().HasKey(g => g.GroupId);
            modelBuilder.Entity<CompanyGroup>().HasOptional(g => g.Parent).WithMany(g => g.CompanyGroups).HasForeignKey(g => g.ParentId);

            // The hotel's users (one table with the application users) and the locations they
            // work in.
            modelBuilder.Entity<ExtendedUser>().HasMany(u => u.Locations).WithMany().Map(m => m.ToTable("UserLocations").MapLeftKey("UserId").MapRightKey("LocationId"));

            // Rooms and premises are operation items, each with its own table; a blocking
            // operation is an operation in the same table.
            modelBuilder.Entity<Room>().ToTable("Rooms");
            modelBuilder.Entity<Premises>().ToTable("Premises");
            modelBuilder.Entity<BlockingOperation>();

            // The hotel entities that no other entity leads to.
            modelBuilder.Entity<SpaOperationDetail>();
            modelBuilder.Entity<Country>();
            modelBuilder.Entity<RoomTypeMapping>();
            modelBuilder.Entity<MealPlanMapping>();
            modelBuilder.Entity<MobilePushToken>();
            modelBuilder.Entity<BookingNotificationDispatch>();
            modelBuilder.Entity<PelneLia>();

            // Hotel foreign keys whose names the conventions cannot pair.
            modelBuilder.Entity<OperationAccount>().HasOptional(a => a.Company).WithMany().HasForeignKey(a => a.CompanyId);
            modelBuilder.Entity<OperationAccount>().HasOptional(a => a.TourOperatorCompany).WithMany().HasForeignKey(a => a.TourOperatorCompanyId);
            modelBuilder.Entity<OperationAccount>().HasOptional(a => a.OperationGroup).WithMany().HasForeignKey(a => a.OperationGroupId);
            modelBuilder.Entity<OperationGroup>().HasOptional(g => g.OperationAccount).WithMany().HasForeignKey(g => g.OperationAccountId);
            modelBuilder.Entity<Pricelist>().HasOptional(p => p.Touroperator).WithMany().HasForeignKey(p => p.TouroperatorId);
            modelBuilder.Entity<SpaOperation>().HasOptional(s => s.Premises).WithMany().HasForeignKey(s => s.PremisesId);
        }
    }
}
