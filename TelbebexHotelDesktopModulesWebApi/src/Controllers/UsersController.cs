/*
 * Handles user listing, the caller's locations, login and logout. The caller is identified by a
 * token read from a request header and resolved by the users database service. Login decrypts the
 * submitted password and validates it through the users service. It then generates a token, stores
 * it on the user and returns it. Logout stores an empty string in place of the token, and both
 * header-reading endpoints reject an empty header value.
 */
using Telbebex.Core.Common;
using Telbebex.Core.Cryptography;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.Services;
using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Helpers.EqualityComparers;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Desktop.Modules.WebApi.Common;
using Telbebex.Hotel.Desktop.Modules.WebApi.Models;
using Telbebex.Hotel.Desktop.Modules.WebApi.Models.InputModels;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Controllers
{
    public class UsersController : ApiController
    {
        private readonly ITokenGeneratorService _tokenGenerator;
        private readonly IUsersService _usersService;
        private readonly IUsersDatabaseServiceBase _usersDbService;
        private readonly ILocationsDatabaseService _locationsDbService;

        public UsersController(
            ITokenGeneratorService tokenGenerator,
            IUsersDatabaseServiceBase usersDbService,
            IUsersService usersService,
            ILocationsDatabaseService locationsDbService)
        {
            _tokenGenerator = tokenGenerator;
            _usersService = usersService;
            _usersDbService = usersDbService;
            _locationsDbService = locationsDbService;
        }

        [HttpGet]
        [Route("api/users")]
        [OverrideAuthentication]
        public IHttpActionResult GetUsers()
        {
            var users = _usersDbService.GetUsersWithoutAuditor();

            // Only id, name and role are exposed for each user.
            var usersRequest = users.Select(p => new UserModel
            {
                Id = p.MainObjectId,
                UserName = p.Name,
                Role = new UserRoleModel
                {
                    RoleId = p.UserRole.UserRoleId,
                    RoleName = p.UserRole.Name
                }
            });

            return Ok(usersRequest);
        }

        [HttpGet]
        [Route("api/user/locations")]
        public async Task<IHttpActionResult> GetUserLocations()
        {
            // SingleOrDefault yields null when the header carries no value, and that case and an
            // empty value both give 400.
            var token = Request.Headers.GetValues(Constants.AUTHENTICATION_TOKEN_HEADER_NAME).SingleOrDefault();

            if (string.IsNullOrEmpty(token))
            {
                return BadRequest();
            }

            // A user that is not an IExtendedUser becomes null here and takes the all-locations
            // branch.
            var user = await _usersDbService.GetUserByToken(token) as IExtendedUser;

            // An unknown token or a user with no assigned locations gets every location,
            // deduplicated by MainObjectId.
            if (user == null || user.Locations == null || !user.Locations.Any())
            {
                var allLocations = await _locationsDbService.GetAllAsync(CancellationToken.None);
                return Ok(allLocations
                    .DistinctBy(p => p.MainObjectId)
                    .Select(p => new
                    {
                        LocationId = p.MainObjectId,
                        LocationName = p.Name
                    }));
            }

            // Users with assigned locations see only those, with duplicates of one MainObjectId
            // collapsed to one entry.
            return Ok(user.Locations?.DistinctBy(p => p.MainObjectId)?.Select(p => new
            {
                LocationId = p.MainObjectId,
                LocationName = p.Name
            }));
        }

        [HttpPost]
        [Route("api/users/login")]
        [OverrideAuthentication]
        public async Task<IHttpActionResult> Login([FromBody] UserLoginInputModel param)
        {
            IUser user;
            var name = param.UserName;
            var password = param.Password;
           
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(password))
            {
                return BadRequest();
            }

            try
            {
                // The password arrives encrypted, and any failure to decrypt is reported as a
                // plain 400.
                password = Cryptography.Decrypt(password);
            }
            catch
            {
                return BadRequest();
            }

            user = _usersDbService.GetUserByName(name);

            // The user is passed by ref, so validation may replace it, and the token below is
            // generated for whatever user it leaves.
            var validationResult = _usersService.ValidateExternalLogin(ref user, password);

            // Every error other than NoError collapses into one 400 without detail.
            if (validationResult != LoginError.NoError)
            {
                return BadRequest();
            }

            var token = _tokenGenerator.GenerateUserToken(user);

            // The token is stored before it is returned.
            await _usersService.UpdateToken(user, token);

            return Ok(token);
        }

        [HttpPost]
        [Route("api/users/logout")]

        public async Task<IHttpActionResult> Logout()
        {
            var token = Request.Headers.GetValues(Constants.AUTHENTICATION_TOKEN_HEADER_NAME).SingleOrDefault();
            if (string.IsNullOrEmpty(token))
            {
                return BadRequest();
            }

            var user = await _usersDbService.GetUserByToken(token);

            if (user == null)
            {
                return BadRequest();
            }

            // Clearing the stored token to an empty string ends the session, since an empty header
            // value is rejected before any lookup.
            await _usersService.UpdateToken(user, string.Empty);

            return Ok();
        }
    }
}
