/*
 * Tests the database services against an InMemoryDataContext registered in a bare UnityContainer.
 * xUnit creates a new instance per test, so each test gets a new context, container and seed rows.
 * The seed is a Current and a Delete status plus one user role. The tests cover permission
 * inheritance, users becoming visible only after a save, and async queries over the in-memory
 * sets.
 */
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using Telbebex.Core.Common;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.Services;
using Telbebex.Core.Model;
using Telbebex.Core.Models;
using Telbebex.Core.Services;
using Telbebex.Hotel.Core.DatabaseServices;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Prism.Events;
using Telbebex.Stubs.InMemoryData;
using Unity;
using Xunit;
using User = Telbebex.Hotel.Core.Models.ExtendedUser;
using UserRole = Telbebex.Core.Models.UserRole;

namespace Telbebex.Tests.Data
{
    public class InMemoryDataTests
    {
        private readonly InMemoryDataContext context = new InMemoryDataContext();
        private readonly IUnityContainer container = new UnityContainer();
        private readonly Status current = new Status { StatusId = 3, Identifier = (int)StatusCodeId.Current };
        private readonly UserRole receptionists = new UserRole { UserRoleId = 3, Name = "Reception" };

        public InMemoryDataTests()
        {
            container.RegisterInstance<IDataContext>(context);
            container.RegisterType<IApplicationDatabaseService, ApplicationDatabaseService>();
            container.RegisterType<IUsersDatabaseServiceBase, UsersDatabaseService>();
            container.RegisterType<IPermissionsDatabaseService, PermissionsDatabaseService>();
            container.RegisterType<IStatusDatabaseService, StatusDatabaseService>();
            // IUsersService is registered with a factory that returns null.
            container.RegisterFactory<IUsersService>(c => null);
            container.RegisterInstance<IEventAggregator>(new EventAggregator());

            context.Set<Status>().Add(current);
            context.Set<Status>().Add(new Status { StatusId = 1, Identifier = (int)StatusCodeId.Delete });
            context.Set<UserRole>().Add(receptionists);
            // The seed is saved so the services' queries can find the statuses and the role.
            context.SaveChanges();
        }

        /// <summary>
        /// The user is added through the service with both foreign-key ids and navigations set, but
        /// it is not saved here. Callers decide when to save.
        /// </summary>
        private User AddUser(string name)
        {
            var user = new User { Name = name, UserRoleId = receptionists.UserRoleId, UserRole = receptionists, StatusId = current.StatusId, EntityStatus = current };
            container.Resolve<IUsersDatabaseServiceBase>().AddUser(user);
            return user;
        }

        [Fact]
        public void PermissionIsInheritedFromItsParentWhenTheRoleHasNoOwnValue()
        {
            var reception = new Permission { PermissionId = 1, Key = "Reception", DefaultValue = true };
            var checkIn = new Permission { PermissionId = 2, Key = "Reception.CheckIn", ParentId = 1, Parent = reception, DefaultValue = true };
            var reports = new Permission { PermissionId = 3, Key = "Reports", DefaultValue = false };
            context.Set<Permission>().Add(reception);
            context.Set<Permission>().Add(checkIn);
            context.Set<Permission>().Add(reports);
            var permissionsDb = container.Resolve<IPermissionsDatabaseService>();
            permissionsDb.SetIsChecked(reception, receptionists, false);
            // Four rows are saved: the three permissions plus the one role value that SetIsChecked
            // added.
            Assert.Equal(4, context.SaveChanges());

            IPermissionsManager manager = new PermissionsService(container).GetPermissionsManager();
            // CheckIn defaults to true but has no value of its own for the role, so it takes its
            // parent's false.
            Assert.False(manager[receptionists, "Reception.CheckIn"]);
            Assert.False(permissionsDb.GetIsChecked(checkIn, receptionists));
            Assert.False(manager[receptionists, "Reports"]); // no value anywhere: the default

            // No save comes between this call and the next check, yet the manager already reads
            // the new value.
            permissionsDb.SetIsChecked(checkIn, receptionists, true);
            Assert.True(manager[receptionists, "Reception.CheckIn"]);
            // The child's own true does not flow up: the parent keeps its false.
            Assert.False(manager[receptionists, "Reception"]);
        }

        [Fact]
        public void UserIsFoundByNameOnceSavedAndNotOnceDeleted()
        {
            var usersDb = container.Resolve<IUsersDatabaseServiceBase>();
            User anna = AddUser("Anna");
            AddUser("Boris");
            // GetUserByName finds only saved rows, so a user added but not saved is not found.
            Assert.Null(usersDb.GetUserByName("Anna")); // not saved yet

            usersDb.SaveChanges();
            // The lookup returns the very instance that was added, and the save assigns it a
            // non-zero id.
            Assert.Same(anna, usersDb.GetUserByName("Anna"));
            Assert.NotEqual(0, anna.UserId);
            Assert.Same(anna, usersDb.GetUser(anna.UserId));

            usersDb.DeleteUser(anna);
            usersDb.SaveChanges();
            // A deleted user, once saved, is gone from both the name lookup and GetUsers.
            Assert.Null(usersDb.GetUserByName("Anna"));
            Assert.Equal(new[] { "Boris" }, usersDb.GetUsers().Select(u => u.Name));
        }

        [Fact]
        public async Task TokenIsStoredAndFoundThroughAsyncQueries()
        {
            var usersDb = container.Resolve<IUsersDatabaseServiceBase>();
            User anna = AddUser("Anna");
            AddUser("Boris").Token = string.Empty; // logged out
            await usersDb.SaveChangesAsync();

            anna.Token = "t1";
            // Only Anna's token changed since the last save, so exactly one entity is written.
            Assert.Equal(1, await usersDb.SaveChangesAsync());
            Assert.Same(anna, await usersDb.GetUserByToken("t1"));
            // Boris's token is empty too, yet an empty token finds no user.
            Assert.Null(await usersDb.GetUserByToken(string.Empty));
            // The in-memory set supports Entity Framework's ToListAsync, and both saved users
            // carry the role.
            Assert.Equal(2, (await context.Set<User>().Where(u => u.UserRoleId == receptionists.UserRoleId).ToListAsync()).Count);

            var shared = usersDb.CreateService<IPermissionsDatabaseService>();
            // A service made by CreateService works on the same data context as the one that made
            // it.
            Assert.Same(usersDb.DataContext, shared.DataContext);
        }
    }
}
