/*
 * Manages the branch list of a company being edited in the same way as the bank account editor.
 * Branches are wrapped lazily from the source, and deletion marks them and hides them from
 * Branches. Save writes the remaining branches and keeps the caller's collection in step.
 * CreateNewBranchCommand adds a branch view model with no model and selects it. Whether the
 * company is new is read from the shared ICompaniesHelper, which is also notified on additions.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.UI;
using Telbebex.Core.Validation;
using Telbebex.Prism.Commands;
using Unity;

namespace Telbebex.Core.ViewModels
{
    /// <summary>
    /// Base class for ViewModel of Edit branches
    /// </summary>
    public class EditBranchesBaseViewModel : BaseViewModel
    {
        /// <summary>
        /// Source of branch models, read only when InternalBranches is first built; a null source
        /// gives an empty list.
        /// </summary>
        private IEnumerable<IBranch> branchesSource;
        private ObservableCollection<BranchBaseViewModel> branches;
        private BranchBaseViewModel selectedBranch;

        private DelegateCommand<object> deleteBranchCommand;
        private DelegateCommand<object> createNewBranchCommand;

        public EditBranchesBaseViewModel(IUnityContainer container, IEnumerable<IBranch> branchesSource, ICompaniesHelper companiesHelper)
        {
            Container = container;
            this.branchesSource = branchesSource;
            CompaniesHelper = companiesHelper;
        }

        public bool IsNew
        {
            get
            {
                return CompaniesHelper.IsNew;
            }
        }

        #region Branches

        internal ObservableCollection<BranchBaseViewModel> InternalBranches
        {
            get
            {
                if(branches == null)
                {
                    if(branchesSource != null)
                    {
                        // Unlike the bank account list, no branch is selected when the list is
                        // built.
                        branches = new ObservableCollection<BranchBaseViewModel>(branchesSource.Select(br => CreateBranch(br)));
                    }
                    else
                    {
                        branches = new ObservableCollection<BranchBaseViewModel>();
                    }
                }
                return branches;
            }           
        }

        public IEnumerable<BranchBaseViewModel> Branches
        {
            get
            {
                // Hides soft-deleted branches; re-evaluated on each enumeration, so it reflects
                // IsDeleted changes immediately.
                return InternalBranches.Where(b => !b.IsDeleted);
            }
        }
        /// <summary>
        /// Gets or sets the selected Branch
        /// </summary>
        public BranchBaseViewModel SelectedBranch
        {
            get
            {
                return selectedBranch;
            }
            set
            {
                if (selectedBranch == value)
                {
                    return;
                }
                selectedBranch = value;
                // Notifies first, then lets SelectedBranchChanged refresh the delete command.
                OnPropertyChanged("SelectedBranch");
                SelectedBranchChanged(selectedBranch);
            }
        }

        protected ICompaniesHelper CompaniesHelper { get; private set; }

        public DelegateCommand<object> DeleteBranchCommand
        {
            get
            {
                if (deleteBranchCommand == null)
                {
                    // Can run only while a branch is selected; it soft-deletes that branch.
                    deleteBranchCommand = new DelegateCommand<object>((arg) =>
                    {
                        RemoveBranch(SelectedBranch);
                    }, (o) => SelectedBranch != null);
                }
                return deleteBranchCommand;
            }
        }

        public DelegateCommand<object> CreateNewBranchCommand
        {
            get
            {
                if (createNewBranchCommand == null)
                {
                    createNewBranchCommand = new DelegateCommand<object>(CreateNewBranch);
                }
                return createNewBranchCommand;
            }
        }

        private void CreateNewBranch(object o)
        {
            // The new view model has a null model, so it reports IsNew and IsPrimary as true until
            // it is saved.
            var model = CreateBranch(null);
            AddBranch(model);
            SelectedBranch = model;
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if(disposing)
            {
                // Branch view models are disposed only if the list was ever built.
                if(branches != null)
                {
                    foreach (var br in branches)
                    {
                        br.Dispose();
                    }
                }
            }
        }

        #region Handle IViewModel methods

        #region UI

        private void RefreshCommands()
        {
            DeleteBranchCommand.RaiseCanExecuteChanged();
        }
        /// <summary>
        /// Handles the event when the selected branch is changed
        /// </summary>
        /// <param name="newSelectedBranch">New selected branch</param>
        protected virtual void SelectedBranchChanged(BranchBaseViewModel newSelectedBranch)
        {
            RefreshCommands();
        }
        #endregion

        #endregion

        #region Add/remove elements

        /// <summary>
        /// Adds a new branch
        /// </summary>
        /// <param name="branch">Branch to add</param>
        public void AddBranch(BranchBaseViewModel branch)
        {
            InternalBranches.Add(branch);

            OnPropertyChanged("Branches", true);

            // Also marks the company changed on the shared helper.
            CompaniesHelper.SetIsChanged();
        }

        /// <summary>
        /// Removes a branch
        /// </summary>
        /// <param name="branch">Branch to remove</param>
        public void RemoveBranch(BranchBaseViewModel branch)
        {
            // The branch stays in InternalBranches so that Save can later remove its model from
            // the source collection.
            branch.IsDeleted = true;
            OnPropertyChanged("Branches", true);
        }

        /// <summary>
        /// Removes the specified branch from list (after it has been successfully deleted from database)
        /// </summary>
        /// <param name="viewModels">The branches to remove</param>
        public void DeleteBrancehsFromList(IEnumerable<BranchBaseViewModel> viewModels)
        {
            // Takes a snapshot first, so a query over InternalBranches can be passed without
            // breaking enumeration while items are removed. Each view model is disposed before
            // removal, and the selection is then cleared.
            foreach (var model in viewModels.ToList())
            {
                model.Dispose();
                InternalBranches.Remove(model);
            }
            SelectedBranch = null;
        }

        #endregion

        #region Save

        public virtual void Save(ICollection<IBranch> sourceCollection, IDataModelService service)
        {
            // A new company always saves; otherwise this list's IsChanged must be set.
            if (!IsNew && !IsChanged)
            {
                return;
            }

            foreach (var branch in Branches)
            {
                bool isNew = branch.IsNew;
                // Uses the one-argument BranchBaseViewModel.Save, so the empty-name skip of the
                // collection overload does not apply. A new branch therefore always gets a model,
                // which is then added.
                branch.Save(service);
                if (isNew)
                {
                    sourceCollection.Add(branch.Branch);
                }
            }

            // Only branches that had a saved model are removed from the collection; new branches
            // deleted before saving are simply dropped.
            foreach (var item in InternalBranches.Where(b => b.IsDeleted && !b.IsNew))
            {
                sourceCollection.Remove(item.Branch);
            }
        }

        /// <summary>
        /// Creates a new <see cref="BranchBaseViewModel"/> for the branch
        /// </summary>
        /// <param name="branch">Model to use for the new view model</param>
        /// <returns><see cref="BranchBaseViewModel"/> with entity's model being the given branch</returns>
        protected virtual BranchBaseViewModel CreateBranch(IBranch branch)
        {
            // Override to supply a derived branch view model; a null model stands for a new
            // branch.
            return new BranchBaseViewModel(Container, branch);
        }
        #endregion

        #region Validation

        /// <summary>
        /// Validates this entity
        /// </summary>
        public List<ValidationResult> Validate()
        {
            // Concatenates the results of each visible branch, including that branch's address
            // checks.
            List<ValidationResult> results = new List<ValidationResult>();
            foreach (var item in Branches)
            {
                if(!item.IsDeleted)
                {
                    results.AddRange(item.Validate());
                }
            }
            return results;
        }

        #endregion
    }
}
