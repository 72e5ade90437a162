// Stand-in for SuperSocket 1.6 (SuperSocket.SocketEngine), which is not served: reads the
// superSocket config section,
//   <superSocket><servers><server name="..." serverType="Namespace.Type, Assembly" port="..." /></servers></superSocket>
// into one ServerConfig per server.
using System.Collections.Generic;
using System.Configuration;
using System.Xml;
using SuperSocket.SocketBase.Config;

namespace SuperSocket.SocketEngine
{
    public class SuperSocketSectionHandler : IConfigurationSectionHandler
    {
        public object Create(object parent, object configContext, XmlNode section)
        {
            var configs = new List<ServerConfig>();
            foreach (XmlElement server in section.SelectNodes("servers/server"))
            {
                int port;
                if (!int.TryParse(server.GetAttribute("port"), out port))
                    throw new ConfigurationErrorsException("Server '" + server.GetAttribute("name") + "' has no valid port", server);
                configs.Add(new ServerConfig
                {
                    Name = server.GetAttribute("name"),
                    ServerType = server.GetAttribute("serverType"),
                    Port = port
                });
            }
            return configs;
        }
    }
}
