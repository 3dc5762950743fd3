using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace Synergy.Management.Model
{
    /// <summary>
    /// One call to the management web service: POST {restUrl}/{method} with the arguments as a
    /// JSON object, the reply is the JSON of the return value. An unreachable service or an
    /// error status throws WebException.
    /// </summary>
    internal static class ServiceClient
    {
        internal static T Post<T>(string restUrl, string method, CredentialsRequest credentials, object arguments)
        {
            using (var client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                if (credentials != null)
                {
                    client.Headers["X-Username"] = credentials.Username;
                    client.Headers["X-Password"] = credentials.Password;
                }
                string reply = client.UploadString(restUrl + "/" + method, "POST", JsonConvert.SerializeObject(arguments));
                return JsonConvert.DeserializeObject<T>(reply);
            }
        }
    }
}
