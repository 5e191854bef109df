namespace Telbebex.Hotel.Desktop.Modules.WebApi.Models
{
    /// <summary>
    /// Class for representing an enum's members
    /// </summary>
    public class EnumItemModel
    {
        /// <summary>
        /// Gets or sets the enum member's identifier
        /// </summary>
        public int Identifier { get; set; }

        /// <summary>
        /// Gets or sets the enum member's name
        /// </summary>
        public string Description { get; set; }
    }
}
