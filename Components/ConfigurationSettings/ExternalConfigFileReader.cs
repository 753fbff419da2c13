using System;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Text;
using System.Web.Script.Serialization;

namespace ConfigurationSettings
{
    /// <summary>
    /// Reads JSON from resources embedded in this assembly, not from disk.
    /// </summary>
    public class ExternalConfigFileReader : IExternalConfigFileReader
    {
        /// <summary>
        /// Method to load raw configuration data from the given
        /// file resource.
        /// </summary>
        /// <param name="configResource">file name to be loaded from</param>
        /// <returns>raw file contents from the given resource</returns>
        public string LoadRawConfigData(string configResource)
        {
            // With no matching resource the stream is null and the StreamReader constructor
            // throws, so callers never see the empty value.
            String rawConfigData = string.Empty;

            // find the stream for the given configuration resource
            using (Stream resourceStream = FindResourceStream(configResource))
            {
                // read the raw data from the resource stream
                using (StreamReader reader = new StreamReader(resourceStream, Encoding.UTF8, true))
                {
                    // UTF-8 is the default, but a byte order mark in the resource overrides it.
                    rawConfigData = reader.ReadToEnd();
                }
            }

            return rawConfigData;
        }

        /// <summary>
        /// Method to deserialize the raw data from a given
        /// resource file.
        /// </summary>
        /// <typeparam name="T">type of deserialized object we are looking for.</typeparam>
        /// <param name="rawData">raw string data (presumed to be JSON format)</param>
        /// <returns></returns>
        public T DeserializeData<T>(string rawData)
        {
            // deserialize the data into the requested object
            JavaScriptSerializer deserializer = new JavaScriptSerializer();
            // A new serializer each call, with the default maximum JSON length; longer input
            // throws.
            return deserializer.Deserialize<T>(rawData);
        }

        #region private methods

        /// <summary>
        /// This method is used to find the stream for the given configuration
        /// resource.
        /// </summary>
        /// <param name="configResource">configuration resource that needs loaded</param>
        /// <returns>resource stream for the given configuration resource</returns>
        private Stream FindResourceStream(string configResource)
        {
            // Searches only the assembly holding this class, so resources must be embedded here.
            Assembly dataModelAssembly = Assembly.GetExecutingAssembly();
            string[] names = dataModelAssembly.GetManifestResourceNames();

            Stream stream = null;
            int index = -1;

            // loop through each name looking for the configration resource
            foreach (string name in names)
            {
                // Substring match: the first manifest name that contains the text wins, so a short
                // name can hit a longer resource listed earlier.
                index = name.IndexOf(configResource);
                // Upper bound always holds for a found index; only the >= 0 check matters.
                if ((index >= 0) && (index < name.Length))
                {
                    // now read the stream for the found resource
                    stream = dataModelAssembly.GetManifestResourceStream(name);
                    break;
                }
            }
            // Null when nothing matched.
            return stream;
        }

        #endregion private methods

    }
}
