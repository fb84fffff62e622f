using System.Collections.Generic;
using System.Xml;

namespace dortezo.runtime
{
    /// <summary>
    /// A class holding variables used for connection
    /// </summary>
    public class ContextInfo
    {
        /// <summary>Dictionary holding all variables</summary>
        private Dictionary<string, string> properties = new Dictionary<string, string>();
        
        /// <summary>
        /// Constructor. Takes a XmlNode containing variables
        /// </summary>
        /// <param name="contextNode">Xml context node</param>
        public ContextInfo(XmlNode contextNode)
        {
            // Each child node holds a name/value pair. When its first child is named Name, the
            // first child gives the key and the last child gives the value. Otherwise the order is
            // taken as reversed.
            foreach (XmlNode node in contextNode.ChildNodes)
            {
                if (node.FirstChild.LocalName == "Name")
                {
                    // A repeated name makes Add throw an ArgumentException, and a child with no
                    // inner nodes fails on FirstChild.
                    properties.Add(node.FirstChild.InnerText, node.LastChild.InnerText);
                }
                else
                {
                    properties.Add(node.LastChild.InnerText, node.FirstChild.InnerText);
                }
            }
        }

        /// <summary>
        /// Property for Dictionary properties
        /// </summary>
        public Dictionary<string, string> Properties
        {
            get { return this.properties; }
            set { this.properties = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="hostname">Hostname</param>
        /// <param name="port">Port</param>
        public ContextInfo(string hostname, string port)
        {
            // These fixed keys are the ones the XML constructor would produce from matching Name
            // entries.
            this.properties.Add("HostName", hostname);
            this.properties.Add("Port", port);
        }


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="hostname">Hostname</param>
        /// <param name="port">Port</param>
        /// <param name="businessImplementation">Used to swtich Soap implementation file</param>
        /// <param name="autoDelta">Used to swtich Soap implementation file</param>
        public ContextInfo(string hostname, string port, string businessImplementation, bool autoDelta)
        {
            this.properties.Add("HostName", hostname);
            this.properties.Add("Port", port);
            this.properties.Add("BusinessImplementation", businessImplementation);
            // The flag is kept as text, so it is stored as "True" or "False".
            this.properties.Add("AutoDelta", autoDelta.ToString());
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="hostname">Hostname</param>
        /// <param name="port">Port</param>
        /// <param name="businessImplementation">Used to swtich Soap implementation file</param>
        /// <param name="company">Company</param>
        /// <param name="autoDelta">Used to swtich Soap implementation file</param>
        public ContextInfo(string hostname, string port, string businessImplementation, string company, bool autoDelta)
        {
            // Company is the only key this overload adds beyond the four-argument constructor.
            this.properties.Add("HostName", hostname);
            this.properties.Add("Port", port);
            this.properties.Add("BusinessImplementation", businessImplementation);
            this.properties.Add("Company", company);
            this.properties.Add("AutoDelta", autoDelta.ToString());
        }
    }
}
