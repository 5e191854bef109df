namespace Telbebex.Hotel.Desktop.Modules.WebApi.Models
{
    /// <summary>
    /// Represents a category model and their respective data. 
    /// </summary>
    public class CategoryModel
    {
        /// <summary>
        /// Gets or sets the id of the category.
        /// </summary>
        public int CategoryId { get; set; }

        /// <summary>
        /// Gets or sets the name of the category.
        /// </summary>
        public string CategoryName { get; set; }

        /// <summary>
        /// Gets or sets the number identifier.
        /// </summary>
        public int GroupIdentifier { get; set; }
    }
}
