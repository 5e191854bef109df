namespace Telbebex.Hotel.Desktop.Modules.Operations.Helpers.DataTransferObjects.ExternalData
{
    /// <summary>
    /// Model of hotel room type and its quantity
    /// </summary>
    public class RoomTypesQuantityDTO
    {
        /// <summary>
        /// Gets or sets the room extended type identifier.
        /// </summary>
        /// <value>
        /// The room extended type identifier.
        /// </value>
        public int RoomExtendedTypeIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the name of the room extended type.
        /// </summary>
        /// <value>
        /// The name of the room extended type.
        /// </value>
        public string RoomExtendedTypeName { get; set; }

        /// <summary>
        /// Gets or sets the room default type identifier.
        /// </summary>
        /// <value>
        /// The room default type identifier.
        /// </value>
        public int RoomDefaultTypeIdentifier { get; set; }
        
        /// <summary>
        /// Gets or sets the name of the room default type.
        /// </summary>
        /// <value>
        /// The name of the room default type.
        /// </value>
        public string RoomDefaultTypeName { get; set; }

        /// <summary>
        /// Gets or sets the custom type schema description.
        /// </summary>
        /// <value>
        /// The custom type schema description.
        /// </value>
        public string CustomTypeSchemaDescription { get; set; }

                
        /// <summary>
        /// Gets or sets the maximum room capacity.
        /// </summary>
        /// <value>
        /// The maximum room capacity.
        /// </value>
        public int MaxCapacity { get; set; }

        /// <summary>
        /// Gets or sets the room types total quantity.
        /// </summary>
        /// <value>
        /// The room types total quantity.
        /// </value>
        public int RoomsTotalQuantity { get; set; }
    }
}
