/*
 * Exception type for OCR failures; its three constructors pass their arguments to Exception, and
 * OCRAuthentication wraps unexpected token errors in it.
 */
using System;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Services.OCRDocuments
{
    class OCRException : Exception
    {
        public OCRException() : base()
        {
        }

        public OCRException(string message) : base(message)
        {
        }

        public OCRException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
