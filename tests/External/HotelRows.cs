/*
 * Seeds one data context with linked hotel rows, all with ids from 100, and saves them in a single
 * SaveChanges at the end. The rows are tied together both by navigation properties and by matching
 * key values. The public constants carry the values that link rows across tables, such as the
 * codes shared by the online pricelist and the room-type mapping, so callers can assert on them.
 */
using System;
using System.Linq;
using Telbebex.Core.Common;
using Telbebex.Core.Models;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Models;
using OperationState = Telbebex.Hotel.Core.Models.OperationState;

namespace Telbebex.Tests.External
{
    /// <summary>
    /// The hotel rows the channel-manager jobs read: one active location on both feeds, two rooms
    /// of one type, an online pricelist with its package, the HotelRunner mappings, the default
    /// currency, the tourism VAT group and the cancelled state.
    /// </summary>
    internal static class HotelRows
    {
        public const string ApiKey = "qk1";

        public const string HRId = "hr1";

        /// <summary>
        /// The location's MainObjectId, kept apart from its LocationId of 100, which the rooms and
        /// the pricelist point to.
        /// </summary>
        public const int LocationMainId = 111;

        /// <summary>The room type's Identifier and RoomExtendedTypeId: the channels' ext_room_id.</summary>
        public const int RoomType = 121;

        /// <summary>
        /// MainObjectId of the pricelist, whose PricelistId, used by its period, is 100.
        /// </summary>
        public const int PricelistMainId = 131;

        /// <summary>
        /// Both the package's MainObjectId and the meal-plan mapping's LocalId, which ties that
        /// mapping to the package.
        /// </summary>
        public const int PackageMainId = 100;

        public const string RoomCode = "DBL";

        /// <summary>
        /// Set as the pricelist's OnlineIdentifier and as the mapping's RateCode, which is what
        /// pairs the two.
        /// </summary>
        public const string RateCode = "BAR";

        public static void Add(IDataContext context)
        {
            var location = new Location { LocationId = 100, MainObjectId = LocationMainId, Name = "Main", IsActive = true, ApiKey = ApiKey, IsHRActive = true, HRId = HRId, Token = "t1" };
            var type = new RoomExtendedType { RoomExtendedTypeId = RoomType, Identifier = RoomType, ExtendedTypeName = "Double", RoomDefaultType = new RoomDefaultType { RoomDefaultTypeId = 100, Identifier = 100, DefaultTypeName = "Double" } };
            var schema = new RoomTypeSchema { RoomTypeSchemaId = 100, MaxNumberOfPeople = 3, RoomExtendedType = type, RoomExtendedTypeId = RoomType };
            // Select's index gives the three items ids 100, 101 and 102 in the order ReserveItem,
            // Accommodation, Bed, all on schema 100.
            var items = new[] { ServiceAndItemsType.ReserveItem, ServiceAndItemsType.Accommodation, ServiceAndItemsType.Bed }
                .Select((kind, i) => new ServiceAndItem { ServiceAndItemId = 100 + i, Identifier = kind, RoomTypeSchema = schema, RoomTypeSchemaId = 100 }).ToArray();
            context.Set<Location>().Add(location);
            context.Set<RoomExtendedType>().Add(type);
            context.Set<RoomTypeSchema>().Add(schema);
            foreach (var item in items)
            {
                context.Set<ServiceAndItem>().Add(item);
            }

            // Both rooms use the reserve item, items[0], and location 100, and each room's number
            // is its id as text.
            foreach (int id in new[] { 100, 101 })
            {
                context.Set<Room>().Add(new Room { OperationItemId = id, MainObjectId = id, Number = id.ToString(), ServiceAndItem = items[0], ServiceAndItemId = 100, Location = location, LocationId = 100 });
            }

            var package = new Package { PackageId = 100, MainObjectId = PackageMainId, Name = "BB" };
            var pricelist = new Pricelist { PricelistId = 100, MainObjectId = PricelistMainId, Name = "Online", Package = package, PackageId = 100, Location = location, LocationId = 100, IsOnline = true, OnlineIdentifier = RateCode };
            var period = new PricelistPeriod { PricelistPeriodId = 100, PricelistId = 100, FromDate = DateTime.Today, ToDate = DateTime.Today.AddDays(60) };
            pricelist.PricelistPeriods.Add(period);
            // One price per item on the single period: Value = 100 / (i + 1) gives 100, 50 and
            // about 33.33 for items 100 to 102.
            for (int i = 0; i < 3; i++)
            {
                // Each detail goes both into the period's collection and into its own set.
                var detail = new PricelistDetail { PricelistDetailId = 100 + i, PricelistPeriodId = 100, ServiceAndItem = items[i], ServiceAndItemId = items[i].ServiceAndItemId, Value = 100m / (i + 1) };
                period.PricelistDetails.Add(detail);
                context.Set<PricelistDetail>().Add(detail);
            }

            context.Set<Package>().Add(package);
            context.Set<Pricelist>().Add(pricelist);
            context.Set<PricelistPeriod>().Add(period);
            // The mapping joins the channel codes to the local room type through LocalRoomId 121
            // and to the location through PropertyId, the same value as the location's HRId.
            context.Set<RoomTypeMapping>().Add(new RoomTypeMapping { RoomTypeMappingId = 100, RoomCode = RoomCode, InventoryCode = RoomCode, RateCode = RateCode, PropertyId = HRId, LocalRoomId = RoomType, IsAvailabilityUpdatable = true, IsPriceUpdatable = true });
            context.Set<MealPlanMapping>().Add(new MealPlanMapping { MealPlanMappingId = 100, Name = "BB", PropertyId = HRId, LocalId = PackageMainId });
            context.Set<Currency>().Add(new Currency { CurrencyId = 100, Name = "EUR", Rate = 1m });
            var tourism = new AccountingOperation { AccountingOperationId = 100, Identifier = VatTerm.Облагаемидоставкис79ДДС };
            context.Set<VatGroup>().Add(new VatGroup { VatGroupId = 100, Name = "Tourism", Value = 9m, IsActive = true, AccountingOperation = tourism, AccountingOperationId = 100 });
            context.Set<OperationState>().Add(new OperationState { OperationStateId = 100, Identifier = (int)OperationStateType.Deleted });
            context.SaveChanges();
        }
    }
}
