/*
 * Holds the editable list of nomenclature items built from the source model collection, and writes
 * changes back to a model collection in SaveChanges. Items are not removed from the internal list
 * while editing: deleting marks them IsDeleted, and ItemNomenclatures filters them out.
 * SaveChanges uses that flag to remove their models from the target collection. Derived classes
 * supply CreateNomenclature and the NomenclatureDbService used for model equality. They can also
 * override hooks for default items, messages and picking a model in EditNomenclature.
 * RefreshItemNomenclatures drops the cached list so that the next read rebuilds it from the
 * source.
 */
using Telbebex.Prism.Commands;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.Services;
using Unity;

namespace Telbebex.Core.ViewModels.Nomenclatures
{
    public abstract class EditSimpleNomenclaturesViewModel<TModel> : BaseViewModel
        where TModel : class
    {
        /// <summary>
        /// The item list is built from these models; the field is replaced by SaveChanges and
        /// RefreshItemNomenclatures and read by GetIsChecked.
        /// </summary>
        private IEnumerable<TModel> sourceCollection;

        private ObservableCollection<NomenclatureBaseViewModel<TModel>> internalItemNomenclatures;

        private NomenclatureBaseViewModel<TModel> selectedItemNomenclature;

        private DelegateCommand<object> deleteNomenclatureCommand;

        private DelegateCommand<object> selectNomenclatureCommand;

        public abstract string NomenclatureName { get; }

        public abstract bool IsEditing { get; }

        /// <summary>
        /// Supplies AreEqual, the equality used for the duplicate checks and lookups in this class.
        /// </summary>
        protected abstract INomenclatureService<TModel> NomenclatureDbService { get; set; }

        protected EditSimpleNomenclaturesViewModel(IUnityContainer container, IEnumerable<TModel> sourceCollection)
        {
            this.Container = container;
            this.sourceCollection = sourceCollection;
        }

        public bool IsChecklist { get; protected set; }

        public abstract NomenclatureBaseViewModel<TModel> CreateNomenclature(TModel nomenclature);

        internal ObservableCollection<NomenclatureBaseViewModel<TModel>> InternalItemNomenclatures
        {
            get
            {
                if (this.internalItemNomenclatures == null)
                {
                    // A null or empty source yields an empty list that InitDefaultValues may seed;
                    // otherwise each source model is wrapped by CreateNomenclature.
                    if ((this.sourceCollection != null) && (this.sourceCollection.Count() != 0))
                    {
                        this.internalItemNomenclatures =
                            new ObservableCollection<NomenclatureBaseViewModel<TModel>>(this.sourceCollection.
                                Select(m => this.CreateNomenclature(m)));
                    }
                    else
                    {
                        this.internalItemNomenclatures = new ObservableCollection<NomenclatureBaseViewModel<TModel>>();
                        this.InitDefaultValues(this.internalItemNomenclatures);
                    }

                    // Called once per build, after either branch, so overrides see the finished
                    // initial contents.
                    this.ItemNomenclaturesInitialized(this.internalItemNomenclatures);
                }

                return this.internalItemNomenclatures;
            }
        }

        public IEnumerable<NomenclatureBaseViewModel<TModel>> ItemNomenclatures
        {
            get
            {
                // Re-evaluated on every enumeration, so a change to IsDeleted shows up without
                // rebuilding the list.
                return this.InternalItemNomenclatures.Where(n => !n.IsDeleted);
            }
        }


        public NomenclatureBaseViewModel<TModel> SelectedItemNomenclature
        {
            get
            {
                return this.selectedItemNomenclature;
            }

            set
            {
                if (this.selectedItemNomenclature == value)
                {
                    return;
                }

                this.selectedItemNomenclature = value;
                this.OnPropertyChanged("SelectedItemNomenclature");
                // Lets DeleteNomenclatureCommand re-check CanDeleteNomenclature for the new
                // selection.
                this.RefreshCommands();
            }
        }

        public DelegateCommand<object> DeleteNomenclatureCommand
        {
            get
            {
                if (this.deleteNomenclatureCommand == null)
                {
                    this.deleteNomenclatureCommand = new DelegateCommand<object>(this.DeleteNomenclature, this.CanDeleteNomenclature);
                }

                return this.deleteNomenclatureCommand;
            }
        }

        public DelegateCommand<object> SelectNomenclatureCommand
        {
            get
            {
                if (this.selectNomenclatureCommand == null)
                {
                    this.selectNomenclatureCommand = new DelegateCommand<object>(arg => this.SelectNomenclature());
                }

                return this.selectNomenclatureCommand;
            }
        }

        protected virtual void InitDefaultValues(ObservableCollection<NomenclatureBaseViewModel<TModel>> itemNomenclatures)
        {
        }

        protected virtual void ItemNomenclaturesInitialized(ICollection<NomenclatureBaseViewModel<TModel>> itemNomenclatures)
        {
        }

        protected virtual void RefreshCommands()
        {
            this.DeleteNomenclatureCommand.RaiseCanExecuteChanged();
        }

        public bool CanDeleteNomenclature(object o)
        {
            return this.SelectedItemNomenclature != null;
        }

        public void DeleteNomenclature(object o)
        {
            this.RemoveNomenclature(this.SelectedItemNomenclature);
        }

        protected virtual void RemoveNomenclature(NomenclatureBaseViewModel<TModel> nomenclarureViewModel)
        {
            // Soft delete: the item stays in InternalItemNomenclatures so SaveChanges can find it
            // and remove its model.
            nomenclarureViewModel.IsDeleted = true;
            this.OnPropertyChanged("ItemNomenclatures", true);
        }

        private void SelectNomenclature()
        {
            TModel selectedModel = this.EditNomenclature();
            // A null result from EditNomenclature, which is what the base version returns, means
            // nothing was picked.
            if (!object.Equals(selectedModel, null))
            {
                // Deleted items are not counted, so picking a model whose item was deleted adds a
                // second view model next to the deleted one.
                if (this.ItemNomenclatures.Any(n => this.NomenclatureDbService.AreEqual(n.NomenclatureModel, selectedModel)))
                {
                    this.ShowMessage(Translator.GetString("strNomenclatureExists"));
                    return;
                }
                else
                {
                    var nomenclature = this.CreateNomenclature(selectedModel);
                    this.AddItemNomenclature(nomenclature);
                }
            }
        }

        protected virtual void ShowMessage(string message)
        {
        }

        protected virtual TModel EditNomenclature()
        {
            return null;
        }

        protected virtual void AddItemNomenclature(NomenclatureBaseViewModel<TModel> nomenclature)
        {
            this.InternalItemNomenclatures.Add(nomenclature);
            OnPropertyChanged("ItemNomenclatures", true);
            nomenclature.CanFocus = true;
        }

        public virtual void SaveChanges(ICollection<TModel> nomenclatureSourceCollection, INomenclatureService<TModel> nomenclatureService)
        {
            // Skips the save only when IsChanged is false and the internal list, deleted items
            // included, has as many entries as the target; for example, a target of 2 models plus
            // one added item gives 3 against 2, so the save still runs.
            if (!this.IsChanged && (nomenclatureSourceCollection.Count == this.InternalItemNomenclatures.Count))
            {
                return;
            }

            // Models are resolved through GetContextNomenclature, and items for which it returns
            // null are left alone.
            foreach (var deletedNomenclature in this.InternalItemNomenclatures.Where(gr => gr.IsDeleted))
            {
                var nomenclature = nomenclatureService.GetContextNomenclature(deletedNomenclature.NomenclatureModel);
                if (nomenclature != null)
                {
                    nomenclatureSourceCollection.Remove(nomenclature);
                }
            }

            foreach (var nomenclatureViewModel in this.ItemNomenclatures)
            {
                var nomenclature = nomenclatureService.GetContextNomenclature(nomenclatureViewModel.NomenclatureModel);
                // The Contains check keeps a model already in the target from being added twice.
                if (nomenclature != null && !nomenclatureSourceCollection.Contains(nomenclature))
                {
                    nomenclatureSourceCollection.Add(nomenclature);
                }
            }

            // Later GetIsChecked calls test against the saved collection, but the internal list is
            // not rebuilt, so deleted items stay in it.
            this.sourceCollection = nomenclatureSourceCollection;
        }

        public bool GetIsChecked(NomenclatureBaseViewModel<TModel> nomenclature)
        {
            // False when there is no source; otherwise true if any source model equals the item's
            // model by AreEqual.
            return (this.sourceCollection != null) &&
                   this.sourceCollection.Any(n => this.NomenclatureDbService.AreEqual(n, nomenclature.NomenclatureModel));
        }

        public void SetIsCkecked(NomenclatureBaseViewModel<TModel> nomenclature, bool value)
        {
            // Searches the internal list including deleted items, so re-checking a deleted entry
            // revives it instead of adding a duplicate.
            var existingNomenclature =
                this.InternalItemNomenclatures.FirstOrDefault(n => this.NomenclatureDbService.AreEqual(n.NomenclatureModel, nomenclature.NomenclatureModel));

            if (value)
            {
                if (existingNomenclature == null)
                {
                    // The passed view model itself joins the list.
                    this.AddItemNomenclature(nomenclature);
                }
                else
                {
                    existingNomenclature.IsDeleted = false;
                }

                // Returning here skips the notification below, so reviving an entry raises none;
                // adding an entry is announced by AddItemNomenclature.
                return;
            }

            // Unchecking a model that has no item changes nothing apart from raising the
            // notification.
            if (existingNomenclature != null)
            {
                existingNomenclature.IsDeleted = true;
            }

            OnPropertyChanged("ItemNomenclatures", true);
        }

        public void RefreshItemNomenclatures(ICollection<TModel> nomenclaturesCollection)
        {
            if (nomenclaturesCollection != null)
            {
                // A null argument keeps the current source, so the list is rebuilt from that
                // source on the next read.
                this.sourceCollection = nomenclaturesCollection;
            }

            this.internalItemNomenclatures = null;
            OnPropertyChanged("ItemNomenclatures");
        }
    }
}
