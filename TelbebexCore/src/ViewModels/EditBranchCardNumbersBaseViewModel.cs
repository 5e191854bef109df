/*
 * Edits the card numbers of one branch as a list of text values, creating a
 * BranchCardNumberBaseViewModel for each IBranchCardNumber. Each item's SaveChanges creates and
 * registers a model for new entries and copies the text into it; linking that model to its branch
 * is left to the caller.
 */
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.ViewModels.Nomenclatures;
using Unity;
using System.Collections.Generic;

namespace Telbebex.Core.ViewModels
{
    /// <summary>
    /// View model of a branch's card numbers
    /// </summary>
    public class EditBranchCardNumbersBaseViewModel : EditValuesListViewModel<IBranchCardNumber>
    {
        public EditBranchCardNumbersBaseViewModel(IUnityContainer container, IEnumerable<IBranchCardNumber> sourceCollection)
            : base(container, sourceCollection)
        { }

        public override NomenclatureBaseViewModel<IBranchCardNumber> CreateNomenclature(IBranchCardNumber nomenclature)
        {
            return new BranchCardNumberBaseViewModel(Container, nomenclature);
        }
    }

    public class BranchCardNumberBaseViewModel : NomenclatureBaseViewModel<IBranchCardNumber>
    {
        private string textValue;
        public BranchCardNumberBaseViewModel(IUnityContainer container, IBranchCardNumber cardNumber)
            : base(container, cardNumber)
        {
            // A new item starts with a null text value.
            if (!IsNew)
            {
                this.textValue = cardNumber.CardNumber;
            }
        }

        public override string Description
        {
            get
            {
                // Card numbers carry no description; only the text value is edited.
                return string.Empty;
            }
        }

        public override string TextValue
        {
            get
            {
                return textValue;
            }
            set
            {
                if(textValue == value)
                {
                    return;
                }
                textValue = value;
                OnPropertyChanged("TextValue", true);
            }
        }

        #region Save

        public override void SaveChanges(Interfaces.DatabaseServices.IDataModelService nomenclatureService)
        {
            // Skips unchanged existing items and deleted ones, so the model of a deleted item is
            // not touched here.
            if ((!IsChanged && !IsNew) || IsDeleted)
            {
                return;
            }

            if (IsNew)
            {
                // The service must implement IBranchCardNumbersDatabaseService for the cast below;
                // the new model is registered there before its text is set.
                this.NomenclatureModel = Container.Resolve<IBranchCardNumber>();
                ((Interfaces.DatabaseServices.IBranchCardNumbersDatabaseService)nomenclatureService).Add(this.NomenclatureModel);
            }

            this.NomenclatureModel.CardNumber = this.TextValue;
        }

        #endregion  
    }
}
