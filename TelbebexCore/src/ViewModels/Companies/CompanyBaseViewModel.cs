/*
 * Represents one company in a list. It holds the company together with the groups tree and
 * helpers, and builds the editing view model only on first access to EditCompany. Name, Save and
 * ClearIsChanged all go through that editor, so touching any of them creates it. Saving is passed
 * to the editor unless the item is flagged deleted, and then this item's change flag is cleared.
 * Derived classes can swap the editor type through CreateEditCompany.
 */
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.UI;
using Telbebex.Core.Helpers;
using Unity;

namespace Telbebex.Core.ViewModels.Companies
{
    public class CompanyBaseViewModel : BaseViewModel
    {
        
        private ICompany company;
        private GroupsTreeViewModel<ICompanyGroup> groupsTreeManager;
        private bool isDeleted;
        private EditCompanyBaseViewModel editCompany;
        private ICompaniesDatabaseService companiesDbService;

        

        private bool isCompanyTuroperator;


        private ICompaniesListHelper companiesListHelper;

        public CompanyBaseViewModel(IUnityContainer container, ICompany company, GroupsTreeViewModel<ICompanyGroup> groupsTreeManager,
                                    ICompaniesDatabaseService companiesDbService, ICompaniesListHelper companiesListHelper)
        {
            Container = container;
            this.company = company;

            

            this.groupsTreeManager = groupsTreeManager;
            this.companiesDbService = companiesDbService;
            this.companiesListHelper = companiesListHelper;
            // With a null company the turoperator flag stays false; otherwise it mirrors whether
            // CompanyType is Turoperator.
            if (company != null)
            {
                if(company.CompanyType == CompanyTypeEnum.Turoperator)
                {
                    IsCompanyTuroperator = true;
                }
                else
                {
                    IsCompanyTuroperator = false;
                }
                
            }

            isDeleted = false;
        }

        public EditCompanyBaseViewModel EditCompany
        {
            get
            {
                // The editor is built lazily rather than in the constructor, so an overridden
                // CreateEditCompany runs after the derived constructor has set its own fields.
                if (editCompany == null)
                    editCompany = CreateEditCompany(company, groupsTreeManager, companiesListHelper);
                return editCompany;
            }
        }

        public string Name => EditCompany.CompanyDetails.Name;

        public bool IsCompanyTuroperator
        {
            get
            {
                return isCompanyTuroperator;
            }

            // This setter raises no property-change notification, unlike the one for IsDeleted.
            set
            {
                if(isCompanyTuroperator == value)
                {
                    return; 
                }
                isCompanyTuroperator = value;
                
            }
        } 

        public bool IsDeleted
        {
            get
            {
                return isDeleted;
            }

            set
            {
                if (isDeleted == value)
                    return;

                isDeleted = value;
                OnPropertyChanged(nameof(IsDeleted), true);
            }
        }
        protected ICompaniesDatabaseService CompaniesDbService
        {
            get
            {
                return companiesDbService;
            }
        }


        /// <summary>
        /// Does nothing here; derived classes may override it.
        /// </summary>
        public virtual void InitEditCompanyObserver()
        {
        }

        protected virtual EditCompanyBaseViewModel CreateEditCompany(ICompany currCompany, GroupsTreeViewModel<ICompanyGroup> currGroupsTreeManager, ICompaniesListHelper helper)
        {
            return new EditCompanyBaseViewModel(Container, currCompany, currGroupsTreeManager, helper);
        }

        public virtual void Save(ICompaniesDatabaseService dbService)
        {
            // A deleted item is skipped entirely, and its IsChanged flag is left as it was.
            if (IsDeleted)
                return;

            EditCompany.Save(dbService);
            IsChanged = false;
        }

        /// <summary>
        /// Clears the flag on the editor and on this item without saving anything, creating the
        /// editor if it does not exist yet.
        /// </summary>
        public void ClearIsChanged()
        {
            EditCompany.ClearIsChanged();
            IsChanged = false;
        }
    }
}
