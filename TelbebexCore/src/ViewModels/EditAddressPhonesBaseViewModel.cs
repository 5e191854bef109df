using Unity;
using System.Collections.Generic;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.ViewModels.Nomenclatures;

namespace Telbebex.Core.ViewModels
{
	/// <summary>
	/// Базов клас за редакция на телефои към адрес.
	/// </summary>
	public class EditAddressPhonesBaseViewModel : EditValuesListViewModel<IAddressPhone>
	{
		/// <summary>
		/// Иниициализира новата инстанция на класа.
		/// </summary>
		/// <param name="container">Тип на контейнера.</param>
		/// <param name="phones">Телефонни номера.</param>
		public EditAddressPhonesBaseViewModel(IUnityContainer container, IEnumerable<IAddressPhone> phones)
			: base(container, phones)
		{
		}

		/// <summary>
		/// Създава дефолтовият тип на мениджъра за телефонните номера на адрес.
		/// </summary>
		/// <param name="nomenclature">Телефонен номер на адреса.</param>
		/// <returns>Мениджърът за телефонните номера на адрес.</returns>
		public override NomenclatureBaseViewModel<IAddressPhone> CreateNomenclature(IAddressPhone nomenclature)
		{
			// Fixes the item view model type for each phone. Subclasses override this to supply
			// their own item type.
			return new AddressPhoneBaseViewModel(this.Container, nomenclature);
		}
	}
}
