using System;
using System.IO;
using FirstFloor.XamlSpy.IO;
using NLog.Config;
using NLog.Targets;

namespace FirstFloor.XamlSpy.Configuration
{
    public static class NLogConfig
    {
        /// <summary>
        /// The logging configuration of a host: the file "{name}.nlog" beside the desktop library
        /// when there is one, else warnings and errors to a log file in the application data folder.
        /// Returned as object, so callers need no NLog type to hold it.
        /// </summary>
        public static object LoadNlogConfiguration(string name)
        {
            var file = Path.Combine(Path.GetDirectoryName(typeof(NLogConfig).Assembly.Location), name + ".nlog");
            if (File.Exists(file)) {
                return new XmlLoggingConfiguration(file);
            }
            var config = new LoggingConfiguration();
            var target = new FileTarget("file") {
                FileName = Path.Combine(IOUtility.GetAppDataFolder("Logs"), Path.GetFileNameWithoutExtension(name) + ".log"),
                Layout = "${longdate} ${level:uppercase=true} ${logger} ${message} ${exception:format=tostring}"
            };
            config.AddTarget(target);
            config.LoggingRules.Add(new LoggingRule("*", NLog.LogLevel.Warn, target));
            return config;
        }
    }
}
