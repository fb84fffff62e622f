/*
 * Holds a whole solution model in memory and converts it to and from one XML document. The
 * document's root carries Name, SolutionVersion and ModelVersion attributes plus Comment,
 * Definition, Implementation and VisualDefinition child elements. The XmlDocument constructor
 * hands the document to ParseSolutionModel, which fills the header fields and builds each part
 * object from its matching child element. The parameterless constructor instead starts an empty
 * model with default name and versions. SaveSolutionModel writes the same layout back by asking
 * each part to serialize itself under the root, and SaveSolutionModelInMemoryAndReparse rebuilds
 * only the Definition and Implementation parts from a fresh serialization.
 */
using System.Xml;
using dortezo.runtime;

namespace dortezo.model
{
    public class Model
    {
        private string _comment;
        private string _modelVersion;
        private string _solutionVersion;
        private string _name;
        /// <summary>
        /// Stored and read only through IsDirty; nothing in this class changes it.
        /// </summary>
        private bool _isDirty;
        private ModelDefinition _solutionDefinition;
        private ModelImplementation _solutionImplementation;
        private VisualDefinition _visualDefinition;
        /// <summary>
        /// Keeps the last document parsed or built; both save methods replace it with a new
        /// XmlDocument.
        /// </summary>
        private XmlDocument _solutionModelDocument;
        private readonly Logging _logging;
        /// <summary>
        /// _logging is created only in the XmlDocument constructor and only when this flag is true.
        /// Every log call in the class is guarded by the same flag.
        /// </summary>
        private bool _writeLogging = false;

        public Model(XmlDocument document)
        {
            _solutionModelDocument = document;
            // The log file is opened before parsing and closed after it, so every entry written
            // during ParseSolutionModel falls between the start and end entries.
            if (_writeLogging)
            {
                _logging = new Logging();
                _logging.CreateModelParsingLogFile();
                _logging.AppendToLogFile("Start Parsing the Model");
            }
            ParseSolutionModel(_solutionModelDocument);
            if (_writeLogging)
            {
                _logging.AppendToLogFile("End Parsing the Model");
                _logging.CloseLogFile();
            }
        }

