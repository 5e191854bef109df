using Telbebex.Core.Common;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Validation;
using Unity;
using System;
using System.Collections.Generic;
using Telbebex.Core.Interfaces.Model;

namespace Telbebex.Core.ViewModels
{
	/// <summary>
	/// Мениджър за банковите сметки.
	/// </summary>
	public class BankAccountBaseViewModel : BaseViewModel
	{
		private IBankAccount bankAccount;
		private string account;
		private BankBaseViewModel bankViewModel;
		private bool isDeleted;
		private BankAccountType type;

		/// <summary>
		/// Инициализира нова инстанция на <see cref="BankAccountBaseViewModel" /> клас.
		/// </summary>
		/// <param name="container">Тип на контейнера.</param>
		/// <param name="bankAccount">Данни за банковата сметка.</param>
		public BankAccountBaseViewModel(IUnityContainer container, IBankAccount bankAccount)
		{
			Container = container;
			this.bankAccount = bankAccount;
			if (!IsNew)
			{
				this.account = bankAccount.Account;
				this.type = bankAccount.Type;
			}
			else
			{
				// A new account starts with BankAccountType.None.
				type = BankAccountType.None;
			}
			isDeleted = false;
		}

		#region Properties

		/// <summary>
		/// Получава банката.
		/// </summary>
		public BankBaseViewModel Bank
		{
			get
			{
				if (bankViewModel == null)
				{
					// Created on first access. A new account gets a bank model with no stored
					// bank.
					bankViewModel = CreateBank(IsNew ? null : bankAccount.Bank);
				}

				return this.bankViewModel;
			}
		}

		/// <summary>
		/// Получава данните за банковата сметка.
		/// </summary>
		public IBankAccount BankAccount
		{
			get => this.bankAccount;
		}

		/// <summary>
		/// Получава или задава номера на сметката.
		/// </summary>
		public string Account
		{
			get
			{
				return this.account;
			}

			set
			{
				if (account != value)
				{
					account = value;
					OnPropertyChanged(nameof(Account), true);
				}
			}
		}

		/// <summary>
		/// Получава дали моделът е нов.
		/// </summary>
		public bool IsNew
		{
			get
			{
				return bankAccount == null;
			}
		}
		
		/// <summary>
		/// Получава или задава дали моделът е за изтриване.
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
		/// Получава или задава типа на данните за сметката.
		/// </summary>
		public BankAccountType Type
		{
			get => this.type;

			set
			{
				if (this.type == value)
				{
					return;
				}

				this.type = value;
				this.OnPropertyChanged(nameof(this.Type), true);
			}
		}

		#endregion
		#region Methods


		/// <summary>
		/// Създава банковия управител
		/// </summary>
		/// <param name="bank">Банка.</param>
		/// <returns>Банков управител.</returns>
		protected virtual BankBaseViewModel CreateBank(IBank bank)
		{
			return new BankBaseViewModel(Container, bank);
		}

		/// <summary>
		/// Проверява валиден ли е номера на сметката.
		/// </summary>
		/// <returns>Резултат от валидацията.</returns>
		protected ValidationResult ValidateAccount()
		{
			// An empty account is a critical error. Every IBAN check below reports only a
			// noncritical one.
			if (string.IsNullOrEmpty(Account))
			{
				return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strBankAccountNumberIsEmpty"));
			}

			var value = this.Account;
			value = value.Trim();
			double reminder = 0;
			int length;
			int blockSize = 2;
			int result;

			try
			{
				// Dashes, dots and spaces are removed so formatted input such as "AB12 3456" is
				// checked as "AB123456".
				value = value.Replace("-", string.Empty);
				value = value.Replace(".", string.Empty);
				value = value.Replace(" ", string.Empty);
				value = value.ToUpperInvariant();

				if (value.Length < 4)
				{
					return new ValidationResult(ErrorLevel.Noncritical, Translator.GetString("strInvalidIBAN"));
				}

				// Characters 3 and 4 are the check digits and must be numeric.
				if (!int.TryParse(value.Substring(2, 2), out result))
				{
					return new ValidationResult(ErrorLevel.Noncritical, Translator.GetString("strInvalidIBAN"));
				}

				// Country code and check digits are moved to the end, with the digits zeroed. For
				// example "AB12CD" becomes "CDAB00".
				value = value.Substring(4) + value.Substring(0, 2) + "00";
				for (char letter = 'A'; letter <= 'Z'; letter++)
				{
					// Each letter becomes two digits, with A as 10 up to Z as 35. "CDAB00" becomes
					// "1213101100".
					int numericValue = letter - 65 + 10;
					value = value.Replace(letter.ToString(), numericValue.ToString("00"));
				}

				if (value.Length % 2 != 0)
				{
					value = "0" + value;
				}

				length = value.Length - 1;
				// The number is reduced mod 97 two digits at a time, as remainder * 100 + block,
				// so no value grows past double precision.
				for (int i = 0; i <= length; i += blockSize)
				{
					double buffer;
					if (!double.TryParse(value.Substring(0, blockSize), out buffer))
					{
						return new ValidationResult(ErrorLevel.Noncritical, Translator.GetString("strInvalidIBAN"));
					}

					reminder = (reminder * Math.Pow(10, blockSize) + buffer) % 97;
					value = value.Substring(blockSize);
				}

				// The expected check digits are 98 minus the remainder. For example, a remainder
				// of 86 requires "12".
				if (98 - Convert.ToInt32(reminder) != result)
				{
					return new ValidationResult(ErrorLevel.Noncritical, Translator.GetString("strInvalidIBAN"));
				}
			}
			catch (ArgumentOutOfRangeException)
			{
				return new ValidationResult(ErrorLevel.Noncritical, Translator.GetString("strInvalidIBAN"));
			}

			return ValidationResult.NoError;
		}

		/// <summary>
		/// Записва банковата сметка.
		/// </summary>
		/// <param name="dbService">Сървиса за банки.</param>
		public void Save(IBanksDatabaseService dbService)
		{
			// A deleted account is never written. A new one is always written, and an existing one
			// only when changed.
			if ((!IsNew && !IsChanged) || IsDeleted)
			{
				return;
			}

			if (IsNew)
			{
				bankAccount = Container.Resolve<IBankAccount>();
			}

			bankAccount.Account = Account;
			bankAccount.Type = Type;

			// Captured before Bank.Save, which resolves a record for a new bank so that IsNew
			// becomes false.
			var isNew = Bank.IsNew;

			if (!Bank.IsNew)
			{
				// An existing bank is re-fetched through the service before its changes are
				// written.
				Bank.Bank = dbService.GetContextBank(Bank.Bank);
			}

			Bank.Save();

			// The bank is linked only when it was new or the account had none. Otherwise the
			// existing link is left as it is.
			if (isNew || bankAccount.Bank == null)
			{
				bankAccount.Bank = Bank.Bank;
			}

			IsChanged = false;
		}

		/// <summary>
		/// Валидира модела.
		/// </summary>
		/// <returns>лист с резултатите от валидацията.</returns>
		public List<ValidationResult> Validate()
		{
			var result = new List<ValidationResult>();
			result.AddOnError(ValidateAccount());

			if (Bank != null)
			{
				result.AddRange(Bank.Validate());
			}

			return result;
		}

		/// <summary>
		/// Задава фокус върху модела.
		/// </summary>
		public virtual void Focus()
		{			
		}

		#endregion
	}
}
