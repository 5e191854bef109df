/*
 * Wraps one currency record as an editable item: the constructor copies the model's six editable
 * values into local fields, or fills defaults when no model is given, and every property setter
 * changes only those local fields. Nothing reaches the model until ApplyChanges, which deletes it
 * through the service, creates and adds a new one, or updates the existing one, and then copies
 * all six values onto it. A private snapshot helper records the values at construction and at each
 * EndEdit, so CancelEdit restores them as of the last EndEdit. Validate checks the local values,
 * not the stored model.
 */
using System.Collections.Generic;
using Unity;
using Telbebex.Core.Common;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Validation;

namespace Telbebex.Core.ViewModels.Currencies
{
    /// <summary>
    /// Represents the items inside the <see cref="CurrenciesListViewModelBase"/>. 
    /// Encapsulates the <see cref="ICurrency"/> interface.
    /// </summary>
    public class CurrencyViewModelBase : BaseViewModel
    {
        /// <summary>
        /// Null while the currency has never been stored; ApplyChanges replaces it with a
        /// container-resolved instance, after which IsNew turns false.
        /// </summary>
        private ICurrency currency;
        private string name;
        private string description;
        private decimal rate;
        private decimal oppositerate;
        private string abbreviation;
        private Morpheme morpheme;
        private bool isDeleted;

        private ICurrencyDatabaseService currencyService;

        /// <summary>
        /// Holds the baseline that CancelEdit restores; it is created before any values are set so
        /// the constructor can take the first snapshot.
        /// </summary>
        private CurrencyDetailsHelper currencyDetailsHelper;

        /// <summary>
        /// Initializes a new instance of the <see cref="CurrencyViewModelBase"/> class.
        /// </summary>
        /// <param name="currency">Source currency.</param>
        /// <param name="currencyService">Currency service.</param>
        public CurrencyViewModelBase(ICurrency currency, ICurrencyDatabaseService currencyService, IUnityContainer container)
        {
            this.currencyService = currencyService;
            this.Container = container;
            this.currency = currency;
            currencyDetailsHelper = new CurrencyDetailsHelper();
            // A null model means a brand-new item: all text is empty, both rates are zero,
            // Morpheme is Right and IsNewlyAdded is true.
            if (currency != null)
            {
                this.name = currency.Name;
                this.description = currency.Description;
                this.abbreviation = currency.Abbreviation;
                this.morpheme = currency.Morpheme;
                this.rate = currency.Rate;
                this.oppositerate = currency.Oppositerate;
                this.IsNewlyAdded = false;
            }
            else
            {
                this.name = string.Empty;
                this.description = string.Empty;
                this.abbreviation = string.Empty;
                this.morpheme = Morpheme.Right;
                this.rate = default(decimal);
                this.oppositerate = default(decimal);
                this.IsNewlyAdded = true;
            }

            // Taken after the fields are filled, so a CancelEdit before any EndEdit brings back
            // exactly the constructor values.
            currencyDetailsHelper.RememberDetails(this);
            this.isDeleted = false;
        }

        /// <summary>
        /// Gets the currency.
        /// </summary>
        /// <value>The currency.</value>
        public ICurrency Currency
        {
            get { return currency; }
        }

        /// <summary>
        /// Gets or sets the name of the currency.
        /// </summary>
        /// <value>The name of the currency.</value>
        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                // Equal values return early, so no change notification is raised; every editable
                // property follows this pattern, which also lets CancelEdit notify only for values
                // that actually differ.
                if (name == value)
                {
                    return;
                }

