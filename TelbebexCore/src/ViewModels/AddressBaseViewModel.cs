using System.Collections.Generic;
using System.Linq;
using Telbebex.Core.Common;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Validation;
using Telbebex.Core.ViewModels.Nomenclatures;
using Unity;
using Telbebex.Core.Interfaces.Model;

namespace Telbebex.Core.ViewModels
{
	/// <summary>
	/// Базов клас за мениджеър на адрес в картон.
	/// </summary>
	public class AddressBaseViewModel : BaseViewModel
	{
		/// <summary>
		/// The stored record. Null means the address has not been saved yet, which is exactly what
		/// IsNew tests.
		/// </summary>
		private IAddress address;
		private string country;
		private string countryInForeignLanguage;
		private string city;
		private string cityInForeignLanguage;
		protected string strDistrict;
		protected string strMunicipality;
		protected string strFax;
		protected string phone;
		protected string email;
		private string addressText;
		private string addressTextInForeignLanguage;
		private string registeredAddress;
		private string postalCode;
		private bool isPrimary;
		private bool isDeleted;
		private int purposeType;

		private EditAddressEmailsBaseViewModel addressEmails;
		private EditAddressPhonesBaseViewModel addressPhones;

		/// <summary>
		/// Иниициализира новата инстанция на класа.
		/// </summary>
		/// <param name="container">Тип на контейнера.</param>
		/// <param name="address">Адрес.</param>
		public AddressBaseViewModel(IUnityContainer container, IAddress address)
		{
			this.Container = container;
			this.address = address;

			// Fields are copied so edits stay in the view model until Save writes them back. A new
			// address starts with null texts, IsPrimary false and purpose type 0.
			if (!this.IsNew)
			{
				this.addressText = address.AddressText;
				this.addressTextInForeignLanguage = address.AddressTextInForeignLanguage;
				this.city = address.City;
				this.cityInForeignLanguage = address.CityInForeignLanguage;
				this.postalCode = address.PostalCode;
				this.isPrimary = address.IsPrimary;
				this.country = address.Country;
				this.countryInForeignLanguage = address.CountryInForeignLanguage;
				this.purposeType = address.PurposeType;
				this.registeredAddress = address.RegisteredAddress;
			}

			this.isDeleted = false;
		}

		/// <summary>
		/// Получава или задава държава за адреса.
		/// </summary>
		public string Country
		{
			get => this.country;

			set
			{
				if (this.country == value)
				{
					return;
				}

				this.country = value;
				this.OnPropertyChanged(nameof(this.Country), true);
			}
		}

		/// <summary>
		/// Получава или задава държава за адреса на чуждо езиковото представяне.
		/// </summary>
		public string CountryInForeignLanguage
		{
			get => this.countryInForeignLanguage;

			set
			{
				if (this.countryInForeignLanguage == value)
				{
					return;
				}

				this.countryInForeignLanguage = value;
				this.OnPropertyChanged(nameof(this.CountryInForeignLanguage), true);
			}
		}

		/// <summary>
		/// Получава или задава град за адреса.
		/// </summary>
		public string City
		{
			get => this.city;

			set
			{
				if (this.city == value)
				{
					return;
				}

				this.city = value;
				this.OnPropertyChanged(nameof(this.City), true);
			}
		}

		/// <summary>
		/// Получава или задава град за адреса на чуждо езиковото представяне.
		/// </summary>
		public string CityInForeignLanguage
		{
			get => this.cityInForeignLanguage;

			set
			{
				if (this.cityInForeignLanguage == value)
				{
					return;
				}

				this.cityInForeignLanguage = value;
				this.OnPropertyChanged(nameof(this.CityInForeignLanguage), true);
			}
		}

		/// <summary>
		/// Получава или задава област към която принадлежи град.
		/// </summary>
		public string District
		{
			get => this.strDistrict;

			set
			{
				if (this.strDistrict == value)
				{
					return;
				}

				this.strDistrict = value;
				this.OnPropertyChanged(nameof(this.District), true);
			}
		}

