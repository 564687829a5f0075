using System.IO;
using System.Text;

namespace inicls
{
    public class IniControl
    {
        /// <summary>
        /// Returns the value of "key=" under [section] of an INI file, or "" when there is none.
        /// </summary>
        public static string getIni(string file, string section, string key)
        {
            string current = "";
            foreach (string raw in File.ReadAllLines(file, Encoding.UTF8))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2).Trim();
                }
                else if (current == section && line.Contains("="))
                {
                    int eq = line.IndexOf('=');
                    if (line.Substring(0, eq).Trim() == key) return line.Substring(eq + 1).Trim();
                }
            }
            return "";
        }
    }
}
