/*
 * Edits the details of one company. The constructor copies the company's fields into local state,
 * property setters change only that state and raise change notifications, and Save writes the
 * state back to a new or existing record through the database service. Name and contact name keep
 * Latin transliterations in step, Bulstat and VAT changes are reported to the companies helper,
 * and the usage type drives the visibility flags. Validate gathers the name, Bulstat, contact name
 * and, on request, location checks into a list, while the IDataErrorInfo indexer reports only the
 * location check. A null company means a new record, and the fields then keep their defaults.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Telbebex.Core.Helpers;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Validation;
using Telbebex.Prism.Commands;
using Unity;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.Services;
using Telbebex.Core.Interfaces.UI;
using Telbebex.Core.Common;

namespace Telbebex.Core.ViewModels.Companies
{
    public class CompanyDetailsBaseViewModel : BaseViewModel, IDataErrorInfo
    {

        private ICompany company;

        private string name;

        private string nameInForeignLanguage;

        private string bulstat;

        private string vatNumber;

        private string contactName;

        private string contactNameInForeignLanguage;

        private bool isTouroperator;

        private byte priority;
        
        /// <summary>
        /// Resolved from the container in the constructor; ValidateBulstat uses it as a second
        /// check when the checksum fails.
        /// </summary>
        private IValidatorService validatorService;

        /// <summary>
        /// Null means the VAT number has not been checked; every change to VatNumber resets it to
        /// null.
        /// </summary>
        private bool? isVatNumberValid;

        private string site;

        private bool isVisible = true;

        private bool isFrequentlyUsed = false;

        private string description;

        private UsageType selectedCompanyUsageType;

        private ICompaniesHelper companiesHelper;

        private DelegateCommand<object> autoFillCompanyVatNumberCommand;
        #region для юр. лица

        /// <summary>
        /// Locations and IsEnableLocation are plain auto-properties and raise no change
        /// notification.
        /// </summary>
        public bool IsEnableLocation { get; set; } = true;

        private Tuple<int, string> selectedLocation;

        public List<Tuple<int, string>> Locations { get; set; }

        /// <summary>
        /// Setting a new location raises a notification. Its validity is reported by the indexer
        /// and, when requested, by Validate.
        /// </summary>
        public Tuple<int, string> SelectedLocation
        {
            get
            {
                return selectedLocation;
            }
            set
            {
                if (selectedLocation == value)
                {
                    return;
                }
                selectedLocation = value;
                OnPropertyChanged(nameof(SelectedLocation));
            }
        }

        #endregion


        public CompanyDetailsBaseViewModel(IUnityContainer container, ICompany company, ICompaniesHelper companiesHelper)
        {
            Container = container;
            this.company = company;
            validatorService = Container.Resolve<IValidatorService>();
            this.companiesHelper = companiesHelper;

            // Nothing is copied for a new company, so isVisible stays true, isFrequentlyUsed stays
            // false and the usage type keeps its default enum value.
            if (!IsNew)
            {
                name = company.Name;
                nameInForeignLanguage = company.NameInForeignLanguage;
                bulstat = company.Bulstat;
                vatNumber = company.VatNumber;
                contactName = company.ContactName;
                contactNameInForeignLanguage = company.ContactNameInForeignLanguage;
                priority = company.Priority;
                if (company.CompanyType == CompanyTypeEnum.Turoperator)
                {
                    isTouroperator = true;
                }
                else
                {
                    isTouroperator = false;
                }
                site = company.Site;
                // Missing nullable flags fall back to visible and not frequently used.
                isVisible = company.IsVisible ?? true;
                isFrequentlyUsed = company.IsFrequentlyUsed ?? false;
                // Frequent use wins over visibility: IsFrequentlyUsed true with IsVisible false
                // gives FrequentlyUsed, even though isVisible stays false. When IsFrequentlyUsed
                // is not true, IsVisible picks Visible or Hide, and when IsVisible is null the
                // type is Visible.
                if (company.IsFrequentlyUsed.HasValue && company.IsFrequentlyUsed.Value)
                    selectedCompanyUsageType = UsageType.FrequentlyUsed;
                else if (company.IsVisible.HasValue)
                    selectedCompanyUsageType = company.IsVisible.Value ? UsageType.Visible : UsageType.Hide;
                else
                    selectedCompanyUsageType = UsageType.Visible;

                description = company.Description;
            }
        }
        public bool? IsVatNumberValid
        {
            get
            {
                return isVatNumberValid;
            }
            set
            {
                if (isVatNumberValid == value)
                {
                    return;
                }
                isVatNumberValid = value;
                OnPropertyChanged(nameof(IsVatNumberValid));
            }
        }
        /// <summary>
        /// The setter replaces the reference without a notification; Save also replaces it with the
        /// record it writes to.
        /// </summary>
        public ICompany Company
        {
            get
            {
                return company;
            }
            set
            {
                company = value;
            }
        }
        
        /// <summary>
        /// Once the first Save assigns a record, the view model no longer counts as new, so later
        /// saves update instead of adding.
        /// </summary>
        public bool IsNew => company == null;

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                if (name == value)
                {
                    return;
                }

                name = value;
                // Every name change overwrites the foreign-language name with a fresh
                // transliteration, discarding any manual edit of it. That notification is raised
                // before the one for Name.
                NameInForeignLanguage = CyrillicToLatin.Translate(name);

                OnPropertyChanged(nameof(Name), true);
            }
        }

        public string NameInForeignLanguage
        {
            get
            {
                return nameInForeignLanguage;
            }
            set
            {
                if (nameInForeignLanguage == value)
                {
                    return;
                }
                nameInForeignLanguage = value;
                OnPropertyChanged(nameof(NameInForeignLanguage), true);
            }
        }

        public bool IsTouroperator
        {
            get
            {
                return isTouroperator;
            }
            set
            {
                // There is no equality check, so every assignment raises a notification, even when
                // the value is unchanged.
                isTouroperator = value;
                
                OnPropertyChanged(nameof(IsTouroperator), true);
            }
        }

        public string Bulstat
        {
            get
            {
                return bulstat;
            }
            set
            {
                if (bulstat == value)
                {
                    return;
                }

                bulstat = value;

                OnPropertyChanged(nameof(Bulstat), true);

                // The helper is called only after the change notification has been raised.
                companiesHelper.OnCompanyVatNumberOrBulstatChanged();
            }
        }

        public string VatNumber
        {
            get
            {
                return vatNumber;
            }
            set
            {
                if (vatNumber == value)
                {
                    return;
                }

                vatNumber = value;
                // Any edit makes the earlier validity result stale, so it goes back to unknown
                // before the notification.
                IsVatNumberValid = null;

                OnPropertyChanged(nameof(VatNumber), true);

                companiesHelper.OnCompanyVatNumberOrBulstatChanged();
            }
        }

        public string ContactName
        {
            get
            {
                return contactName;
            }
            set
            {
                if (contactName == value)
                {
                    return;
                }
                contactName = value;
                // Same transliteration rule as Name: a contact name change overwrites the
                // foreign-language contact name.
                ContactNameInForeignLanguage = CyrillicToLatin.Translate(contactName);

                OnPropertyChanged(nameof(ContactName), true);
            }
        }

        public string ContactNameInForeignLanguage
        {
            get
            {
                return contactNameInForeignLanguage;
            }
            set
            {
                if (contactNameInForeignLanguage == value)
                {
                    return;
                }
                contactNameInForeignLanguage = value;
                OnPropertyChanged(nameof(ContactNameInForeignLanguage), true);
            }
        }

        public byte Priority
        {
            get
            {
                return priority;
            }
            set
            {
                if (value == priority)
                {
                    return;
                }
                priority = value;

                OnPropertyChanged(nameof(Priority), true);
            }
        }

        public string Site
        {
            get
            {
                return site;
            }
            set
            {
                if (site == value)
                {
                    return;
                }
                site = value;

                OnPropertyChanged(nameof(Site), true);
            }
        }

        /// <summary>
        /// Read-only here; the value changes only through SelectedCompanyUsageType.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return isVisible;
            }
        }

        public bool IsFrequentlyUsed
        {
            get
            {
                return isFrequentlyUsed;
            }
        }

        public UsageType SelectedCompanyUsageType
        {
            get => selectedCompanyUsageType;
            set
            {
                if (selectedCompanyUsageType == value)
                    return;

                selectedCompanyUsageType = value;
                OnPropertyChanged(nameof(SelectedCompanyUsageType), true);
                // The flags are set after the notification and raise no notifications of their
                // own, so a handler that reads IsVisible or IsFrequentlyUsed during it sees the
                // previous values. A value not covered by these cases leaves both flags unchanged.
                switch (selectedCompanyUsageType)
                {
                    case UsageType.Hide:
                        isVisible = false;
                        isFrequentlyUsed = false;
                        break;
                    case UsageType.Visible:
                        isVisible = true;
                        isFrequentlyUsed = false;
                        break;
                    case UsageType.FrequentlyUsed:
                        isVisible = true;
                        isFrequentlyUsed = true;
                        break;
                }
            }
        }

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
        
        public DelegateCommand<object> AutoFillCompanyVatNumberCommand
        {
            get
            {
                // The command is created once, on first access; its argument is ignored.
                return autoFillCompanyVatNumberCommand ?? (autoFillCompanyVatNumberCommand =
                           new DelegateCommand<object>(arg =>
                           {
                               AutoFillCompanyVatNumber();
                           }));
            }
        }

        public string Error
        {
            // No object-level error is reported; only per-property messages come from the indexer.
            get { return string.Empty; }
        }

        public string this[string columnName]
        {
            get
            {
                // Only SelectedLocation is checked. When it is valid, the message comes from
                // ValidationResult.NoError and is empty, which IDataErrorInfo treats as no error.
                // Any other column returns an empty string.
                switch (columnName)
                {
                    case nameof(SelectedLocation):
                        {
                            return ValidateSelectedLocation().Message;
                        }
                    default:
                        {
                            return string.Empty;
                        }
                }
            }
        }
        #region methods

        private ValidationResult ValidateSelectedLocation()
        {
            // A null selection, an id of 0 or an empty name all count as no location and give a
            // critical error.
            if (SelectedLocation == null || SelectedLocation.Item1 == 0 || string.IsNullOrEmpty(SelectedLocation.Item2))
            {
                return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strNotSelectedLocation"));
            }
            return ValidationResult.NoError;
        }

        private void AutoFillCompanyVatNumber()
        {
            // The value goes through the VatNumber setter, so a Bulstat of 123456789 yields
            // BG123456789, resets IsVatNumberValid and notifies the helper. An empty Bulstat
            // leaves the VAT number as it is.
            if (!string.IsNullOrEmpty(Bulstat))
            {
                VatNumber = $"BG{Bulstat}";
            }
        }

        /// <summary>
        /// Проверяет валидность кода (БУЛСТАТ), введённого пользователем, по его контрольной цифре.
        /// </summary>
        /// <param name="companyBulstat"></param>
        /// <returns>Возвращает true, если переданный код является валидным, а иначе - false.</returns>
        protected bool ValidateBulstat(string companyBulstat)
        {
            // Trim needs a non-null argument; the parameterless ValidateBulstat checks for empty
            // before calling this.
            companyBulstat = companyBulstat.Trim();
            //Bulstat = 999999999999999
            if (companyBulstat == "999999999999999")
            {
                return true;
            }

            // Apart from that special value, only exactly nine characters that are all digits can
            // pass.
            if (string.IsNullOrEmpty(companyBulstat) || companyBulstat.Length != 9)
            {
                return false;
            }

            foreach (char c in companyBulstat)
            {
                if (!Char.IsDigit(c))
                {
                    return false;
                }
            }

            // The first eight digits are weighted 1 to 8 and the sum is taken modulo 11. For
            // 123456786 the sum is 204, 204 mod 11 is 6, and the ninth digit 6 matches.
            int count = 0;

            for (int i = 0; i < 8; i++)
            {
                count += ((int)Char.GetNumericValue(companyBulstat[i])) * (i + 1);
            }

            count %= 11;

            // A remainder of 10 is retried with weights 3 to 10, then reduced modulo 11 and modulo
            // 10. For 050000009 the first pass gives 5×2 = 10 and the second 5×4 = 20; 20 mod 11 =
            // 9, so 9 is the check digit.
            if (count == 10)
            {
                count = 0;
                for (int i = 0; i < 8; i++)
                {
                    count += ((int)Char.GetNumericValue(companyBulstat[i])) * (i + 3);
                }

                count = (count % 11) % 10;
            }

            if ((int)Char.GetNumericValue(companyBulstat[8]) != count)
                return false;
            return true;
        }

        /// <summary>
        /// Only an empty name is a critical error; the Bulstat and contact name checks produce
        /// non-critical ones.
        /// </summary>
        protected ValidationResult ValidateName()
        {
            if (string.IsNullOrEmpty(Name))
            {
                return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strCompanyNameIsEmpty"));
            }

            return ValidationResult.NoError;
        }

        protected ValidationResult ValidateBulstat()
        {
            if (!string.IsNullOrEmpty(Bulstat))
            {
                // A value that fails the checksum is still accepted if the validator service
                // accepts it as an EGN.
                if (!ValidateBulstat(Bulstat) && !validatorService.ValidateEgn(Bulstat))
                {
                    return new ValidationResult(ErrorLevel.Noncritical, Translator.GetString("strInvalidBulstat"));
                }
            }
            else
            {
                return new ValidationResult(ErrorLevel.Noncritical, Translator.GetString("strCompanyBulstatIsEmpty"));
            }

            return ValidationResult.NoError;
        }

        protected ValidationResult ValidateContactName()
        {
            if (string.IsNullOrEmpty(ContactName))
            {
                return new ValidationResult(ErrorLevel.Noncritical, Translator.GetString("strCompanyContactNameIsEmpty"));
            }

            return ValidationResult.NoError;
        }

        /// <summary>
        /// No validation runs here; the fields are written as they stand.
        /// </summary>
        public virtual ICompany Save(ICompaniesDatabaseService service)
        {
            // An existing, unchanged company is returned as it is, without touching the service.
            if (!IsNew && !IsChanged)
                return company;

            if (IsNew)
            {
                // A new record is resolved from the container and handed to the service before any
                // of its fields is filled.
                company = Container.Resolve<ICompany>();
                service.AddCompany(company);
            }
            else
            {
                // For an existing company, the held reference is replaced by the instance the
                // service returns, and that instance is the one updated.
                company = service.GetContextCompany(company);
            }

            if (isTouroperator)
            {
                company.CompanyType = CompanyTypeEnum.Turoperator;
            }
            else
            {
                company.CompanyType = CompanyTypeEnum.Default;
            }

            // Blank foreign-language names are filled by transliteration before the copy, through
            // the setters, so they also raise notifications.
            FillForeignDataIfEmpty();

            company.Name = Name;
            company.NameInForeignLanguage = NameInForeignLanguage;
            company.Bulstat = Bulstat;
            company.VatNumber = VatNumber;
            company.ContactName = ContactName;
            company.ContactNameInForeignLanguage = ContactNameInForeignLanguage;
            company.Priority = Priority;
            company.Site = Site;
            // The visibility flags come from the usage type, not from the original nullable
            // values, so both are always written as non-null.
            company.IsVisible = IsVisible;
            company.IsFrequentlyUsed = IsFrequentlyUsed;
            company.Description = Description;
            IsChanged = false;
            return company;
        }

        /// <summary>
        /// Each check is called once and only results other than NoError are kept, so an empty list
        /// means every check passed. The location check runs only when isPelneLia is true.
        /// </summary>
        public virtual List<ValidationResult> Validate(bool isPelneLia)
        {
            List<ValidationResult> results = new List<ValidationResult>();

            ValidationResult result = ValidateName();
            if (result.ErrorLevel != ErrorLevel.NoError)
            {
                results.Add(result);
            }

            result = ValidateBulstat();
            if (result.ErrorLevel != ErrorLevel.NoError)
            {
                results.Add(result);
            }

            result = ValidateContactName();
            if (result.ErrorLevel != ErrorLevel.NoError)
            {
                results.Add(result);
            }


            if (isPelneLia)
            {
                result = ValidateSelectedLocation();
                if (result.ErrorLevel != ErrorLevel.NoError)
                {
                    results.Add(result);
                }
            }
            return results;
        }

        /// <summary>
        /// Does nothing here; derived classes may override it.
        /// </summary>
        public virtual void Focus()
        {
        }

        /// <summary>
        /// Only blank foreign-language fields are filled, so a foreign name typed in by hand is
        /// kept.
        /// </summary>
        protected void FillForeignDataIfEmpty()
        {
            if (string.IsNullOrEmpty(nameInForeignLanguage))
            {
                NameInForeignLanguage = CyrillicToLatin.Translate(name);
            }

            if (string.IsNullOrEmpty(contactNameInForeignLanguage))
            {
                ContactNameInForeignLanguage = CyrillicToLatin.Translate(contactName);
            }
        }
        #endregion
    }
}
