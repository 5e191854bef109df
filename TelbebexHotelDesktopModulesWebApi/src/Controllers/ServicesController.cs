/*
 * Serves spa service data through three HTTP GET endpoints. Each one loads items from the injected
 * database service and filters them by Identifier. GenerateModels maps each item to a
 * ServiceModel, and GenerateCategoryModel builds the category part from the item's
 * EnumServicesAndItemsType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Http;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Desktop.Modules.WebApi.Models;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Controllers
{
    public class ServicesController : ApiController
    {
        private IServiceAndItemsDatabaseService _servicesDbService;
        public ServicesController(IServiceAndItemsDatabaseService servicesDbService)
        {
            _servicesDbService = servicesDbService;
        }

        [HttpGet]
        [Route("api/spa/services/categories")]
        public async Task<IHttpActionResult> GetSpaServicesCategories()
        {
            var serviceAndItems = await _servicesDbService.GetAllByGroupType(ServiceAndItemGroupTypes.Services);            

            // Each category row becomes a CategoryModel built from its own
            // EnumServicesAndItemsType, not from its own id or description.
            return Ok(serviceAndItems.Where(p => p.Identifier == ServiceAndItemsType.SpaServicesCategory).Select(p => GenerateCategoryModel(p)));
        }

        [HttpGet]
        [Route("api/spa/services")]
        public async Task<IHttpActionResult> GetSpaServicesByCategory()
        {           
            var serviceAndItems = await _servicesDbService.GetAllByServiceAndItemsType(ServiceAndItemsType.Service);

            // No category filter is applied, so every item whose Identifier is Service is
            // returned.
            return Ok(GenerateModels(serviceAndItems.Where(p => p.Identifier == ServiceAndItemsType.Service)));
        }

        [HttpGet]
        [Route("api/spa/services/categoryId={categoryId}")]
        public async Task<IHttpActionResult> GetSpaServices(int categoryId)
        {
            // Zero and negative ids are answered with 400 before any database query.
            if (categoryId <= 0)
            {
                return BadRequest($"Invalid MainObjectId : {categoryId}");
            }
            
            var serviceAndItems = await _servicesDbService.GetAllByGroupType(ServiceAndItemGroupTypes.Services);

            // Items without an EnumServicesAndItemsType drop out, because the null-conditional
            // yields null, which never equals an int categoryId.
            return Ok(GenerateModels(serviceAndItems.Where(p => p.Identifier == ServiceAndItemsType.Service && p.EnumServicesAndItemsType?.MainObjectId == categoryId)));
        }

        private IEnumerable<ServiceModel> GenerateModels(IEnumerable<IServiceAndItem> serviceAndItems)
        {
            // The Select runs lazily, when the response is serialized. Price takes the last entry
            // in Prices: for [10, 12] it gives 12, and an empty list gives 0.00.
            return serviceAndItems.Select(p => new ServiceModel
            {
                ServiceId = p.ServiceAndItemId,
                ServiceName = p.Description,
                NameInForeignLanguage = p.NameInForeignLanguage,
                Price = p.Prices.LastOrDefault()?.PriceValue ?? 0.00m,
                Category = GenerateCategoryModel(p)
            });
        }

        private CategoryModel GenerateCategoryModel(IServiceAndItem serviceAndItem)
        {
            // If an item has no type, the result is CategoryId 0, a null CategoryName and
            // GroupIdentifier 0.
            return new CategoryModel
            {
                CategoryId = serviceAndItem.EnumServicesAndItemsType?.MainObjectId ?? 0,
                CategoryName = serviceAndItem.EnumServicesAndItemsType?.EnumServicesAndItemsTypeName,
                GroupIdentifier = serviceAndItem.EnumServicesAndItemsType != null ? (int)serviceAndItem.EnumServicesAndItemsType.Type : 0
            };
        }        
    }
}
