/*
 * Task definitions are made either empty with a new GUID Id or from an XML node. They are written
 * back as a TaskDefinition element, and the base ObjectDefinition serializer supplies that
 * element's content.
 */
using System.Xml;
using dortezo.model.interfaces;
using dortezo.model.interfaces.def;
using dortezo.runtime;
using dortezo.visual.interfaces;

namespace dortezo.model.implementations.def
{
    class TaskDefinition : ObjectDefinition, ITaskDefinition
    {
        /// <summary>
        /// DefinitionType keeps its default here; only the XML constructor sets it to Task.
        /// </summary>
        public TaskDefinition()
        {
            Id = System.Guid.NewGuid().ToString();
        }

        public TaskDefinition(XmlNode node, Logging logging) : base(node)
        {
            if (logging != null) logging.AppendToLogFile("TaskDefinition:" + Name);            
            DefinitionType = DefinitionType.Task;
        }

        public XmlNode Serialize(XmlNode parentNode)
        {
            XmlNode node = parentNode.OwnerDocument.CreateElement("TaskDefinition");
            parentNode.AppendChild(node);
            base.Serialize(node);
            return node;
        }
    }
}
