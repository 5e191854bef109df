/*
 * Edits a VAT group's code, name and rate as a nomenclature view model. The constructor copies a
 * stored group's values into backing fields. Each setter notifies for itself and for Description,
 * which is built from all three. Validate gathers the name, code and rate checks. SaveChanges
 * copies the fields back into the model, first creating the model and adding it to the service
 * when the group is new.
 */
using System.Collections.Generic;
using Telbebex.Core.Common;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Helpers;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Validation;
using Telbebex.Core.ViewModels.Nomenclatures;
using Unity;

namespace Telbebex.Core.ViewModels.VatGroups
{
    public class VatGroupBaseViewModel : NomenclatureBaseViewModel<IVatGroup>
    {

        #region Fields
        private string code;
        private string name;
        private decimal v;
        #endregion

        #region Constructors

        public VatGroupBaseViewModel(IUnityContainer container, IVatGroup vatGroup) : base(container, vatGroup)
        {
            // A new group keeps the C# defaults, so its code and name are null and its rate is 0
            // until edited.
            if (IsNew)
            {
                return;
            }

            code = vatGroup.Code;
            name = vatGroup.Name;
            v = vatGroup.Value;
        }
        #endregion

        #region Properties

        public override string Description
        {
            get
            {
                // Example: a new, unedited group has a null code and name, giving ", 0.00",
                // because a null name concatenates as empty text.
                if (string.IsNullOrEmpty(Code))
                {
                    // The code part is left out when empty. The rate always shows two decimals,
                    // e.g. "Standard, 20.00".
                    return Name + ", " + Value.ToString("0.00");
                }

                return Code + ", " + Name + ", " + Value.ToString("0.00");
            }
        }

        public string Code
        {
            get => code;
            set
            {
                if (code == value)
                {
                    return;
                }

                code = value;
                OnPropertyChanged(nameof(Code), true);
                // Description includes Code, so its notification follows every code change; the
                // Name and Value setters do the same.
                OnPropertyChanged(nameof(Description));
            }
        }

        public string Name
        {
            get => name;
            set
            {
                if (name == value)
                {
                    return;
                }

                name = value;
                OnPropertyChanged(nameof(Name), true);
                OnPropertyChanged(nameof(Description));
            }
        }

        public decimal Value
        {
            get => v;
            set
            {
                if (v == value)
                {
                    return;
                }

                v = value;
                OnPropertyChanged(nameof(Value), true);
                OnPropertyChanged(nameof(Description));
            }
        }
              
        #endregion

        #region Methods

        protected ValidationResult ValidateName()
        {
            // A whitespace-only name counts as empty.
            if (string.IsNullOrEmpty(Name) || string.IsNullOrEmpty(Name.Trim()))
            {
                return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strVatGroupNameIsEmpty"));
            }

            return ValidationResult.NoError;
        }

        protected ValidationResult ValidateCode()
        {
            // A null or empty code is valid; only a code longer than 50 characters fails, so 50
            // passes and 51 is critical.
            if (!string.IsNullOrEmpty(Code) && Code.Length > 50)
            {
                return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strVatGroupCodeTooLong"));
            }

            return ValidationResult.NoError;
        }

        protected ValidationResult ValidateValue()
        {
            // The rate is a percentage, so 0 and 100 are both accepted.
            if (Value < 0 || Value > 100)
            {
                // Example: -0.01 and 100.01 fail, while 0 and 100 pass.
                return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strVatGroupInvalidValue"));
            }

            return ValidationResult.NoError;
        }

        protected override INomenclatureDataHelper<IVatGroup> CreateNomenclatureDataHelper()
        {
            return new VatGroupDataHelper();
        }

        public override void SaveChanges(IDataModelService nomenclatureService)
        {
            // Unchanged existing groups and deleted groups are skipped. Nothing is saved to the
            // database here; the caller's service does that.
            if ((!IsNew && !IsChanged) || IsDeleted)
            {
                return;
            }

            if (IsNew)
            {
                // The service is cast to IVatGroupsDatabaseService here, so the cast throws
                // InvalidCastException if a new group is saved with any other kind of service.
                NomenclatureModel = Container.Resolve<IVatGroup>();
                ((IVatGroupsDatabaseService)nomenclatureService).Add(NomenclatureModel);
            }
            // The fields are copied from the backing fields, after the model was created and added
            // if the group is new.
            NomenclatureModel.Code = code;
            NomenclatureModel.Name = name;
            NomenclatureModel.Value = v;

            // Cleared so a repeated call writes nothing until the next edit.
            IsChanged = false;
        }

        public override List<ValidationResult> Validate()
        {
            List<ValidationResult> errorList = new List<ValidationResult>();

            // All three checks always run, so one call can report a bad name, code and rate
            // together.
            errorList.AddOnError(ValidateName());
            errorList.AddOnError(ValidateCode());
            errorList.AddOnError(ValidateValue());

            return errorList;
        }
        #endregion
    }
}
