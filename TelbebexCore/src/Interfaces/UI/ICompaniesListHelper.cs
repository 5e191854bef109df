namespace Telbebex.Core.Interfaces.UI
{
    using ViewModels.Companies;

    /// <summary>
    /// Interface for CompanyListHelper.
    /// </summary>
    public interface ICompaniesListHelper
    {
        /// <summary>
        /// Checks for name duplicates.
        /// </summary>
        /// <param name="company">The company.</param>
        /// <returns>A value indicating whether the company has duplicates.</returns>
        bool CheckForNameDuplicates(EditCompanyBaseViewModel company);

        /// <summary>
        /// Checks for bulstat duplicates.
        /// </summary>
        /// <param name="company">The company.</param>
        /// <returns>A value indicating whether the company has duplicates.</returns>
        bool CheckForBulstatDuplicates(EditCompanyBaseViewModel company);
    }
}
