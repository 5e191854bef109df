/*
 * Presents scanned identity-document images and lets the user step through them, discard one, or
 * send one for OCR reading, whose result is raised through OnResultReady. The list loads lazily:
 * the first read of FilesRawResults, or awaiting Initialzer, starts InitializeFilesData. That
 * method fetches images from the images service, rebuilds a local OCR folder under common
 * application data, and wraps each file in an OCRImageDataViewModel. Files the service pushes
 * through OnFileRecieved during a load wait in pendingFiles under a lock and are merged when the
 * load ends; after that they are appended directly.
 */
using Telbebex.Framework.Core.Helpers;
using Telbebex.Framework.Core.Interfaces.Common;
using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Framework.Core.ViewModels;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Desktop.Core.Interfaces;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.Sendera;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Helpers.OCRDocuments;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Services.OCRDocuments;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Services.SenderaServices;
using static Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Services.SenderaServices.Enums;
using Telbebex.Prism.Commands;
using Unity;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.ViewModels
{
    internal class OCRDocumentReadingViewModel : BasePageViewModel, IResultPartialViewModel<IOCRIdentityCardData>
    {
        #region Fields
        private readonly IUnityContainer _container;
        private readonly SenderaImagesOperationsService _imagesService;

        /// <summary>
        /// Null until the first load starts; FilesRawResults treats this null as the signal to
        /// begin loading.
        /// </summary>
        private List<OCRImageDataViewModel> filesResults;
        /// <summary>
        /// Holds files pushed before a load completes, and is the lock object guarding filesLoaded
        /// and additions to filesResults.
        /// </summary>
        private readonly List<FileResultDTO> pendingFiles = new List<FileResultDTO>();
        /// <summary>
        /// False while InitializeFilesData runs; decides whether OnFileRecieved buffers a file or
        /// appends it.
        /// </summary>
        private bool filesLoaded;
        #endregion

        public event ReadyResultEventHandler<IOCRIdentityCardData> OnResultReady;

        public OCRDocumentReadingViewModel(IUnityContainer container)
        {
            _isLoading = false;
            _container = container;
            // The service receives OnFileRecieved as its callback, so files it pushes later arrive
            // in this view model.
            _imagesService = new SenderaImagesOperationsService(_container, OnFileRecieved);
        }

        /// <summary>
        /// The getter calls InitializeFilesData on every read, so each read starts a fresh load.
        /// </summary>
        public Task Initialzer => Task.WhenAll(InitializeFilesData());

        #region Commands
        public bool IsLoading => _isLoading;
        
        private DelegateCommand deleteImageCommand;
        public DelegateCommand DeleteImageCommand
        {
            get => deleteImageCommand ?? (deleteImageCommand = new DelegateCommand(async () =>
            {
                // Deletion runs only after the user answers Yes; the command is enabled only while
                // an image is selected.
                if (_container.Resolve<IDialogWindowManagerService>().ShowMessageBox(Telbebex.Core.Infrastructure.Translator.GetString("strAretouSureYouWantToDeleteSelectedImage"), Telbebex.Core.Infrastructure.Translator.GetString("strWarning"), 
                    MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                  await DeleteImageAction();
            }, 
            CanDoActions));
        }

        /// <summary>
        /// Shared CanExecute for delete and read: both need a selected image.
        /// </summary>
        private bool CanDoActions()
        {
            return selectedImage != null; 
        }

        private DelegateCommand readImageDataCommand;
        public DelegateCommand ReadImageDataCommand
        {
            get => readImageDataCommand ?? (readImageDataCommand = new DelegateCommand(async () => await ReadImageDataAction(), CanDoActions));
        }

        private DelegateCommand moveBackward;
        public DelegateCommand MoveBackward
        {
            get => moveBackward ?? (moveBackward = new DelegateCommand(() =>
            {
                // CanExecute blocks this on the first item, so the index never drops below zero.
                SelectedImage = filesResults[filesResults.IndexOf(SelectedImage) - 1];
            },
            () =>
            {
                // While the list is null, FirstOrDefault yields null, so the command is disabled
                // only when nothing is selected either.
                return filesResults?.FirstOrDefault() != selectedImage;
            }));
        }

        private DelegateCommand moveForward;
        public DelegateCommand MoveForward
        {
            get => moveForward ?? (moveForward = new DelegateCommand(() =>
            {
                // CanExecute blocks this on the last item, so the index never passes the end.
                SelectedImage = filesResults[filesResults.IndexOf(SelectedImage) + 1];
            },
          () =>
          {
              return filesResults?.LastOrDefault() != selectedImage;
          }));
        }

        #endregion

        public IEnumerable<OCRImageDataViewModel> FilesRawResults
        {
            get
            {
                // The first read with no list and no load running starts InitializeFilesData
                // without awaiting it and returns null; the load later raises change notification
                // so the binding reads again.
                if (filesResults == null && !_isLoading)
                {
                    _isLoading = true;
                    OnPropertyChanged(nameof(IsLoading));
                    InitializeFilesData().ConfigureAwait(false);
                    return null;
                }

                // Returns a new list on each read, so later edits to filesResults do not change
                // what a binding already holds.
                return filesResults?.ToList();
            }
        }

        private OCRImageDataViewModel selectedImage;
        private bool _isLoading;

        public OCRImageDataViewModel SelectedImage
        {
            get => selectedImage;
            set
            {
                // An unchanged value returns early, so commands and notification are not raised
                // again.
                if (selectedImage == value)
                    return;

                selectedImage = value;
                // All four commands depend on the selection, so each one's CanExecute is
                // re-queried on every change.
                DeleteImageCommand.RaiseCanExecuteChanged();
                ReadImageDataCommand.RaiseCanExecuteChanged();
                MoveBackward.RaiseCanExecuteChanged();
                MoveForward.RaiseCanExecuteChanged();

                OnPropertyChanged(nameof(SelectedImage));
            }
        }

        private async Task DeleteImageAction()
        {
            if (SelectedImage == null)
                return;

            // Marks the file on the service and deletes its local copy before the list entry is
            // removed.
            await SelectedImage.ChangeStatusToTaken();

            var index = filesResults.IndexOf(SelectedImage);
            if (index == -1)
                return;

            // Chooses the next selection before removal: the last item wraps to the first, any
            // other item moves to the one after it, and removing the only item clears it.
            if (index == filesResults.Count - 1)
                SelectedImage = index == 0 ? null : filesResults.FirstOrDefault();
            else
                SelectedImage = filesResults[index + 1];

            // The index was taken before the selection moved, so it still points at the deleted
            // item.
            filesResults.RemoveAt(index);
            
            await OnPropertyChangedAsync(nameof(FilesRawResults));
        }

        private async Task ReadImageDataAction()
        {
            _isLoading = true;
            // IsLoading is raised before the service call so the view can show progress during the
            // read.
            await OnPropertyChangedAsync(nameof(IsLoading));

            OCRIdentityDocumentsService ocRIdentityDocumentsService = new OCRIdentityDocumentsService(_container);

            var results = await ocRIdentityDocumentsService.ReadDocumentDatas(new List<FileResultDTO>() { SelectedImage.File });
            var documentResult = results?.FirstOrDefault();
            // Rejects a missing result or one with no card number. Because && binds tighter than
            // ||, it also rejects a result where surname, name and family name are all empty; a
            // single non-empty name part is enough to pass.
            if (documentResult == null || string.IsNullOrEmpty(documentResult.CardNumber) || string.IsNullOrEmpty(documentResult.Surname) &&
                string.IsNullOrEmpty(documentResult.Name) && string.IsNullOrEmpty(documentResult.FamilyName)) { 
                _container.Resolve<IDialogWindowManagerService>()
                    .ShowMessageBox(Telbebex.Core.Infrastructure.Translator.GetString("strOCRCannotProvideValidData"), 
                    Telbebex.Core.Infrastructure.Translator.GetString("strAttention"), 
                    MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    _isLoading = false;
                    await OnPropertyChangedAsync(nameof(IsLoading));
                return;
            }
            // Only an accepted result marks the file as taken and hands the first result to
            // subscribers.
            await SelectedImage.ChangeStatusToTaken();
            OnResultReady.Invoke(results.FirstOrDefault());
            _isLoading = false;
            // The selection moves on as in DeleteImageAction before the taken item is removed.
            var taken = SelectedImage;
            var index = filesResults.IndexOf(taken);
            // Example: with three items, reading the last one (index 2) wraps to index 0; with a
            // single item, the selection becomes null.
            SelectedImage = index == filesResults.Count - 1 ? (index == 0 ? null : filesResults.FirstOrDefault()) : filesResults[index + 1];
            filesResults.Remove(taken);
            await OnPropertyChangedAsync(nameof(FilesRawResults), nameof(IsLoading));
        }

        private async Task InitializeFilesData()
        {
            // Clearing filesLoaded under the lock sends pushes that arrive during the fetch to
            // pendingFiles.
            lock (pendingFiles)
                filesLoaded = false;
            var data = await _imagesService.GetImages();

            filesResults = new List<OCRImageDataViewModel>();

            // Old files in the OCR folder are deleted one by one, then the folder itself, and
            // failures are ignored; CreateDirectory then recreates the folder or leaves it in
            // place.
            if (Directory.Exists(GetDirectoryPath()))
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(GetDirectoryPath());
                foreach (var file in Directory.GetFiles(GetDirectoryPath()))
                {
                    try { File.Delete(file); }
                    catch (Exception) { }
                }

                try { directoryInfo.Delete(); }
                catch (Exception) { }
            }
            Directory.CreateDirectory(GetDirectoryPath());

            // Merging under the lock keeps any push from landing between adding the fetched files
            // and setting filesLoaded.
            lock (pendingFiles)
            {
                foreach (var file in data)
                    filesResults.Add(new OCRImageDataViewModel(_container, file, GetDirectoryPath()));
                // A push that failed to arrive (null) or that the load already returned is skipped.
                foreach (var file in pendingFiles.Where(f => f != null && !data.Any(d => d.Id == f.Id)))
                    filesResults.Add(new OCRImageDataViewModel(_container, file, GetDirectoryPath()));
                pendingFiles.Clear();
                filesLoaded = true;
            }

            // Sets the backing field directly, skipping the setter's command refresh; that refresh
            // is done at the end.
            selectedImage = filesResults.FirstOrDefault();
            await OnPropertyChangedAsync(nameof(FilesRawResults));
            _isLoading = false;
            await OnPropertyChangedAsync(nameof(IsLoading));
            this.DeleteImageCommand.RaiseCanExecuteChanged();
            this.ReadImageDataCommand.RaiseCanExecuteChanged();
            this.MoveForward.RaiseCanExecuteChanged();
            this.MoveBackward.RaiseCanExecuteChanged();
        }

        private string GetDirectoryPath()
        {
            var productIdentifiers = _container.Resolve<IDesktopProductIdentifiers>();
            // Resolves the identifiers on each call and builds the OCR subfolder of the product's
            // config path under common application data.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), productIdentifiers.ConfigFilePath, "OCR");
        }

        /// <summary>
        /// Called by the images service for each pushed file; companyEIK and param are not used
        /// here.
        /// </summary>
        private void OnFileRecieved(string companyEIK, FileResultDTO fileDTO, bool param)
        {
            lock (pendingFiles)
            {
                // Before the load finishes, the file is only buffered; InitializeFilesData adds it
                // unless the fetch returned the same Id.
                if (!filesLoaded)
                {
                    pendingFiles.Add(fileDTO);
                    return;
                }
                this.filesResults.Add(new OCRImageDataViewModel(_container, fileDTO, GetDirectoryPath()));
            }
            OnPropertyChangedAsync(nameof(FilesRawResults)).ConfigureAwait(false);
            this.DeleteImageCommand.RaiseCanExecuteChanged();
            this.ReadImageDataCommand.RaiseCanExecuteChanged();
            this.MoveForward.RaiseCanExecuteChanged();
            this.MoveBackward.RaiseCanExecuteChanged();
        }
    }
}
