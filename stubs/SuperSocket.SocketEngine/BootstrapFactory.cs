// Stand-in for SuperSocket 1.6 (SuperSocket.SocketEngine), which is not served: builds the servers
// listed in the superSocket section of the program's config file and starts them.
using System;
using System.Collections.Generic;
using System.Configuration;
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Config;
using SuperSocket.SocketBase.Logging;

namespace SuperSocket.SocketEngine
{
    public static class BootstrapFactory
    {
        public static DefaultBootstrap CreateBootstrap()
        {
            return new DefaultBootstrap();
        }
    }

    public class DefaultBootstrap
    {
        private readonly List<IWorkItem> _appServers = new List<IWorkItem>();

        public IEnumerable<IWorkItem> AppServers => _appServers;

        /// <summary>
        /// Creates and sets up each configured server; false when the section is missing or wrong,
        /// or a server type cannot be found.
        /// </summary>
        public bool Initialize()
        {
            var log = new Log4NetLogFactory().GetLog("SuperSocket");
            List<ServerConfig> configs;
            try
            {
                configs = ConfigurationManager.GetSection("superSocket") as List<ServerConfig>;
            }
            catch (ConfigurationErrorsException e)
            {
                log.Error("The superSocket config section is wrong", e);
                return false;
            }
            if (configs == null || configs.Count == 0)
            {
                log.Error("No server in the superSocket config section");
                return false;
            }
            foreach (var config in configs)
            {
                var type = Type.GetType(config.ServerType, false);
                var server = type == null ? null : Activator.CreateInstance(type) as IWorkItem;
                if (server == null)
                {
                    log.Error("Server type not found: " + config.ServerType);
                    _appServers.Clear();
                    return false;
                }
                ((IServerSetup)server).Setup(config);
                _appServers.Add(server);
            }
            return true;
        }

        public StartResult Start()
        {
            int started = 0;
            foreach (var server in _appServers)
            {
                if (server.Start())
                    started++;
            }
            if (started == 0)
                return StartResult.Failed;
            return started == _appServers.Count ? StartResult.Success : StartResult.PartialSuccess;
        }
    }
}
