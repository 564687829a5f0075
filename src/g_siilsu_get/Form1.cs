using System.IO;
using System.Text;
using System.Windows.Forms;

namespace dravalio.schoolmaster.g_siilsu_get
{
    public class Form1 : Form
    {
        /// <summary>
        /// Sets nothing up: only the helpers below are used.
        /// </summary>
        public Form1(int anyok)
        {
        }

        /// <summary>
        /// Returns the whole text of a template file; the path is used as given.
        /// </summary>
        public string get_fromfile(string path)
        {
            return File.ReadAllText(path, Encoding.UTF8);
        }

        /// <summary>
        /// Returns the text escaped to stand inside the HWPML (XML) document.
        /// </summary>
        public string get_text(string text)
        {
            return text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
        }
    }
}
