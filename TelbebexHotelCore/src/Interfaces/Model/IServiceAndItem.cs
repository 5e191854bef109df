/*
 * Describes a service or item that can be charged on an operation: its kind, an optional room type
 * schema, a foreign-language name, its prices and VAT group, and a deleted flag.
 */
using System.Collections.Generic;
using Telbebex.Hotel.Core.Common;
using Telbebex.Core.Interfaces.Model;

namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// A service or item that can be charged on an operation.
    /// </summary>
    public interface IServiceAndItem
    {
        int ServiceAndItemId { get; set; }

        ServiceAndItemsType Identifier { get; set; }

        string Description { get; set; }

        IRoomTypeSchema RoomTypeSchema { get; set; }

        string NameInForeignLanguage { get; set; }

        IEnumServicesAndItemsType EnumServicesAndItemsType { get; set; }

        /// <summary>
        /// A service or item can have several prices, each holding only a decimal value.
        /// </summary>
        ICollection<IServiceAndItemPrice> Prices { get; set; }

        IVatGroup VatGroup { get; set; }

        bool IsDeleted { get; set; }
    }
}
