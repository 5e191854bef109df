/*
 * Exposes over Web API the enum types of three assemblies, each found through ApplicationDate,
 * CatalogDatabase or GlobalVariables. One GET lists the full name of every enum in them. The other
 * finds an enum by full or short name and returns its name, whether it is a flags enum, and each
 * value as an integer with its text. Both scan the assemblies again on each request through
 * LoadedTypes, so types that fail to load are skipped instead of failing the call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Telbebex.Core.Common;
using Telbebex.Framework.Core.Common;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Desktop.Modules.WebApi.Models;
using System.Web.Http;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Controllers.Common
{
    public class EnumsController : ApiController
    {
        public EnumsController()
        {
        }

        /// <summary>
        /// Get a list of all the enum full names
        /// </summary>
        [HttpGet]
        [Route("api/enums")]
        public IHttpActionResult GetEnums()
        {
            IEnumerable<Type> coreEnums = LoadedTypes(Assembly.GetAssembly(typeof(ApplicationDate))).Where(p => p.IsEnum);
            IEnumerable<Type> frameworkCoreEnums = LoadedTypes(Assembly.GetAssembly(typeof(CatalogDatabase))).Where(p => p.IsEnum);
            IEnumerable<Type> hotelCoreEnums = LoadedTypes(Assembly.GetAssembly(typeof(GlobalVariables))).Where(p => p.IsEnum);

            // Union drops repeated types, so an enum reached through more than one of the anchor
            // types is listed once.
            var enumTypes = coreEnums.Union(frameworkCoreEnums).Union(hotelCoreEnums);
            return Ok(enumTypes.Select(p => p.FullName));
        }

        /// <summary>
        /// Get an enum object and its values by providing the name of the enum
        /// </summary>
        /// <param name="enumName">The name of the requested enum</param>
        [HttpGet]
        [Route("api/enums/enumName={enumName}")]
        public IHttpActionResult GetEnumValues(string enumName)
        {
            if (string.IsNullOrEmpty(enumName))
                return BadRequest();

            // Stays null when no assembly holds a match, so an unknown name gives 200 OK with a
            // null body.
            EnumSyncModel enumModel = null;

            var coreEnums = LoadedTypes(Assembly.GetAssembly(typeof(ApplicationDate))).Where(p => p.IsEnum);
            // Single throws InvalidOperationException when two enums in one assembly match, for
            // example two enums with the same Name in different namespaces.
            if (coreEnums.Any(p => p.FullName == enumName || p.Name == enumName))
                enumModel = BuildEnumModel(coreEnums.Single(p => p.FullName == enumName || p.Name == enumName));

            var frameworkCoreEnums = LoadedTypes(Assembly.GetAssembly(typeof(CatalogDatabase))).Where(p => p.IsEnum);
            if (frameworkCoreEnums.Any(p => p.FullName == enumName || p.Name == enumName))
                enumModel = BuildEnumModel(frameworkCoreEnums.Single(p => p.FullName == enumName || p.Name == enumName));

            // Checked last, so a match here replaces any model built from the two earlier
            // assemblies.
            var hotelCoreEnums = LoadedTypes(Assembly.GetAssembly(typeof(GlobalVariables))).Where(p => p.IsEnum);
            if (hotelCoreEnums.Any(p => p.FullName == enumName || p.Name == enumName))
                enumModel = BuildEnumModel(hotelCoreEnums.Single(p => p.FullName == enumName || p.Name == enumName));
            
            return Ok(enumModel);
        }

        /// <summary>
        /// The types of the assembly that load: on Mono the types that name WPF types do not.
        /// </summary>
        private static IEnumerable<Type> LoadedTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException exception)
            {
                // Types holds null at each position whose type failed to load, and the filter
                // keeps only the loaded ones.
                return exception.Types.Where(p => p != null);
            }
        }

        private EnumSyncModel BuildEnumModel(Type type)
        {
            // Returns null for a null or non-enum type, which the endpoint then returns as is.
            if (type == null || !type.IsEnum)
                return null;

            EnumSyncModel enumSyncModel = new EnumSyncModel();
            enumSyncModel.EnumName = type.Name;
            enumSyncModel.IsFlag = type.GetCustomAttribute<FlagsAttribute>() != null;
            var itemModels = new System.Collections.ObjectModel.Collection<EnumItemModel>();
            foreach (var val in Enum.GetValues(type))
                itemModels.Add(new EnumItemModel { Identifier = (int)val, Description = val.ToString() });
            enumSyncModel.Elements = itemModels;

            return enumSyncModel;
        }
    }
}