		/// <summary>
		/// Получава или задава община, в която се намира града.
		/// </summary>
		public string Municipality
		{
			get => this.strMunicipality;

			set
			{
				if (this.strMunicipality == value)
				{
					return;
				}

				this.strMunicipality = value;
				this.OnPropertyChanged(nameof(this.Municipality), true);
			}
		}

		/// <summary>
		/// Получава или задава факса към адреса.
		/// </summary>
		public string Fax
		{
			get => this.strFax;

			set
			{
				if (this.strFax == value)
				{
					return;
				}

				this.strFax = value;
				this.OnPropertyChanged(nameof(this.Fax), true);
			}
		}

		/// <summary>
		/// Получава или задава мобилен телефоснки номер към адреса.
		/// </summary>
		public string Phone
		{
			get
			{
				// A null phone is replaced by string.Empty on read, so bindings never receive
				// null.
				if (string.IsNullOrEmpty(this.phone))
				{
					this.phone = string.Empty;
				}

				return this.phone;
			}

			set
			{
				if (this.phone == value)
				{
					return;
				}

				this.phone = value;
				this.OnPropertyChanged(nameof(this.Phone), true);
			}
		}

		/// <summary>
		/// Получава или задава ел. поща към адреса.
		/// </summary>
		public string Email
		{
			get
			{
				// A null e-mail is replaced by string.Empty on read, so bindings never receive
				// null.
				if (string.IsNullOrEmpty(this.email))
				{
					this.email = string.Empty;
				}

				return this.email;
			}

			set
			{
				if (this.email == value)
				{
					return;
				}

				this.email = value;
				this.OnPropertyChanged(nameof(this.Email), true);
			}
		}

		/// <summary>
		/// Получава или задава адреса.
		/// </summary>
		public string AddressText
		{
			get => this.addressText;

			set
			{
				if (this.addressText == value)
				{
					return;
				}

				this.addressText = value;
				this.OnPropertyChanged(nameof(this.AddressText), true);
			}
		}

		/// <summary>
		/// Получава или задава адреса на чуждо езиковото представяне.
		/// </summary>
		public string AddressTextInForeignLanguage
		{
			get => this.addressTextInForeignLanguage;

			set
			{
				if (this.addressTextInForeignLanguage == value)
				{
					return;
				}

				this.addressTextInForeignLanguage = value;
				this.OnPropertyChanged(nameof(this.AddressTextInForeignLanguage), true);
			}
		}

		/// <summary>
		/// Получава или задава регистриран адрес.
		/// </summary>
		public string RegisteredAddress
		{
			get => this.registeredAddress;

			set
			{
				if (this.registeredAddress != value)
				{
					this.registeredAddress = value;
					this.OnPropertyChanged(nameof(this.RegisteredAddress), true);
				}
			}
		}

		/// <summary>
		/// Получава или задава пощенски код.
		/// </summary>
		public string PostalCode
		{
			get => this.postalCode;

			set
			{
				if (this.postalCode != value)
				{
					this.postalCode = value;
					this.OnPropertyChanged(nameof(this.PostalCode), true);
				}
			}
		}

		/// <summary>
		/// Получава или задава дали адресът е избран в картон.
		/// </summary>
		public bool IsPrimary
		{
			get => this.isPrimary;

			set
			{
				if (this.isPrimary != value)
				{
					this.isPrimary = value;
					// Unlike the other setters, this raises the notification without the second
					// argument.
					this.OnPropertyChanged(nameof(this.IsPrimary));
				}
			}
		}

		/// <summary>
		/// Получава или задава данните за адреса.
		/// </summary>
		public IAddress Address
		{
			get => this.address;

			// Replacing the record does not reload the copied fields. It only changes what IsNew
			// reports and what Save writes into.
			set => this.address = value;
		}		

		/// <summary>
		/// Получава дали данните за адреса са нови.
		/// </summary>
		public bool IsNew
		{
			get => this.address == null;
		}

		/// <summary>
		/// Получава или задава дали данните за адреса са за изтриване.
		/// </summary>
		public bool IsDeleted
		{
			get => this.isDeleted;

			set
			{
				if (this.isDeleted == value)
				{
					return;
				}

				this.isDeleted = value;
				this.OnPropertyChanged(nameof(this.IsDeleted), true);
			}
		}

