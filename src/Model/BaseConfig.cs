/*
 * Holds the basic scan settings kept under the [base] section of an INI file. A constructor reads
 * five string keys and two float page dimensions, callers may change them, and Save writes all
 * seven back to the application settings file. Only CX and CY have fallback values when their
 * stored text cannot be parsed.
 */
using System.IO;
using Melvenor.ScanApp.Ex;

namespace Melvenor.ScanApp.Model
{
    public class BaseConfig
    {
        public BaseConfig()
        {
            // Always reads the application settings file, whose path is built from the data folder
            // and the settings file name.
            var ini = new IniHelper(Path.Combine(Data.StaticData.DataFolder, Data.StaticData.SettingFile));
            SMImageEx = ini.ReadValue(section: "base", key: "smgs");
            SMMode = ini.ReadValue(section: "base", key: "smms");
            ColorMode = ini.ReadValue(section: "base", key: "scms");
            Fblv = ini.ReadValue(section: "base", key: "fblv");
            SMRange = ini.ReadValue(section: "base", key: "smqy");
            float val;
            // TryParse fails on missing or non-numeric text, so CX falls back to 8.5 and CY to
            // 11.7; the string keys get no such default.
            CX = float.TryParse(ini.ReadValue(section: "base", key: "cx"), out val) ? val : 8.5f;
            CY = float.TryParse(ini.ReadValue(section: "base", key: "cy"), out val) ? val : 11.7f;
        }

        public BaseConfig(string iniFile)
        {
            // Reads from the given file, while Save always targets the application settings file
            // whatever file was read.
            var ini = new IniHelper(iniFile);
            SMImageEx = ini.ReadValue(section: "base", key: "smgs");
            SMMode = ini.ReadValue(section: "base", key: "smms");
            ColorMode = ini.ReadValue(section: "base", key: "scms");
            Fblv = ini.ReadValue(section: "base", key: "fblv");
            SMRange = ini.ReadValue(section: "base", key: "smqy");
            float val;
            CX = float.TryParse(ini.ReadValue(section: "base", key: "cx"), out val) ? val : 8.5f;
            CY = float.TryParse(ini.ReadValue(section: "base", key: "cy"), out val) ? val : 11.7f;
        }


        /// <summary>
        /// 扫描格式
        /// </summary>
        public string SMImageEx { get; set; }

        /// <summary>
        /// 扫描模式
        /// </summary>
        public string SMMode { get; set; }

        /// <summary>
        /// 色彩模式
        /// </summary>
        public string ColorMode { get; set; }

        /// <summary>
        /// 分辨率
        /// </summary>
        public string Fblv { get; set; }

        /// <summary>
        /// 扫描区域
        /// </summary>
        public string SMRange { get; set; }

        public float CX { get; set; }

        public float CY { get; set; }

        public override string ToString()
        {
            // Emits only the five string keys; cx and cy are saved by Save but do not appear in
            // this text.
            return $"[base]\r\nsmgs={SMImageEx}\r\nsmms={SMMode}\r\nscms={ColorMode}\r\nfblv={Fblv}\r\nsmqy={SMRange}\r\n";
        }

        public void Save()
        {
            var ini =
                new IniHelper(Path.Combine(Data.StaticData.DataFolder, Data.StaticData.SettingFile));
            ini.Write(section: "base", key: "smgs", value: SMImageEx);
            ini.Write(section: "base", key: "smms", value: SMMode);
            ini.Write(section: "base", key: "scms", value: ColorMode);
            ini.Write(section: "base", key: "fblv", value: Fblv);
            ini.Write(section: "base", key: "smqy", value: SMRange);
            // float.ToString and float.TryParse both use the current culture, so a value such as
            // 8.5 reads back correctly only while the decimal separator stays the same.
            ini.Write(section: "base", key: "cx", value: CX.ToString());
            ini.Write(section: "base", key: "cy", value: CY.ToString());
        }
    }
}
