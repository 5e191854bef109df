/*
 * Adds a pick list of all available nomenclatures on top of the item list kept by
 * EditSimpleNomenclaturesViewModel. Nomenclatures is loaded lazily from
 * NomenclatureDbService.GetAll(), and SelectedNomenclature picks an entry from it.
 * AddNomenclatureCommand copies the picked entry's model into the item list, unless an equal item
 * is already there. When a NomenclaturesChangedEvent arrives or BeginEdit is called while
 * IsEditing is true, the pick list is rebuilt. The selection and the checked entries are carried
 * over to the rebuilt list by model equality through NomenclatureDbService.AreEqual.
 */
using Telbebex.Core.Events;
using Telbebex.Prism.Commands;
using Telbebex.Prism.Events;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telbebex.Core.Validation;
using Unity;

namespace Telbebex.Core.ViewModels.Nomenclatures
{
    /// <summary>
    /// Edit nomenclatures view model
    /// </summary>
    /// <typeparam name="TModel">Nomenclature type</typeparam>
    public abstract class EditNomenclaturesViewModel<TModel> : EditSimpleNomenclaturesViewModel<TModel>
        where TModel : class
    {
        private ObservableCollection<NomenclatureBaseViewModel<TModel>> nomenclatures;

        private NomenclatureBaseViewModel<TModel> selectedNomenclature;

        private DelegateCommand<object> addNomenclatureCommand;

        private DelegateCommand<object> editNomenclatureCommand;

        /// <summary>
        /// The subscription is made only when the container has an IEventAggregator registered;
        /// without one, the pick list is reloaded only through BeginEdit.
        /// </summary>
        protected EditNomenclaturesViewModel(IUnityContainer container, IEnumerable<TModel> sourceCollection)
            : base(container, sourceCollection)
        {
            if (this.Container.IsRegistered<IEventAggregator>())
            {
                this.Container.Resolve<IEventAggregator>().GetEvent<NomenclaturesChangedEvent<TModel>>().
                    Subscribe(this.OnNomenclaturesChangedEvent);
            }
        }

        /// <summary>
        /// Built on first read and cached; OnNomenclaturesChangedEvent clears the field so that the
        /// next read rebuilds it through InitNomenclatures.
        /// </summary>
        public ICollection<NomenclatureBaseViewModel<TModel>> Nomenclatures
        {
            get
            {
                if (this.nomenclatures == null)
                {
                    this.nomenclatures = new ObservableCollection<NomenclatureBaseViewModel<TModel>>();
                    this.InitNomenclatures(this.nomenclatures);
                }

                return this.nomenclatures;
            }
        }

        
        public NomenclatureBaseViewModel<TModel> SelectedNomenclature
        {
            get
            {
                return this.selectedNomenclature;
            }

            set
            {
                if (this.selectedNomenclature == value)
                {
                    return;
                }

                this.selectedNomenclature = value;
                this.OnPropertyChanged("SelectedNomenclature");
                // Refreshing here lets AddNomenclatureCommand re-check CanAddNomenclature against
                // the new selection.
                this.RefreshCommands();
            }
        }

        public DelegateCommand<object> AddNomenclatureCommand
        {
            get
            {
                if (this.addNomenclatureCommand == null)
                {
                    this.addNomenclatureCommand = new DelegateCommand<object>(
                          this.AddNomenclature,
                          this.CanAddNomenclature);
                }

                return this.addNomenclatureCommand;
            }
        }

        public DelegateCommand<object> EditNomenclatureCommand
        {
            get
            {
                if (this.editNomenclatureCommand == null)
                {
                    // No CanExecute is given, so the command is always enabled, and the model
                    // returned by EditNomenclature is discarded.
                    this.editNomenclatureCommand = new DelegateCommand<object>(o => this.EditNomenclature());
                }

                return this.editNomenclatureCommand;
            }
        }

        protected virtual void InitNomenclatures(ICollection<NomenclatureBaseViewModel<TModel>> nomenclaturesList)
        {
            foreach (var group in this.NomenclatureDbService.GetAll())
            {
                nomenclaturesList.Add(this.CreateNomenclature(group));
            }
        }

        public void OnNomenclaturesChangedEvent(object sender)
        {
            if (!this.IsEditing)
            {
                return;
            }

            // The selected model is captured before the list is discarded, so it can be matched
            // against the rebuilt entries.
            var nomenclature = this.SelectedNomenclature == null ? null : this.selectedNomenclature.NomenclatureModel;
            IEnumerable<TModel> selectedCollection = null;

            if (this.IsChecklist)
            {
                // The query is deferred but already bound to the current list instance, so it
                // still reads those entries' IsChecked after the field is cleared below.
                selectedCollection = this.Nomenclatures.Where(n => n.IsChecked).Select(n => n.NomenclatureModel);
            }

            // Both the service reference and the cached list are dropped; the next read of
            // Nomenclatures rebuilds the list from NomenclatureDbService.GetAll().
            this.NomenclatureDbService = null;
            this.nomenclatures = null;
            this.OnPropertyChanged("Nomenclatures");

            if (nomenclature != null)
            {
                // Reselects the rebuilt entry equal to the old selection, or else the first entry,
                // or null if the list is empty; if the selected model is gone from the store, the
                // selection falls to the first remaining entry.
                this.SelectedNomenclature = this.Nomenclatures.Any(n => this.NomenclatureDbService.AreEqual(n.NomenclatureModel, nomenclature))
                                                ? this.Nomenclatures.First(n => this.NomenclatureDbService.AreEqual(n.NomenclatureModel, nomenclature))
                                                : this.Nomenclatures.FirstOrDefault();
            }

            // Each rebuilt entry is checked only when an equal model was checked before; if
            // nothing was checked, this loop does not touch the new entries.
            if (this.IsChecklist && (selectedCollection != null) && (selectedCollection.Count() != 0))
            {
                foreach (var tmpNomenclature in this.Nomenclatures)
                {
                    tmpNomenclature.IsChecked = selectedCollection.FirstOrDefault(
                        chn => this.NomenclatureDbService.AreEqual(tmpNomenclature.NomenclatureModel, chn)) != null;
                }
            }
        }

        protected override void RefreshCommands()
        {
            base.RefreshCommands();
            this.AddNomenclatureCommand.RaiseCanExecuteChanged();
        }

        public virtual void AddNomenclature(object o)
        {
            // Relies on CanAddNomenclature having ensured a selection; a new view model is
            // created, so the item list does not share the pick-list entry.
            var nomenclature = this.CreateNomenclature(this.SelectedNomenclature.NomenclatureModel);
            this.AddItemNomenclature(nomenclature);
        }

        public virtual bool CanAddNomenclature(object o)
        {
            // Only non-deleted items are compared, so a model that was added and then deleted can
            // be added again.
            return (this.SelectedNomenclature != null) &&
                this.ItemNomenclatures.All(at => !this.NomenclatureDbService.AreEqual(at.NomenclatureModel, this.SelectedNomenclature.NomenclatureModel));
        }

        public void BeginEdit()
        {
            // Does nothing unless IsEditing is true, because the handler returns early otherwise.
            this.OnNomenclaturesChangedEvent(null);
        }

        public virtual List<ValidationResult> Validate()
        {
            return new List<ValidationResult>();
        }

        /// <summary>
        /// Matches by model rather than by instance, so an item-list view model can set the check
        /// of its counterpart in the pick list; does nothing when no entry matches.
        /// </summary>
        public void SetIsCheckedNomenclature(NomenclatureBaseViewModel<TModel> itemNomenclature, bool value)
        {
            var nomenclature =
              this.Nomenclatures.FirstOrDefault(
                  n => this.NomenclatureDbService.AreEqual(n.NomenclatureModel, itemNomenclature.NomenclatureModel));
            if (nomenclature != null)
            {
                nomenclature.IsChecked = value;
            }
        }
    }
}
