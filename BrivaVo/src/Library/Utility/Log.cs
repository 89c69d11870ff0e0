/*
 * Builds an NLog logger from an NLog.config embedded in the executing assembly and sets the
 * ProjName, MachineID and MyLevel variables before reconfiguring loggers. GetLogger returns null
 * until SetLogger has produced a logger. If no such resource exists, any earlier logger is kept;
 * if the resource stream is null, the logger becomes null.
 */
using NLog;
using NLog.Config;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace BrivaVo.Library.Utility
{
    public class Log
    {
        private Logger? _logger = null;

        public void SetLogger(string projName, string machineid)
        {
            // アセンブリを取得
            Assembly assembly = Assembly.GetExecutingAssembly();

            assembly.GetManifestResourceNames();
            //末尾が「NLog.config」で終わるリソースを取得
            string? name = assembly.GetManifestResourceNames()
                                    .FirstOrDefault(x => x.EndsWith("NLog.config", System.StringComparison.OrdinalIgnoreCase));

            // リソースからNLog.configを読み込んでNLogの設定に展開
            if (name != null)
            {
                // ロガー取得
                _logger = null;
                using (var stream = assembly.GetManifestResourceStream(name))
                {
                    if (stream != null)
                    {
                        using (var reader = XmlReader.Create(stream))
                        {
                            // A separate LogFactory is created on each call, so every SetLogger
                            // produces an independent configuration.
                            var factory = new LogFactory()
                            {
                                Configuration = new XmlLoggingConfiguration(reader)
                            };
                            var logger = factory.GetLogger("Log");
                            logger.Factory.Configuration.Variables["ProjName"] = projName;
                            logger.Factory.Configuration.Variables["MachineID"] = machineid;
                            // The variables are set after the XML is parsed, and
                            // ReconfigExistingLoggers then applies them; MyLevel is always Info.
                            logger.Factory.Configuration.Variables["MyLevel"] = "Info";
                            factory.ReconfigExistingLoggers();
                            _logger = logger;
                        }
                    }
                }
            }
        }

        public Logger? GetLogger()
        {
            return _logger;
        }

    }
}
