/*
 * Parses the whole JSON file once; reads and writes work on that tree, and only SaveFile writes it
 * back to the same path.
 */
using System.IO;
using Newtonsoft.Json.Linq;

namespace LAEngine
{
    /// <summary>
    /// A JSON file read and written through JSONPath, such as "$.current_level".
    /// </summary>
    public class LALoader
    {
        internal string path;
        internal JObject root;

        public LALoader(string path)
        {
            this.path = path;
            root = JObject.Parse(File.ReadAllText(path));
        }

        public T GetValue<T>(string path)
        {
            // The path must match a token: SelectToken returns null otherwise, and the call then
            // throws.
            return root.SelectToken(path).ToObject<T>();
        }

        public void SetValue<T>(string path, T value)
        {
            root.SelectToken(path).Replace(JToken.FromObject(value));
        }

        public void SaveFile()
        {
            File.WriteAllText(path, root.ToString());
        }
    }
}
