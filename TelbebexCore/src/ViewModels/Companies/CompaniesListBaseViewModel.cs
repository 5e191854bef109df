/*
 * Backs a company list screen. It loads companies from the resolved database service into an
 * observable list, filters them by a text string and by a selected group and all its descendants,
 * and manages one edit session at a time. Selection changes, EditMode toggles, adds and deletes
 * all go through ConfirmAndValidateChanges and EndEditingCompanyWithoutValidation, so pending
 * edits are confirmed, validated and saved or discarded before the selection moves. The subGroups
 * set is filled when SelectedGroup changes and read by FilterCompanies. Virtual hooks let
 * subclasses supply confirmation, validation prompts, property persistence and closing; their base
 * versions approve or do nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Telbebex.Core.Common;
using Telbebex.Core.Events;
using Telbebex.Core.Helpers;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.UI;
using Telbebex.Core.ViewModels.Shared;
using Telbebex.Core.Validation;
using System.Collections.ObjectModel;
using Telbebex.Prism.Commands;
using Telbebex.Prism.Events;
using Unity;


namespace Telbebex.Core.ViewModels.Companies
{
    public class CompaniesListBaseViewModel: BaseViewModel, ICompaniesListHelper
    {
        /// <summary>
        /// Holds the ids of the selected group and every nested subgroup, rebuilt by
        /// FillHashSetWithSubGroups. FilterCompanies matches company group ids against it only
        /// while SelectedGroup is non-null.
        /// </summary>
        private HashSet<int> subGroups;
        private GroupsTreeViewModel<ICompanyGroup> companyGroups;
        /// <summary>
        /// Null means not loaded yet. The Companies getter fills it on first read, and
        /// ReinitializeCompanies sets it back to null to force a reload.
        /// </summary>
        protected IList<CompanyBaseViewModel> companiesList;
        private GroupViewModel<ICompanyGroup> selectedGroup;
        private string textFilterString;
        private CompanyBaseViewModel selectedCompany;
        /// <summary>
        /// Multi-selection from the view. CanEdit and CanDeleteCompany require exactly one item
        /// here.
        /// </summary>
        private List<object> selectedCompanies;
        private bool editMode;
        private EditCompanyBaseViewModel editCompany;
        private bool groupsMode;
        private DelegateCommand<object> toggleGroupsModeCommand;
        private DelegateCommand<object> saveSelectedCompanyCommand;
        private DelegateCommand<object> saveCommand;
        private DelegateCommand<object> selectionChangingCommand;
        private bool isCompanyTuroperator;
        private bool isCounterpartyMode;

        /// <summary>
        /// Leaves IsCompanyTuroperator false, so InitCompanies loads every company from the
        /// service.
        /// </summary>
        public CompaniesListBaseViewModel(Unity.IUnityContainer container)
        {
            Container = container;
            CompaniesDbService = container.Resolve<ICompaniesDatabaseService>();
            this.subGroups = new HashSet<int>();
        }

        /// <summary>
        /// With isCompanyTuroperator true, InitCompanies keeps only companies whose CompanyType is
        /// Turoperator.
        /// </summary>
        public CompaniesListBaseViewModel(Unity.IUnityContainer container, bool isCompanyTuroperator)
        {
            Container = container;
            IsCompanyTuroperator = isCompanyTuroperator;
            CompaniesDbService = container.Resolve<ICompaniesDatabaseService>();
            this.subGroups = new HashSet<int>();
        }


        public bool IsCompanyTuroperator
        {
            get => isCompanyTuroperator;
            set => isCompanyTuroperator = value;
        }

        public virtual bool IsPelneLia => false;

        /// <summary>
        /// True only when a company is selected and reports changes. ConfirmAndValidateChanges
        /// skips its prompt when this is false.
        /// </summary>
        public bool SelectedCompanyIsChanged
        {
            get { return SelectedCompany != null && SelectedCompany.IsChanged; }
        }

        public string TextFilterString
        {
            get { return textFilterString; }
            set
            {
                if(textFilterString != value)
                {
                    textFilterString = value;
                    OnPropertyChanged(nameof(TextFilterString));

                    // A new text filter drops any group filter. The SelectedGroup setter already
                    // runs ApplyFilter when the group was non-null, and the next line runs it
                    // again.
                    SelectedGroup = null;
                    ApplyFilter();
                }
            }
        }
        
        public ICompaniesDatabaseService CompaniesDbService { get; protected set; }

        public GroupsTreeViewModel<ICompanyGroup> CompanyGroups
        {
            get
            {
                // Built on first access through the overridable factory. CreateCompanyViewModel
                // reads this property, so loading companies also builds the tree.
                if(this.companyGroups == null)
                {
                    this.companyGroups = CreateCompanyGroupsViewModel();
                }

                return this.companyGroups;
            }
        }

        public virtual IList<CompanyBaseViewModel> Companies
        {
            get
            {
                if(companiesList == null)
                {
                    // The collection is assigned before InitCompanies runs because InitCompanies
                    // adds straight into companiesList rather than going through this getter.
                    companiesList = new ObservableCollection<CompanyBaseViewModel>();
                    InitCompanies();
                }

                return companiesList;
            }
        }

        public virtual IEnumerable<CompanyBaseViewModel> FilteredCompanies
        {
            get
            {
                // This is a deferred query, so each enumeration re-applies the current text, group
                // and deleted state. CountCompanies and DeleteCompany each enumerate it again.
                return Companies.Where(c => FilterCompanies(c));
            }
        }
        public GroupViewModel<ICompanyGroup> SelectedGroup
        {
            get { return selectedGroup; }
            set
            {
                if(selectedGroup == value)
                {
                    return;
                }

                selectedGroup = value;
                OnPropertyChanged(nameof(SelectedGroup));

                // A non-null group rebuilds subGroups from its tree. Null leaves the set stale,
                // which is harmless because FilterCompanies ignores it when SelectedGroup is null.
                if(value != null)
                {
                    FillHashSetWithSubGroups(value.Group);
                }

                ApplyFilter();
            }
        }

        public CompanyBaseViewModel SelectedCompany
        {
            get => selectedCompany;
            set
            {
                if(selectedCompany == value)
                {
                    return;
                }

                // In edit mode, leaving the current company must pass ConfirmAndValidateChanges.
                // On Cancel or failed validation the setter returns and the old selection stays.
                if(EditMode && !EndEditingBeforeNewSelection())
                {
                    return;
                }

                // Observers are set up on the incoming company before it is stored, so they exist
                // when SelectedCompanyChanged starts editing it.
                if(value != null)
                {
                    value.InitEditCompanyObserver();
                }

                value?.EditCompany.InitCompanyObservers();

                SetSelectedCompany(value);

                SelectedCompanyChanged();
            }
        }

        public List<object> SelectedCompanies
        {
            get => selectedCompanies;
            set
            {
                if(selectedCompanies == value)
                {
                    return;
                }

                selectedCompanies = value;
                OnPropertyChanged("SelectedCompanies");

                RefreshCommandsCanExecute();
            }
        }


        public bool IsCounterpartyMode
        {
            get { return isCounterpartyMode; }
            set
            {
                // There is no equality check, so every assignment raises the notification.
                isCounterpartyMode = value;
                OnPropertyChanged("IsCounterpartyMode");
            }
        }

        public bool EditMode
        {
            get { return editMode; }
            set
            {
                if(value == editMode)
                {
                    return;
                }

                // The field changes first so that StartEditingCompany and the end-edit path see
                // the new mode. If ending the edit is refused, it reverts to true, and the
                // notifications below still fire so the view re-reads true. For example, the user
                // switches edit off, then chooses Cancel at the confirmation: editMode becomes
                // true again.
                editMode = value;

                if(SelectedCompany != null)
                {
                    if(editMode)
                    {
                        StartEditingCompany();
                    }
                    else
                    {
                        if(!EndEditingCompanyWithValidation())
                        {
                            editMode = true;
                        }
                    }
                }

                // Published whenever the resulting mode is edit, including when leaving edit mode
                // was refused. EndEditMode publishes the same event when edit mode ends.
                if(editMode)
                {
                    Container.Resolve<IEventAggregator>().GetEvent<EndSavePartnerChangedEvent>().Publish(null);
                }

                OnPropertyChanged(nameof(EditMode));
                OnPropertyChanged("IsCounterpartyMode");
                RefreshCommandsCanExecute();
            }
        }

        public EditCompanyBaseViewModel EditCompany
        {
            get => editCompany;
            set
            {
                if(editCompany == value)
                {
                    return;
                }

                editCompany = value;
                OnPropertyChanged(nameof(EditCompany));
            }
        }

        public bool GroupsMode
        {
            get { return groupsMode; }
            set
            {
                if(value == groupsMode)
                {
                    return;
                }

                groupsMode = value;
                OnPropertyChanged("GroupsMode");
                // Passes the mode to the persistence hook as "True" or "False". The base hook
                // ignores it.
                SetPropertyValue("GroupsMode", value.ToString());

                // Entering groups mode adopts the tree's current selection as the filter. Leaving
                // clears it, and through the SelectedGroup setter that also clears SelectedCompany
                // and refreshes.
                if(groupsMode)
                {
                    SelectedGroup = CompanyGroups.SelectedGroup;
                }
                else
                {
                    SelectedGroup = null;
                }
            }
        }

        /// <summary>
        /// Enumerates the filtered query on every read. RefreshCompanies raises its change
        /// notification.
        /// </summary>
        public int CountCompanies { get => FilteredCompanies.Count(); }

        public bool CanEdit => SelectedCompany != null && SelectedCompanies != null && SelectedCompanies.Count == 1;

        public DelegateCommand<object> ToggleGroupsModeCommand
        {
            get
            {
                if(this.toggleGroupsModeCommand == null)
                {
                    // Created once and cached. It flips GroupsMode, so the GroupsMode setter's
                    // filtering side effects run.
                    this.toggleGroupsModeCommand = new DelegateCommand<object>(o => GroupsMode = !GroupsMode);
                }

                return toggleGroupsModeCommand;
            }
        }
        public DelegateCommand<object> SaveSelectedCompanyCommand
        {
            get => saveSelectedCompanyCommand ?? (saveSelectedCompanyCommand = new DelegateCommand<object>(SaveSelectedCompanyToDatabase));
        }

        public DelegateCommand<object> SaveCommand
        {
            get => saveCommand ?? (saveCommand = new DelegateCommand<object>(SaveChanges));
        }

        public DelegateCommand<object> SelectionChangingCommand
        {
            get => selectionChangingCommand ?? (selectionChangingCommand = new DelegateCommand<object>(arg =>
                   {
                       var args = arg as SelectionEventArgs;
                       // Cancels a view selection change that would drop the current
                       // SelectedCompany without re-adding it. For example, with A selected,
                       // ctrl-clicking A puts A in RemovedItems but not AddedItems, so the change
                       // is cancelled and A stays selected.
                       if(!args.AddedItems.Contains(SelectedCompany) && args.RemovedItems.Contains(SelectedCompany))
                       {
                           args.Cancel = true;
                       }
                   }));
        }

        /// <summary>
        /// Only acts in edit mode. Selecting a company starts editing it at once, and clearing the
        /// selection removes the EditCompany panel.
        /// </summary>
        protected virtual void SelectedCompanyChanged()
        {
            if (!EditMode)
            {
                return;
            }
            if (SelectedCompany == null)
            {
                this.EditCompany = null;
                return;
            }

            this.StartEditingCompany();
            this.RefreshCompanies();
        }

        /// <summary>
        /// Called from the SelectedCompany setter. Pending changes are saved or discarded first.
        /// The old session then closes without selecting a neighbour, because the caller is about
        /// to assign the new selection.
        /// </summary>
        private bool EndEditingBeforeNewSelection()
        {
            if(!ConfirmAndValidateChanges())
            {
                return false;
            }

            EndEditingCompanyWithoutValidation(false, false);

            return true;
        }

        /// <summary>
        /// Immediate deletion: marks the company deleted, moves the selection to the previous
        /// filtered company, deletes the service's instance and commits at once. IsChanged is
        /// cleared because nothing is left pending, unlike DeleteSelectedCompany.
        /// </summary>
        protected void DeleteSelectedCompanyFromDatabase(CompanyBaseViewModel companyToBeDeleted)
        {
            if(!CanDeleteSelectedCompany(companyToBeDeleted))
            {
                return;
            }

            DeleteCompany(companyToBeDeleted);

            if(companyToBeDeleted.EditCompany.Company != null )
            {
                // The delete goes to the instance returned by GetContextCompany rather than to the
                // object held by the edit view model.
                ICompany company = CompaniesDbService.GetContextCompany(companyToBeDeleted.EditCompany.Company);
                if(companyToBeDeleted != null)
                {
                    CompaniesDbService.DeleteCompany(company);
                    SaveToDatabase();
                }
            }
            IsChanged = false;
        }

        protected virtual void InitCompanies()
        {
            if (isCompanyTuroperator)
            {
                IEnumerable<ICompany> companies = CompaniesDbService.GetCompanies();
                companies = companies.Where(company => company.CompanyType == CompanyTypeEnum.Turoperator);
                foreach (ICompany company in companies)
                {
                    companiesList.Add(CreateCompanyViewModel(company));
                }
            }
            else
            {
                foreach (ICompany company in CompaniesDbService.GetCompanies())
                {
                    companiesList.Add(CreateCompanyViewModel(company));
                }
            }            
        }

        /// <summary>
        /// The base hook stores nothing. Callers pass "GroupsMode" with a boolean string, and
        /// SelectedCompany with a company id.
        /// </summary>
        protected virtual void SetPropertyValue(string propertyName, string value)
        {
        }

        protected virtual GroupsTreeViewModel<ICompanyGroup> CreateCompanyGroupsViewModel()
        {
            return new BaseGroupsTreeViewModel<ICompanyGroup>(Container, Container.Resolve<ICompaniesDatabaseService>());
        }

        protected virtual CompanyBaseViewModel CreateCompanyViewModel(ICompany company)
        {
            // A null company produces the blank view model that AddCompany uses. This list is
            // passed to each company view model as its helper.
            return new CompanyBaseViewModel(Container, company, this.CompanyGroups, this.CompaniesDbService, this);
        }

        protected virtual bool CanDeleteSelectedCompany(CompanyBaseViewModel companyToBeDeleted)
        {
            return true;
        }

        /// <summary>
        /// Deletion is allowed only outside edit mode, with one company selected in both the single
        /// and the multi selection.
        /// </summary>
        protected virtual bool CanDeleteCompany()
        {
            return SelectedCompany != null && !EditMode && SelectedCompanies != null && SelectedCompanies.Count == 1;
        }

        /// <summary>
        /// The base answer is Yes, so pending changes are validated and saved without asking.
        /// Overrides may return No to discard them or Cancel to stay on the current company.
        /// </summary>
        protected virtual UserResult AskUserForConfirmation()
        {
            return UserResult.Yes;
        }

        /// <summary>
        /// Decides whether to continue despite problems. The base continues unless some result is
        /// Critical; for example, one Warning gives true and any Critical gives false.
        /// </summary>
        protected virtual bool ShowValidationPrompt(List<ValidationResult> validationRes)
        {
            return validationRes.All(vr => vr.ErrorLevel != ErrorLevel.Critical);
        }

        protected virtual void ClearNotificationMessages()
        {
        }

        protected void SaveSelectedCompanyToDatabase(object obj)
        {
            SaveSelectedCompany();
        }

        /// <summary>
        /// Saves only after validation passes. It then leaves edit mode directly, without another
        /// validation round, clears the edit panel, moves the group tree to the company's first
        /// checked group and refreshes.
        /// </summary>
        protected virtual void SaveSelectedCompany()
        {
            if(SelectedCompany != null && ValidateEditedCompany())
            {
                SaveSelectedCompanyToDatabase();

                EndEditMode();
                this.EditCompany = null;
                ChangeSelectedGroup();
                ClearNotificationMessages();
                this.RefreshCompanies();
            }
        }

        /// <summary>
        /// Order matters: the company writes into the service, the service commits, and only then
        /// does the edit session close. An exception in either save leaves the session open.
        /// </summary>
        protected virtual void SaveSelectedCompanyToDatabase()
        {
            SelectedCompany.Save(CompaniesDbService);
            SaveToDatabase();
            SelectedCompany.EditCompany.EndEdit();
        }

        /// <summary>
        /// Deferred deletion: the company is only marked deleted and the list is flagged changed.
        /// SaveChanges later removes it from the database.
        /// </summary>
        protected void DeleteSelectedCompany(CompanyBaseViewModel companyToBeDeleted)
        {
            if(!CanDeleteSelectedCompany(companyToBeDeleted))
            {
                return;
            }

            this.DeleteCompany(companyToBeDeleted);
            this.IsChanged = true;
        }

        /// <summary>
        /// Pending edits of the current company are saved first. A validation failure aborts the
        /// add.
        /// </summary>
        protected void AddCompany()
        {
            if(!CanSaveEditedCompany())
            {
                return;
            }

            CompanyBaseViewModel company = CreateCompanyViewModel(null);
            // The IsNewlyAdded flag makes EndEditingCompanyWithoutValidation remove this company
            // again if editing ends without a save.
            company.EditCompany.IsNewlyAdded = true;

            Companies.Add(company);

            // Bypasses the SelectedCompany setter and its end-edit confirmation, which
            // CanSaveEditedCompany has already handled.
            SetSelectedCompany(company);

            // If already editing, editing starts directly on the new company. Otherwise the
            // EditMode setter starts it, because SelectedCompany is now set.
            if(EditMode)
            {
                StartEditingCompany();
            }
            else
            {
                EditMode = true;
            }
            RefreshCommandsCanExecute();
        }

        /// <summary>
        /// Returns false only when validation rejects pending edits. When nothing is being edited,
        /// or the list's IsChanged is false, it returns true without saving.
        /// </summary>
        protected bool CanSaveEditedCompany()
        {
            if(SelectedCompany != null && SelectedCompany.EditCompany.IsEditing && IsChanged)
            {
                if(!ValidateEditedCompany())
                {
                    return false;
                }

                SaveSelectedCompanyToDatabase();
                this.ClearNotificationMessages();
                this.RefreshCompanies();
            }
            
            return true;
        }

        protected virtual void StartEditingCompany()
        {
            // Existing companies switch both the edit model and its details to the instance from
            // GetContextCompany before editing begins. New companies keep their own object.
            if(!SelectedCompany.EditCompany.IsNew)
            {
                var company = CompaniesDbService.GetContextCompany(SelectedCompany.EditCompany.Company);
                SelectedCompany.EditCompany.CompanyDetails.Company = company;
                SelectedCompany.EditCompany.Company = company;
            }

            SelectedCompany.EditCompany.BeginEdit();
            EditCompany = SelectedCompany.EditCompany;

            SelectedCompany.EditCompany.CompanyDetails.Focus();

            SelectedCompany.ClearIsChanged();
            
            Validate();
        }

        /// <summary>
        /// Used when EditMode is switched off. selectPrevious is true, so an unsaved new company is
        /// removed and the selection moves to the previous company.
        /// </summary>
        private bool EndEditingCompanyWithValidation()
        {
            if(!ConfirmAndValidateChanges())
            {
                return false;
            }

            EndEditingCompanyWithoutValidation(false, true);
            ChangeSelectedGroup();
            RefreshCompanies();

            return true;
        }

        /// <summary>
        /// Takes the first non-null FirstCheckedGroup across the edited company's group trees and
        /// selects it in CompanyGroups. Nothing changes if none is found.
        /// </summary>
        private void ChangeSelectedGroup()
        {
            if(SelectedCompany == null)
            {
                return;
            }

            GroupViewModel<ICompanyGroup> checkedGroup = null;
            foreach(var cwGroup in this.SelectedCompany.EditCompany.CompanyGroups.Groups)
            {
                checkedGroup = cwGroup.FirstCheckedGroup();

                if(checkedGroup != null)
                {
                    break;
                }
            }

            if(checkedGroup != null)
            {
                CompanyGroups.SelectedGroup = checkedGroup;
            }
        }

        protected void DeleteCompany(CompanyBaseViewModel companyToBeDeleted)
        {
            DeleteCompany(companyToBeDeleted, true);
        }

        protected void DeleteCompany(CompanyBaseViewModel companyToBeDeleted, bool selectPrevious)
        {
            CompanyBaseViewModel newSelected = null;
            // The previous company is found before the deleted flag is set, while the deleted
            // company still passes the filter. The search is relative to SelectedCompany, not to
            // companyToBeDeleted.
            if(selectPrevious)
            {
                newSelected = this.FilteredCompanies.ToList().GetPrevious(SelectedCompany);
            }

            companyToBeDeleted.IsDeleted = true;
            // With selectPrevious false, the selection and notifications are left for the caller
            // to update.
            if(selectPrevious)
            {
                this.SetSelectedCompany(newSelected);
                this.RefreshCompanies();
            }
        }

        /// <summary>
        /// Stores the selection without the setter's end-edit checks or observer setup. Companies
        /// flagged IsNew are not persisted, because AddCompany creates them with a null company.
        /// </summary>
        private void SetSelectedCompany(CompanyBaseViewModel company)
        {
            this.selectedCompany = company;
            this.OnPropertyChanged(nameof(SelectedCompany));

            if(company != null && !company.EditCompany.IsNew)
            {
                SetPropertyValue(nameof(SelectedCompany), company.EditCompany.Company.CompanyId.ToString());
            }

            RefreshCommandsCanExecute();
        }

        /// <summary>
        /// Returns true when there are no changes, or when the user answers No and the changes are
        /// cancelled. Returns false on Cancel. On Yes it returns true only if validation passes,
        /// after which the company is saved.
        /// </summary>
        private bool ConfirmAndValidateChanges()
        {
            if(!this.SelectedCompanyIsChanged)
            {
                return true;
            }

            UserResult userResult = AskUserForConfirmation();
            if(userResult == UserResult.Cancel)
            {
                return false;
            }

            if(userResult == UserResult.No)
            {
                this.SelectedCompany.EditCompany.CancelEdit();
                this.SelectedCompany.IsChanged = false;
                return true;
            }

            if(ValidateEditedCompany())
            {
                this.SaveSelectedCompanyToDatabase();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Clean results pass straight through. Otherwise ShowValidationPrompt decides.
        /// </summary>
        private bool ValidateEditedCompany()
        {
            var validationResults = Validate();
            if(validationResults.Any(vr => vr.ErrorLevel != ErrorLevel.NoError))
            {
                if(!ShowValidationPrompt(validationResults))
                {
                    return false;
                }
            }

            return true;
        }

        protected bool FilterCompanies(object item)
        {
            // Deleted and hidden companies are excluded before any other test.
            var c = item as CompanyBaseViewModel;

            if(c.IsDeleted || !c.EditCompany.CompanyDetails.IsVisible)
            {
                return false;
            }
            var companyGroups = c.EditCompany.Company?.Groups;
            // Rejects only companies that belong to at least one group and to none in the selected
            // subtree. Companies with no groups stay visible under every group.
            if(SelectedGroup != null && companyGroups != null && companyGroups.Any() && !companyGroups.Any(g => this.subGroups.Contains(g.GroupBaseId)))
            {
                return false;
            }

            // An empty filter, or a company with an empty name, matches everything.
            if(string.IsNullOrEmpty(TextFilterString) || string.IsNullOrEmpty(c.Name))
            {
                return true;
            }

            // Case-insensitive substring search across name, Bulstat, contact name, primary city
            // and address text. For example, the filter "sof" matches City "Sofia".
            if(c.Name.IndexOf(this.TextFilterString, System.StringComparison.OrdinalIgnoreCase) >= 0 ||
               !string.IsNullOrEmpty(c.EditCompany.CompanyDetails.Bulstat) &&
               c.EditCompany.CompanyDetails.Bulstat.IndexOf(this.TextFilterString, System.StringComparison.OrdinalIgnoreCase) >= 0 ||
               !string.IsNullOrEmpty(c.EditCompany.CompanyDetails.ContactName) &&
               c.EditCompany.CompanyDetails.ContactName.IndexOf(this.TextFilterString, System.StringComparison.OrdinalIgnoreCase) >= 0 ||
               !string.IsNullOrEmpty(c.EditCompany.PrimaryAddress.City) &&
               c.EditCompany.PrimaryAddress.City.IndexOf(this.TextFilterString, System.StringComparison.OrdinalIgnoreCase) >= 0 ||
               !string.IsNullOrEmpty(c.EditCompany.PrimaryAddress.AddressText) &&
               c.EditCompany.PrimaryAddress.AddressText.IndexOf(this.TextFilterString, System.StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Clears the set, then adds the node and all its descendants. For example, group 1 with
        /// children 2 and 3, where 3 has child 4, gives {1, 2, 3, 4}.
        /// </summary>
        protected void FillHashSetWithSubGroups(ICompanyGroup node)
        {
            subGroups.Clear();
            if(node == null)
            {
                return;
            }
            subGroups.Add(node.GroupBaseId);
            this.FillHashSetWithSubGroups(node.Subgroups);
        }

        /// <summary>
        /// Each subgroup is cast to ICompanyGroup. Recursion depth follows the depth of the tree.
        /// </summary>
        private void FillHashSetWithSubGroups(IEnumerable<IGroupBase> subgroups)
        {
            if(subgroups == null || subgroups.Count() < 1)
            {
                return;
            }

            foreach(ICompanyGroup group in subgroups)
            {
                subGroups.Add(group.GroupBaseId);
                if(group.Subgroups == null || group.Subgroups.Count() < 1)
                {
                    continue;
                }

                this.FillHashSetWithSubGroups(group.Subgroups);
            }
        }

        private void ApplyFilter()
        {
            // Clearing the selection goes through the setter, so an open edit must be resolved
            // first. If it is not, the selection stays, but the list still refreshes.
            SelectedCompany = null;
            this.RefreshCompanies();
        }

        protected virtual void RefreshCompanies()
        {
            // Bindings re-read Companies and re-enumerate the filtered query; the collection
            // itself is not changed here.
            OnPropertyChanged("Companies");
            this.RefreshCommandsCanExecute();
            OnPropertyChanged("CountCompanies");
        }

        protected virtual void SaveChanges(object obj)
        {
            // The save runs only when the list has pending changes. Close is always attempted.
            if(IsChanged)
            {
                SaveChanges();
            }

            ExecuteClose(obj);
        }

        protected virtual void SaveChanges()
        {
            // Group changes are saved first. Each company is then deleted (if flagged deleted and
            // not new) or saved, its flag is cleared, and one final commit follows.
            this.CompanyGroups.SaveChanges();

            foreach(var company in Companies)
            {
                if(company.IsDeleted && !company.EditCompany.IsNew)
                {
                    ICompany companyToDelete = CompaniesDbService.GetContextCompany(company.EditCompany.Company);
                    CompaniesDbService.DeleteCompany(companyToDelete);
                }
                else
                {
                    company.Save(CompaniesDbService);
                }

                company.IsChanged = false;
            }
            SaveToDatabase();
        }

        protected virtual void SaveToDatabase()
        {
            CompaniesDbService.SaveChanges();
        }

        protected virtual void ExecuteClose(object parameter)
        {
        }

        protected virtual void MoveFocusAfterEndEdit()
        {
        }

        /// <summary>
        /// The next read of Companies reloads from the service through InitCompanies, creating new
        /// view models.
        /// </summary>
        protected void ReinitializeCompanies() => companiesList = null;

        /// <summary>
        /// Sets the field directly, bypassing the EditMode setter, so no confirmation or validation
        /// runs. Callers must close or save the edit session themselves.
        /// </summary>
        public virtual void EndEditMode()
        {
            editMode = false;
            OnPropertyChanged(nameof(EditMode));
            OnPropertyChanged("IsHiddenButton");
            Container.Resolve<IEventAggregator>().GetEvent<EndSavePartnerChangedEvent>().Publish(null);
            MoveFocusAfterEndEdit();
        }

        public void EndEditingCompanyWithoutValidation(bool cancelEdit, bool selectPrevious)
        {
            if(SelectedCompany == null)
            {
                return;
            }

            if (SelectedCompany.EditCompany == null)
            {
                return;
            }

            // A newly added company is removed, not closed. For existing ones, cancelEdit reverts
            // the edits and clears the change flag before EndEdit.
            if(SelectedCompany.EditCompany.IsNewlyAdded)
            {
                DeleteCompany(SelectedCompany, selectPrevious);
            }
            else
            {
                if(cancelEdit)
                {
                    SelectedCompany.EditCompany.CancelEdit();
                    SelectedCompany.IsChanged = false;
                }

                SelectedCompany.EditCompany.EndEdit();
            }

            EditCompany = null;
            ClearNotificationMessages();
        }

        /// <summary>
        /// Combines the selected company's results with the group tree's, so group errors also
        /// block saving when no company is selected.
        /// </summary>
        public virtual List<ValidationResult> Validate()
        {
            var validationRes = new List<ValidationResult>();
            if(SelectedCompany != null)
            {
                validationRes.AddRange(SelectedCompany.EditCompany.Validate());
            }
            validationRes.AddRange(this.CompanyGroups.Validate());

            return validationRes;
        }

        /// <summary>
        /// The base version only re-notifies CanEdit. Overrides can refresh further commands.
        /// </summary>
        public virtual void RefreshCommandsCanExecute()
        {
            OnPropertyChanged(nameof(CanEdit));
        }

        /// <summary>
        /// An exact, case-sensitive comparison of names. The company being checked is excluded by
        /// reference, and deleted ones are ignored.
        /// </summary>
        public bool CheckForNameDuplicates(EditCompanyBaseViewModel company)
        {
            return Companies.Any(c => !c.IsDeleted &&
                           string.Equals(c.Name, company.CompanyDetails.Name) &&
                           c.EditCompany != company);
        }

        public bool CheckForBulstatDuplicates(EditCompanyBaseViewModel company)
        {
            // Fifteen nines. An empty Bulstat or this value is never reported as a duplicate.
            var invalidBulstat = "9".PadLeft(15, '9');
            return Companies.Any(c => !c.IsDeleted && 
                                !string.IsNullOrEmpty(company.CompanyDetails.Bulstat) && 
                                company.CompanyDetails.Bulstat != invalidBulstat && 
                                string.Equals(c.EditCompany.CompanyDetails.Bulstat, company.CompanyDetails.Bulstat) && 
                                c.EditCompany != company);
        }
    }
}
