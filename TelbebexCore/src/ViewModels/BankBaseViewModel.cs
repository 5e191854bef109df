using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Validation;
using Unity;
using System.Collections.Generic;
using System.Linq;
using Telbebex.Core.Interfaces.Model;

namespace Telbebex.Core.ViewModels
{
	/// <summary>
	/// Мениджър за банка.
	/// </summary>
	public class BankBaseViewModel : BaseViewModel
	{
		private IBank bank;
		private string bankName;
		private string bankCode;
		private IEnumerable<IBank> banks;

		/// <summary>
		/// Инициализира нва инстанция на <see cref="BankBaseViewModel" /> клас.
		/// </summary>
		/// <param name="container">Тип на контейнера.</param>
		/// <param name="bank">Данни за банката.</param>
		public BankBaseViewModel(IUnityContainer container, IBank bank)
		{
			Container = container;
			this.bank = bank;

			if (!IsNew)
			{
				this.bankName = bank.Name;
				this.bankCode = bank.Code;
			}
		}

		#region Properties

		/// <summary>
		/// Получава или задава банката.
		/// </summary>
		public IBank Bank
		{
			get => this.bank;

			set => this.bank = value;
		}

		/// <summary>
		/// Получава или задава името на банката.
		/// </summary>
		public string BankName
		{
			get { return bankName; }
			set
			{
				// The name is truncated to 255 characters before the comparison, so an over-long
				// input whose first 255 characters equal the current name changes nothing.
				if (!string.IsNullOrEmpty(value) && value.Length > 255)
				{
					value = value.Substring(0, 255);
				}

				if (bankName == value)
				{
					return;
				}

				bankName = value;
				// An exact name match selects an existing bank and takes its code. No match clears
				// the bank and the code, so IsNew becomes true and Save creates a new bank record.
				bank = Banks.Where(b => b.Name == bankName).FirstOrDefault();
				if (Bank != null)
				{
					BankCode = bank.Code;
				}
				else
				{
					BankCode = string.Empty;
				}

				OnPropertyChanged(nameof(BankName), true);
			}
		}

		/// <summary>
		///  Получава или задава кода на банката.
		/// </summary>
		public string BankCode
		{
			get { return bankCode; }
			set
			{
				if (bankCode != value)
				{
					bankCode = value;
					OnPropertyChanged(nameof(BankCode), true);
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
				return bank == null;
			}
		}

		/// <summary>
		/// Получава списък от всички банки.
		/// </summary>
		public IEnumerable<IBank> Banks
		{
			get
			{
				if (banks == null)
				{
					// Loaded once per instance. Later changes to the stored banks are not seen.
					banks = Container.Resolve<IBanksDatabaseService>().GetAllBanks();
				}

				return banks;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Записва банката.
		/// </summary>
		public void Save()
		{
			// A new bank is always written, and an existing one only when changed.
			if (!IsNew && !IsChanged)
			{
				return;
			}

			if (IsNew)
			{
				bank = Container.Resolve<IBank>();
			}

			bank.Name = bankName;
			bank.Code = bankCode;

			this.IsChanged = false;
		}

		/// <summary>
		/// Валидира модела.
		/// </summary>
		/// <returns>лист с резултатити от валидацията.</returns>
		public List<ValidationResult> Validate()
		{
			// No rules are checked yet, so the list is always empty.
			var result = new List<ValidationResult>();

			return result;
		}

		#endregion
	}
}
