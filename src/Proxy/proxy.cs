/*
 * Holds one proxy's host, port and name as strings; the constructor always overwrites the "80"
 * port default.
 */
namespace WELVINEX.WebCatcher.Proxy
{
    public class Proxy
    {
        public string host = null;
        public string port = "80";
        public string name = null;
        public Proxy(string host, string port, string name)
        {
            this.host = host;
            this.port = port;
            this.name = name;
        }
    }
}
