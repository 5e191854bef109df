using Telbebex.Core.Common;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.ViewModels.Nomenclatures;
using Unity;
using Telbebex.Core.Interfaces.Model;

namespace Telbebex.Core.ViewModels
{
	/// <summary>
	/// Базов клас за телефонен номер на адрес.
	/// </summary>
	public class AddressPhoneBaseViewModel : NomenclatureBaseViewModel<IAddressPhone>
	{
		private string textValue;

		/// <summary>
		/// Иниициализира новата инстанция на класа.
		/// </summary>
		/// <param name="container">Тип на контейнера.</param>
		/// <param name="addressPhone">Телефонен номер на адрес.</param>
		public AddressPhoneBaseViewModel(IUnityContainer container, IAddressPhone addressPhone)
			: base(container, addressPhone)
		{
			if (!this.IsNew)
			{
				// A new item starts with a null text value.
				this.textValue = this.NomenclatureModel.PhoneNumber;
			}
		}

		/// <summary>
		/// Получава описание на телефоса.
		/// </summary>
		public override string Description
		{
			get
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Получава или задава телфона.
		/// </summary>
		public override string TextValue
		{
			get => this.textValue;

			set
			{
				if (this.textValue == value)
				{
					return;
				}

				this.textValue = value;
				this.OnPropertyChanged(nameof(this.TextValue), true);
			}
		}

		/// <summary>
		/// Записва променените данни за телефона.
		/// </summary>
		/// <param name="nomenclatureService">Сървиса за работа с телефони.</param>
		public override void SaveChanges(IDataModelService nomenclatureService)
		{
			// A deleted item is never written. A new one is always written, and an existing one
			// only when changed.
			if ((!this.IsChanged && !this.IsNew) || this.IsDeleted)
			{
				return;
			}

			if (this.IsNew)
			{
				// The new record is created and passed to the service before the number is set.
				// The service must be an IAddressPhonesDatabaseService, or the cast throws
				// InvalidCastException.
				this.NomenclatureModel = this.Container.Resolve<IAddressPhone>();
				((IAddressPhonesDatabaseService)nomenclatureService).Add(this.NomenclatureModel);
			}

			this.NomenclatureModel.PhoneNumber = this.TextValue;
		}
	}
}