        /// <summary>
        /// Definition and Implementation exist but are empty, while VisualDefinition and Comment
        /// stay null.
        /// </summary>
        public Model()
        {
            Name="PortalSolution";
            ModelVersion = "1.01.01";
            SolutionVersion = "1.00.00";
            _solutionDefinition = new ModelDefinition();          
            _solutionImplementation = new ModelImplementation();
            // Gives the implementation the same back reference to this model that the parsing path
            // passes to the ModelImplementation constructor.
            _solutionImplementation.SolutionModel = this;        

        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string SolutionVersion
        {
            get { return _solutionVersion; }
            set { _solutionVersion = value; }
        }

        public string ModelVersion
        {
            get { return _modelVersion; }
            set { _modelVersion = value; }
        }

        public string Comment
        {
            get { return _comment; }
            set { _comment = value; }
        }

        public ModelDefinition Definition
        {
            get {
                return _solutionDefinition;
            }
        }

        public ModelImplementation Implementation
        {
            get { return _solutionImplementation; }
        }

        public VisualDefinition VisualDefinition
        {
            get { return _visualDefinition; }
        }

        public bool IsDirty
        {
            get { return _isDirty; }
            set { _isDirty = value; }
        }

        /// <summary>
        /// Reads the root element of document; if it is null, nothing changes. A missing attribute
        /// falls back to a default, so a root without ModelVersion yields "1.01.01". Each of
        /// Definition, Implementation and VisualDefinition is rebuilt only when its child element
        /// exists. Otherwise the current object is kept, which after the XmlDocument constructor
        /// means null.
        /// </summary>
        public void  ParseSolutionModel(XmlDocument document)
        {
            XmlNode node = document.DocumentElement;
            if (node != null)
            {
                XmlAttribute attr = node.Attributes["Name"];
                Name = attr != null ? attr.InnerText : "Solution";
                attr = node.Attributes["SolutionVersion"];
                SolutionVersion = attr != null ? attr.InnerText : "1.00.00";
                attr = node.Attributes["ModelVersion"];
                ModelVersion = attr != null ? attr.InnerText : "1.01.01";

                // node is reused for the Comment lookup. When there is no Comment child it becomes
                // null, and _comment keeps its previous value.
                if (document.DocumentElement != null)
                    node = document.DocumentElement.SelectSingleNode("Comment");

                if (node != null)
                {
                    _comment = node.InnerText;                        
                }

                if (_writeLogging)
                {
                    _logging.AppendToLogFile("Start Definition");
                }

                if (document.DocumentElement != null)
                {
                    XmlNode child = document.DocumentElement.SelectSingleNode("Definition");
                    if (child != null)
                    {
                        // _logging is passed through to the part constructors; it is null whenever
                        // logging is off.
                        _solutionDefinition = new ModelDefinition(child, _logging);
                    }
                }

                if (_writeLogging)
                {
                    _logging.AppendToLogFile("End Definition");
                }

                if (_writeLogging)
                {
                    _logging.AppendToLogFile("Start Implementation");
                }

                if (document.DocumentElement != null)
                {
                    XmlNode child=document.DocumentElement.SelectSingleNode("Implementation");
                    if (child != null)
                    {
                        _solutionImplementation = new ModelImplementation(child, this, _logging);
                    }
                }

                if (_writeLogging)
                {
                    _logging.AppendToLogFile("End Implementation");
                }

                if (_writeLogging)
                {
                    _logging.AppendToLogFile("Start VisualDefinition");
                }

                if (document.DocumentElement != null)
                {
                    XmlNode child = document.DocumentElement.SelectSingleNode("VisualDefinition");
                    if (child != null)
                    {
                        _visualDefinition = new VisualDefinition(this, child, _logging);
                    }
                }

                if (_writeLogging)
                {
                    _logging.AppendToLogFile("End VisualDefinition");
                }
            }
        }

        /// <summary>
        /// Builds a new XmlDocument from the current state, stores it as the model's document and
        /// returns it. The output is an XML declaration, then a Solution root with the three header
        /// attributes, then a Comment element. After those come the Definition, Implementation and
        /// VisualDefinition elements, each skipped when its part is null. These are the element and
        /// attribute names ParseSolutionModel reads.
        /// </summary>
        public XmlDocument SaveSolutionModel()
        {

            _solutionModelDocument = new XmlDocument();
            XmlDeclaration xmldecl = _solutionModelDocument.CreateXmlDeclaration("1.0", "UTF-8", "");
            _solutionModelDocument.AppendChild(xmldecl);
            XmlNode docNode = _solutionModelDocument.CreateElement("Solution");
           
            _solutionModelDocument.AppendChild(docNode);

            XmlAttribute atrib = _solutionModelDocument.CreateAttribute("Name");            
            atrib.InnerText=Name;
            docNode.Attributes.Append(atrib);

            XmlAttribute atrib2 = _solutionModelDocument.CreateAttribute("SolutionVersion");
            atrib2.InnerText=SolutionVersion;
            docNode.Attributes.Append(atrib2);

            XmlAttribute atrib1 = _solutionModelDocument.CreateAttribute("ModelVersion");
            atrib1.InnerText=ModelVersion;
            docNode.Attributes.Append(atrib1);

            // The Comment element is written even when no comment was ever set.
            XmlNode comment = _solutionModelDocument.CreateElement("Comment");
            comment.InnerText = _comment;
            docNode.AppendChild(comment);

            if (_solutionDefinition != null)
            {
                _solutionDefinition.Serialize(docNode);
                    
            }
            if (_solutionImplementation != null)
            {
                _solutionImplementation.Serialize(docNode);
            }
            if (_visualDefinition != null)
            {
                _visualDefinition.Serialize(docNode);
            }

            return _solutionModelDocument;

        }

        /// <summary>
        /// Serializes the three parts into a fresh Solution root without declaration, header
        /// attributes or Comment. It then rebuilds the Definition and Implementation objects from
        /// that XML with no logging. VisualDefinition is serialized but not rebuilt, so the
        /// existing object stays. References held elsewhere to the old Definition or Implementation
        /// no longer match the model's parts.
        /// </summary>
        public void SaveSolutionModelInMemoryAndReparse()
        {

            _solutionModelDocument = new XmlDocument();
            XmlNode docNode = _solutionModelDocument.CreateElement("Solution");            
            _solutionModelDocument.AppendChild(docNode);          

            if (_solutionDefinition != null)
            {
                _solutionDefinition.Serialize(docNode);

            }
            if (_solutionImplementation != null)
            {
                _solutionImplementation.Serialize(docNode);
            }
            if (_visualDefinition != null)
            {
                _visualDefinition.Serialize(docNode);
            }

            if (_solutionModelDocument.DocumentElement != null)
            {
                XmlNode child = _solutionModelDocument.DocumentElement.SelectSingleNode("Definition");
                if (child != null)
                {
                    _solutionDefinition = new ModelDefinition(child, null);
                }
                XmlNode child2 = _solutionModelDocument.DocumentElement.SelectSingleNode("Implementation");
                if (child2 != null)
                {
                    // this is passed again so the rebuilt implementation points back to this
                    // model.
                    _solutionImplementation = new ModelImplementation(child2, this, null);
                }

            }

        }
    }
}
