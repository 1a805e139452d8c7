/*
 * Looks up display text by name in an XML file beside the executable. The file name comes from the
 * Language app setting, and English.xml is used when that setting is empty. The first Get call
 * loads the file into a dictionary that stays cached for the process. Every later lookup goes
 * through Get, including each named property and each dynamic member read through LanguageTable. A
 * missing key or a missing file never fails a lookup: the name itself is returned, so an absent
 * file shows raw names everywhere.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Dynamic;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace Melvenor.ScanApp.Ex.Global
{
    /// <summary>
    /// 多语言文字：从程序目录下的 &lt;Language&gt;.xml 读取，语言名取 appSettings 的 Language
    /// </summary>
    public static class Language
    {
        /// <summary>
        /// Null until the first Get. After that it maps element names to their text, and it is
        /// empty if the file was missing.
        /// </summary>
        private static Dictionary<string, string> texts;

        /// <summary>
        /// 按名称取文字，没有时返回名称本身
        /// </summary>
        public static string Get(string name)
        {
            // Loading waits until first use and reads the app setting only once; nothing in this
            // class resets the cache, so the file is not reread.
            if (texts == null)
            {
                texts = Load(ConfigurationManager.AppSettings["Language"]);
            }
            string text;
            // Unknown names come back unchanged: Get("HintMsg99") with no such element returns
            // "HintMsg99".
            return texts.TryGetValue(name, out text) ? text : name;
        }

        private static Dictionary<string, string> Load(string language)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            // An empty or absent setting gives English.xml; a setting of French gives French.xml
            // in the startup folder.
            string file = Path.Combine(Application.StartupPath, (string.IsNullOrEmpty(language) ? "English" : language) + ".xml");
            if (!File.Exists(file))
            {
                LogHelper.Init().WriteWarnLog("language file not found: " + file);
                // Get still caches this empty dictionary, so the warning is logged once and every
                // later lookup returns its name.
                return dict;
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            // Only direct children of the root are read and comment or text nodes are skipped; if
            // an element name repeats, the last one's text wins.
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Element)
                {
                    dict[node.Name] = node.InnerText;
                }
            }
            return dict;
        }

        public static string Hint { get { return Get("Hint"); } }
        public static string ImgInfo { get { return Get("ImgInfo"); } }
        public static string Pixel { get { return Get("Pixel"); } }
        public static string Saving { get { return Get("Saving"); } }
        public static string Scanning { get { return Get("Scanning"); } }
        public static string Previewing { get { return Get("Previewing"); } }
        public static string MailSending { get { return Get("MailSending"); } }
        public static string Lighteness { get { return Get("Lighteness"); } }
        public static string ContrastRatio { get { return Get("ContrastRatio"); } }
        public static string ThresholdValue { get { return Get("ThresholdValue"); } }
        public static string ColorCorrection { get { return Get("ColorCorrection"); } }
        public static string Tone { get { return Get("Tone"); } }
        public static string HintMsg06 { get { return Get("HintMsg06"); } }
        public static string HintMsg07 { get { return Get("HintMsg07"); } }
        public static string HintMsg08 { get { return Get("HintMsg08"); } }
        public static string HintMsg09 { get { return Get("HintMsg09"); } }
        public static string HintMsg10 { get { return Get("HintMsg10"); } }
        public static string HintMsg11 { get { return Get("HintMsg11"); } }
        public static string HintMsg12 { get { return Get("HintMsg12"); } }
        public static string HintMsg13 { get { return Get("HintMsg13"); } }
        public static string HintMsg15 { get { return Get("HintMsg15"); } }
        public static string HintMsg16 { get { return Get("HintMsg16"); } }
        public static string HintMsg18 { get { return Get("HintMsg18"); } }
        public static string HintMsg19 { get { return Get("HintMsg19"); } }
        public static string HintMsg20 { get { return Get("HintMsg20"); } }
        public static string HintMsg21 { get { return Get("HintMsg21"); } }
        public static string HintMsg22 { get { return Get("HintMsg22"); } }
        public static string HintMsg23 { get { return Get("HintMsg23"); } }
        public static string HintMsg24 { get { return Get("HintMsg24"); } }
        public static string HintMsg25 { get { return Get("HintMsg25"); } }
        public static string HintMsg26 { get { return Get("HintMsg26"); } }
        public static string HintMsg31 { get { return Get("HintMsg31"); } }
        public static string HintMsg36 { get { return Get("HintMsg36"); } }
    }

    /// <summary>
    /// 按成员名取文字的语言表，供 Global.Language.名称 使用
    /// </summary>
    public sealed class LanguageTable : DynamicObject
    {
        /// <summary>
        /// Always returns true, so any member name resolves; a name with no entry yields the name
        /// itself instead of a binder error.
        /// </summary>
        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = Language.Get(binder.Name);
            return true;
        }
    }
}
