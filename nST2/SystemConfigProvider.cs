using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;

namespace nST2
{
    /// <summary>
    /// Settings live in a static dictionary shared by every instance. Each construction re-reads
    /// the database connection name and overwrites the stored value.
    /// </summary>
    public class SystemConfigProvider : ISystemConfigProvider
    {
        /// <summary>
        /// Only Add and the clear in ReInitialise take this lock.
        /// </summary>
        private static readonly Object syncObject = new object();
        
        private static Dictionary<string, string> configurationItems;

        private string dbConnectionName;

        public enum SystemSetting
        {
            DbConnectionName
        }     
        
        public SystemConfigProvider()
        {
            // The dictionary is created once per process; later instances reuse the existing
            // entries.
            if (configurationItems == null)
            {
                configurationItems = new Dictionary<string, string>();
            }            
            Initialise();
        }      
        
        /// <summary>
        /// Determines whether the configuration contains a specific key & value.
        /// </summary>
        /// <param name="key">The key to locate in the configuration.</param>
        /// <returns>
        /// false when the key and value does not exist in the configuration.
        /// </returns>
        public bool ContainsKey(string key)
        {
            return configurationItems.ContainsKey(key);
        }
        
        /// <summary>
        /// Determines whether the configuration contains a specific value.
        /// </summary>
        /// <param name="value">The value to locate in the configuration.</param>
        /// <returns>
        /// false when the value does not exist in the configuration.
        /// </returns>
        public bool ContainsValue(string value)
        {
            return configurationItems.ContainsValue(value);
        }
        
        /// <summary>
        /// Gets the value identified by the specified key in the configuration.
        /// </summary>
        /// <value>The value that was found in the configuration.</value>
        public string this[SystemSetting keyEnum]
        {
            get
            {
                // The enum member name is the dictionary key: SystemSetting.DbConnectionName looks
                // up "DbConnectionName".
                return this[keyEnum.ToString()];
            }
        }
        
        /// <summary>
        /// Gets the value identified by the specified key in the configuration.
        /// </summary>
        /// <value>The value that was found in the configuration.</value>
        public string this[string key]
        {
            get
            {
                // A null or empty key throws ArgumentNullException. An unknown key throws
                // KeyNotFoundException rather than returning null.
                if (string.IsNullOrEmpty(key))
                {
                    throw new ArgumentNullException("key");
                }
                
                if(!configurationItems.ContainsKey(key))
                {
                    throw new KeyNotFoundException();
                }
                
                return configurationItems[key];
            }
        }
        
        /// <summary>
        /// Reinitialises the configuration item collections with default values.
        /// </summary>
        public void ReInitialise()
        {
            lock (syncObject)
            {
                // Between this clear and the refill below, lookups throw KeyNotFoundException.
                configurationItems.Clear();
            }
            
            Initialise();
        }       
        
        /// <summary>
        /// Adds setting to the configuration
        /// </summary>
        /// <param name="key">Key that identifies the setting in the configuration</param>
        /// <param name="value">Value of the setting in the configuration</param>
        public void Add(SystemSetting key, string value)
        {
           Add(key.ToString(), value);
        }
        
        /// <summary>
        /// Adds setting to the configuration
        /// </summary>
        /// <param name="key">Key that identifies the setting in the configuration</param>
        /// <param name="value">Value of the setting in the configuration</param>
        private void Add(string key, string value)
        {
            lock (syncObject)
            {
                // An existing key is overwritten instead of throwing on a duplicate.
                if(configurationItems.ContainsKey(key))
                {
                    configurationItems[key]=value;
                    
                }
                else
                {
                    configurationItems.Add(key, value);
                }
            }
        }
        
        /// <summary>
        /// Clears all configuration items in the collection
        /// </summary>
        public void Clear()
        {
            // After this, every lookup throws until Add or ReInitialise refills the collection.
            configurationItems.Clear();
        }
        
        /// <summary>
        /// Initialises the Settings Collection
        /// </summary>
        private void Initialise()
        {
            Assembly entryAssembly = Assembly.GetEntryAssembly();
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            
            
            // Throws if neither the entry nor the executing assembly is available.
            Assembly currentAssembly = entryAssembly ?? executingAssembly ?? throw new NullReferenceException("Entry or Executing assemblies not found");

            // Database connection string for main entity models
            SetDbConnectionName();
        }       
        
        /// <summary>
        /// Set the Database Connection into the collection (if it can be worked out)
        /// </summary>
        private void SetDbConnectionName()
        {
            dbConnectionName = GetConfiguredDbConnectionName();
            Add(SystemSetting.DbConnectionName, dbConnectionName);
        }       
        
        /// <summary>
        /// Get Db Connection Name from configuration
        /// </summary>
        /// <returns>
        /// The Db Connection Name, if found; otherwise, the default connection name.
        /// </returns>
        private string GetConfiguredDbConnectionName()
        {
            String dbConnectionName;
            
            try
            {
                // A missing FeuuDb key yields null, and Trim then throws. The catch turns that
                // into an empty string, so a missing, empty or blank setting all fall back to
                // "FeuuEntities".
                dbConnectionName = ConfigurationManager.AppSettings["FeuuDb"].Trim();
            }
            catch
            {
                dbConnectionName = string.Empty;
            }

            if (string.IsNullOrWhiteSpace(dbConnectionName))
            {
                dbConnectionName = "FeuuEntities";
            }
            
            return dbConnectionName;
        }
    }
}
