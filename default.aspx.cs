/*
 * Serves the start page, which refreshes application-wide state on every load while holding the
 * application lock. It can empty the Logging folder on request, copies app settings into
 * Application state, and loads the model XML from the Repository folder. For each runtime business
 * area it generates a WSDL file and a test-data folder. The loaded model is kept in a static field
 * and in Application["SolutionModel"]. The static CreatePage, CreateTable and GetList build HTML
 * strings of business areas from that model.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Configuration;

using dortezo.model;
using dortezo.model.interfaces.def;
using dortezo.runtime;

public partial class Default : System.Web.UI.Page
{
	/// <summary>
	/// Static, so the most recently loaded model is shared by every request and every instance of
	/// this page. It stays null until a model file is found, which CreatePage checks.
	/// </summary>
	private static Model solutionModel;
	private string modelFile;

	protected void Page_Load(System.Object sender, System.EventArgs e)
	{
		// The lock is held for the whole load, so concurrent requests wait while settings are
		// copied and the model and WSDL files are rebuilt; UnLock is the method's last step.
		Application.Lock();
		if (Request.QueryString.Count > 0)
		{
			// Only the first query-string value is checked. CLEANUPLOGGING deletes every subfolder
			// and file under Logging, and any error, such as a missing folder, is caught and
			// ignored so the page still loads.
			if(Request.QueryString[0].Equals("CLEANUPLOGGING"))
			{
				try
				{
					string[] dirs = System.IO.Directory.GetDirectories(System.AppDomain.CurrentDomain.BaseDirectory + "\\Logging");
					string[] files = System.IO.Directory.GetFiles(System.AppDomain.CurrentDomain.BaseDirectory + "\\Logging");
					foreach (string dir in dirs)
					{
						System.IO.Directory.Delete(dir, true);
					}
					foreach (string file in files)
					{
						System.IO.File.Delete(file);
					}                    
				}
				catch (Exception)
				{
				}
			}
		}
		// These values are copied on every load; the error dashboard reads Url and TestUrl from
		// here to build its links.
		Application["Url"] = ConfigurationManager.AppSettings["Url"];
		Application["TestUrl"] = ConfigurationManager.AppSettings["TestUrl"];
		Application["ModelFile"] = ConfigurationManager.AppSettings["ModelFile"];

		Application["DefaultPCMHostName"] = ConfigurationManager.AppSettings["DefaultPCMHostName"];
		Application["DefaultPCMPort"] = ConfigurationManager.AppSettings["DefaultPCMPort"];
		Application["DefaultPCMCompany"] = ConfigurationManager.AppSettings["DefaultPCMCompany"];
		Application["DefaultBusinessImplementation"] = ConfigurationManager.AppSettings["DefaultBusinessImplementation"];
		Application["DefaultAutoDelta"] = ConfigurationManager.AppSettings["DefaultAutoDelta"];
		Application["CharacterCutoffValue"] = ConfigurationManager.AppSettings["CharacterCutoffValue"];

		// A missing or empty ModelFile setting falls back to Model.xml.
		if (!String.IsNullOrEmpty(ConfigurationManager.AppSettings["ModelFile"]))
		{
			modelFile = ConfigurationManager.AppSettings["ModelFile"];
		}
		else
		{
			modelFile = "Model.xml";
		}

		// The WSDL folder is the file name without its last extension; e.g. Model.xml gives Model,
		// creating Repository\Model. A name with no dot makes LastIndexOf return -1 and Substring
		// throw.
		String wsdlFolder = modelFile.Substring(0, modelFile.LastIndexOf('.'));
		string filename = System.AppDomain.CurrentDomain.BaseDirectory + "Repository\\" + modelFile;

		System.IO.Directory.CreateDirectory(System.AppDomain.CurrentDomain.BaseDirectory + "Repository\\" + wsdlFolder);

		// If the model file is absent, the static model and Application["SolutionModel"] keep
		// whatever they held before.
		if(File.Exists(filename))
		{
			System.Xml.XmlDocument modelDocument = new System.Xml.XmlDocument();
			modelDocument.XmlResolver = null;
			modelDocument.Load(filename);

			solutionModel = new Model(modelDocument);

			solutionModel.SaveSolutionModelInMemoryAndReparse();

			// Each runtime business area gets a WSDL file in the repository folder, pointed at the
			// Url setting, plus a test-data folder.
			foreach (KeyValuePair<string, IBusinessAreaDefinition> modelBusinessArea in solutionModel.Definition.RuntimeBusinessAreaDefinitions)
			{
				WsdlGenerator generator = new WsdlGenerator(modelBusinessArea.Key, modelBusinessArea.Value, System.AppDomain.CurrentDomain.BaseDirectory + "Repository\\" + wsdlFolder);
				generator.URL = Application["Url"] as string;
				generator.GetWsdl();

				TestData testData = new TestData(modelBusinessArea.Key);
				testData.CreateFolder();
			}
			Application["SolutionModel"] = solutionModel;
		}

		Application.UnLock();
	}

	/// <summary>
	/// Returns the area tables for the page markup, or an empty string when no model has been
	/// loaded.
	/// </summary>
	protected static string CreatePage()
	{
		if (solutionModel == null)
			return "";
		return CreateTable(solutionModel.Definition.BusinessAreaDefinitions);
	}

	/// <summary>
	/// Builds one table per area. An area with sub-areas gets a row whose last cell holds its
	/// children's tables, built by recursion. A leaf gets SOAP and JSON test links to
	/// TestBusinessArea.aspx with BA set to its name, plus a link to its .ashx WSDL.
	/// </summary>
	protected static string CreateTable(Dictionary<string, IBusinessAreaDefinition> businessAreas)
	{
		String businessAreaString = "";
		foreach (KeyValuePair<string, IBusinessAreaDefinition> modelBusinessArea in businessAreas)
		{
			if (modelBusinessArea.Value.HasBusinessAreas())
			{
				businessAreaString += "<TABLE cellspacing=\"1\" cellpadding=\"1\" width=\"100%\" border=\"1\" borderColor=\"#d6d6d6\" bgColor=\"white\" >";
				businessAreaString += "<THEAD>";
				businessAreaString += "<TR>";
				businessAreaString += "<TH align=\"left\" width=\"250\">Name</TH>";
				businessAreaString += "<TH align=\"left\" width=\"50\"></TH>";
				businessAreaString += "<TH align=\"left\" width=\"350\"></TH>";
				businessAreaString += "</TR>";
				businessAreaString += "</THEAD>";
				businessAreaString += "<TBODY>";
				businessAreaString += "<TR>";
				businessAreaString += "<TD width=\"40%\">" + modelBusinessArea.Value.Name + "</TD>";
				businessAreaString += "<TD width=\"20%\">Test with Soap</TD>";
				businessAreaString += "<TD width=\"20%\">Test with Json</TD>";
				businessAreaString += "<TD width=\"40%\">";
				businessAreaString += CreateTable(modelBusinessArea.Value.BusinessAreas);
				businessAreaString += "</TD>";
				businessAreaString += "</TR>";
			}
			else
			{
				businessAreaString += "<TABLE cellspacing=\"1\" cellpadding=\"1\" width=\"100%\" border=\"1\" borderColor=\"#d6d6d6\" bgColor=\"white\" >";
				businessAreaString += "<THEAD>";
				businessAreaString += "<TR>";
				businessAreaString += "<TH align=\"left\" width=\"400\">Name</TH>";
				businessAreaString += "<TH align=\"left\" width=\"100\">Test with Soap</TH>";
				businessAreaString += "<TH align=\"left\" width=\"500\">Test with Json</TH>";
				businessAreaString += "<TH align=\"left\" width=\"500\">Web Service Url</TH>";
				businessAreaString += "</TR>";
				businessAreaString += "</THEAD>";
				businessAreaString += "<TBODY>";
				businessAreaString += "<TR>";
				businessAreaString += "<TD width=\"30%\">" + modelBusinessArea.Value.Name + "</TD>";

				businessAreaString += "<TD width=\"20%\"><A href='TestBusinessArea.aspx?BA=" + modelBusinessArea.Value.Name + "'>Test</A></TD>";
				businessAreaString += "<TD width=\"20%\"><A href='TestBusinessArea.aspx?JSON=TRUE&BA=" + modelBusinessArea.Value.Name + "'>Test</A></TD>";
				businessAreaString += "<TD width=\"30%\"><A href='" + modelBusinessArea.Value.Name + ".ashx?WSDL'>" + modelBusinessArea.Value.Name + " WSDL File</TD>";
				businessAreaString += "</TR>";

			}
			// Each area's table is closed after its row.
			businessAreaString += "</TBODY>";
			businessAreaString += "</TABLE>";
		}

		// This footer is appended on every call, recursive ones included, so each nested level
		// also ends with the documentation and dashboard links.
		businessAreaString += "<BR><h4>";
		businessAreaString += "<p><a href=\"SolutionDocumentation.aspx\" Target=\"_self\">Solution documentation</a></p>";
		businessAreaString += "<p><a href=\"ErrorDashBoard.aspx\" Target=\"_self\">Error Dashboard.aspx</a></p></h4>";

		return businessAreaString;
	}

	/// <summary>
	/// Builds rows keyed by the dictionary key rather than Name, with a WSDL cell only for areas
	/// without sub-areas. Unlike CreatePage, it does not check whether a model has been loaded.
	/// </summary>
	protected static string GetList()
	{
		String businessAreaString = "";

		foreach (KeyValuePair<string, IBusinessAreaDefinition> modelBusinessArea in solutionModel.Definition.BusinessAreaDefinitions)
		{
			businessAreaString += "<TR>";
			businessAreaString += "<TD>" + modelBusinessArea.Key + "</TD>";
			if (!modelBusinessArea.Value.HasBusinessAreas())
			{
				businessAreaString += "<TD><A href='" + modelBusinessArea.Key + ".ashx?WSDL'>" + modelBusinessArea.Key + " WSDL File</TD>";
			}
			businessAreaString += "</TR>";
		}
		return businessAreaString;
	}
	#region Web Form Designer generated code
	protected override void OnInit(EventArgs e)
	{
		//
		// CODEGEN: This call is required by the ASP.NET Web Form Designer.
		//
		InitializeComponent();
		base.OnInit(e);
	}

	/// <summary>
	///		Required method for Designer support - do not modify
	///		the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
	}
	#endregion
}
