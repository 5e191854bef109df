using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects;
using Unity;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.ViewModels
{
    ///<summary>
    ///Represents external reservation ViewModel for edited reservations with displayed changes between old and new data of reservations.
    ///</summary>
    ///<seealso cref="ReservationLightViewModel" />
    public class EditedReservationLightViewModel : ReservationLightViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EditedReservationLightViewModel" /> class.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="reservation">The reservation.</param>
        public EditedReservationLightViewModel(IUnityContainer container, ReservationDTO reservation)
            : base(container, reservation)
        { }
    }
}
