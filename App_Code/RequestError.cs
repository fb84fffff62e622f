/*
 * Gathers the failed SOAP calls recorded under the application's Logging folder into lists that
 * can be sorted by time. ScanSoapServiceLogging scans the Communication subfolder and then the
 * Functional one. Each holds a folder per business area and, inside it, a folder per logged call.
 * A call folder yields a RequestError when it has an Errors.txt and a SoapInput.xml and no file
 * named resubmitted. The two lists are replaced on each scan and stay null until the first scan
 * unless set through the properties, so callers scan before reading them.
 */
using System;
using System.Collections;
using System.Web.UI.WebControls;

namespace App_Code
{
    public class Scanner
    {
        string soapServiceLoggingShare;

        public Scanner()
        {
          // Rooted at the application's base directory, the same Logging folder that application
          // startup creates when either logging setting is on.
          soapServiceLoggingShare = AppDomain.CurrentDomain.BaseDirectory + @"Logging\";
        }

        public ArrayList CommunicationLines
        {
            get { return _communicationLines; }
            set { _communicationLines = value; }
        }

        public ArrayList FunctionalLines
        {
            get { return _functionalLines; }
            set { _functionalLines = value; }
        }

        private ArrayList _communicationLines;
        private ArrayList _functionalLines;

        /// <summary>
        /// Replaces both lists with fresh results; a missing folder gives an empty list rather than
        /// null.
        /// </summary>
        public void ScanSoapServiceLogging()
        {
            ScanCommunicationFolder();
            ScanFunctionalFolder();
        }

        /// <summary>
        /// Walks exactly two levels below directory, business area first and then call folder, so
        /// files placed directly in directory or deeper than a call folder are never read. The
        /// Error text is the whole of Errors.txt, and the TimeStamp is that file's last write time.
        /// </summary>
        private static ArrayList ScanFolder(System.IO.DirectoryInfo directory)
        {
            ArrayList soapRequests = new ArrayList();
            try
            {
                if (!directory.Exists)
                {
                    return soapRequests;
                }

                foreach (System.IO.DirectoryInfo businessAreaFolderInfo in directory.GetDirectories())
                {
                    foreach (System.IO.DirectoryInfo methodFolderInfo in businessAreaFolderInfo.GetDirectories())
                    {
                        // Omit resubmitted folders for now
                        if (methodFolderInfo.GetFiles("resubmitted").Length == 0)
                        {
                            System.IO.FileInfo[] errorInfoArray = methodFolderInfo.GetFiles("Errors.txt");
                            // A folder without a request or without an underscore in its name is
                            // not a logged call and is passed over.
                            if (errorInfoArray.Length > 0 && methodFolderInfo.GetFiles("SoapInput.xml").Length > 0 && methodFolderInfo.Name.Contains("_"))
                            {
                                RequestError requestError = new RequestError();
                                System.IO.TextReader errorReader = errorInfoArray[0].OpenText();
                                System.IO.FileInfo[] requestInfoArray = methodFolderInfo.GetFiles("SoapInput.xml");
                                requestError.BusinessArea = businessAreaFolderInfo.Name;
                                requestError.Error = errorReader.ReadToEnd();
                                errorReader.Close();
                                // Keeps the folder name up to its last underscore, so
                                // "GetOrder_42" gives "GetOrder".
                                requestError.Method = methodFolderInfo.Name.Substring(0, methodFolderInfo.Name.LastIndexOf("_"));
                                requestError.PathToSoapRequest = requestInfoArray[0].FullName;
                                requestError.TimeStamp = errorInfoArray[0].LastWriteTime;
                                // Stored boxed, because RequestError is a struct.
                                soapRequests.Add(requestError);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return soapRequests;
        }

        private void ScanFunctionalFolder()
        {
            System.IO.DirectoryInfo functionalFolder = new System.IO.DirectoryInfo(soapServiceLoggingShare + @"\Functional");
            FunctionalLines = ScanFolder(functionalFolder);
        }

        private void ScanCommunicationFolder()
        {
            System.IO.DirectoryInfo communicationFolder = new System.IO.DirectoryInfo(soapServiceLoggingShare + @"\Communication");
            CommunicationLines = ScanFolder(communicationFolder);
        }
    }

    /// <summary>
    /// A value type: each item read back out of an ArrayList is unboxed into a copy, so setting a
    /// property on it leaves the stored item unchanged.
    /// </summary>
    public struct RequestError
    {
        private string _businessArea;
        private string _method;
        private string _pathToSoapRequest;
        private string _error;
        private DateTime _timeStamp;

        public string BusinessArea
        {
            get { return _businessArea; }
            set { _businessArea = value; }
        }

        public string Method
        {
            get { return _method; }
            set { _method = value; }
        }

        public string PathToSoapRequest
        {
            get { return _pathToSoapRequest; }
            set { _pathToSoapRequest = value; }
        }

        public string Error
        {
            get { return _error; }
            set { _error = value; }
        }

        public DateTime TimeStamp
        {
            get { return _timeStamp; }
            set { _timeStamp = value; }
        }
    }

    /// <summary>
    /// Orders RequestError items by TimeStamp for ArrayList.Sort, ascending unless built with
    /// SortDirection.Descending; the parameterless constructor leaves the direction at its default,
    /// Ascending.
    /// </summary>
    public class RequestErrorComparer : IComparer
    {
        private readonly SortDirection _direction;

        public RequestErrorComparer() { }

        public RequestErrorComparer(SortDirection direction)
        {
            _direction = direction;
        }

        #region IComparer Members

        /// <summary>
        /// Both arguments must be boxed RequestError values: any other type makes the cast throw
        /// InvalidCastException, and a null makes it throw NullReferenceException. Descending just
        /// swaps the operands, so items stamped 10:00 and 11:00 return -1 ascending and 1
        /// descending.
        /// </summary>
        int IComparer.Compare(object x, object y)
        {
            RequestError firstRequestError = (RequestError)x;
            RequestError secondRequestError = (RequestError)y;
            if (_direction != SortDirection.Descending)
            {
                return firstRequestError.TimeStamp.CompareTo(secondRequestError.TimeStamp);
            }
            else
            {
                return secondRequestError.TimeStamp.CompareTo(firstRequestError.TimeStamp);
            }
        }

        #endregion
    }
}
