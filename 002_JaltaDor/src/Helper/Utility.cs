using System.Configuration;
using System.IO;
using System.Xml.Serialization;

namespace JaltaDor.Helper
{
    public static class Utility
    {
        /// <summary>
        /// The appSettings value for the key, or null when it is not set.
        /// </summary>
        public static string ReadFromConfig(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }

        /// <summary>
        /// Reads an object written by SaveData; default(T) when the file does not exist.
        /// </summary>
        public static T LoadData<T>(string path)
        {
            if (!File.Exists(path))
            {
                return default(T);
            }
            using (var stream = File.OpenRead(path))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        public static void SaveData<T>(string path, T data)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var stream = File.Create(path))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, data);
            }
        }
    }
}
