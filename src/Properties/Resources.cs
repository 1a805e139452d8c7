/*
 * Serves the title-bar and toolbar images and the default settings text from resources embedded in
 * the executing assembly. Each item is found by its name under the Melvenor.ScanApp.Resources
 * prefix. Every property read builds a new object, so callers get separate copies.
 */
using System.Drawing;
using System.IO;
using System.Reflection;

namespace Melvenor.ScanApp.Properties
{
    /// <summary>
    /// 程序内嵌资源：标题栏按钮图片、工具条图片与默认设置
    /// </summary>
    internal static class Resources
    {
        private static Bitmap Image(string name)
        {
            // The resource stream is left open because GDI+ needs it for the whole life of a
            // Bitmap built from a stream. A name with no matching .png gives a null stream, and
            // the Bitmap constructor then throws.
            return new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Melvenor.ScanApp.Resources." + name + ".png"));
        }

        internal static Bitmap CloseNormlBack { get { return Image("CloseNormlBack"); } }
        internal static Bitmap CloseMouseBack { get { return Image("CloseMouseBack"); } }
        internal static Bitmap CloseDownBack { get { return Image("CloseDownBack"); } }
        internal static Bitmap MaxNormlBack { get { return Image("MaxNormlBack"); } }
        internal static Bitmap MaxMouseBack { get { return Image("MaxMouseBack"); } }
        internal static Bitmap MaxDownBack { get { return Image("MaxDownBack"); } }
        internal static Bitmap MiniNormlBack { get { return Image("MiniNormlBack"); } }
        internal static Bitmap MiniMouseBack { get { return Image("MiniMouseBack"); } }
        internal static Bitmap MiniDownBack { get { return Image("MiniDownBack"); } }
        internal static Bitmap RestoreNormlBack { get { return Image("RestoreNormlBack"); } }
        internal static Bitmap RestoreMouseBack { get { return Image("RestoreMouseBack"); } }
        internal static Bitmap RestoreDownBack { get { return Image("RestoreDownBack"); } }
        internal static Bitmap folder { get { return Image("folder"); } }
        internal static Bitmap mail { get { return Image("mail"); } }
        internal static Bitmap _demoTemple { get { return Image("_demoTemple"); } }

        //默认设置 Setting_Default.ini
        internal static string Setting_Default
        {
            get
            {
                // The whole ini is read on every access and decoded as UTF-8 unless a byte-order
                // mark says otherwise; disposing the reader also closes the resource stream.
                using (StreamReader sr = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("Melvenor.ScanApp.Resources.Setting_Default.ini")))
                {
                    return sr.ReadToEnd();
                }
            }
        }
    }
}
