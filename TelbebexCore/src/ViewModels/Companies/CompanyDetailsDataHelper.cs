/*
 * Snapshots the company-level texts, priority and usage type of a company details view model and
 * writes them back on ReloadData. It keeps no reference to the view model, so one instance can
 * restore any CompanyDetailsBaseViewModel. It has no deleted-row handling and no nested helpers;
 * the address, bank account, branch and group lists have their own helpers.
 */
using Telbebex.Core.Common;

namespace Telbebex.Core.ViewModels.Companies
{
    public class CompanyDetailsDataHelper
    {
        #region Fields

        private string bulstat;

        private string contactName;

        private string contactNameInForeignLanguage;

        private string name;

        private string nameInForeignLanguage;

        /// <summary>
        /// Stored as a byte, the same type as the view model property, so it ranges from 0 to 255.
        /// </summary>
        private byte priority;

        private string vatNumber;

        private UsageType usageType;

        private string site;

        private string description;

        #endregion Fields

        #region Methods

        #region Methods

        /// <summary>
        /// Virtual so that subclasses can store more values. Calling ReloadData before any Remember
        /// writes nulls and defaults over the view model.
        /// </summary>
        public virtual void Remember(CompanyDetailsBaseViewModel viewModel)
        {
            bulstat = viewModel.Bulstat;
            contactName = viewModel.ContactName;
            contactNameInForeignLanguage = viewModel.ContactNameInForeignLanguage;
            name = viewModel.Name;
            nameInForeignLanguage = viewModel.NameInForeignLanguage;
            priority = viewModel.Priority;
            vatNumber = viewModel.VatNumber;
            usageType = viewModel.SelectedCompanyUsageType;
            site = viewModel.Site;
            description = viewModel.Description;
        }

        /// <summary>
        /// Every value is written back unconditionally, whether or not it changed since Remember.
        /// </summary>
        public virtual void ReloadData(CompanyDetailsBaseViewModel viewModel)
        {
            viewModel.Bulstat = bulstat;
            viewModel.ContactName = contactName;
            viewModel.ContactNameInForeignLanguage = contactNameInForeignLanguage;
            viewModel.Name = name;
            viewModel.NameInForeignLanguage = nameInForeignLanguage;
            viewModel.Priority = priority;
            viewModel.VatNumber = vatNumber;
            viewModel.SelectedCompanyUsageType = usageType;
            viewModel.Site = site;
            viewModel.Description = description;
        }

        #endregion Methods

        #endregion Methods
    }
}
