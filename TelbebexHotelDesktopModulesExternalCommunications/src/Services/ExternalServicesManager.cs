/*
 * Builds the OCR identity-document reading panel. It resolves the reading view model from the
 * Unity container, creates a carousel view, links the two both ways and returns the view model as
 * the partial result.
 */
using Telbebex.Core.Infrastructure;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Desktop.Core.Interfaces;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.View.Partial;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.ViewModels;
using Unity;
using System.Threading.Tasks;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Services
{
    public class ExternalServicesManager : IExternalServicesManager
    {
        private readonly IUnityContainer _container;

        public ExternalServicesManager(IUnityContainer container)
        {
            _container = container;
        }

        /// <summary>
        /// No awaited work happens here, so the method runs to completion synchronously and the
        /// returned task is already finished.
        /// </summary>
        public async Task<IResultPartialViewModel<IOCRIdentityCardData>> GetOCRPartialCustomerServicesItem()
        {
            OCRDocumentReadingViewModel viewModel = _container.Resolve<OCRDocumentReadingViewModel>();

            await Task.CompletedTask;

            // A new carousel is created on every call, so each caller gets its own view instance.
            IdentityDocumentsCarouselPartial carousel = new IdentityDocumentsCarouselPartial();

            viewModel.DisplayName = Translator.GetString("mnuOCRServices");
            // The view binds to the view model through DataContext, and the view model holds the
            // view, so a caller that has only the returned model can still reach the view.
            carousel.DataContext = viewModel;
            viewModel.View = carousel;

            return viewModel;
        }
    }
}
