/*
 * Wraps one fetched or pushed image file for display. The constructor decodes its base64 JPEG data
 * and writes it as a hidden file in the OCR folder, exposing that location as FilePath.
 * ChangeStatusToTaken marks the file Deleted on the images service and removes the local copy.
 * Writing and deleting happen only for paths that resolve inside the given folder.
 */
using Telbebex.Core.Infrastructure;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.Sendera;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Services.OCRDocuments;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Services.SenderaServices;
using static Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Services.SenderaServices.Enums;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.ViewModels;
using Unity;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.ViewModels
{
    internal class OCRImageDataViewModel : BaseViewModel
    {
        #region Fields

        private readonly IUnityContainer _container;
        private readonly FileResultDTO _file;
        private string _imageName;
        private readonly int _fileId;
        private string _path;
        private readonly string _directoryPath;
        #endregion

        /// <summary>
        /// Leaves every field at its default, so FilePath and ImageName are null.
        /// </summary>
        public OCRImageDataViewModel()
        {
        }

        public OCRImageDataViewModel(IUnityContainer container, FileResultDTO file, string directoryPath)
        {
            _container = container;
            _file = file;
            _imageName = file.FileName;
            _fileId = file.Id;
            _directoryPath = directoryPath;
            // The DTO's file name is joined to the folder; IsInsideDirectory later checks where
            // the result resolves.
            _path = Path.Combine(directoryPath, _imageName);
            SaveImageToDirectory(file);
        }

        #region Methods

        private void SaveImageToDirectory(FileResultDTO file)
        {
            // Strips only the JPEG data-URI prefix before decoding; the decode sits outside the
            // try, so invalid base64 throws out of the constructor.
            byte[] bytes = Convert.FromBase64String(file.DataFiles.Replace("data:image/jpeg;base64,", ""));

            try
            {
                // A path outside the folder throws here, which the empty catch swallows, so
                // nothing is written.
                if (!IsInsideDirectory(_directoryPath, _path))
                    throw new IOException();

                FileStream fs = new FileStream(_path, FileMode.OpenOrCreate, FileAccess.Write);
                fs.Write(bytes, 0, bytes.Length);
                fs.Dispose();

                FileInfo fileInfo = new FileInfo(_path);
                fileInfo.Attributes |= FileAttributes.Hidden;
            }
            catch (Exception) { }

            // Raised whether or not the write succeeded.
            OnPropertyChanged(nameof(FilePath));
        }

        private static bool IsInsideDirectory(string directoryPath, string path)
        {
            // Example: folder C:\Data\OCR becomes C:\Data\OCR\, so C:\Data\OCR\a.jpg passes while
            // C:\Data\OCR2\a.jpg and C:\Data\OCR\..\x.jpg fail; case is ignored.
            string basePath = Path.GetFullPath(directoryPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }
        #endregion

        #region Properties
        public int FileId => _fileId;
        
        public FileResultDTO File => _file;
        
        public string ImageName => _imageName;

        public string FilePath => _path;

        internal async Task ChangeStatusToTaken()
        {
            // The service status is set first; the local delete follows, and its failure is
            // ignored.
            await new SenderaImagesOperationsService(_container).ChangeFileStatus(_fileId, FilesStatusTypes.Deleted);
            try
            {
                if (IsInsideDirectory(_directoryPath, _path))
                    System.IO.File.Delete(_path);
            }
            catch (Exception) { }
           
        }
        #endregion
    }
}
