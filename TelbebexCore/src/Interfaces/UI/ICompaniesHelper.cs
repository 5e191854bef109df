namespace Telbebex.Core.Interfaces.UI
{
    using Model;

    /// <summary>
    /// Interface for helper for companies module.
    /// </summary>
    public interface ICompaniesHelper : IGroupsHelper<ICompanyGroup>, IViewModelHelper
    {
        /// <summary>
        /// Gets the company.
        /// </summary>
        /// <value>
        /// The company.
        /// </value>
        ICompany Company { get; }

        /// <summary>
        /// Refreshes the address.
        /// </summary>
        void RefreshPrimaryAddress();

        /// <summary>
        /// Called when [company VAT number or bulstat changed].
        /// </summary>
        void OnCompanyVatNumberOrBulstatChanged();
    }
}
