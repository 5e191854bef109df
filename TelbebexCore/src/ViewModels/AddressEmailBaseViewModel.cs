using Telbebex.Core.Common;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.ViewModels.Nomenclatures;
using Unity;
using Telbebex.Core.Interfaces.Model;

namespace Telbebex.Core.ViewModels
{
	/// <summary>
	/// Базов клас за мениджър на имейл на адрес.
	/// </summary>
	public class AddressEmailBaseViewModel : NomenclatureBaseViewModel<IAddressEmail>
	{
		private string textValue;

		/// <summary>
		/// Инициализира новата инстанция на класа.
		/// </summary>
		/// <param name="container">Тип на контейнера.</param>
		/// <param name="addressEmail">Имейл на адрес.</param>
		public AddressEmailBaseViewModel(IUnityContainer container, IAddressEmail addressEmail)
		: base(container, addressEmail)
		{
			if (!this.IsNew)
			{
				// A new item starts with a null text value.
				this.textValue = this.NomenclatureModel.Email;
			}
		}

		/// <summary>
		/// Получава описание на имейла.
		/// </summary>
		public override string Description
		{
			get
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Получава или задава имейл на адрес.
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
		/// Записва променените данни за имейла.
		/// </summary>
		/// <param name="nomenclatureService">Сървиса за работа с имейли.</param>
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
				// The new record is created and passed to the service before the e-mail is set.
				// The service must be an IAddressEmailsDatabaseService, or the cast throws
				// InvalidCastException.
				this.NomenclatureModel = this.Container.Resolve<IAddressEmail>();
				((IAddressEmailsDatabaseService)nomenclatureService).Add(this.NomenclatureModel);
			}

			this.NomenclatureModel.Email = this.TextValue;
		}
	}
}