                name = value;
                OnPropertyChanged(nameof(Name), true);
            }
        }

        /// <summary>
        /// Gets or sets the description.Just short name for search or filter the journal.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get
            {
                return description;
            }

            set
            {
                if (description == value)
                {
                    return;
                }

                description = value;
                OnPropertyChanged(nameof(Description), true);
            }
        }

        /// <summary>
        /// Gets or sets the rate between the currency and the national one.
        /// </summary>
        /// <value>The rate.</value>
        public decimal Rate
        {
            get
            {
                return rate;
            }

            set
            {
                if (rate == value)
                {
                    return;
                }

                rate = value;
                OnPropertyChanged(nameof(Rate), true);
            }
        }

        public decimal Oppositerate
        {
            get
            {
                return oppositerate;
            }
            set
            {
                if (oppositerate == value)
                {
                    return;
                }

                oppositerate = value;
                OnPropertyChanged(nameof(Oppositerate), true);
            }
        }

        /// <summary>
        /// Gets or sets the abbreviation.
        /// </summary>
        /// <value>The abbreviation.</value>
        public string Abbreviation
        {
            get
            {
                return abbreviation;
            }

            set
            {
                if (abbreviation == value)
                {
                    return;
                }

                abbreviation = value;
                OnPropertyChanged(nameof(Abbreviation), true);
            }
        }

        /// <summary>
        /// Gets or sets the morpheme.
        /// </summary>
        /// <value>The morpheme.</value>
        public Morpheme Morpheme
        {
            get
            {
                return morpheme;
            }

            set
            {
                if (morpheme == value)
                {
                    return;
                }

                morpheme = value;
                OnPropertyChanged(nameof(Morpheme), true);
            }
        }

        public bool IsNew
        {
            get
            {
                // Differs from IsNewlyAdded: EndEdit clears IsNewlyAdded at once, while IsNew
                // stays true until ApplyChanges resolves and adds a model.
                return this.currency == null;
            }
        }

        public bool IsDeleted
        {
            get
            {
                return this.isDeleted;
            }
            set
            {
                // Only marks the item; the service Delete call happens later, in ApplyChanges.
                if (this.isDeleted == value)
                {
                    return;
                }

                this.isDeleted = value;
                OnPropertyChanged(nameof(IsDeleted), true);
            }
        }

        public bool IsNewlyAdded { get; set; }

        /// <summary>
        /// Validates the object values.
        /// </summary>
        /// <returns>List of validation results.</returns>
        public virtual List<ValidationResult> Validate()
        {
            // Only an empty Name is Critical; the other checks add Noncritical results. A freshly
            // created item (empty texts, Rate 0, Morpheme Right) yields four results: one critical
            // and three noncritical.
            var results = new List<ValidationResult>();

            if (string.IsNullOrEmpty(this.Name))
            {
                results.Add(new ValidationResult(ErrorLevel.Critical, Translator.GetString("strCurrencyNameError")));
            }

            if (string.IsNullOrEmpty(this.Description))
            {
                results.Add(new ValidationResult(ErrorLevel.Noncritical, Translator.GetString("strCurrencyDescriptionWarning")));
            }

            if (this.Rate == 0)
            {
                results.Add(new ValidationResult(ErrorLevel.Noncritical, Translator.GetString("strCurrencyRateWarning")));
            }

            // The abbreviation warning is skipped when Morpheme is Left, so an empty abbreviation
            // is acceptable only in that case.
            if (string.IsNullOrEmpty(this.Abbreviation) && this.Morpheme != Morpheme.Left)
            {
                results.Add(new ValidationResult(ErrorLevel.Noncritical, Translator.GetString("strCurrencyAbbreviationWarning")));
            }

            return results;
        }

        /// <summary>
        /// Applyes the changes to database for <see cref="ICurrency"/> object.
        /// </summary>
        public void ApplyChanges()
        {
            // A new item that was deleted before being stored has no model to delete or add, so
            // nothing is done and IsChanged keeps its value.
            if (IsNew && IsDeleted)
            {
                return;
            }

            // A deleted existing model is passed to the service's Delete, and the field copy below
            // still runs on that same object.
            if (IsDeleted)
            {
                this.currencyService.Delete(currency);
            }
            else if (IsNew)
            {
                // The new model is resolved and handed to the service's Add before its values are
                // set; the values are copied onto it just below.
                currency = Container.Resolve<ICurrency>();
                this.currencyService.Add(currency);
            }

            currency.Name = name;
            currency.Description = description;
            currency.Rate = rate;
            currency.Oppositerate = oppositerate;
            currency.Abbreviation = abbreviation;
            currency.Morpheme = morpheme;

            // Reset only after every value has been copied onto the model, so Save in the list
            // view model will not apply this item again.
            IsChanged = false;
        }

        /// <summary>
        /// Saves the changes to property.
        /// </summary>
        public void EndEdit()
        {
            // Makes the current values the new baseline, so a later CancelEdit returns to this
            // point rather than to the constructor values.
            currencyDetailsHelper.RememberDetails(this);
            this.IsNewlyAdded = false;
        }

        /// <summary>
        /// Reverts all changes to its details and property values.
        /// </summary>
        public void CancelEdit()
        {
            // Restores the values through the property setters, so each value that differs raises
            // its change notification like a user edit would.
            currencyDetailsHelper.ReloadDetails(this);
        }

        /// <summary>
        /// Snapshot of the six editable values only; isDeleted, IsNewlyAdded and the model
        /// reference are not stored, so CancelEdit does not undo a deletion mark.
        /// </summary>
        private class CurrencyDetailsHelper
        {
            private string name;
            private string description;
            private decimal rate;
            private decimal oppositerate;
            private string abbreviation;
            private Morpheme morpheme;

            public void RememberDetails(CurrencyViewModelBase viewModel)
            {
                this.name = viewModel.Name;
                this.description = viewModel.Description;
                this.rate = viewModel.Rate;
                this.oppositerate = viewModel.Oppositerate;
                this.abbreviation = viewModel.Abbreviation;
                this.morpheme = viewModel.Morpheme;
            }

            public void ReloadDetails(CurrencyViewModelBase viewModel)
            {
                viewModel.Name = this.name;
                viewModel.Description = this.description;
                viewModel.Rate = this.rate;
                viewModel.Oppositerate = this.oppositerate;
                viewModel.Abbreviation = this.abbreviation;
                viewModel.Morpheme = this.morpheme;
            }
        }
    }
}
