/*
 * Serves two cross-domain policy XML files over HTTP GET, at the paths crossdomain.xml and
 * clientaccesspolicy.xml. The data for each file is a resource embedded in the executing assembly,
 * and every call opens a fresh stream for WCF to write as the response.
 */
namespace PrivaLin.Web
{
    using System;
    using System.IO;
    using System.ServiceModel;
    using System.ServiceModel.Activation;
    using System.ServiceModel.Web;

    [ServiceContract(Namespace = "http://toolkit.example", Name = "ClientAccessPolicyContract", ConfigurationName = "ClientAccessPolicyContract")]
    public interface IClientAccessPolicy
    {
        [OperationContract, WebGet(UriTemplate = "crossdomain.xml")]
        Stream GetClientCrossDomainPolicy();

        [OperationContract, WebGet(UriTemplate = "clientaccesspolicy.xml")]
        Stream GetClientAccessPolicy();
    }

    /// <summary>
    /// With Single instance mode, WCF serves every request from one service object. ASP.NET
    /// compatibility mode is allowed but not required.
    /// </summary>
    [ServiceBehavior(ConfigurationName = "ClientAccessPolicyService", InstanceContextMode = InstanceContextMode.Single)]
    [AspNetCompatibilityRequirements(RequirementsMode=AspNetCompatibilityRequirementsMode.Allowed)]
    public class ClientAccessPolicy : IClientAccessPolicy
    {
        private static ClientAccessPolicy _instance;

        /// <summary>
        /// Creates the object on first access and returns that same object on later calls.
        /// </summary>
        public static ClientAccessPolicy Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ClientAccessPolicy();
                }

                return _instance;
            }
        }

        private ClientAccessPolicy()
        {
        }

        public Stream GetClientAccessPolicy()
        {
            // The name is the assembly's default namespace plus the file name, so it must change
            // if either changes. GetManifestResourceStream returns null when no resource has this
            // name.
            const string resourceName = "PrivaLin.Web.clientaccesspolicy.xml";
            return System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
        }

        public Stream GetClientCrossDomainPolicy()
        {
            const string resourceName = "PrivaLin.Web.crossdomain.xml";
            return System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
        }
    }
}