		/// <summary>
		/// Получава или задава типа на адреса.
		/// </summary>
		public int PurposeType
		{
			get => this.purposeType;

			set
			{
				if (this.purposeType == value)
				{
					return;
				}

				this.purposeType = value;
				this.OnPropertyChanged(nameof(this.PurposeType), true);
			}
		}

		/// <summary>
		/// Получава мениджъра за имейли към адреса.
		/// </summary>
		public EditAddressEmailsBaseViewModel AddressEmails
		{
			get
			{
				if (this.addressEmails == null)
				{
					// Created on first access. A new address gets a manager over no stored
					// e-mails, and the hook runs once, right after creation.
					this.addressEmails = this.CreateEmails(this.IsNew ? null : this.address.AddressEmails);
					this.AddressEmailsInitialized(this.addressEmails);
				}

				return this.addressEmails;
			}
		}

		/// <summary>
		/// Получава мениджъра за телефонни номера към адреса.
		/// </summary>
		public EditAddressPhonesBaseViewModel AddressPhones
		{
			get
			{
				if (this.addressPhones == null)
				{
					// Created on first access. A new address gets a manager over no stored phones,
					// and the hook runs once, right after creation.
					this.addressPhones = this.CreatePhones(this.IsNew ? null : this.address.AddressPhones);
					this.AddressPhonesInitialized(this.addressPhones);
				}

				return this.addressPhones;
			}
		}

		/// <summary>
		/// Извиква се при инициализиране на имейлите към адреса.
		/// </summary>
		/// <param name="emails">Моделът за имейлите към адреса.</param>
		protected virtual void AddressEmailsInitialized(EditAddressEmailsBaseViewModel emails)
		{			
		}

		/// <summary>
		/// Извиква при инициализиране за телефонните номера към адреса.
		/// </summary>
		/// <param name="phones">Моделът за телефоните към адреса.</param>
		protected virtual void AddressPhonesInitialized(EditAddressPhonesBaseViewModel phones)
		{			
		}

		/// <summary>
		/// Задава тип на адреса.
		/// </summary>
		/// <param name="type">Тип на адреса.</param>
		protected void SetPurposeType(int type)
		{
			// Sets the field without raising a change notification, unlike the PurposeType setter.
			this.purposeType = type;
		}

		/// <summary>
		/// Проверява дали градът е валиден.
		/// </summary>
		/// <returns>Информация за валидацията.</returns>
		protected ValidationResult ValidateCity()
		{
			// Only a city longer than 50 characters fails. A null or empty city passes this check.
			if (!string.IsNullOrEmpty(this.City) && this.City.Length > 50)
			{
				return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strCityNameTooLong"));
			}

			return ValidationResult.NoError;
		}

		/// <summary>
		/// Проверява дали пощенския код е валиден.
		/// </summary>
		/// <returns>Информация за валидацията.</returns>
		protected ValidationResult ValidatePostalCode()
		{
			// The code must parse as an int and be at most 10 characters. For example "1000"
			// passes, while "SW1A" or "12 34" fail; an empty code passes.
			if (!string.IsNullOrEmpty(this.PostalCode) && (!int.TryParse(this.PostalCode, out _) || this.PostalCode.Length > 10))
			{
				return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strInvalidAddressPostalCode"));
			}

			return ValidationResult.NoError;
		}

