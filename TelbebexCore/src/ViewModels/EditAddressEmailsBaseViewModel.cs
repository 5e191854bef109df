using Unity;
using System.Collections.Generic;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.ViewModels.Nomenclatures;

namespace Telbebex.Core.ViewModels
{
	/// <summary>
	/// Базов клас за редакция на имейл адреси към адрес.
	/// </summary>
	public class EditAddressEmailsBaseViewModel : EditValuesListViewModel<IAddressEmail>
	{
		/// <summary>
		/// Иниициализира новата инстанция на класа.
		/// </summary>
		/// <param name="container">Тип на контейнера.</param>
		/// <param name="emails">Имейл адреси.</param>
		public EditAddressEmailsBaseViewModel(IUnityContainer container, IEnumerable<IAddressEmail> emails)
			: base(container, emails)
		{
		}

		/// <summary>
		/// Създава дефолтовият тип на мениджърът за имейли на адреса.
		/// </summary>
		/// <param name="nomenclature">Имейл адрес/а.</param>
		/// <returns>Мениджърът за адрес/а.</returns>
		public override NomenclatureBaseViewModel<IAddressEmail> CreateNomenclature(IAddressEmail nomenclature)
		{
			// Fixes the item view model type for each e-mail. Subclasses override this to supply
			// their own item type.
			return new AddressEmailBaseViewModel(this.Container, nomenclature);
		}
	}
}
