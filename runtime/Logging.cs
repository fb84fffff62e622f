using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace dortezo.runtime
{
    /// <summary>
    /// A class for handling logging of all request and responses 
    /// </summary>
    public class Logging
    {
        private string _id;
        private string _uniquePath;
        private string _loggingRootPath;
        private string _loggingTempPath;
        private DirectoryInfo _currentLoggingTempFolder;
        private TextWriter _textWriter;
        private TextWriter _traceFileWriter;
        private int _offset;

        private XmlDocument _soapResponseDocument;

        /// <summary>
        /// Create unique directory for all request and responses
        /// </summary>
        /// <param name="name">Name to be included in directory</param>
        public void StartLogging(string name)
        {
            // The underscore separates the name from the Guid, giving an id like "Order_<guid>",
            // and an empty or null name gives just the Guid.
            if (string.IsNullOrEmpty(name) == false)
            {
                name = name + "_";
            }
            _loggingRootPath = AppDomain.CurrentDomain.BaseDirectory + "\\Logging";
            if (Directory.Exists(_loggingRootPath) == false)
            {
                Directory.CreateDirectory(_loggingRootPath);
            }

            // Each run's files go into a temp folder first, and HandleLogging later copies them
            // under Logging and deletes the temp folder.
            _loggingTempPath = System.IO.Path.GetTempPath() + "\\Temp\\";
            
            _id = name + Guid.NewGuid();
            _uniquePath = _loggingTempPath + _id;
            Directory.CreateDirectory(_uniquePath);
            _currentLoggingTempFolder = new DirectoryInfo(_uniquePath);
        }

        /// <summary>
        /// Create file containing a SOAP request
        /// </summary>
        /// <param name="document">SOAP document</param>
        public void CreateSoapInputFile(XmlDocument document)
        {
            document.Save(_uniquePath + "\\SoapInput.xml");
        }

        /// <summary>
        /// Create file containing a SOAP response
        /// </summary>
        /// <param name="document">SOAP document</param>
        public void CreateSoapOutputFile(XmlDocument document)
        {
            // The response is kept after saving because HandleLogging reads its errors from this
            // document.
            document.PreserveWhitespace = true;
            document.Save(_uniquePath + "\\SoapOutput.xml");
            _soapResponseDocument = document;
        }

        /// <summary>
        /// Create file containing a private SOAP input message
        /// </summary>
        /// <param name="document">Message document</param>
        public void CreatePrivateInputFile(XmlDocument document)
        {
            // A declaration is inserted before the root element so the saved file starts with one.
            document.InsertBefore(document.CreateXmlDeclaration("1.0", "", ""), document.DocumentElement);
            document.Save(_uniquePath + "\\PrivateInput.xml");
        }

        /// <summary>
        /// Create file containing a private SOAP output message
        /// </summary>
        /// <param name="document">Message text</param>
        public void CreatePrivateOutputFile(string document)
        {
            TextWriter textwriter = File.CreateText(_uniquePath + "\\PrivateOutput.xml");
            textwriter.Write(document);
            textwriter.Flush();
            textwriter.Close();
        }

        /// <summary>
        /// Create file for logging ModelParsing and ModelPrinting
        /// </summary>
        public void CreateModelParsingLogFile()
        {
            if (!Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "\\Logging\\Model"))
            {
                Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "\\Logging\\Model");
            }
            // Slashes, colons and spaces in the culture-formatted timestamp are replaced so the
            // text can be used as a file name.
            this._textWriter = File.CreateText(AppDomain.CurrentDomain.BaseDirectory + "\\Logging\\Model\\ModelParserLog_" + DateTime.Now.ToString().Replace("/", "_").Replace(":", "_").Replace(" ", "_") + ".txt");
        }

        /// <summary>
        /// Write logstring to logfile
        /// </summary>
        /// <param name="text">Log string</param>
        public void AppendToLogFile(string text)
        {
            // Does nothing until CreateModelParsingLogFile has run, and flushes each line so the
            // log is complete even if the file is never closed.
            if (this._textWriter != null)
            {
                this._textWriter.WriteLine(text);
                this._textWriter.Flush();
            }
        }

        /// <summary>
        /// Close logfile
        /// </summary>
        public void CloseLogFile()
        {
            if (this._textWriter != null)
            {
                this._textWriter.Close();
            }
        }

        /// <summary>
        /// Create a file for logging SOAP transaction times
        /// </summary>
        public void CreateTraceFile()
        {
            // The offset makes every trace value the milliseconds since this call, so a line
            // written 250 ms later reads "label: 250".
            this._offset = Environment.TickCount;
            this._traceFileWriter = File.CreateText(_uniquePath + "\\trace.txt");
            this.AppendToTraceFile("START\t\t\t\t", Environment.TickCount);
        }

        /// <summary>
        /// Write label and time to logfile
        /// </summary>
        /// <param name="label">Label</param>
        /// <param name="value">time</param>
        public void AppendToTraceFile(string label, int value)
        {
            // The logged number comes from TickCount minus the offset, not from the value
            // argument.
            int absValue = Environment.TickCount - this._offset;
            if (this._traceFileWriter != null)
            {
                this._traceFileWriter.WriteLine(label + ": " + absValue);
            }
        }

        /// <summary>
        /// Close file for logging SOAP transaction times
        /// </summary>
        public void CloseTraceFile()
        {
            // END is written before closing so the file records the total elapsed time.
            this.AppendToTraceFile("END\t\t\t\t", Environment.TickCount);
            if (this._traceFileWriter != null)
            {
                this._traceFileWriter.Close();
            }
        }

        /// <summary>
        /// - Copy logfile folder from Temp folder to Logging folder
        /// - Check if logfile should be done based on errors in SOAP response
        /// - Delete Temp folder
        /// </summary>
        /// <param name="logging">Value indicating if general logging is enabled</param>
        /// <param name="detailedErrorLogging">Value indicating if logging should be performed</param>
        public void HandleLogging(bool logging, bool detailedErrorLogging)
        {
            // The order matters. The Data copy is taken before any Errors.txt exists, and each
            // error copy is made right after its own Errors.txt is written.
            if (logging)
            {
                CopyTempLoggingFolderToDataLoggingFolder();
            }

            if (detailedErrorLogging)
            {
                string errors = this.CollectCommuciationErrors();
                if (errors.Length > 0)
                {
                    CreateSubFolder("Communication");
                    this.WriteTextFile("Errors.txt", errors);
                    this.CopyTempLoggingFolderToCommunicationLoggingFolder();
                }

                errors = this.CollectFunctionalErrors();
                if (errors.Length > 0)
                {
                    CreateSubFolder("Functional");
                    // This overwrites the communication Errors.txt in the temp folder, but the
                    // Communication copy has already been made.
                    this.WriteTextFile("Errors.txt", errors);
                    this.CopyTempLoggingFolderToFunctionalLoggingFolder();
                }
            }

            // Deletion always runs and needs StartLogging to have set the temp folder, and
            // Directory.Delete fails if the folder still holds subfolders.
            DeleteTempLoggingFolder();
            this._soapResponseDocument = null;
            
        }

        /// <summary>
        /// Write seperate textfile containing errors
        /// </summary>
        /// <param name="name">Name of file</param>
        /// <param name="content">Content of file</param>
        private void WriteTextFile(string name, string content)
        {
            TextWriter textWriter = File.CreateText(this._currentLoggingTempFolder.FullName + "\\" + name);
            textWriter.Write(content);
            textWriter.Flush();
            textWriter.Close();
        }

        /// <summary>
        /// Copy from Temp folder to "Data" folder in Logging folder
        /// </summary>
        private void CopyTempLoggingFolderToDataLoggingFolder()
        {
            if (this._currentLoggingTempFolder != null && this._currentLoggingTempFolder.Parent != null)
            {
                try
                {
                    // IOExceptions during the copy are swallowed, so a failed copy does not stop
                    // the request handling.
                    DirectoryInfo directoryInfo = CreateSubFolder("Data\\" + this._currentLoggingTempFolder.Parent.Name + "\\" + this._currentLoggingTempFolder.Name);
                    foreach (FileInfo fileInfo in this._currentLoggingTempFolder.GetFiles())
                    {
                        fileInfo.CopyTo(System.IO.Path.Combine(directoryInfo.FullName, fileInfo.Name), true);
                    }
                }
                catch (System.IO.IOException)
                {
                    // not handling this
                }
            }
        }

        /// <summary>
        /// Copy from Temp folder to "Communication" folder in Logging folder
        /// </summary>
        private void CopyTempLoggingFolderToCommunicationLoggingFolder()
        {
            if (this._currentLoggingTempFolder != null && this._currentLoggingTempFolder.Parent != null)
            {
                try
                {
                    DirectoryInfo directoryInfo = CreateSubFolder("Communication\\" + this._currentLoggingTempFolder.Parent.Name + "\\" + this._currentLoggingTempFolder.Name);
                    foreach (FileInfo fileInfo in this._currentLoggingTempFolder.GetFiles())
                    {
                        fileInfo.CopyTo(System.IO.Path.Combine(directoryInfo.FullName, fileInfo.Name), true);
                    }
                }
                catch (System.IO.IOException)
                {
                    // not handling this
                }
            }
        }

        /// <summary>
        /// Copy from Temp folder to "Functional" folder in Logging folder
        /// </summary>
        private void CopyTempLoggingFolderToFunctionalLoggingFolder()
        {
            if (this._currentLoggingTempFolder != null && this._currentLoggingTempFolder.Parent != null)
            {
                try
                {
                    DirectoryInfo directoryInfo = CreateSubFolder("Functional\\" + this._currentLoggingTempFolder.Parent.Name + "\\" + this._currentLoggingTempFolder.Name);
                    foreach (FileInfo fileInfo in this._currentLoggingTempFolder.GetFiles())
                    {
                        fileInfo.CopyTo(System.IO.Path.Combine(directoryInfo.FullName, fileInfo.Name), true);
                    }
                }
                catch (System.IO.IOException)
                {
                    // not handling this
                }
            }
        }

        /// <summary>
        /// Delete files in Temp folder and folder itself
        /// </summary>
        private void DeleteTempLoggingFolder()
        {
            this._soapResponseDocument = null;
            this._textWriter = null;
            this._traceFileWriter = null;

            foreach (FileInfo fileInfo in this._currentLoggingTempFolder.GetFiles())
            {
                fileInfo.Delete();
            }
            this._currentLoggingTempFolder = null;
            Directory.Delete(this._uniquePath);
        }

        /// <summary>
        /// Create folder
        /// </summary>
        /// <param name="subFolder">Path of folder to be created</param>
        /// <returns>DirectoryInfo of created folder</returns>
        private static DirectoryInfo CreateSubFolder(string subFolder)
        {
            // CreateDirectory creates any missing parent folders and returns the folder if it
            // already exists.
            return Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "\\Logging\\" + subFolder);
        }

        /// <summary>
        /// Read communication errors from a SOAP response
        /// </summary>
        /// <returns>Communication error string</returns>
        public string CollectCommuciationErrors()
        {
            // Expects Envelope, then Body as its last child, then Fault as Body's last child, with
            // a first child whose text is exactly "soap:Server", and returns the text of the
            // element after it.
            if (this._soapResponseDocument != null
                && this._soapResponseDocument.DocumentElement != null
                && this._soapResponseDocument.DocumentElement.LastChild != null
                && this._soapResponseDocument.DocumentElement.LastChild.LastChild != null
                && this._soapResponseDocument.DocumentElement.LastChild.LastChild.LocalName == "Fault"
                && this._soapResponseDocument.DocumentElement.LastChild.LastChild.FirstChild != null
                && this._soapResponseDocument.DocumentElement.LastChild.LastChild.FirstChild.InnerText == "soap:Server")
            {
                return this._soapResponseDocument.DocumentElement.LastChild.LastChild.FirstChild.NextSibling.InnerText;
            }
            return "";
        }

        /// <summary>
        /// Read functional log information from a SOAP response
        /// </summary>
        /// <returns>Functional error string</returns>
        public string CollectFunctionalErrors()
        {
            // Without a response document there is nothing to inspect, so no errors are reported.
            if (this._soapResponseDocument == null || this._soapResponseDocument.DocumentElement == null)
            {
                return "";
            }
            if (this._soapResponseDocument.DocumentElement.LastChild != null
                && this._soapResponseDocument.DocumentElement.LastChild.LastChild != null
                && this._soapResponseDocument.DocumentElement.LastChild.LastChild.LocalName == "Fault"
                && this._soapResponseDocument.DocumentElement.LastChild.LastChild.FirstChild != null
                && this._soapResponseDocument.DocumentElement.LastChild.LastChild.FirstChild.InnerText == "soap:Client")
            {
                // For a "soap:Client" fault, the whole Fault content is returned as XML.
                return this._soapResponseDocument.DocumentElement.LastChild.LastChild.InnerXml;
            }
            string returnString = String.Empty;

            // Without a client fault, the third child of each ProcessingInformation's first child
            // is collected, but only when its XML is longer than 10 characters, one entry per
            // line.
            foreach (XmlNode node in this._soapResponseDocument.DocumentElement.GetElementsByTagName("ProcessingInformation"))
            {
                if (node.FirstChild != null && node.FirstChild.ChildNodes.Count > 2 && node.FirstChild.ChildNodes[2].InnerXml.Length > 10)
                {
                    returnString += node.FirstChild.ChildNodes[2].InnerXml + System.Environment.NewLine;
                }
            }
            // An empty string means no functional errors were found, and HandleLogging then writes
            // no Functional folder.
            if (returnString.Length > 0)
            {
                return returnString;
            }
            return "";
        }
    }
}
