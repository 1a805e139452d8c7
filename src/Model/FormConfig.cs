/*
 * Holds window placement and general options kept under the [other] section of an INI file. The
 * window size, position and maximized flag are kept as raw INI text and turned into Size, Point
 * and bool on each read. The image folder falls back to the user's picture folder when none is
 * stored. Save writes every value back to the application settings file, and ToString renders the
 * same keys as INI-style text.
 */
using System;
using System.Drawing;
using System.IO;
using Melvenor.ScanApp.Data;
using Melvenor.ScanApp.Ex;

namespace Melvenor.ScanApp.Model
{
    public class FormConfig
    {
        /// <summary>
        /// Raw INI text for the window position, size and maximized flag; FormPoint, FormSize and
        /// IsMax parse these again on every read.
        /// </summary>
        public string _FormPoint = "";
        public string _FormSize = "";
        public string _IsMax = "";

        /// <summary>
        /// Backing store for ImageFolder, where an empty or null value means the default picture
        /// folder.
        /// </summary>
        private string _ImageFolder = "";

        public FormConfig()
        {
            var ini = new IniHelper(Path.Combine(Data.StaticData.DataFolder, Data.StaticData.SettingFile));
            _FormSize = ini.ReadValue(section: "other", key: "formSize");
            _FormPoint = ini.ReadValue(section: "other", key: "formPos");
            _IsMax = ini.ReadValue(section: "other", key: "isMax");
            Mail = ini.ReadValue(section: "other", key: "mail");
            ImageFolder = ini.ReadValue(section: "other", key: "imageFolder");
            ImageDetail = ini.ReadValue(section: "other", key: "imageDetail");
            Port = ini.ReadValue(section: "other", key: "port");
            Scanner = ini.ReadValue(section: "other", key: "scanner");
            Hostname = ini.ReadValue(section: "other", key: "hostname");
        }

        public FormConfig(string iniFile)
        {
            var ini = new IniHelper(iniFile);
            _FormSize = ini.ReadValue(section: "other", key: "formSize");
            _FormPoint = ini.ReadValue(section: "other", key: "formPos");
            _IsMax = ini.ReadValue(section: "other", key: "isMax");
            Mail = ini.ReadValue(section: "other", key: "mail");
            ImageFolder = ini.ReadValue(section: "other", key: "imageFolder");
            ImageDetail = ini.ReadValue(section: "other", key: "imageDetail");
            Port = ini.ReadValue(section: "other", key: "port");
            Scanner = ini.ReadValue(section: "other", key: "scanner");
            Hostname = ini.ReadValue(section: "other", key: "hostname");
        }

        public bool IsMax
        {
            // Any text other than exactly "0" counts as maximized, including an empty value.
            get { return _IsMax == "0" ? false : true; }
            set
            {
                // The setter always stores "1" or "0", whatever text was read from the file.
                if (value)
                {
                    _IsMax = "1";
                }
                else
                {
                    _IsMax = "0";
                }
            }
        }

        public Size FormSize
        {
            get
            {
                var sz = new Size();
                // Expects "width,height", so "800,600" gives Size(800, 600). Any other number of
                // parts gives an empty Size of 0,0, for example an empty string, which splits into
                // one part. Non-numeric parts make Convert.ToInt32 throw FormatException.
                var szArr = _FormSize.Split(',');
                if (szArr.Length != 2)
                {
                    return sz;
                }

                sz.Width = Convert.ToInt32(szArr[0]);
                sz.Height = Convert.ToInt32(szArr[1]);
                return sz;
            }
        }

        public Point FormPoint
        {
            get
            {
                var sz = new Point();
                // Expects "x,y", so "120,40" gives Point(120, 40). A wrong number of parts gives
                // 0,0, and non-numeric parts throw FormatException.
                var szArr = _FormPoint.Split(',');
                if (szArr.Length != 2)
                {
                    return sz;
                }
                sz.X = Convert.ToInt32(szArr[0]);
                sz.Y = Convert.ToInt32(szArr[1]);
                return sz;
            }
        }

        /// <summary>
        /// 图像预览质量
        /// </summary>
        public string ImageDetail { get; set; }

        public string ImageFolder
        {
            get
            {
                // Falls back to the picture folder from StaticData, so callers never receive an
                // empty path.
                if (string.IsNullOrEmpty(_ImageFolder))
                {
                    return StaticData.MyDocumentPic;
                }
                else
                {
                    return _ImageFolder;
                }
            }
            set { _ImageFolder = value; }
        }

        public string Mail { get; set; }

        public string Port { get; set; }

        public string Scanner { get; set; }

        public string Hostname { get; set; }

        public void Save()
        {
            var ini = new IniHelper(Path.Combine(Data.StaticData.DataFolder, Data.StaticData.SettingFile));
            // FormSize and FormPoint have no setters, so this writes back the parsed stored text,
            // and an entry with the wrong number of parts is saved as "0,0".
            ini.Write(section: "other", key: "formSize", value: FormSize.Width + "," + FormSize.Height);
            ini.Write(section: "other", key: "formPos", value: FormPoint.X + "," + FormPoint.Y);
            // IsMax is derived from _IsMax, so only "1" or "0" is ever written here.
            if (IsMax)
            {
                ini.Write(section: "other", key: "isMax", value: "1");
            }
            else
            {
                ini.Write(section: "other", key: "isMax", value: "0");
            }
            ini.Write(section: "other", key: "imageDetail", value: ImageDetail);
            // Writes through the getter, so when no folder was set, the default picture folder is
            // stored explicitly.
            ini.Write(section: "other", key: "imageFolder", value: ImageFolder);
            ini.Write(section: "other", key: "mail", value: Mail);
            ini.Write(section: "other", key: "port", value: Port);
            ini.Write(section: "other", key: "scanner", value: Scanner);
            ini.Write(section: "other", key: "hostname", value: Hostname);
        }

        public override string ToString()
        {
            // Uses the raw _IsMax text rather than the parsed flag, so isMax may show a value
            // other than 0 or 1.
            return $"[other]\r\nimageDetail={ImageDetail}\r\nimageFolder={ImageFolder}\r\nmail={Mail}\r\nformSize={FormSize.Width}," +
            $"{FormSize.Height}\r\nformPos={FormPoint.X},{FormPoint.Y}\r\nisMax={_IsMax}\r\nport={Port}\r\nscanner={Scanner}\r\nhostname={Hostname}\r\n";
        }
    }
}