		/// <summary>
		/// Записа промените на адреса в базата данни.
		/// </summary>
		/// <param name="service">Сървиса за промени.</param>
		public virtual void Save(IDataModelService service)
		{
			// A deleted address is never written. A new one is always written, and an existing one
			// only when changed.
			if ((!this.IsNew && !this.IsChanged) || this.IsDeleted)
			{
				return;
			}

			if (this.IsNew)
			{
				this.address = this.Container.Resolve<IAddress>();
			}
			else
			{
				// An existing address is re-fetched through the service, so the field values land
				// on that service's record and not on the one held since construction.
				this.address = service.CreateService<IAddressesDatabaseService>().GetContextAddress(this.address);
			}

			this.address.AddressText = this.addressText;
			this.address.AddressTextInForeignLanguage = this.addressTextInForeignLanguage;
			this.address.City = this.city;
			this.address.CityInForeignLanguage = this.cityInForeignLanguage;
			this.address.Country = this.country;
			this.address.CountryInForeignLanguage = this.countryInForeignLanguage;
			this.address.PostalCode = this.postalCode;
			this.address.IsPrimary = this.isPrimary;
			this.address.PurposeType = this.PurposeType;
			this.address.RegisteredAddress = this.RegisteredAddress;

			// Phones and e-mails are saved after the address fields are set. Each valid item is
			// then pointed at this.address, which for a new address is the freshly resolved
			// record.
			this.AddressPhones.SaveChanges(this.address.AddressPhones, service.CreateService<IAddressPhonesDatabaseService>());
			foreach (var phone in this.AddressPhones.ItemNomenclatures.Where(n => n.IsValid))
			{
				phone.NomenclatureModel.Address = this.address;
			}

			this.AddressEmails.SaveChanges(this.address.AddressEmails, service.CreateService<IAddressEmailsDatabaseService>());
			foreach (var email in this.AddressEmails.ItemNomenclatures.Where(n => n.IsValid))
			{
				email.NomenclatureModel.Address = this.address;
			}

			this.IsChanged = false;
		}

		/// <summary>
		/// Записа адреса в колекцията приемник.
		/// </summary>
		/// <param name="sourceCollection">Колекция приемник.</param>
		/// <param name="service">Сървиса за промени на данни.</param>
		public void Save(ICollection<IAddress> sourceCollection, IDataModelService service)
		{
			// Ако адресът не е променен или градът не е зададен, няма смисъл от запазване
			if ((!this.IsNew && !this.IsChanged) ||
				string.IsNullOrEmpty(this.city))
			{
				return;
			}

			// Captured before Save, because Save assigns the address and IsNew becomes false.
			var isNew = this.IsNew;

			this.Save(service);

			if (isNew && this.address != null)
			{
				// Only a new address is added. An existing one is already in the collection.
				sourceCollection.Add(this.address);
			}
		}

		/// <summary>
		/// Валидира адреса.
		/// </summary>
		/// <returns>Списък с информация за валидацията.</returns>
		public virtual List<ValidationResult> Validate()
		{
			var result = new List<ValidationResult>();
			result.AddOnError(this.ValidateCity(), this.ValidatePostalCode());

			return result;
		}

		/// <summary>
		/// Задава фокус върху модела.
		/// </summary>
		public virtual void Focus()
		{			
		}

		/// <summary>
		/// Създава дефолтовият тип на мениджърът за имейлите на адреса.
		/// </summary>
		/// <param name="emailsCollection">Имейл адреси на адреса.</param>
		/// <returns>Мениджърът за имейлите на адреса.</returns>
		protected virtual EditAddressEmailsBaseViewModel CreateEmails(ICollection<IAddressEmail> emailsCollection)
		{
			return new EditAddressEmailsBaseViewModel(this.Container, emailsCollection);
		}

		/// <summary>
		/// Създава дефолтовият тип на мениджърът за телефонните номера на адреса.
		/// </summary>
		/// <param name="phonesCollection">Телефонни номера на адреса.</param>
		/// <returns>Мениджърът за телефонните номера на адреса.</returns>
		protected virtual EditAddressPhonesBaseViewModel CreatePhones(ICollection<IAddressPhone> phonesCollection)
		{
			return new EditAddressPhonesBaseViewModel(this.Container, phonesCollection);
		}
		
		/// <summary>
		/// Phone, e-mail, fax, foreign-language fields and purpose type are not considered.
		/// </summary>
		public bool IsEmpty()
		{
			return string.IsNullOrEmpty(Country) &&
			       string.IsNullOrEmpty(City) &&
			       string.IsNullOrEmpty(AddressText) &&
				   string.IsNullOrEmpty(RegisteredAddress) &&
				   string.IsNullOrEmpty(PostalCode);
		}
	}
}
