/*
 * Holds the advanced image-adjustment settings kept under the [adv] section of an INI file. A
 * constructor reads eight keys into properties, callers may then change them, and Save writes them
 * back to the application settings file in the data folder. Six values are parsed as integers and
 * two are kept as raw strings. ToString renders the same keys as INI-style text.
 */
using System;
using System.IO;
using Melvenor.ScanApp.Ex;

namespace Melvenor.ScanApp.Model
{
    public class AdvConfig
    {
        public AdvConfig()
        {
            // Always reads the application settings file, whose path is built from the data folder
            // and the settings file name.
            var ini = new IniHelper(Path.Combine(Data.StaticData.DataFolder, Data.StaticData.SettingFile));
            DelWW = ini.ReadValue(section: "adv", key: "qww");
            // Convert.ToInt32 throws FormatException when a stored value is not a whole number, so
            // one bad key stops the whole object from being built.
            ColorChange = Convert.ToInt32(ini.ReadValue(section: "adv", key: "tsxz"));
            Rotate = ini.ReadValue(section: "adv", key: "xz");
            LD = Convert.ToInt32(ini.ReadValue(section: "adv", key: "ld"));
            DBD = Convert.ToInt32(ini.ReadValue(section: "adv", key: "dbd"));
            FZ = Convert.ToInt32(ini.ReadValue(section: "adv", key: "fz"));
            GAMMA = Convert.ToInt32(ini.ReadValue(section: "adv", key: "gamma"));
            SD = Convert.ToInt32(ini.ReadValue(section: "adv", key: "sd"));
        }

        public AdvConfig(string iniFile)
        {
            // Reads the same keys from a file the caller chooses, but Save still writes to the
            // application settings file, not to iniFile.
            var ini = new IniHelper(iniFile);
            DelWW = ini.ReadValue(section: "adv", key: "qww");
            ColorChange = Convert.ToInt32(ini.ReadValue(section: "adv", key: "tsxz"));
            Rotate = ini.ReadValue(section: "adv", key: "xz");
            LD = Convert.ToInt32(ini.ReadValue(section: "adv", key: "ld"));
            DBD = Convert.ToInt32(ini.ReadValue(section: "adv", key: "dbd"));
            FZ = Convert.ToInt32(ini.ReadValue(section: "adv", key: "fz"));
            GAMMA = Convert.ToInt32(ini.ReadValue(section: "adv", key: "gamma"));
            SD = Convert.ToInt32(ini.ReadValue(section: "adv", key: "sd"));
        }

        //去文字
        public string DelWW { get; set; }

        //颜色校正
        public int ColorChange { get; set; }

        //旋转
        public string Rotate { get; set; }

        //亮度
        public int LD { get; set; }

        //对比度
        public int DBD { get; set; }

        //Gama
        public int GAMMA { get; set; }

        //锐度
        public int SD { get; set; }

        //阀值
        public int FZ { get; set; }

        public override string ToString()
        {
            // Produces a complete [adv] section with CRLF line ends, one key=value line per
            // property, with integers in decimal form.
            return $"[adv]\r\nqww={DelWW}\r\ntsxz={ColorChange}\r\nxz={Rotate}\r\nld={LD}\r\ndbd={DBD}\r\ngamma={GAMMA}\r\nfz={FZ}\r\nsd={SD}\r\n";
        }

        public void Save()
        {
            var ini = new IniHelper(Path.Combine(Data.StaticData.DataFolder, Data.StaticData.SettingFile));
            ini.Write(section: "adv", key: "qww", value: DelWW);
            // Integers are stored as their ToString text so that the constructors can parse them
            // back with Convert.ToInt32.
            ini.Write(section: "adv", key: "tsxz", value: ColorChange.ToString());
            ini.Write(section: "adv", key: "xz", value: Rotate);
            ini.Write(section: "adv", key: "ld", value: LD.ToString());
            ini.Write(section: "adv", key: "dbd", value: DBD.ToString());
            ini.Write(section: "adv", key: "fz", value: FZ.ToString());
            ini.Write(section: "adv", key: "gamma", value: GAMMA.ToString());
            ini.Write(section: "adv", key: "sd", value: SD.ToString());
        }
    }
}
