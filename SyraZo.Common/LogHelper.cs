using log4net;

namespace SyraZo.Common
{
    /// <summary>
    /// Writes through log4net, configured from log4net.config at start.
    /// </summary>
    public class LogHelper
    {
        public static readonly LogHelper Default = new LogHelper(LogManager.GetLogger("SyraZo"));

        private readonly ILog log;

        private LogHelper(ILog log)
        {
            this.log = log;
        }

        public void WriteInfo(string message)
        {
            log.Info(message);
        }
    }
}
