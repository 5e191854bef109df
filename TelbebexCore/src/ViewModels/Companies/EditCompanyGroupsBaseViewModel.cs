/*
 * Adapts the checkable groups editor to company groups by supplying the company database service
 * and the text shown when no group is chosen.
 */
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.UI;
using Telbebex.Core.ViewModels.Shared;
using Unity;
using System.Collections.Generic;

namespace Telbebex.Core.ViewModels.Companies
{
    public class EditCompanyGroupsBaseViewModel : EditCheckableGroupsBaseViewModel<ICompanyGroup>
    {
        private ICompaniesDatabaseService companiesDbService;

        public EditCompanyGroupsBaseViewModel(IUnityContainer container, ICollection<ICompanyGroup> companyGroupsSource, ICompaniesHelper companiesHelper)
            : base(container, companyGroupsSource, companiesHelper)
        {
        }

        protected override IGroupsDatabaseService<ICompanyGroup> GroupsDbService
        {
            get
            {
                // Resolved from the container on first access and then reused for the life of this
                // view model.
                if (companiesDbService == null)
                {
                    companiesDbService = Container.Resolve<ICompaniesDatabaseService>();
                }
                return companiesDbService;
            }
        }

        /// <summary>
        /// The text is looked up through the translator under a fixed key each time it is
        /// requested.
        /// </summary>
        protected override string GetZeroGroupsValidationText()
        {
            return Translator.GetString("strCompanyGroupsCannotBeZero");
        }
    }
}
