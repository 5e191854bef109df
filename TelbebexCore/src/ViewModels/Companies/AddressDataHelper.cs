/*
 * Snapshots an address view model's values and its email and phone lists so that an edit can be
 * rolled back. Remember copies the values and keeps a reference to the view model. ReloadData
 * writes the copied values back onto a given view model and hands the nested lists to two
 * EditValuesListDataHelper instances, which keep one per-row helper of the type given at Remember
 * time. ClearData only drops the view model reference; list helpers use that reference to match
 * snapshots to rows.
 */
using Telbebex.Core.Common;
using Telbebex.Core.Interfaces.Helpers;
using Telbebex.Core.Interfaces.Model;

namespace Telbebex.Core.ViewModels.Companies
{
    public class AddressDataHelper : IObfuscatable
    {
        #region Fields

        private string country;

        private string countryInForeignLanguage;

        private string city;

        private string cityInForeignLanguage;

        private bool isPrimary;

        private string location;
        
        private string addressTextInForeignLanguage;

        private string postalCode;

        private int purposeType;

        private bool isDeleted;

        private string regiteredAddress;

        #endregion Fields

        #region Properties

        /// <summary>
        /// The view model captured by the last Remember; EditAddressesDataHelper compares list rows
        /// with it by reference to decide which rows existed at snapshot time.
        /// </summary>
        public AddressBaseViewModel ViewModel { get; set; }

        #endregion Properties

        #region Methods

        #region Methods

        /// <summary>
        /// Must run before ReloadData: until then every field holds its default and both list
        /// helpers are empty. AddressText is stored in the field named location.
        /// </summary>
        public virtual void Remember(AddressBaseViewModel viewModel)
        {
            country = viewModel.Country;
            countryInForeignLanguage = viewModel.CountryInForeignLanguage;
            city = viewModel.City;
            cityInForeignLanguage = viewModel.CityInForeignLanguage;
            isPrimary = viewModel.IsPrimary;
            location = viewModel.AddressText;
            addressTextInForeignLanguage = viewModel.AddressTextInForeignLanguage;
            postalCode = viewModel.PostalCode;
            isDeleted = viewModel.IsDeleted;
            ViewModel = viewModel;
            purposeType = viewModel.PurposeType;
            regiteredAddress = viewModel.RegisteredAddress;

            // The email helper type is created by reflection once per email row, so it needs a
            // parameterless constructor and must implement INomenclatureDataHelper<IAddressEmail>.
            emailsDataHelper.Remember(viewModel.AddressEmails, typeof(AddressEmailDataHelper));

            phonesDataHelper.Remember(viewModel.AddressPhones, typeof(AddressPhoneDataHelper));
        }

        public virtual void ReloadData(AddressBaseViewModel viewModel)
        {
            // A row deleted both at snapshot time and now is left untouched, including its emails
            // and phones.
            if (viewModel.IsDeleted && isDeleted)
            {
                return;
            }

            viewModel.Country = country;
            viewModel.CountryInForeignLanguage = countryInForeignLanguage;
            viewModel.City = city;
            viewModel.CityInForeignLanguage = cityInForeignLanguage;
            viewModel.IsPrimary = isPrimary;
            viewModel.AddressText = location;
            viewModel.AddressTextInForeignLanguage = addressTextInForeignLanguage;
            viewModel.PostalCode = postalCode;
            viewModel.IsDeleted = isDeleted;
            viewModel.PurposeType = purposeType;
            viewModel.RegisteredAddress = regiteredAddress;

            emailsDataHelper.ReloadData(viewModel.AddressEmails);

            phonesDataHelper.ReloadData(viewModel.AddressPhones);
        }

        public void ClearData()
        {
            this.ViewModel = null;
        }

        #endregion Methods

        #region Members

        /// <summary>
        /// Created with the instance and reused across Remember calls; each Remember clears and
        /// rebuilds its per-row helpers.
        /// </summary>
        private EditValuesListDataHelper<IAddressEmail>  emailsDataHelper = new EditValuesListDataHelper<IAddressEmail>();

        private EditValuesListDataHelper<IAddressPhone> phonesDataHelper = new EditValuesListDataHelper<IAddressPhone>();
        #endregion Members

        #endregion Methods
    }
}
