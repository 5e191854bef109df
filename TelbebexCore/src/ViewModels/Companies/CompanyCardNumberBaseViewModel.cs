/*
 * View model for one company card number row in an editable nomenclature list. It exposes the
 * number as TextValue, which is loaded from the model only for existing rows. On SaveChanges it
 * resolves a new model from the Unity container for new rows and adds it to the card-number
 * database service, then copies the company and text onto the model. CompanyCardNumberDataHelper
 * snapshots and restores its TextValue.
 */
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Helpers;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.UI;
using Telbebex.Core.ViewModels.Nomenclatures;
using Unity;

namespace Telbebex.Core.ViewModels.Companies
{
    public class CompanyCardNumberBaseViewModel
    : NomenclatureBaseViewModel<ICompanyCardNumber>
    {
        #region Fields

        private string textValue;

        private ICompaniesHelper helper;

        #endregion Fields

        #region Constructors

        public CompanyCardNumberBaseViewModel(IUnityContainer container, ICompanyCardNumber cardNumber, ICompaniesHelper helper)
        : base(container, cardNumber)
        {
            this.helper = helper;

            // IsNew comes from the base class; a new row starts with null text.
            if (!IsNew)
            {
                this.textValue = cardNumber.CardNumber;
            }
        }

        #endregion Constructors

        #region Properties

        public override string Description
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Assigning the current value does nothing; a real change raises PropertyChanged through
        /// the base, with true as the second argument.
        /// </summary>
        public override string TextValue
        {
            get
            {
                return textValue;
            }

            set
            {
                if (textValue == value)
                {
                    return;
                }

                textValue = value;

                OnPropertyChanged(nameof(TextValue), true);
            }
        }

        #endregion Properties

        #region Methods

        public override void SaveChanges(IDataModelService nomenclatureService)
        {
            // Unchanged existing rows and deleted rows are left untouched; a new row is saved even
            // when it has no edits.
            if ((!IsChanged && !IsNew) || IsDeleted)
            {
                return;
            }

            if (IsNew)
            {
                // The new model is resolved from the container and added to the service, which
                // must be an ICompanyCardNumbersDatabaseService or the cast throws.
                this.NomenclatureModel = Container.Resolve<ICompanyCardNumber>();
                ((ICompanyCardNumbersDatabaseService)nomenclatureService).Add(this.NomenclatureModel);
            }

            // Runs for new and changed rows alike; the company comes from the helper passed to the
            // constructor.
            this.NomenclatureModel.Company = helper.Company;
            this.NomenclatureModel.CardNumber = this.TextValue;
        }
        #endregion Methods
    }
}
