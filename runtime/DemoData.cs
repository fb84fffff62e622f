using System;
using System.Xml;
using System.IO;

namespace dortezo.runtime
{
    /// <summary>
    /// A class handling demodata
    /// </summary>
    public class DemoData
    {
        // Name of businessare
        private string _BusinessArea;
        // Name of method executed
        private string _Method;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="businessArea">Name of businessare</param>
        /// <param name="method">Name of method executed</param>
        public DemoData(string businessArea, string method)
        {
            // Folders are created up front, so later saves only write the file at
            // BaseDirectory\DemoData\<businessArea>\<method>.xml, for example
            // DemoData\Sales\GetOrder.xml.
            this._BusinessArea = businessArea;
            this._Method = method;

            if (!Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "\\DemoData"))
            {
                Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "\\DemoData");
            }

            if (!Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "\\DemoData\\" + this._BusinessArea))
            {
                Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "\\DemoData\\" + this._BusinessArea);
            }
        }

        /// <summary>
        /// Create a file containing demodata
        /// </summary>
        /// <param name="document">SOAP response which should be written to file</param>
        public void CreateDemoFile(XmlDocument document)
        {
            // Saving replaces any existing file for the same business area and method.
            document.Save(AppDomain.CurrentDomain.BaseDirectory + "\\DemoData\\" + this._BusinessArea + "\\" + this._Method + ".xml");
        }

        /// <summary>
        /// Check if a demodatafile exists
        /// </summary>
        /// <returns>True if the file exists</returns>
        public bool DemoFileExists()
        {
            return File.Exists(AppDomain.CurrentDomain.BaseDirectory + "\\DemoData\\" + this._BusinessArea + "\\" + this._Method + ".xml");
        }

        /// <summary>
        /// Read content of an existing demodata file
        /// </summary>
        /// <returns>SOAP response read from the file</returns>
        public XmlDocument GetDemoFile()
        {
            XmlDocument document = new XmlDocument();
            // With no resolver, loading does not fetch external DTDs or entities.
            document.XmlResolver = null;

            // Returns null when no file exists, so callers must check for null before using the
            // result.
            if (this.DemoFileExists())
            {
                document.Load(AppDomain.CurrentDomain.BaseDirectory + "\\DemoData\\" + this._BusinessArea + "\\" + this._Method + ".xml");
                return document;
            }
            return null;
        }
    }
}
