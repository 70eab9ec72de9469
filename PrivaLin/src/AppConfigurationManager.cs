/*
 * Reads named entries from the application's configuration file and falls back to a default that
 * the caller supplies when an entry is missing.
 */
using System.Configuration;

namespace PrivaLin
{
    /// <summary>
    /// 应用程序配置管理器
    /// </summary>
    public class AppConfigurationManager
    {
        /// <summary>
        /// 应用程序配置
        /// </summary>
        /// <param name="keyName">配置文件<appSettings></appSettings>中的key值</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns></returns>
        public static string AppSeetings(string keyName, string defaultValue)
        {
            string value = ConfigurationManager.AppSettings[keyName];
            // An absent, empty or whitespace-only value all return defaultValue, so a blank
            // setting can never override the default.
            if (!string.IsNullOrWhiteSpace(value))
            {
                return value;
            }

            return defaultValue;
        }

        public static ConnectionStringSettings ConnectionString(string keyName, ConnectionStringSettings defaultValue)
        {
            ConnectionStringSettings connection = ConfigurationManager.ConnectionStrings[keyName];
            // Unlike the appSettings lookup, any entry that is found is returned as is, without
            // checking whether its connection string text is blank.
            if(connection != null)
            {
                return connection;
            }
            return defaultValue;

        }
    }
}
