/*
 * Builds a WSDL 1.1 document with an embedded XML Schema from an IBusinessAreaDefinition. It
 * writes the result to disk, either into a repository folder or into a uniquely named temp file
 * whose path is returned. Both entry points reset the shared _ServiceDescription field, then add
 * one port type, one service with a SOAP port, one document-style SOAP binding and finally the
 * schema. The order matters: while the schema is built, each business-area method also appends an
 * operation to PortTypes[0], an operation binding to Bindings[0] and two messages, so the port
 * type and binding must already exist. Shared types (Property, ContextInfo, Info, ProcessingInfo,
 * TypeOfChange) come first, then the composition, business object, set and method items, all
 * referring to each other by qualified name in one target namespace.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Web;
using System.Web.Services.Description;
using System.Xml;
using System.Xml.Schema;
using dortezo.model.interfaces;
using dortezo.model.interfaces.def;

namespace dortezo.runtime
{
    /// <summary>
    /// Keeps the description being built in a field that every builder method reads and appends to,
    /// and each Get call replaces it. Calls on one instance should therefore not overlap.
    /// </summary>
    public class WsdlGenerator
    {
        /// <summary>
        /// Source of every composition, business object, set and method that becomes schema items
        /// and operations; AddComposition also looks definitions up in it by id.
        /// </summary>
        private readonly IBusinessAreaDefinition _BusinessAreaDefinition;
        /// <summary>
        /// Rebuilt by each Get call; the Add and Create methods read its TargetNamespace and append
        /// to its PortTypes, Bindings, Messages, Services and Types.
        /// </summary>
        private ServiceDescription _ServiceDescription;
        /// <summary>
        /// Names the port type, the port and the binding (with Binding appended), the service (with
        /// _servicePostFix appended) and the output file.
        /// </summary>
        private readonly string _ServiceName;
        private string _Url;
        /// <summary>
        /// Base address placed first in the SOAP address of the service port; set it before calling
        /// a Get method, since CreatePort reads it while the service is created. A null value
        /// formats as an empty string.
        /// </summary>
        public string URL { get => _Url; set => _Url = value; }
        /// <summary>
        /// Folder that GetWsdl writes into; the runtime constructor leaves it empty.
        /// </summary>
        private readonly string _Repository = "";
        /// <summary>
        /// Appended to the service name, so a business area named Orders gets a service element
        /// named OrdersService.
        /// </summary>
        private readonly string _servicePostFix = "Service";


        /// <summary>
        /// Konstruktor för WsdlGenerator som används av setuptool
        /// </summary>
        /// <param name="name"></param>
        /// <param name="businessAreaDefinition"></param>
        /// <param name="repository"></param>
        public WsdlGenerator(string name, IBusinessAreaDefinition businessAreaDefinition, string repository)
        {
            _BusinessAreaDefinition = businessAreaDefinition;
            // The given name, not the business area's own Name, becomes the service name used in
            // every generated name and in the file name.
            _ServiceName = name;
            _Repository = repository;
        }

        /// <summary>
        /// Konstruktor för använding i runtime miljön
        /// </summary>
        /// <param name="businessAreaDefinition"></param>
        public WsdlGenerator(IBusinessAreaDefinition businessAreaDefinition)
        {
            _BusinessAreaDefinition = businessAreaDefinition;
            // At runtime the business area's own Name becomes the service name.
            _ServiceName = businessAreaDefinition.Name;
            _Repository = "";
        }
        
        /// <summary>
        /// Anropas från setuptool och generera wsdl filen.
        /// </summary>
        /// <returns></returns>
        public string GetWsdl()
        {
            // Stays empty; the WSDL is only written to the file, not returned.
            string result = "";
            // A fresh description per call, so operations, messages and schemas from an earlier
            // call do not carry over.
            _ServiceDescription = new ServiceDescription();
            // Every qualified name below is built from this namespace. Because it ends in a slash,
            // SOAP actions read as this namespace followed directly by the operation name.
            _ServiceDescription.TargetNamespace = "http://portals.soap.example/";
            // The port type goes in before AddSchema because AddMethod adds each operation to
            // PortTypes[0].
            _ServiceDescription.PortTypes.Add(CreatePortType(_ServiceName));
            // Adds the single service, whose port points at the binding named after the service
            // plus Binding; the port's address depends on URL.
            CreateService(_ServiceName);
            // Must also precede AddSchema, since AddMethod appends each operation binding to
            // Bindings[0]; the binding's Type refers back to the port type by the same name.
            _ServiceDescription.Bindings.Add(CreateBinding(_ServiceName));
            
            // Fills the schema and, through AddMethod, the operations, operation bindings and
            // messages.
            AddSchema();
            // The path is the repository, a backslash and the service name with .wsdl; for
            // example, repository C:\Repo and service Orders give C:\Repo\Orders.wsdl.
            _ServiceDescription.Write(_Repository + "\\" + _ServiceName + ".wsdl");

            return result;
        }

        /// <summary>
        /// ANropas från runtimen vid requestet med ?WSDL
        /// </summary>
        /// <returns></returns>
        public string GetWsdlOnTheFly()
        {
            // Same build sequence and order as GetWsdl; only the target file and the return value
            // differ.
            _ServiceDescription = new ServiceDescription();
            _ServiceDescription.TargetNamespace = "http://portals.soap.example/";
            _ServiceDescription.PortTypes.Add(CreatePortType(_ServiceName));
            CreateService(_ServiceName);
            _ServiceDescription.Bindings.Add(CreateBinding(_ServiceName));

            AddSchema();

            // The file is written under the system temp folder, named after the service and made
            // unique per call, so concurrent requests for the same business area do not share it.
            string path = System.IO.Path.GetTempPath() + "\\" + _ServiceName + "_" + Guid.NewGuid() + ".wsdl";
            _ServiceDescription.Write(path);

            // The caller gets the temp file path, not the WSDL text, and reads the document from
            // there.
            return path;
        }

      
        /// <summary>
        /// Lägger till schema för wsdl fil
        /// 
        /// Gemensam schema för WsdlGenerator som används både i WsdlGenerator som används av setuptool och
        /// WsdlGenerator som säger till för att generera wsdl on the fly.
        /// </summary>
        private void AddSchema()
        {
            // One schema holds every type for the business area and is embedded in the WSDL types
            // section once all items are added.
            XmlSchema xsd = new XmlSchema();
            // With qualified forms, elements declared inside the complex types below belong to the
            // target namespace in messages instead of being unqualified.
            xsd.AttributeFormDefault = XmlSchemaForm.Qualified;
            xsd.ElementFormDefault = XmlSchemaForm.Qualified;
            // Same namespace as the WSDL, so every XmlQualifiedName built with
            // _ServiceDescription.TargetNamespace resolves to an item in this schema.
            xsd.TargetNamespace = _ServiceDescription.TargetNamespace;

            // Shared types come first. XSD resolves references by name, so the order here only
            // sets the order of items in the written schema.
            AddProperty(xsd);
            AddContextInfo(xsd);
            AddInfo(xsd);
            AddProcessingInfo(xsd);
            AddTypeOfChange(xsd);

            // One named complex type per composition.
            foreach (KeyValuePair<string, ICompositionDefinition> compodef in _BusinessAreaDefinition.Compositions)
            {
                AddComposition(compodef.Value, xsd);
            }

            foreach (KeyValuePair<string, IBusinessObjectDefinition> busobj in _BusinessAreaDefinition.BusinessObjects)
            {
                // Each business object yields two types: Name_Original first, then Name, whose
                // optional Original element refers to the first.
                AddBusinessObject(busobj.Value, xsd, true);
                AddBusinessObject(busobj.Value, xsd, false);
            }

            // One list type per set, repeating the referenced business object's current type.
            foreach (KeyValuePair<string, IBusinessObjectSetDefinition> busobjset in _BusinessAreaDefinition.BusinessObjectSets)
            {
                AddBusinessObjectSet(busobjset.Value, xsd);            
            }

            foreach (KeyValuePair<string, IMethodDefinition> meth in _BusinessAreaDefinition.Methods)
            {
                // Adds the request and response elements and registers the operation, the
                // operation binding and both messages for the method.
                AddMethod(meth.Value, xsd);
         
            }
           // Added after all shared types, compositions, business objects, sets and methods are in
           // place.
           _ServiceDescription.Types.Schemas.Add(xsd);

        }

        /// <summary>
        /// Lägger till schemat för Property typen
        /// </summary>
        /// <param name="xmlSchema"></param>
        private void AddProperty(XmlSchema xmlSchema)
        {
            var complexElement1 = new XmlSchemaElement();
            complexElement1.IsNillable = true;
            complexElement1.MinOccurs = 0;

            var complexType2 = new XmlSchemaComplexType();
            // Property is a name/value pair; ContextInfo repeats it.
            complexType2.Name = "Property";
            var complexTypeSequenceFacet3 = new XmlSchemaSequence();
            complexType2.Particle = complexTypeSequenceFacet3;

            complexElement1.SchemaType = complexType2;
            complexElement1.SchemaTypeName = new XmlQualifiedName("ProcessingInfo", _ServiceDescription.TargetNamespace);




            complexTypeSequenceFacet3 = new XmlSchemaSequence();
            complexType2.Particle = complexTypeSequenceFacet3;

            complexElement1.SchemaType = complexType2;

            xmlSchema.Items.Add(complexType2);


            // Name and Value keep the default minOccurs and maxOccurs of 1, so each Property needs
            // exactly one of each, both typed xs:string.
            var XmlElement4 = new XmlSchemaElement();
            XmlElement4.Name = "Name";
            XmlElement4.SchemaTypeName = new XmlQualifiedName("string", "http://www.w3.org/2001/XMLSchema");
            complexTypeSequenceFacet3.Items.Add(XmlElement4);

            XmlElement4 = new XmlSchemaElement();
            XmlElement4.Name = "Value";
            XmlElement4.SchemaTypeName = new XmlQualifiedName("string", "http://www.w3.org/2001/XMLSchema");
            complexTypeSequenceFacet3.Items.Add(XmlElement4);
        }

        /// <summary>
        /// Lägger till schema för metoderna i affärsområdet.
        /// </summary>
        /// <param name="method"></param>
        /// <param name="xmlSchema"></param>
        private void AddMethod(IMethodDefinition method, XmlSchema xmlSchema)
        {

            // Request wrapper element, named exactly after the method, that the single part of the
            // SoapIn message points to.
            var XmlElement1 = new XmlSchemaElement();

            XmlElement1.Name = method.Name;

            var complexType2 = new XmlSchemaComplexType();
            var sequence3 = new XmlSchemaSequence();
            complexType2.Particle = sequence3;

            XmlElement1.SchemaType = complexType2;
            xmlSchema.Items.Add(XmlElement1);


            
           // The operation is named after the method, and its input and output point to the
           // messages named method plus SoapIn and SoapOut that are added two lines below; a
           // method GetOrder gets GetOrderSoapIn and GetOrderSoapOut.
           _ServiceDescription.PortTypes[0].Operations.Add(CreateOperation(method.Name, method.Name + "SoapIn", method.Name + "SoapOut", _ServiceDescription.TargetNamespace));
            // Binding operation with the same name, document style and literal bodies; its SOAP
            // action is the namespace plus the method name.
            _ServiceDescription.Bindings[0].Operations.Add(CreateOperationBinding(method.Name, _ServiceDescription.TargetNamespace));
            // The input message's part element is the request wrapper element named after the
            // method.
            _ServiceDescription.Messages.Add(CreateMessage(method.Name + "SoapIn", "parameters", method.Name, _ServiceDescription.TargetNamespace));
            // The output message points at the response element, method plus Response, which is
            // built at the end of this method.
            _ServiceDescription.Messages.Add(CreateMessage(method.Name + "SoapOut", "parameters", method.Name + "Response", _ServiceDescription.TargetNamespace));

            // ContextInfo always comes first in the request and may be left out (minOccurs 0).
            var XmlElement2 = new XmlSchemaElement();
            XmlElement2.Name = "ContextInfo";
            XmlElement2.MinOccurs = 0;
            XmlElement2.SchemaTypeName = new XmlQualifiedName("ContextInfo", _ServiceDescription.TargetNamespace);

            sequence3.Items.Add(XmlElement2);


            // Arguments follow in the order the method's Arguments collection enumerates them.
            // Each is nillable but keeps the default minOccurs of 1, so it must be present,
            // possibly as nil.
            foreach (KeyValuePair<string, IArgumentDefinition> arg in method.Arguments)
            {
                XmlSchemaElement XmlElement3 = new XmlSchemaElement();
                XmlElement3.IsNillable = true;
                XmlElement3.Name = arg.Value.Name;
                // The type is chosen in the order primitive, business object, set, composition,
                // and the first that applies wins. If none applies, no type name is set and the
                // element has no declared type.
                if (!arg.Value.PrimitiveType.Equals(PrimitiveTypes.None))
                {
                    // Primitive names map through ReplacePrivateTypeToSchemaType to an XSD
                    // built-in type; for example, DateTime becomes xs:dateTime.
                    XmlElement3.SchemaTypeName = new XmlQualifiedName(ReplacePrivateTypeToSchemaType(arg.Value.PrimitiveType.ToString()), "http://www.w3.org/2001/XMLSchema");
                }
                else if (arg.Value.ReferenceBusinessObjectDefinition != null)
                {
                    // Refers to the business object's current type, not its _Original type.
                    XmlElement3.SchemaTypeName = new XmlQualifiedName(arg.Value.ReferenceBusinessObjectDefinition.Name, _ServiceDescription.TargetNamespace);
                }
                else if (arg.Value.ReferenceBusinessObjectSetDefinition != null)
                {
                    XmlElement3.SchemaTypeName = new XmlQualifiedName(arg.Value.ReferenceBusinessObjectSetDefinition.Name, _ServiceDescription.TargetNamespace);
                }
                else if (arg.Value.ReferenceCompositionDefinition != null)
                {
                    XmlElement3.SchemaTypeName = new XmlQualifiedName(arg.Value.ReferenceCompositionDefinition.Name, _ServiceDescription.TargetNamespace);
                }

                sequence3.Items.Add(XmlElement3);
            }

            {
                var XmlElement = new XmlSchemaElement();
                {
                    XmlSchemaComplexType complexType;
                    XmlSchemaSequence sequence;
                    XmlSchemaElement responseElement;
                    // ReturnTypeDefinition is read without a null check, so every method needs
                    // one. A primitive return gives a response wrapper whose single child is also
                    // named method plus Response.
                    if (!method.ReturnTypeDefinition.PrimitiveType.Equals(PrimitiveTypes.None))
                    {
                        complexType = new XmlSchemaComplexType();
                        XmlElement.Name = method.Name + "Response";

                        sequence = new XmlSchemaSequence();

                        responseElement = new XmlSchemaElement();
                        responseElement.Name = method.Name + "Response";
                        // For a method GetCount whose primitive type lowercases to int, this
                        // yields GetCountResponse containing a GetCountResponse element of type
                        // xs:int.
                        responseElement.SchemaTypeName = new XmlQualifiedName(ReplacePrivateTypeToSchemaType(method.ReturnTypeDefinition.PrimitiveType.ToString()), "http://www.w3.org/2001/XMLSchema");

                        sequence.Items.Add(responseElement);
                        complexType.Particle = sequence;
                        XmlElement.SchemaType = complexType;
                    }
                    else
                    {
                        // For a non-primitive return, the child takes the referenced definition's
                        // name and type, checked in the order business object, set, composition.
                        complexType = new XmlSchemaComplexType();
                        XmlElement.Name = method.Name + "Response";

                        sequence = new XmlSchemaSequence();


                            responseElement = new XmlSchemaElement();
                            // This default name stays only when no reference is set, and in that
                            // case the child also gets no type.
                            responseElement.Name = method.Name + "Response";

                            if (method.ReturnTypeDefinition.ReferenceBusinessObjectDefinition != null)
                            {
                                // For GetOrder returning business object Order, the response is
                                // GetOrderResponse containing an Order element of type Order.
                                responseElement.Name = method.ReturnTypeDefinition.ReferenceBusinessObjectDefinition.Name;
                                responseElement.SchemaTypeName = new XmlQualifiedName(method.ReturnTypeDefinition.ReferenceBusinessObjectDefinition.Name, _ServiceDescription.TargetNamespace);
                            }
                            else if (method.ReturnTypeDefinition.ReferenceBusinessObjectSetDefinition != null)
                            {
                                responseElement.Name = method.ReturnTypeDefinition.ReferenceBusinessObjectSetDefinition.Name;
                                responseElement.SchemaTypeName = new XmlQualifiedName(method.ReturnTypeDefinition.ReferenceBusinessObjectSetDefinition.Name, _ServiceDescription.TargetNamespace);
                            }
                            else if (method.ReturnTypeDefinition.ReferenceCompositionDefinition != null)
                            {
                                responseElement.Name = method.ReturnTypeDefinition.ReferenceCompositionDefinition.Name;
                                responseElement.SchemaTypeName = new XmlQualifiedName(method.ReturnTypeDefinition.ReferenceCompositionDefinition.Name, _ServiceDescription.TargetNamespace);
                            }
                            sequence.Items.Add(responseElement);
                            complexType.Particle = sequence;
                            XmlElement.SchemaType = complexType;

                    }
                    // Added once, whichever branch built it.
                    xmlSchema.Items.Add(XmlElement);
                }
            }
        }

        /// <summary>
        /// Metoden Dummy_Load_{bosetdef}
        /// </summary>
        /// <param name="xmlSchema"></param>
        /// 
        private void AddMethod(IBusinessObjectSetDefinition bos, XmlSchema xmlSchema)
        {
            var XmlElement1 = new XmlSchemaElement();
            XmlElement1.Name = "_Dummy_Load_" + bos.Name;

            var complexType2 = new XmlSchemaComplexType();
            var sequence3 = new XmlSchemaSequence();
            complexType2.Particle = sequence3;

            XmlElement1.SchemaType = complexType2;
            xmlSchema.Items.Add(XmlElement1);




           _ServiceDescription.PortTypes[0].Operations.Add(CreateOperation("_Dummy_Load_" + bos.Name, "_Dummy_Load_" + bos.Name + "SoapIn", "_Dummy_Load_" + bos.Name + "SoapOut", _ServiceDescription.TargetNamespace));
            _ServiceDescription.Bindings[0].Operations.Add(CreateOperationBinding("_Dummy_Load_" + bos.Name, _ServiceDescription.TargetNamespace));
            _ServiceDescription.Messages.Add(CreateMessage("_Dummy_Load_" + bos.Name + "SoapIn", "parameters", "_Dummy_Load_" + bos.Name, _ServiceDescription.TargetNamespace));
            _ServiceDescription.Messages.Add(CreateMessage("_Dummy_Load_" + bos.Name + "SoapOut", "parameters", "_Dummy_Load_" + bos.Name + "Response", _ServiceDescription.TargetNamespace));

            var XmlElement2 = new XmlSchemaElement();
            XmlElement2.Name = "ContextInfo";
            XmlElement2.SchemaTypeName = new XmlQualifiedName("ContextInfo", _ServiceDescription.TargetNamespace);

            sequence3.Items.Add(XmlElement2);


            {
                var XmlElement4 = new XmlSchemaElement();
                {
                    var complexType = new XmlSchemaComplexType();
                    XmlElement4.Name = "_Dummy_Load_" + bos.Name + "Response";

                    var sequence = new XmlSchemaSequence();

                    var responseElement = new XmlSchemaElement();
                    responseElement.Name = "_Dummy_Load_" + bos.Name + "Response";

                    responseElement.Name = bos.Name;
                    responseElement.SchemaTypeName = new XmlQualifiedName(bos.Name, _ServiceDescription.TargetNamespace);

                    sequence.Items.Add(responseElement);
                    complexType.Particle = sequence;
                    XmlElement4.SchemaType = complexType;
                    xmlSchema.Items.Add(XmlElement4);
                }
            }
        }

        /// <summary>
        /// Lägger till schemat för BusinessObjectSet
        /// </summary>
        /// <param name="bosd"></param>
        /// <param name="xmlSchema"></param>
        private void AddBusinessObjectSet(IBusinessObjectSetDefinition bosd, XmlSchema xmlSchema)
        {

            // The set becomes a complex type named after the set, so arguments, fields, elements
            // and return types can refer to it by name.
            var complexType1 = new XmlSchemaComplexType();
            complexType1.Name = bosd.Name;
            var sequence3 = new XmlSchemaSequence();
            complexType1.Particle = sequence3;

            xmlSchema.Items.Add(complexType1);

            var XmlElement1 = new XmlSchemaElement();
            // Items are named after the referenced business object; that reference is read without
            // a check, so it must be set.
            XmlElement1.Name = bosd.ReferenceBusinessObjectDefinition.Name;
            XmlElement1.MinOccurs = 0;
            // Zero to any number of items, each nillable, so an empty set is valid.
            XmlElement1.MaxOccursString = "unbounded";
            XmlElement1.IsNillable = true;
            // Uses the current business object type, not Name_Original.
            XmlElement1.SchemaTypeName = new XmlQualifiedName(bosd.ReferenceBusinessObjectDefinition.Name, _ServiceDescription.TargetNamespace);

            sequence3.Items.Add(XmlElement1);
          
        }

        /// <summary>
        /// Lägger till schemat för ContextInfo
        /// </summary>
        /// <param name="xmlSchema"></param>
        private void AddContextInfo(XmlSchema xmlSchema)
        {

            var XmlElement1 = new XmlSchemaElement();
            XmlElement1.IsNillable = true;
        
            var complexType2 = new XmlSchemaComplexType();
            // ContextInfo is the type of the optional first element of every method request.
            complexType2.Name = "ContextInfo";
            var sequence3 = new XmlSchemaSequence();
            complexType2.Particle = sequence3;

            XmlElement1.SchemaType = complexType2;

            xmlSchema.Items.Add(complexType2);


            var XmlElement2 = new XmlSchemaElement();
            // Holds any number of Property name/value pairs, including none.
            XmlElement2.Name = "Property";
            XmlElement2.MinOccurs = 0;
            XmlElement2.MaxOccursString = "unbounded";
            XmlElement2.IsNillable = true;



            // Refers to the Property type that AddProperty put in the schema.
            XmlElement2.SchemaTypeName = new XmlQualifiedName("Property", _ServiceDescription.TargetNamespace);

            sequence3.Items.Add(XmlElement2);
        }

        /// <summary>
        /// Lägger till schemat för Info typen
        /// </summary>
        /// <param name="xmlSchema"></param>
        private static void AddInfo(XmlSchema xmlSchema)
        {

            var XmlElement1 = new XmlSchemaElement();
            XmlElement1.IsNillable = true;
            XmlElement1.MinOccurs = 0;

            var complexType2 = new XmlSchemaComplexType();
            // Info carries Code, Type and Description, each a required xs:string; ProcessingInfo
            // repeats it.
            complexType2.Name = "Info";
            var sequence3 = new XmlSchemaSequence();
            complexType2.Particle = sequence3;

            XmlElement1.SchemaType = complexType2;

            xmlSchema.Items.Add(complexType2);


            var XmlElement4 = new XmlSchemaElement();
            XmlElement4.Name = "Code";
            XmlElement4.SchemaTypeName = new XmlQualifiedName("string", "http://www.w3.org/2001/XMLSchema");
            sequence3.Items.Add(XmlElement4);

            XmlElement4 = new XmlSchemaElement();
            XmlElement4.Name = "Type";
            XmlElement4.SchemaTypeName = new XmlQualifiedName("string", "http://www.w3.org/2001/XMLSchema");
            sequence3.Items.Add(XmlElement4);

            XmlElement4 = new XmlSchemaElement();
            XmlElement4.Name = "Description";
            XmlElement4.SchemaTypeName = new XmlQualifiedName("string", "http://www.w3.org/2001/XMLSchema");
            sequence3.Items.Add(XmlElement4);
        }


        /// <summary>
        /// Lägger till schemat för ProcessingInfo
        /// </summary>
        /// <param name="xmlSchema"></param>
        private void AddProcessingInfo(XmlSchema xmlSchema)
        {

            var XmlElement1 = new XmlSchemaElement();
            XmlElement1.IsNillable = true;
            XmlElement1.MinOccurs = 0;

            // ProcessingInfo is the type of each business object's optional ProcessingInformation
            // element.
            var complexType2 = new XmlSchemaComplexType { Name = "ProcessingInfo" };
            var sequence3 = new XmlSchemaSequence();
            complexType2.Particle = sequence3;

            XmlElement1.SchemaType = complexType2;


            // Zero or more Info entries, each nillable, referred to by qualified name.
            XmlSchemaElement XmlElement4 = new XmlSchemaElement
            {
                Name = "Info",
                MinOccurs = 0,
                MaxOccursString = "unbounded",
                IsNillable = true,
                SchemaTypeName = new XmlQualifiedName("Info", _ServiceDescription.TargetNamespace)
            };
            sequence3.Items.Add(XmlElement4);

            xmlSchema.Items.Add(complexType2);
        }


        /// <summary>
        /// Lägger till schemat för TypeOfChange
        /// </summary>
        /// <param name="xmlSchema"></param>
        private static void AddTypeOfChange(XmlSchema xmlSchema)
        {
            // A string restricted to the seven listed values, kept in this order; every business
            // object type starts with an element of this type.
            var set = new XmlSchemaSimpleType();
            set.Name = "TypeOfChange";
            var restriction1 = new XmlSchemaSimpleTypeRestriction();
            restriction1.BaseTypeName = new XmlQualifiedName("string", "http://www.w3.org/2001/XMLSchema");

            var facet2 = new XmlSchemaEnumerationFacet();
            facet2.Value = "InSync";
            restriction1.Facets.Add(facet2);

            facet2 = new XmlSchemaEnumerationFacet();
            facet2.Value = "Change";
            restriction1.Facets.Add(facet2);

            facet2 = new XmlSchemaEnumerationFacet();
            facet2.Value = "NestedChange";
            restriction1.Facets.Add(facet2);

            facet2 = new XmlSchemaEnumerationFacet();
            facet2.Value = "Insert";
            restriction1.Facets.Add(facet2);

            facet2 = new XmlSchemaEnumerationFacet();
            facet2.Value = "Updated";
            restriction1.Facets.Add(facet2);

            facet2 = new XmlSchemaEnumerationFacet();
            facet2.Value = "Unchanged";
            restriction1.Facets.Add(facet2);

            facet2 = new XmlSchemaEnumerationFacet();
            facet2.Value = "Delete";
            restriction1.Facets.Add(facet2);

            // The restriction, with all its facets, becomes the content of the simple type.
            set.Content = restriction1;
            xmlSchema.Items.Add(set);
        }

        /// <summary>
        /// Lägger till schemat för BusinessObject's Original, InProcess och Current.
        /// </summary>
        /// <param name="bod"></param>
        /// <param name="xmlSchema"></param>
        /// <param name="original"></param>
        private void AddBusinessObject(IBusinessObjectDefinition bod, XmlSchema xmlSchema, bool original)
        {
            var set = new XmlSchemaElement();


            var complexType1 = new XmlSchemaComplexType();

            // With original true the type is named Name_Original, otherwise just Name; AddSchema
            // builds both for each business object, for example Order_Original and Order.
            if (original) complexType1.Name = bod.Name + "_Original";
            else complexType1.Name = bod.Name;

            var sequence3 = new XmlSchemaSequence();
            complexType1.Particle = sequence3;

            set.SchemaType = complexType1;
            xmlSchema.Items.Add(complexType1);


            // Every business object type starts with a required TypeOfChange element, followed by
            // a required BusinessObjectId of type xs:int.
            var XmlElement1 = new XmlSchemaElement();
            XmlElement1.Name = "TypeOfChange";

            XmlElement1.SchemaTypeName = new XmlQualifiedName("TypeOfChange", _ServiceDescription.TargetNamespace);


            sequence3.Items.Add(XmlElement1);


            XmlElement1 = new XmlSchemaElement();
            XmlElement1.Name = "BusinessObjectId";
            XmlElement1.SchemaTypeName = new XmlQualifiedName("int", "http://www.w3.org/2001/XMLSchema");
            sequence3.Items.Add(XmlElement1);

            // Fields follow in enumeration order, each element named after its field.
            foreach (KeyValuePair<string, IFieldDefinition> fd in bod.Fields)
            {

                var XmlElement2 = new XmlSchemaElement();
                var complexType3 = new XmlSchemaComplexType();
                complexType3.Name = fd.Value.Name;
                XmlElement2.Name = fd.Value.Name;
                // Field types are chosen in the order primitive, set, business object. Composition
                // references are not checked here, and a field matching none gets no type.
                if (!fd.Value.PrimitiveType.Equals(PrimitiveTypes.None))
                {
                    XmlElement2.SchemaTypeName = new XmlQualifiedName(ReplacePrivateTypeToSchemaType(fd.Value.PrimitiveType.ToString()), "http://www.w3.org/2001/XMLSchema");
                }
                else if (fd.Value.ReferenceBusinessObjectSetDefinition != null)
                {
                    XmlElement2.SchemaTypeName = new XmlQualifiedName(fd.Value.ReferenceBusinessObjectSetDefinition.Name, _ServiceDescription.TargetNamespace);
                }
                else if (fd.Value.ReferenceBusinessObjectDefinition != null)
                {
                    XmlElement2.SchemaTypeName = new XmlQualifiedName(fd.Value.ReferenceBusinessObjectDefinition.Name, _ServiceDescription.TargetNamespace);
                }

                sequence3.Items.Add(XmlElement2);
            }

            {
                // Only the current type gets the optional, nillable Original element of the
                // Name_Original type, so an original never nests another original.
                if (!original)
                {

                    var XmlElement = new XmlSchemaElement();
                    {
                        XmlElement.MinOccurs = 0;
                        XmlElement.IsNillable = true;
                        XmlElement.Name = "Original";


                        XmlElement.SchemaTypeName = new XmlQualifiedName(bod.Name + "_Original", _ServiceDescription.TargetNamespace);
                        sequence3.Items.Add(XmlElement);
                    }
                }
                // Both variants end with an optional, nillable ProcessingInformation element of
                // type ProcessingInfo.
                var XmlElement2 = new XmlSchemaElement();
                {
                    XmlElement2.Name = "ProcessingInformation";
                    XmlElement2.IsNillable = true;
                    XmlElement2.MinOccurs = 0;

                    XmlElement2.SchemaTypeName = new XmlQualifiedName("ProcessingInfo", _ServiceDescription.TargetNamespace);
                    sequence3.Items.Add(XmlElement2);
                }
            }
        }

        /// <summary>
        /// Lägger till schemat för Compositions.
        /// </summary>
        /// <param name="cd"></param>
        /// <param name="xmlSchema"></param>
        private void AddComposition(ICompositionDefinition cd, XmlSchema xmlSchema)
        {
            
            var set = new XmlSchemaElement();
            var complexType1 = new XmlSchemaComplexType();
            complexType1.Name = cd.Name;
            set.SchemaTypeName = new XmlQualifiedName(cd.Name, _ServiceDescription.TargetNamespace);
            var sequence3 = new XmlSchemaSequence();
            complexType1.Particle = sequence3;
            set.SchemaType = complexType1;

            set = new XmlSchemaElement();
            complexType1 = new XmlSchemaComplexType();
            // This complex type, named after the composition, is the one added to the schema;
            // other items refer to it by the composition's name.
            complexType1.Name = cd.Name;

            

            sequence3 = new XmlSchemaSequence();
            complexType1.Particle = sequence3;
            set.SchemaType = complexType1;

            xmlSchema.Items.Add(complexType1);


            // Each element of the composition becomes a child in enumeration order.
            foreach (KeyValuePair<string, IElementDefinition> ed2 in cd.Elements)
            {

                var XmlElement2 = new XmlSchemaElement();

                var complexType3 = new XmlSchemaComplexType();
                complexType3.Name = ed2.Value.Name;
                XmlElement2.Name = ed2.Value.Name;
                // Types are chosen in the order primitive, composition, set, business object.
                // Unlike fields and arguments, references here are ids resolved through the
                // business-area collections, and the found definition's Name becomes the type
                // name.
                if (!ed2.Value.PrimitiveType.Equals(PrimitiveTypes.None))
                {
                    XmlElement2.SchemaTypeName = new XmlQualifiedName(ReplacePrivateTypeToSchemaType(ed2.Value.PrimitiveType.ToString()),"http://www.w3.org/2001/XMLSchema");
                }
                else if (!string.IsNullOrEmpty(ed2.Value.ReferenceCompositionDefinitionId))
                {
                    // The id must be a key in Compositions, since it is used directly as an index.
                    var compodef = _BusinessAreaDefinition.Compositions[ed2.Value.ReferenceCompositionDefinitionId];
                    XmlElement2.SchemaTypeName = new XmlQualifiedName(compodef.Name,_ServiceDescription.TargetNamespace);
                }
                else if (!string.IsNullOrEmpty(ed2.Value.ReferenceBusinessObjectSetDefinitionId))
                {
                    var busobjset = _BusinessAreaDefinition.BusinessObjectSets[ed2.Value.ReferenceBusinessObjectSetDefinitionId];
                    XmlElement2.SchemaTypeName = new XmlQualifiedName(busobjset.Name,_ServiceDescription.TargetNamespace);
                }
                else if (!string.IsNullOrEmpty(ed2.Value.ReferenceBusinessObjectDefinitionId))
                {
                    var busobj = _BusinessAreaDefinition.BusinessObjects[ed2.Value.ReferenceBusinessObjectDefinitionId];
                    XmlElement2.SchemaTypeName = new XmlQualifiedName(busobj.Name,_ServiceDescription.TargetNamespace);
                }

                sequence3.Items.Add(XmlElement2);
            }
        }

        /// <summary>
        /// Metoden som skapar en message för wsdl:en.
        /// </summary>
        /// <param name="messageName"></param>
        /// <param name="partName"></param>
        /// <param name="element"></param>
        /// <param name="targetNamespace"></param>
        /// <returns></returns>
        private static Message CreateMessage(string messageName, string partName, string element, string targetNamespace)
        {
            // Each message has a single part whose element points at a schema element, as
            // document/literal style expects; AddMethod always passes parameters as the part name.
            var message = new Message();
            message.Name = messageName;
            MessagePart partMessage = new MessagePart();
            partMessage.Name = partName;
            partMessage.Element = new XmlQualifiedName(element, targetNamespace);
            message.Parts.Add(partMessage);
            return message;
        }

        /// <summary>
        /// Metoden som lägger till Porttypen för affärsområdet i wsdlfilen
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private static PortType CreatePortType(string name)
        {
            try
            {
                // The port type starts empty and AddMethod fills its operations. Its name equals
                // the service name, which CreateBinding's Type references.
                PortType portType = new PortType();
                portType.Name = name;
                
                return portType;
            }
            catch (Exception exception)
            {
                Console.WriteLine("Exception: " + exception.Message);
            }
            return null;
        }

        
        /// <summary>
        /// Skapa operation med input- och outputmeddelande
        /// </summary>
        /// <param name="operationName"></param>
        /// <param name="inputMessage"></param>
        /// <param name="outputMessage"></param>
        /// <param name="targetNamespace"></param>
        /// <returns></returns>
        private static Operation CreateOperation(string operationName, string inputMessage, string outputMessage, string targetNamespace)
        {
            // Input and output refer to messages by qualified name only, so the matching messages
            // must be added to the description separately, as AddMethod does.
            var operation = new Operation();
            operation.Name = operationName;
            OperationMessage opmess1 = new OperationInput();
            opmess1.Message = new XmlQualifiedName(inputMessage, targetNamespace);
            OperationMessage opmess2 = new OperationOutput();
            opmess2.Message = new XmlQualifiedName(outputMessage, targetNamespace);
            // Input is added before output, which makes this a request/response operation.
            operation.Messages.Add(opmess1);
            operation.Messages.Add(opmess2);
            return operation;
        }

        /// <summary>
        /// Skapar servicen i wsdl filen
        /// </summary>
        /// <param name="name"></param>
        private void CreateService(string name)
        {
            try {
                //Skapar services elementet
                var services = _ServiceDescription.Services;
                var service = new Service();
                // For example, service name Orders plus the postfix gives OrdersService.
                service.Name = name + _servicePostFix;
                // Skapar element port
                Port port = CreatePort(name, name + "Binding", _ServiceDescription.TargetNamespace);

                service.Ports.Add(port);
                services.Add(service);
            }
            catch (Exception exception)
            {
                Console.WriteLine("Exception: " + exception.Message);
            }
        }

        /// <summary>
        /// Skapar porten i wsdl filen
        /// </summary>
        /// <param name="PortName"></param>
        /// <param name="BindingName"></param>
        /// <param name="targetNamespace"></param>
        /// <returns></returns>
        public Port CreatePort(string PortName, string BindingName, string targetNamespace)
        {
            var port = new Port();
            port.Name = PortName;
            port.Binding = new XmlQualifiedName(BindingName, targetNamespace);
            SoapAddressBinding soapAddress = new SoapAddressBinding();
            // The address joins URL, the application's virtual path from HttpRuntime and the port
            // name with slashes, then appends .ashx, so port Orders gets an address ending in
            // Orders.ashx.
            soapAddress.Location = string.Format("{0}/{1}/{2}.ashx"
                                                    ,_Url
                                                    , HttpRuntime.AppDomainAppVirtualPath
                                                    , PortName
                                                    );
            port.Extensions.Add(soapAddress);
            return port;
        }


        /// <summary>
        /// Skapar bindingelementet i wsdl filen.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public Binding CreateBinding(string name)
        {
            Binding binding = new Binding();
            // The name is the service name plus Binding, matching the binding reference of the
            // port built in CreateService.
            binding.Name = name + "Binding";
            binding.Type = new XmlQualifiedName(name, _ServiceDescription.TargetNamespace);
            var soapBinding = new SoapBinding();
            // SOAP over HTTP with document style, which each operation binding repeats.
            soapBinding.Transport = "http://schemas.xmlsoap.org/soap/http";
            soapBinding.Style = SoapBindingStyle.Document;
            binding.Extensions.Add(soapBinding);
            return binding;
        }

        /// <summary>
        /// Lägger till Bindings i wsdl filen.
        /// </summary>
        /// <param name="operation"></param>
        /// <param name="targetNamespace"></param>
        /// <returns></returns>
        public OperationBinding CreateOperationBinding(string operation, string targetNamespace)
        {
            var operationBinding =new OperationBinding();
            operationBinding.Name = operation;
            var inBinding = new InputBinding();
            // One literal body binding object serves both input and output, so both directions use
            // literal bodies.
            var soapBody = new SoapBodyBinding();
            soapBody.Use = SoapBindingUse.Literal;
            inBinding.Extensions.Add(soapBody);
            var outBinding = new OutputBinding();
            outBinding.Extensions.Add(soapBody);
            operationBinding.Input = inBinding;
            operationBinding.Output = outBinding;
            var soapOperationBinding = new SoapOperationBinding();
            soapOperationBinding.Style = SoapBindingStyle.Document;
            // The SOAP action is the namespace and the operation name joined with no separator;
            // with the slash-terminated namespace from the Get methods, operation GetOrder gets
            // that namespace followed by GetOrder.
            soapOperationBinding.SoapAction = targetNamespace + operation;
            operationBinding.Extensions.Add(soapOperationBinding);
            return operationBinding;
        }

        /// <summary>
        /// Omvandlar IO typerna till wsdl typerna
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private static string ReplacePrivateTypeToSchemaType(string type)
        {
            // Lowercased first, so matching ignores case: DateTime becomes datetime and then maps
            // to dateTime.
            type = type.ToLower();
            if (type == "datetime") return "dateTime";
            if (type == "bool") return "boolean";
            if (type == "tdate") return "date";
            // Both void variants and text become xs:string.
            if (type == "ivoid") return "string";
            if (type == "void") return "string";
            if (type == "text") return "string";
            if (type == "int") return "int";
            // Anything unmapped passes through lowercased, so Decimal gives decimal; the result
            // must match an XSD built-in type name for the schema to resolve it.
            return type;
        }
    }
}
