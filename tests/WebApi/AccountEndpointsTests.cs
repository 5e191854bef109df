/*
 * Exercises the Web API's version, enums and users endpoints on a fresh WebApiHost, adding users
 * straight into its data. The version answers without a token, while enums needs a token held by a
 * stored user. Logging in takes a password encrypted in the same way as the stored one and returns
 * a token, and after logging out that token no longer works.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Telbebex.Core.Common;
using Telbebex.Core.Cryptography;
using Telbebex.Core.Model;
using Telbebex.Core.Models;
using Xunit;
using UserRole = Telbebex.Core.Models.UserRole;
using User = Telbebex.Hotel.Core.Models.ExtendedUser;

namespace Telbebex.Tests.WebApi
{
    [Collection("Local configuration")]
    public class AccountEndpointsTests
    {
        [Fact]
        public async Task VersionAnswersWithoutAToken()
        {
            using (var host = new WebApiHost())
            {
                Assert.Equal("Telbebex Hotel 1.0.0 0", await WebApiHost.ReadAsync<string>(await host.GetAsync("api/version")));
            }
        }

        [Fact]
        public async Task EnumsAnswerOnlyAKnownToken()
        {
            using (var host = new WebApiHost())
            {
                AddUser(host, "Anna", "known");

                // Both a missing token and an unknown one get 401; only "known", held by the added
                // user, passes.
                Assert.Equal(HttpStatusCode.Unauthorized, (await host.GetAsync("api/enums")).StatusCode);
                Assert.Equal(HttpStatusCode.Unauthorized, (await host.GetAsync("api/enums", "stale")).StatusCode);
                var names = await WebApiHost.ReadAsync<List<string>>(await host.GetAsync("api/enums", "known"));
                Assert.Contains(typeof(LoginError).FullName, names);
                var loginError = await WebApiHost.ReadAsync<JObject>(await host.GetAsync("api/enums/enumName=LoginError", "known"));
                Assert.Equal("LoginError", (string)loginError["EnumName"]);
                Assert.Equal("PasswordOrUserIncorrect", (string)loginError["Elements"][1]["Description"]);
                var paymentTypes = await WebApiHost.ReadAsync<JObject>(await host.GetAsync("api/enums/enumName=PaymentTypeType", "known"));
                // Assert.Equal compares sequences in order, so the endpoint must list
                // PaymentTypeType's descriptions in exactly this order.
                Assert.Equal(new[] { "Cash", "Card", "BankTransfer", "VirtualCard", "Voucher", "Prepayment" }, paymentTypes["Elements"].Select(e => (string)e["Description"]));

                // The conventional route reaches AvailabilityController, which checks the body first.
                var availability = await host.PostAsync("api/availability", new { OperationItemId = 0 }, "known");
                Assert.Equal(HttpStatusCode.BadRequest, availability.StatusCode);
            }
        }

        [Fact]
        public async Task UsersLogInWithTheEncryptedPasswordAndOut()
        {
            using (var host = new WebApiHost())
            {
                // Anna is stored with an empty token, so the token used later can only come from
                // the login reply.
                AddUser(host, "Anna", string.Empty);

                // The users list is read without any token.
                var users = await WebApiHost.ReadAsync<JArray>(await host.GetAsync("api/users"));
                Assert.Contains(users, u => (string)u["UserName"] == "Anna");
                // Both passwords are encrypted with the same Cryptography.Encrypt as the stored
                // "pw", so only the plain text differs. A wrong password gets 400, not 401.
                var wrong = await host.PostAsync("api/users/login", new { UserName = "Anna", Password = Cryptography.Encrypt("wrong") });
                Assert.Equal(HttpStatusCode.BadRequest, wrong.StatusCode);
                string token = await WebApiHost.ReadAsync<string>(
                    await host.PostAsync("api/users/login", new { UserName = "Anna", Password = Cryptography.Encrypt("pw") }));

                Assert.Equal(HttpStatusCode.OK, (await host.GetAsync("api/enums", token)).StatusCode);
                // Logout posts no body; afterwards the same token gets 401 on enums.
                Assert.Equal(HttpStatusCode.OK, (await host.PostAsync("api/users/logout", null, token)).StatusCode);
                Assert.Equal(HttpStatusCode.Unauthorized, (await host.GetAsync("api/enums", token)).StatusCode);
            }
        }

        /// <summary>
        /// Stores a user with the given name and token in the Current status, with code AAAA,
        /// password "pw" encrypted, and a Reception role with id 3. It saves at once, so the host's
        /// next request sees the user.
        /// </summary>
        private static void AddUser(WebApiHost host, string name, string token)
        {
            var context = host.Data;
            var active = context.Set<Status>().Single(s => s.Identifier == (int)StatusCodeId.Current);
            var reception = new UserRole { UserRoleId = 3, Name = "Reception" };
            context.Set<UserRole>().Add(reception);
            context.Set<User>().Add(new User { Name = name, Code = "AAAA", Token = token, Password = Cryptography.Encrypt("pw"), UserRole = reception, UserRoleId = 3, EntityStatus = active, StatusId = 3 });
            context.SaveChanges();
        }
    }
}
