/*
 * Stores and loads XML test documents in a folder per business area below the application's base
 * directory. Each file is named after the method element in the document's SOAP body. The
 * constructor creates the folder when it is missing, so later saves and GetTestFiles find it in
 * place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace dortezo.runtime
{
    public class TestData
    {
        private const string TESTDATA = "TestData";
        private readonly string _businessArea;

        public TestData(string businessArea)
        {
            _businessArea = businessArea;
            if (!Directory.Exists(TestFolder))
            {
                CreateFolder();
            }
            
        }

        /// <summary>
        /// Writes to &lt;method&gt;_&lt;id&gt;.xml, so several documents for one method can sit
        /// side by side, whereas SaveTestFile overwrites &lt;method&gt;.xml. Without a method
        /// element, the file name starts with the underscore.
        /// </summary>
        public void CreateTestFile(XmlDocument document, string id)
        {
            document.Save(TestFolder + "\\" + GetMethodNameFromSoapRequest(document) + "_" + id + ".xml");
        }
        public void SaveTestFile(XmlDocument document)
        { document.Save(TestFolder + "\\" + GetMethodNameFromSoapRequest(document) + ".xml");
        }

        /// <summary>
        /// Rebuilt on every read from the base directory, followed by TestData and the business
        /// area joined with a backslash.
        /// </summary>
        public string TestFolder
        {
            get{ return String.Format("{0}{1}\\{2}", AppDomain.CurrentDomain.BaseDirectory, TESTDATA, _businessArea);}
        }

        public void CreateFolder()
        {
            Directory.CreateDirectory(TestFolder);
        }

        public Dictionary<string, string> GetTestFiles()
        {
            var result = new Dictionary<string, string>();
            var files = Directory.GetFiles(TestFolder);

            foreach (var file in files)
            {
                // Keys are bare file names and values are full paths. Names within one folder are
                // unique, so Add never meets a duplicate here.
                var fileNaam = file.Substring(file.LastIndexOf('\\') + 1);
                result.Add(fileNaam, file);
            }

            return result;
        }

        public string GetMethodNameFromSoapRequest(XmlDocument document)
        {
            // Returns the local name of the first element in the body, so a prefix is left out of
            // the file name.
            if (document != null && document.DocumentElement != null && document.DocumentElement.FirstChild != null && document.DocumentElement.FirstChild.FirstChild != null)
            {
                return document.DocumentElement.FirstChild.FirstChild.LocalName;
            }
            return "";
        }

        /// <summary>
        /// Returns null instead of loading when the path does not exist.
        /// </summary>
        public XmlDocument GetTestFile(String path)
        {
            if (File.Exists(path))
            {
                XmlDocument document = new XmlDocument();
                document.Load(path);
                return document;
            }
            return null;
        }
    }
}
