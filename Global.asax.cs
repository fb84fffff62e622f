/*
 * Starts the web application by copying appSettings values into application state and creating the
 * Logging folder when either logging flag is true. It also creates the repository folder named
 * after the model file and, when the model file exists, loads it into a Model that request
 * handling reads from Application["SolutionModel"]. The other event handlers do nothing.
 */
using System;
using System.IO;
using System.Xml;
using System.Configuration;
using dortezo.model;

public class Global : System.Web.HttpApplication
{
    private static Model solutionModel;
    private string modelFile = null;

    public Global()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The startup routine loads the model and gets the configuration from the webconfig file
    /// </summary>
    protected void Application_Start(Object sender, EventArgs e)
    {
        // Holds the application-state lock for all the writes below; UnLock at the end of the
        // method releases it.
        Application.Lock();
        Application["Logging"] = ConfigurationManager.AppSettings["Logging"];
        Application["DetailedErrorLogging"] = ConfigurationManager.AppSettings["DetailedErrorLogging"];
        // Boolean.Parse accepts only true or false, in any case, so a missing or different value
        // in either setting makes startup throw.
        if (Boolean.Parse((string)Application["Logging"]) || Boolean.Parse((string) Application["DetailedErrorLogging"]))
        {
            string loggingFolder = AppDomain.CurrentDomain.BaseDirectory + "Logging";
            if (!Directory.Exists(loggingFolder))
            {
                Directory.CreateDirectory(loggingFolder);
            }
        }
        Application["ModelFile"] = ConfigurationManager.AppSettings["ModelFile"];
        Application["DefaultPCMHostName"] = ConfigurationManager.AppSettings["DefaultPCMHostName"];
        Application["DefaultPCMPort"] = ConfigurationManager.AppSettings["DefaultPCMPort"];
        Application["DefaultBusinessImplementation"] = ConfigurationManager.AppSettings["DefaultBusinessImplementation"];
        Application["DemoObjectSetSize"] = ConfigurationManager.AppSettings["DemoObjectSetSize"];
        Application["Url"] = ConfigurationManager.AppSettings["Url"];
        Application["TestUrl"] = ConfigurationManager.AppSettings["TestUrl"];

        if (!String.IsNullOrEmpty(ConfigurationManager.AppSettings["ModelFile"]))
        {
            modelFile = ConfigurationManager.AppSettings["ModelFile"];
        }
        else
        {
            modelFile = "Model.xml";
        }

        string pathToModelFile = AppDomain.CurrentDomain.BaseDirectory + "Repository\\" + modelFile;
        // The model file name without its extension names the WSDL folder, so Model.xml gives
        // Repository\Model. RequestProcessor derives the same folder when it answers ?WSDL
        // requests.
        string wsdlFolder = modelFile.Substring(0, modelFile.LastIndexOf('.'));

        // Create the necessary repositories in the base directory
        Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "Repository\\" + wsdlFolder);

        // Without the model file, SolutionModel is never set in application state.
        if (System.IO.File.Exists(pathToModelFile))
        {
            XmlDocument solutionModelDoc = new XmlDocument();
            solutionModelDoc.Load(pathToModelFile);
            solutionModel = new Model(solutionModelDoc);
            Application["SolutionModel"] = solutionModel;

        }
        Application.UnLock();
    }

    protected void Session_Start(Object sender, EventArgs e)
    {

    }

    protected void Application_BeginRequest(Object sender, EventArgs e)
    {

    }

    protected void Application_EndRequest(Object sender, EventArgs e)
    {

    }

    protected void Application_AuthenticateRequest(Object sender, EventArgs e)
    {

    }

    protected void Application_Error(Object sender, EventArgs e)
    {

    }

    protected void Session_End(Object sender, EventArgs e)
    {

    }

    protected void Application_End(Object sender, EventArgs e)
    {

    }

    private void InitializeComponent()
    {
    }
}
