/*
 * Keeps the latest value seen for each parameter name in a concurrent dictionary, so values
 * written from monitor events can be read from other threads.
 */
using System.Collections.Generic;
using System.Collections.Concurrent;
using SystemLogger;

namespace InterfaceAdapters
{
    public class ParameterDataCache : IParameterDataCache
    {
        public ParameterDataCache(ISystemLogWrapper logger)
        {
            _logger = logger;
        }

        public bool ContainsParameter(string parameterName)
        {
            return _dataDictionary.ContainsKey(parameterName);
        }

        public void AddParameter(string parameterName, object parameter)
        {
            try
            {
                if (parameter != null && !string.IsNullOrEmpty(parameterName))
                {
                    // A later value for the same name replaces the earlier one. Null values and
                    // null or empty names are not stored; they are only logged at debug level.
                    _dataDictionary[parameterName] = parameter;
                }
                else
                {
                    _logger.Debug("Problem adding parameter to parameter data cache");
                }
            }
            catch
            {
                _logger.Debug("Problem adding parameter to parameter data cache");
                throw;
            }
        }

        /// <summary>
        /// Returns null for a null, empty or unknown name. Because null values are never stored, a
        /// null result always means the parameter is absent.
        /// </summary>
        public object GetParameter(string parameterName)
        {
            object parameter = null;
            try
            {
                if (!string.IsNullOrEmpty(parameterName) && _dataDictionary.ContainsKey(parameterName))
                {
                    parameter = _dataDictionary[parameterName];
                }
                else
                {
                    _logger.Debug("Problem getting parameter from parameter data cache");
                }
            }
            catch
            {
                _logger.Debug("Problem getting parameter from parameter data cache");
                throw;
            }

            return parameter;
        }

        #region Private properties
        /// <summary>
        /// Declared as IDictionary, but the calls reach the ConcurrentDictionary, which throws on a
        /// null key, so ContainsParameter(null) throws.
        /// </summary>
        private IDictionary<string, object> _dataDictionary = new ConcurrentDictionary<string, object>();
        private ISystemLogWrapper _logger;
        #endregion
    }
}
