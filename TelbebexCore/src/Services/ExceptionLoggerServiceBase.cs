/*
 * Writes exception messages as XML LogEntry fragments to a stream that a derived class supplies,
 * and reads them back as a sequence of anonymous records. Derived classes provide the streams and
 * the OS and build strings. LogException writes one entry per call. GetLogContent reads a whole
 * source, parses it as one XML document and projects every LogEntry element found at any depth.
 * XmlErrorLogDefinition builds a wrapper document that pulls a file in through an external entity,
 * so a file of root-less fragments can be parsed under one Log root.
 */
using Telbebex.Core.Interfaces.Helpers;
using Telbebex.Core.Interfaces.Services;
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Telbebex.Core.Services
{
    public abstract class ExceptionLoggerServiceBase : IExceptionLoggerService, IObfuscatable
    {
        protected ExceptionLoggerServiceBase(string exceptionPath)
        {
            ExceptionLogFilePath = exceptionPath;
        }

        public string ExceptionLogFilePath { get; private set; }

        protected abstract Stream CreateReader(string fileUri);
        protected abstract Stream CreateStream();
        protected abstract string GetOSVersion();
        protected abstract string GetBuildVersion();

        public abstract void ClearDefaultLogContent();

        public void LogException(string message)
        {
            // No XML declaration is written, so each entry is a bare fragment that can follow
            // earlier entries in the same file.
            var xWriterSettings = new XmlWriterSettings
                                      {
                                          Indent = true,
                                          IndentChars = "\t",
                                          OmitXmlDeclaration = true
                                      };

            using (Stream fs = CreateStream())
            {
                var writer = XmlWriter.Create(fs, xWriterSettings);
                writer.WriteStartElement("LogEntry");

                // The timestamp is local time in day.month.year order with a 24-hour clock, stored
                // as plain text.
                writer.WriteElementString("DateTime", DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss"));
                writer.WriteElementString("UserOSVersion", GetOSVersion());
                writer.WriteElementString("BuildVersion", GetBuildVersion());
                writer.WriteElementString("Message", message + "\n");

                writer.WriteEndElement();
                writer.WriteWhitespace(" ");
                writer.Flush();
            }
        }

        public IEnumerable GetDefaultLogContent()
        {
            return GetLogContent(ExceptionLogFilePath);
        }

        public IEnumerable GetLogContent(string fileUri)
        {
            string rawString = string.Empty;

            using (var sr = new StreamReader(CreateReader(fileUri)))
            {
                rawString = sr.ReadToEnd();
            }

            var gettedString = XDocument.Parse(rawString);

            // The projection is lazy, so an entry that lacks any of the four child elements throws
            // a NullReferenceException only when the sequence is enumerated.
            return gettedString.Descendants("LogEntry").Select(LogEntry => new
            {
                DateTime = LogEntry.Element("DateTime").Value,
                UserOSVersion = LogEntry.Element("UserOSVersion").Value,
                BuildVersion = LogEntry.Element("BuildVersion").Value,
                Message = LogEntry.Element("Message").Value
            });
        }

        protected string XmlErrorLogDefinition(string path)
        {
            return string.Format(@"<!DOCTYPE root [<!ENTITY logContent SYSTEM ""{0}"">]><Log>&logContent;</Log>", path);
        }
    }
}
