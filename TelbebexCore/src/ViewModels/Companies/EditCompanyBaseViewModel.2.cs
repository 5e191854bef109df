/*
 * Combines a company's details editor and groups editor, both built from the same company and the
 * helper's CompaniesHelper. A null company gives the groups editor a null group source. Validity
 * needs an empty details result list, so even non-critical findings fail it, as well as a valid
 * group list.
 */
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.UI;
using Telbebex.Core.ViewModels.Shared;
using Unity;

namespace Telbebex.Core.ViewModels.Companies
{
    public class EditCompanyBaseViewModel : BaseViewModel
    {
        public EditCompanyBaseViewModel(IUnityContainer container, ICompany company, GroupsTreeViewModel<ICompanyGroup> groupsTreeManager, ICompaniesListHelper helper)
        {
            Container = container;

            CompanyDetails = new CompanyDetailsBaseViewModel(Container, company, helper.CompaniesHelper);
            GroupsManager = new EditCompanyGroupsBaseViewModel(container, company?.ReadOnlyGroups, helper.CompaniesHelper);
        }

        

        public CompanyDetailsBaseViewModel CompanyDetails { get; set; }

        public EditCompanyGroupsBaseViewModel GroupsManager { get; set; }

        public bool IsCompanyDataAndGroupsValid(bool isPelneLia = false)
        {
            return (CompanyDetails.Validate(isPelneLia).Count == 0) && GroupsManager.IsGroupListValid();
        }

        public virtual void Save(ICompaniesDatabaseService dbService)
        {
            // Details are saved first because a new company exists only once that Save returns it;
            // the groups are then updated against that record.
            var company = CompanyDetails.Save(dbService);
            GroupsManager.UpdateGroupList(company, dbService);
        }
    }
}
