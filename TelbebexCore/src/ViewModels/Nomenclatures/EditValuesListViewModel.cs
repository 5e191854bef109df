/*
 * Specializes the item list for free-form values that are edited in place rather than picked from
 * a store. It is never in editing mode and exposes an empty nomenclature name. An empty source
 * starts with one blank value from CreateNomenclature(null). SaveChanges deletes removed or
 * invalid stored values through the service, saves the valid ones, and then rebuilds the list from
 * the updated collection.
 */
using Telbebex.Core.Interfaces.Services;
using Telbebex.Prism.Commands;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Unity;

namespace Telbebex.Core.ViewModels.Nomenclatures
{
    /// <summary>
    /// Edit values list view model
    /// </summary>
    /// <typeparam name="TModel">Nomenclature type</typeparam>
    public abstract class EditValuesListViewModel<TModel> : EditSimpleNomenclaturesViewModel<TModel>
        where TModel : class
    {
        private DelegateCommand<object> deleteValueCommand;

        private DelegateCommand<object> addValueCommand;

        protected EditValuesListViewModel(IUnityContainer container, IEnumerable<TModel> sourceCollection)
            : base(container, sourceCollection)
        {
        }

        public override string NomenclatureName => string.Empty;

        public override bool IsEditing
        {
            get { return false; }
        }

        protected override INomenclatureService<TModel> NomenclatureDbService { get; set; }

        public DelegateCommand<object> DeleteValueCommand
        {
            get
            {
                if (this.deleteValueCommand == null)
                {
                    this.deleteValueCommand = new DelegateCommand<object>(
                          arg =>
                          {
                              // Keeps at least one value in the list: when only one live value is
                              // left, the delete does nothing.
                              if (this.ItemNomenclatures.Count() == 1)
                              {
                                  return;
                              }
                              
                              this.RemoveNomenclature(arg as NomenclatureBaseViewModel<TModel>);
                              // After a removal, focus moves to the last remaining value.
                              NomenclatureBaseViewModel<TModel> lastItemNomenclature = this.ItemNomenclatures.LastOrDefault();
                              if (lastItemNomenclature != null)
                              {
                                  lastItemNomenclature.Focus();
                              }
                          });
                }

                return this.deleteValueCommand;
            }
        }

        public DelegateCommand<object> AddValueCommand
        {
            get
            {
                if (this.addValueCommand == null)
                {
                    this.addValueCommand = new DelegateCommand<object>(arg => this.AddItemNomenclature(this.CreateNomenclature(null)));
                }

                return this.addValueCommand;
            }
        }

        protected override void InitDefaultValues(ObservableCollection<NomenclatureBaseViewModel<TModel>> itemNomenclatures)
        {
            itemNomenclatures.Add(this.CreateNomenclature(null));
        }

        public override void SaveChanges(ICollection<TModel> nomenclatureSourceCollection, INomenclatureService<TModel> nomenclatureService)
        {
            // Unlike the base version, there is no count comparison, so an unchanged IsChanged
            // flag alone skips the save.
            if (!this.IsChanged)
            {
                return;
            }

            // New items were never stored, so only existing items that are deleted or invalid are
            // removed from the collection and deleted through the service.
            foreach (var deletedNomenclature in this.InternalItemNomenclatures.Where(gr => !gr.IsNew && (gr.IsDeleted || !gr.IsValid)))
            {
                var nomenclature = nomenclatureService.GetContextNomenclature(deletedNomenclature.NomenclatureModel);
                if (nomenclature != null)
                {
                    nomenclatureSourceCollection.Remove(nomenclature);
                    nomenclatureService.Delete(nomenclature);
                }
            }

            // new and changed nomenclatures
            foreach (var nomenclature in this.ItemNomenclatures.Where(n => n.IsValid))
            {
                nomenclature.SaveChanges(nomenclatureService);
                // Falls back to the item's own model when the service returns no context instance.
                var model = nomenclatureService.GetContextNomenclature(nomenclature.NomenclatureModel) ?? nomenclature.NomenclatureModel;
                if (model != null && !nomenclatureSourceCollection.Contains(model))
                {
                    nomenclatureSourceCollection.Add(model);
                }
            }

            // The rebuild leaves only the collection's values in the list; for example, a deleted
            // stored value, a new valid value and an invalid new value end with the first deleted,
            // the second saved and appended, and the third gone. If the collection ends up empty,
            // the list restarts with one blank value.
            this.RefreshItemNomenclatures(nomenclatureSourceCollection);
        }
    }
}
