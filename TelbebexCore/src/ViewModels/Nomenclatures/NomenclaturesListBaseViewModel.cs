using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telbebex.Core.Common;
using Telbebex.Core.Events;
using Unity;
using Telbebex.Core.Helpers;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.Services;
using Telbebex.Core.Validation;
using Telbebex.Prism.Commands;
using Telbebex.Prism.Events;

namespace Telbebex.Core.ViewModels.Nomenclatures
{
    /// <summary>
    /// Base list view model for all nomenclatures.
    /// </summary>
    /// <typeparam name="TModel">The type of model for the nomenclature.</typeparam>
    public abstract class NomenclaturesListBaseViewModel<TModel> : BaseViewModel
       where TModel : class
    {
        /// <summary>
        /// Created and filled on first read of Nomenclatures; stays null until then, so nothing
        /// loads from the service before the list is bound.
        /// </summary>
        private ObservableCollection<NomenclatureBaseViewModel<TModel>> nomenclatures = null;
        private NomenclatureBaseViewModel<TModel> selectedNomenclature;
        private string textFilterString = string.Empty;
        private bool editMode = false;
        private NomenclatureBaseViewModel<TModel> editNomenclature = null;

        private DelegateCommand<object> saveSelectedNomenclatureCommand;
        private DelegateCommand<object> saveCommand;

        #region Constructors

        /// <summary>
        /// The container is used later to resolve the users service and, when registered, the event
        /// aggregator.
        /// </summary>
        protected NomenclaturesListBaseViewModel(IUnityContainer container)
        {
            Container = container;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// On first read the service is queried through InitNomenclatures; after that the same
        /// collection instance is returned, and saving clears and refills it in place rather than
        /// replacing it.
        /// </summary>
        public IList<NomenclatureBaseViewModel<TModel>> Nomenclatures
        {
            get
            {
                if (nomenclatures == null)
                {
                    nomenclatures = new ObservableCollection<NomenclatureBaseViewModel<TModel>>();
                    InitNomenclatures(nomenclatures);
                }

                return nomenclatures;
            }
        }

        /// <summary>
        /// Gets the nomenclatures with applyed filter conditions.
        /// </summary>
        public virtual IEnumerable<NomenclatureBaseViewModel<TModel>> FilteredNomenclatures
        {
            get
            {
                // The query is deferred, so each enumeration re-runs FilterNomenclature against
                // the current list; NomenclaturesCount enumerates it again on every read.
                return Nomenclatures.Where(n => FilterNomenclature(n));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the user is filtering the nomenclatures.
        /// </summary>
        public string TextFilterString
        {
            get
            {
                return textFilterString;
            }

            set
            {
                if (textFilterString != value)
                {
                    textFilterString = value;
                    OnPropertyChanged(nameof(TextFilterString));
                    // Selection is cleared because the selected item may no longer pass the new
                    // filter.
                    SelectedNomenclature = null;
                    RefreshNomenclatures();
                }
            }
        }

        /// <summary>
        /// Gets the number of nomenclatures.
        /// </summary>
        public int NomenclaturesCount => FilteredNomenclatures.Count();

        /// <summary>
        /// Gets or sets the selected nomenclature.
        /// </summary>
        public NomenclatureBaseViewModel<TModel> SelectedNomenclature
        {
            get
            {
                return selectedNomenclature;
            }

            set
            {
                if (selectedNomenclature == value)
                {
                    return;
                }

                selectedNomenclature = value;
                OnPropertyChanged(nameof(SelectedNomenclature));
                RefreshCommandsCanExecute();
            }
        }

        /// <summary>
        /// Auditors always read false here whatever the stored flag holds, which keeps every edit
        /// path closed to them.
        /// </summary>
        public bool EditMode
        {
            get 
            {
                if (Container.Resolve<IUsersService>().CheckIfUserIsAuditor())
                {
                    return false;
                }

                return editMode; 
            }
            
            set 
            { 
                if (value == editMode)
                {
                    return;
                }

                // Edit mode cannot be switched in either direction while nothing is selected; the
                // request is ignored silently.
                if (SelectedNomenclature == null)
                {
                    return;
                }

                // The field is set before the start/end work so that code run from there already
                // sees the new state.
                editMode = value;

                if (editMode)
                {
                    StartEditingNomenclature();
                }
                else
                {
                    if (!EndEditingNomenclatureWithValidation())
                    {
                        // When the user cancels or validation fails, the flag is put back to true
                        // so the editor stays open; EditMode is still raised so a bound toggle
                        // snaps back.
                        editMode = true;
                    }
                }

                OnPropertyChanged(nameof(EditMode));
                RefreshCommandsCanExecute();
            }
        }

        /// <summary>
        /// Gets or sets the selected and edited nomenclature.
        /// </summary>
        public NomenclatureBaseViewModel<TModel> EditNomenclature
        {
            get
            {
                return editNomenclature;
            }

            set
            {
                if (editNomenclature == value)
                {
                    return;
                }

                editNomenclature = value;
                OnPropertyChanged(nameof(EditNomenclature));
            }
        }

        /// <summary>
        /// Gets a value indicating wheter the selected nomenclature is changed.
        /// </summary>
        public bool SelectedNomenclatureIsChanged => SelectedNomenclature != null && SelectedNomenclature.IsChanged;

        public DelegateCommand<object> SaveCommand
        {
            get
            {
                if (saveCommand == null)
                {
                    saveCommand = new DelegateCommand<object>(SaveChanges);
                }
                return saveCommand;
            }
        }

        public DelegateCommand<object> SaveSelectedNomenclatureCommand
        {
            get
            {
                if (saveSelectedNomenclatureCommand == null)
                {
                    saveSelectedNomenclatureCommand = new DelegateCommand<object>(
                        SaveSelectedNomenclatureToDatabase, CanSaveSelectedNomenclatureToDatabase);
                }
                return saveSelectedNomenclatureCommand;
            }
        }

        #endregion   

        /// <summary>
        /// Refreshes the nomenclatures displayed to the user.
        /// </summary>
        protected virtual void RefreshNomenclatures()
        {
            OnPropertyChanged(nameof(Nomenclatures));
            RefreshCommandsCanExecute();
            OnPropertyChanged(nameof(NomenclaturesCount));
        }

        /// <summary>
        /// Compares an object with the filter text.
        /// </summary>
        /// <param name="item">Object to be filtered.</param>
        /// <returns><c>true</c> if the nomenclature should be displayed, otherwise - <c>false</c>.</returns>
        protected virtual bool FilterNomenclature(object item)
        {
            var nomenclature = item as NomenclatureBaseViewModel<TModel>;

            // Only soft-deleted items are hidden here; a non-matching item type gives a null and
            // throws, so overrides must keep the item type.
            return !nomenclature.IsDeleted;
        }

        /// <summary>
        /// Checks any confirmation to pass and validation to succeed in order to stop editing the nomenclature.
        /// If a check's result is <c>false</c> the process stops and <c>false</c> is returned.
        /// </summary>
        /// <returns><c>true</c> if method succceeded to the end, otherwise - <c>false</c>.</returns>
        private bool EndEditingNomenclatureWithValidation()
        {
            if (!ConfirmAndValidateChanges())
            {
                return false;
            }

            // Passing false keeps the edits, since they were either saved or reverted by
            // ConfirmAndValidateChanges.
            EndEditingNomenclatureWithoutValidation(false);

            return true;
        }

        /// <summary>
        /// Checks any confirmation to pass or validation to succeed in order to change view to non-edit mode.
        /// Checks for confirmation and validation only if changes were made in nomenclature edit mode.
        /// </summary>
        /// <returns><c>true</c> if no changes were made or all valitation results are valid,
        /// otherwise - <c>false</c>.</returns>
        private bool ConfirmAndValidateChanges()
        {
            // no changes were made to the selected nomenclature
            if (!SelectedNomenclatureIsChanged)
            {
                return true;
            }

            // changes were made, we ask the user for confirmation about the changes
            var userResult = AskUserForConfirmation();

            // user pressed cancel. Stop the process. 
            if (userResult == UserResult.Cancel)
            {
                return false;
            }
            // dont save the changes. Continue the process 
            else if (userResult == UserResult.No)
            {
                // Both lines are needed: CancelEdit restores the remembered values, then IsChanged
                // is cleared so the reverted item is not picked up by a later save.
                SelectedNomenclature.CancelEdit();
                SelectedNomenclature.IsChanged = false;
                return true;
            }
            // continue the process only if validation is succesfull
            else
            {
                // continue the process
                if (ValidateEditedNomenclature())
                {
                    // A Yes answer with passing validation saves at once, which also reloads the
                    // whole list from the service.
                    SaveSelectedNomenclatureToDatabase();
                    return true;
                }
                // or start the process again
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Deletes nomenclature from the collection of items.
        /// </summary>
        private void DeleteNomenclature(NomenclatureBaseViewModel<TModel> nomenclatureBaseViewModel)
        {
            // The neighbour to select is taken before the flag is set, while the item is still in
            // the filtered list; GetPrevious works on a snapshot copy.
            var selectedIndex = FilteredNomenclatures.ToList().GetPrevious(SelectedNomenclature);
            // This only marks the item; it stays in Nomenclatures so SaveChanges can skip it and
            // the filter can hide it.
            nomenclatureBaseViewModel.IsDeleted = true;
            SelectedNomenclature = selectedIndex;
            RefreshNomenclatures();
        }

        /// <summary>
        /// Toggles all the properties to their states when the editor is opened.
        /// </summary>
        protected virtual void StartEditingNomenclature()
        {
            // EditNomenclature and SelectedNomenclature point to the same instance while editing.
            EditNomenclature = SelectedNomenclature;
            SelectedNomenclature.BeginEdit();
            EditNomenclature.SetIsValid();
            // The result is discarded; the call runs validation once as the editor opens.
            Validate();
        }

        /// <summary>
        /// Clears the messages that will be shown when the user is on uneditable state.
        /// </summary>
        protected virtual void ClearNotificationMessages()
        {
        }

        /// <summary>
        /// Ask the user if they wish to save or discard the changes in the nomenclature.
        /// </summary>
        /// <returns><see cref="UserResult"/> depending on whether the user chose save,
        /// continue without save or not to confim.
        /// </returns>
        protected virtual UserResult AskUserForConfirmation()
        {
            // The base answers Yes, so without an override changes are always validated and saved
            // without asking.
            return UserResult.Yes;
        }

        /// <summary>
        /// Validates the selected nomenclature.
        /// </summary>
        /// <returns><c>true</c> if the nomenclature is with valid values, otherwise, <c>false</c>.</returns>
        private bool ValidateEditedNomenclature()
        {
            var validationRes = Validate();

            // Check for validation errors with a non-zero error level.
            if (validationRes.Any(vr => vr.ErrorLevel != 0))
            {
                if (!ShowValidationPrompt(validationRes))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Show's the user validation results dialog.
        /// </summary>
        /// <param name="validationRes">List of validation results.</param>
        protected virtual bool ShowValidationPrompt(List<ValidationResult> validationRes)
        {
            // The base lets warnings through and blocks only when some result is Critical.
            return validationRes.All(vr => vr.ErrorLevel != ErrorLevel.Critical);
        }

        #region CRUD operations

        /// <summary>
        /// Adds a new nomenclature.
        /// </summary>
        protected void AddNomenclature()
        {
            // CanAddNomenclature has side effects: with an open edit it validates, saves and
            // closes the current item first.
            if (!CanAddNomenclature())
            {
                return;
            }

            // default(TModel) is null for this reference-type constraint, so the view model is
            // built without a model.
            var newNomenclature = CreateNomenclatureViewModel(default(TModel));
            newNomenclature.IsNewlyAdded = true;
            SelectedNomenclature = newNomenclature;

            // If already editing, the setter would ignore true, so the editor is restarted
            // directly for the new item.
            if (this.EditMode)
            {
                StartEditingNomenclature();
            }
            else
            {
                this.EditMode = true;
            }

            RefreshCommandsCanExecute();
            // Raised here as well because RefreshCommandsCanExecute is empty in the base and does
            // not refresh this command.
            SaveSelectedNomenclatureCommand.RaiseCanExecuteChanged();
        }

        protected bool CanAddNomenclature()
        {
            // Nothing is being edited, so a new item can be added without saving anything.
            if (SelectedNomenclature == null || !EditMode)
            {
                return true;
            }

            if (!ValidateEditedNomenclature())
            {
                return false;
            }

            SaveSelectedNomenclatureToDatabase();

            // The save reloads the list, so this may call EndEdit on an instance no longer in
            // Nomenclatures.
            if (SelectedNomenclature != null)
            {
                SelectedNomenclature.EndEdit();
            }

            OnPropertyChanged(nameof(NomenclaturesCount));
            ClearNotificationMessages();
            return true;
        }

        protected void DeleteSelectedNomenclaure(NomenclatureBaseViewModel<TModel> nomenclatureBaseViewModel)
        {
            if (!CanDeleteSelectedNomenclature(nomenclatureBaseViewModel))
            {
                return;
            }

            DeleteNomenclature(nomenclatureBaseViewModel);
            // The delete is only marked in memory; IsChanged tells SaveChanges to write to the
            // database later.
            IsChanged = true;
        }

        protected void DeleteSelectedNomenclaureFromDatabase(NomenclatureBaseViewModel<TModel> nomenclatureBaseViewModel)
        {
            if (!CanDeleteSelectedNomenclature(nomenclatureBaseViewModel))
            {
                return;
            }

            // delete
            DeleteNomenclature(nomenclatureBaseViewModel);
            // The model is removed through the service and committed immediately, so the
            // list-level flag is cleared afterwards.
            NomenclatureService.Delete(nomenclatureBaseViewModel.NomenclatureModel);
            SaveToDatabase();
            Nomenclatures.Remove(nomenclatureBaseViewModel);

            IsChanged = false;
        }

        /// <summary>
        /// When overriden in a derived class, indicates whether selected nomenclature can be deleted.
        /// </summary>		
        protected virtual bool CanDeleteSelectedNomenclature(NomenclatureBaseViewModel<TModel> nomenclatureBaseViewModel)
        {
            return true;
        }

        protected bool CanDeleteNomenclature()
        {
            // Deletion is blocked for auditors, while editing, with no selection, or for read-only
            // items.
            return !Container.Resolve<IUsersService>().CheckIfUserIsAuditor() && SelectedNomenclature != null && !EditMode && !SelectedNomenclature.IsReadOnly;
        }

        protected virtual bool CanEditNomenclature()
        {
            return SelectedNomenclature != null;
        }
        #endregion

        protected virtual void MoveFocusAfterEndEdit()
        {
            return;
        }

        /// <summary>
        /// Validates the object values.
        /// </summary>
        /// <returns>List of validation results.</returns>
        public virtual List<ValidationResult> Validate()
        {
            var validationResults = new List<ValidationResult>();

            if (SelectedNomenclature != null)
            {
                validationResults.AddRange(SelectedNomenclature.Validate());
            }

            return validationResults;
        }

        public virtual void RefreshCommandsCanExecute()
        {
        }

        /// <summary>
        /// Command handler: validates, adds a new item to the list when missing, saves, then leaves
        /// edit mode.
        /// </summary>
        public virtual void SaveSelectedNomenclatureToDatabase(object obj)
        {
            if (SelectedNomenclature == null || !ValidateEditedNomenclature())
            {
                return;
            }

           // A newly added item is not in the list yet, so it is added before saving.
           if (!Nomenclatures.Contains(SelectedNomenclature))
           {
               Nomenclatures.Add(SelectedNomenclature);
           }

            SaveSelectedNomenclatureToDatabase();

            if (SelectedNomenclature != null)
            {
                SelectedNomenclature.EndEdit();
            }

            EndEditMode();

            // Cleared after EndEditMode because that path bypasses the EditMode setter and its
            // end-editing logic.
            EditNomenclature = null;

            RefreshCommandsCanExecute();

            OnPropertyChanged(nameof(NomenclaturesCount));
            ClearNotificationMessages();
        }

        /// <summary>
        /// The parameter is ignored; only the auditor check decides.
        /// </summary>
        public virtual bool CanSaveSelectedNomenclatureToDatabase(object obj)
        {
            if (Container.Resolve<IUsersService>().CheckIfUserIsAuditor())
            {
                return false;
            }

            return true;
        }

        private void SaveSelectedNomenclatureToDatabase()
        {
            // The list is rebuilt after the commit, so every item view model is replaced and
            // earlier references to items go stale.
            SelectedNomenclature.SaveChanges(NomenclatureService);
            SaveToDatabase();
            Nomenclatures.Clear();
            InitNomenclatures(Nomenclatures);
        }

        /// <summary>
        /// Writes the field directly so no confirmation or validation runs; callers must have saved
        /// or reverted first.
        /// </summary>
        public void EndEditMode()
        {
            this.editMode = false;
            OnPropertyChanged(nameof(EditMode));
            MoveFocusAfterEndEdit();
        }

        /// <summary>
        /// Ends editing without nomenclature validation.
        /// </summary>
        /// <param name="cancelEdit">If <c>true</c> make a reset of all editions made to nomenclature.</param>
        public void EndEditingNomenclatureWithoutValidation(bool cancelEdit)
        {
            // A newly added item was never saved, so ending its edit discards it by marking it
            // deleted.
            if (SelectedNomenclature.IsNewlyAdded)
            {
                DeleteNomenclature(SelectedNomenclature);
            }
            else
            {
                if (cancelEdit)
                {
                    SelectedNomenclature.CancelEdit();
                }

                SelectedNomenclature.EndEdit();
            }

            EditNomenclature = null;
            ClearNotificationMessages();
        }

        /// <summary>
        /// Saves all the changes in database for all the nomenclatures from the list.
        /// </summary>
        public virtual void SaveChanges(object obj)
        {
            if (IsChanged)
            {
                // Items marked deleted in memory are removed through the service; changed items
                // are saved.
                foreach (var nomenclatureBaseVM in Nomenclatures.Where(n => n.IsDeleted || n.IsChanged))
                {
                    if (nomenclatureBaseVM.IsDeleted)
                    {
                        NomenclatureService.Delete(nomenclatureBaseVM.NomenclatureModel);
                    }
                    else
                    {
                        nomenclatureBaseVM.SaveChanges(NomenclatureService);
                    }
                }

                SaveToDatabase();
            }

            // The close always runs, even when nothing changed.
            ExecuteClose(obj);
        }

        /// <summary>
        /// When overriden in derived just saves the changes to database.
        /// </summary>
        protected virtual void SaveToDatabase()
        {
            NomenclatureService.SaveChanges();
            // The change event is published only when an aggregator is registered, with a null
            // payload, so listeners must reload rather than read data from it.
            if (Container.IsRegistered<IEventAggregator>())
            {
                var eventAggregator = Container.Resolve<IEventAggregator>();
                eventAggregator.GetEvent<NomenclaturesChangedEvent<TModel>>().Publish(null);
            }
        }

        /// <summary>
        /// Closes the window or screen that contains the page.
        /// </summary>
        /// <param name="parameter">Window or screen instance.</param>
        protected virtual void ExecuteClose(object parameter)
        {
        }

        /// <summary>
        /// When overriden in derived gets nomenclature fom database and initialise the nomenclatures list.
        /// </summary>
        protected virtual void InitNomenclatures(ICollection<NomenclatureBaseViewModel<TModel>> nomenclaturesList)
        {
            foreach (var nomenclature in NomenclatureService.GetAll())
            {
                nomenclaturesList.Add(CreateNomenclatureViewModel(nomenclature));
            }
        }

        /// <summary>
        /// Creates the viewmodel for new nomenclature item.
        /// </summary>
        /// <returns>Viewmodel for nomenclature.</returns>
        protected abstract NomenclatureBaseViewModel<TModel> CreateNomenclatureViewModel(TModel nomenclature);

        /// <summary>
        /// Gets the nomenclature service used to retrieve data from database instance.
        /// </summary>
        /// <value>The nomenclature service.</value>
        protected abstract INomenclatureService<TModel> NomenclatureService { get; }
    }
}
