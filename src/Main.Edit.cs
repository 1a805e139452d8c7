/*
 * Keeps the main window's scan settings in step with a settings file and runs the image editing
 * toolbar. Combo box indexes are read from, and written to, three config objects built over the
 * same file. The toolbar handlers share form state: imageList and imageIndex pick the current
 * file, image_Source holds the full-size bitmap, pictureBox1 shows it, and imageZoom is the
 * display scale. Most image handlers clear the selection range, change image_Source or imageZoom,
 * then size pictureBox1 as source size times imageZoom and center it in dSkinPanel_Center_right.
 * Saving, cropping and rotating set or reset isChange, and each handler writes start and end lines
 * to the log.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Runtime.InteropServices;


using System.Drawing.Imaging;
using Melvenor.ScanApp.Model;
using Melvenor.ScanApp.Data;
using Melvenor.ScanApp.Ex;
using DSkin.Forms;
using Melvenor.ScanApp.Ex.Image;
using System.Drawing.Printing;
using Melvenor.ScanApp.Ex.Global;

namespace Melvenor.ScanApp
{
    /// <summary>
    /// 主界面
    /// </summary>

    public partial class Main : DSkinForm
    { 

        #region 配置

        /// <summary>
        /// 从ini文件读取， 用于窗体显示初始化
        /// </summary>
        public void ReadIniConfig()
        {
            LogHelper.Init().WriterLog("ReadIniConfig,start");
            try
            {
                // All three config objects are loaded from the same settings file. They are locals
                // here, so the form's baseConfig, advConfig and formConfig fields used by
                // SaveConfig are not touched by this read.
                BaseConfig baseConfig=new BaseConfig(Path.Combine(StaticData.DataFolder, StaticData.SettingFile));

                AdvConfig advConfig = new AdvConfig(Path.Combine(StaticData.DataFolder, StaticData.SettingFile));
                FormConfig formConfig = new FormConfig(Path.Combine(StaticData.DataFolder, StaticData.SettingFile));
                // Each stored string becomes an index, so a value saved as "2" selects the third
                // entry. Convert.ToInt32 gives 0 for a null string. A non-number throws
                // FormatException and an index past the list throws too; either way the catch logs
                // it and every later combo box and the window bounds stay unset.
                dSkinComboBox_gs.SelectedIndex = Convert.ToInt32( baseConfig.SMImageEx);
                dSkinComboBox_smms.SelectedIndex = Convert.ToInt32(baseConfig.SMMode);
                dSkinComboBox_scms.SelectedIndex = Convert.ToInt32(baseConfig.ColorMode);
                dSkinComboBox_fblv.SelectedIndex = Convert.ToInt32(baseConfig.Fblv);
                dSkinComboBox_smqy.SelectedIndex = Convert.ToInt32(baseConfig.SMRange);
                dSkinComboBox_qww.SelectedIndex = Convert.ToInt32(advConfig.DelWW);
                dSkinComboBox_xz.SelectedIndex = Convert.ToInt32(advConfig.Rotate);
                // Window position and size are restored last, after all combo boxes have been set.
                Location = formConfig.FormPoint;
                Size = formConfig.FormSize;
            }
            catch (Exception ee)
            {
                // Only the message is logged; the user sees nothing and the method returns
                // normally.
                LogHelper.Init().WriterLog(ee.Message);
            }
            LogHelper.Init().WriterLog("ReadIniConfig,end");
        }

        /// <summary>
        /// 保存当前设置到配置文件
        /// </summary>
        public void SaveConfig(string iniFile)
        {
            LogHelper.Init().WriterLog("SaveConfig,start");
            try
            {
                // Each combo box index is stored back as decimal text, the reverse of
                // ReadIniConfig, so index 3 becomes "3". These writes go to the form's config
                // fields, not to the locals created in ReadIniConfig.
                baseConfig.SMImageEx = dSkinComboBox_gs.SelectedIndex.ToString();
                baseConfig.SMMode = dSkinComboBox_smms.SelectedIndex.ToString();
                baseConfig.ColorMode = dSkinComboBox_scms.SelectedIndex.ToString();
                baseConfig.Fblv = dSkinComboBox_fblv.SelectedIndex.ToString();
                baseConfig.SMRange = dSkinComboBox_smqy.SelectedIndex.ToString();
                advConfig.DelWW= dSkinComboBox_qww.SelectedIndex.ToString();
                advConfig.Rotate= dSkinComboBox_xz.SelectedIndex.ToString();
                // All three objects are saved, including formConfig, which this method does not
                // change, so its current contents are written as they are.
                baseConfig.Save();
                advConfig.Save();
                formConfig.Save();
           
            }
            catch (Exception ee)
            {
                LogHelper.Init().WriterLog(ee.Message);
            }
            LogHelper.Init().WriterLog("SaveConfig,end");
        }
        /// <summary>
        /// 另存为信设置信息
        /// </summary>
        /// <param name="iniFile"></param>
        public void SaveAsConfig(string iniFile)
        {
            LogHelper.Init().WriterLog("SaveConfig,start");
            try
            {
                // The same index-to-text copy as SaveConfig, so the exported text carries the
                // selections now on screen.
                baseConfig.SMImageEx = dSkinComboBox_gs.SelectedIndex.ToString();
                baseConfig.SMMode = dSkinComboBox_smms.SelectedIndex.ToString();
                baseConfig.ColorMode = dSkinComboBox_scms.SelectedIndex.ToString();
                baseConfig.Fblv = dSkinComboBox_fblv.SelectedIndex.ToString();
                baseConfig.SMRange = dSkinComboBox_smqy.SelectedIndex.ToString();
                advConfig.DelWW = dSkinComboBox_qww.SelectedIndex.ToString();
                advConfig.Rotate = dSkinComboBox_xz.SelectedIndex.ToString();
                // The text form of the three config objects is written one after another into the
                // chosen file. StreamWriter creates the file or overwrites an existing one, and
                // the using block closes it even if a write throws.
                using (StreamWriter stream=new StreamWriter(iniFile))
                {
                    stream.Write(baseConfig.ToString());
                    stream.Write(advConfig.ToString());
                    stream.Write(formConfig.ToString());
                }

            }
            catch (Exception ee)
            {
                LogHelper.Init().WriterLog(ee.Message);
            }
            LogHelper.Init().WriterLog("SaveConfig,end");
        }

        /// <summary>
        /// 重新载入ini配置信息
        /// </summary>
        /// <param name="iniFile"></param>
        public void LoadConfig(string iniFile)
        {
            LogHelper.Init().WriterLog("LoadConfig,start");
            try
            {
                // Reading is handed to ReadConfig; any exception from it is logged and not shown
                // to the user.
                ReadConfig(iniFile);
            }
            catch (Exception ee)
            {
                LogHelper.Init().WriterLog(ee.Message);
            }
            LogHelper.Init().WriterLog("LoadConfig,end");
        }
        #endregion


        #region 保存

        /// <summary>
        /// Writes the displayed image under StaticData.ImageFolder, named after the current list
        /// file, in the format chosen in dSkinComboBox_gs. Nothing is written when no image is
        /// shown or isSM is false. Each failure is shown in a message box and logged.
        /// </summary>
        public void Save()
        {
            LogHelper.Init().WriterLog("Save,start");
            try
            {
                if (pictureBox1.Image == null || !isSM)
                {
                    return;
                }
                FileInfo fileInfo = new FileInfo(imageList[imageIndex]);
                // Name strips the directory and Replace removes the extension text, so
                // "C:\scan\scan001.jpg" gives "scan001". Replace removes every match of that text,
                // not only the trailing one.
                StaticData.ImageFileName = fileInfo.Name.Replace(fileInfo.Extension, "");
                switch (dSkinComboBox_gs.SelectedIndex)
                {
                    case 0:
                        // ImageFolder is joined by plain concatenation, so it must end in a path
                        // separator. For "scan001" the JPEG goes to ImageFolder + "scan001.jpg".
                        // picDpi goes to the JPEG writer, and picMode goes to the BMP and TIFF
                        // writers.
                        ImageHelper.SaveJpeg((Bitmap)pictureBox1.Image, StaticData.ImageFolder + StaticData.ImageFileName + ".jpg", ImageFormat.Jpeg, picDpi);
                        break;
                    case 1:
                        ImageHelper.SaveBitmap((Bitmap)pictureBox1.Image, StaticData.ImageFolder + StaticData.ImageFileName + ".bmp", ImageFormat.Bmp, picMode);
                        break;
                    case 2:
                        ImageHelper.SaveBitmap((Bitmap)pictureBox1.Image, StaticData.ImageFolder + StaticData.ImageFileName + ".tiff", ImageFormat.Tiff, picMode);
                        break;
                    case 3:
                        // The PDF is built from files, so the image is first written as a BMP in
                        // the temp folder. The name comes from the current tick count, giving a
                        // new file on each call. That one-item list is then turned into
                        // ImageFolder + name + ".pdf".
                        StaticData.ImageFilePath = StaticData.TempDataFolder + DateTime.Now.Ticks + ".bmp";
                        pictureBox1.Image.Save(StaticData.ImageFilePath, ImageFormat.Bmp);
                        List<string> fileList = new List<string>();
                        fileList.Add(StaticData.ImageFilePath);
                        ImageHelper.ImageToPdf(fileList, StaticData.ImageFolder + StaticData.ImageFileName + ".pdf");
                        break;
                    default:
                        // Any other index, including -1 when nothing is selected, uses Image.Save
                        // with only a path. That call keeps the image's own format rather than
                        // taking JPEG from the ".jpg" name.
                        pictureBox1.Image.Save(StaticData.ImageFolder + StaticData.ImageFileName + ".jpg");
                        break;
                }
            }
            catch (System.OutOfMemoryException ex)
            {
                MessageBox.Show(ex.Message, Language.Hint, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                LogHelper.Init().WriterLog(ex.Message);
            }
            catch (NullReferenceException ex)
            {
                MessageBox.Show(ex.Message, Language.Hint, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                LogHelper.Init().WriterLog(ex.Message);
            }
            catch (ArgumentException ex)
            {
                MessageBox.Show(ex.Message, Language.Hint, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                LogHelper.Init().WriterLog(ex.Message);
            }

            catch (ExternalException ex)
            {
                // GDI+ save failures arrive as ExternalException and show HintMsg08 instead of the
                // raw text. This catch must stay before the general Exception catch, which shows
                // the same hint.
                MessageBox.Show(Language.HintMsg08, Language.Hint, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                LogHelper.Init().WriterLog(ex.Message);
            }
            catch (Exception ex)
            {
                MessageBox.Show(Language.HintMsg08, Language.Hint, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                LogHelper.Init().WriterLog(ex.Message);
            }
            LogHelper.Init().WriterLog("Save,end");
        }

        #endregion
        #region 图片处理


        /// <summary>
        /// 另存处理方法
        /// </summary>
        private void SaveAs()
        {
            LogHelper.Init().WriterLog("SaveAs,start");
            try
            {
                // Same guard as Save: no shown image, or isSM false, means no dialog opens.
                if (pictureBox1.Image == null || !isSM)
                {
                    return;
                }
                SaveFileDialog dialog = new SaveFileDialog();
                // FilterIndex is 1-based and follows the pairs in this filter string, so cases 1
                // to 5 map to jpg, bmp, png, tif and pdf. Cancelling the dialog skips the switch.
                dialog.Filter = "jpg|*.jpg|bmp|*.bmp|png|*.png|tif|*.tif|pdf|*.pdf";
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    switch (dialog.FilterIndex)
                    {
                        case 1:
                            ImageHelper.SaveJpeg((Bitmap)pictureBox1.Image, dialog.FileName, ImageFormat.Jpeg, picDpi);
                            break;
                        case 2:
                            ImageHelper.SaveBitmap((Bitmap)pictureBox1.Image, dialog.FileName , ImageFormat.Bmp, picMode);
                            break;
                        case 3:
                            ImageHelper.SaveBitmap((Bitmap)pictureBox1.Image, dialog.FileName , ImageFormat.Png, picMode);
                            break;
                        case 4:
                            ImageHelper.SaveBitmap((Bitmap)pictureBox1.Image, dialog.FileName, ImageFormat.Tiff, picMode);
                            break;
                        case 5:
                            // As in Save, the PDF is made from a temp BMP named by tick count, but
                            // the output path is the one picked in the dialog.
                            StaticData.ImageFilePath = StaticData.TempDataFolder + DateTime.Now.Ticks + ".bmp";
                            pictureBox1.Image.Save(StaticData.ImageFilePath, ImageFormat.Bmp);
                            List<string> fileList = new List<string>();
                            fileList.Add(StaticData.ImageFilePath);
                            ImageHelper.ImageToPdf(fileList, dialog.FileName);
                            break;

                    }
                }
                // The dialog is released once the choice has been handled, whether or not a file
                // was picked.
                dialog.Dispose();
            }
            catch (System.OutOfMemoryException ex)
            {
                MessageBox.Show(ex.Message, Language.Hint, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                LogHelper.Init().WriterLog(ex.Message);
            }
            catch (NullReferenceException ex)
            {
                MessageBox.Show(ex.Message, Language.Hint, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                LogHelper.Init().WriterLog(ex.Message);
            }
            catch (ArgumentException ex)
            {
                MessageBox.Show(ex.Message, Language.Hint, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                LogHelper.Init().WriterLog(ex.Message);
            }

            catch (ExternalException ex)
            {
                MessageBox.Show(Language.HintMsg08, Language.Hint, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                LogHelper.Init().WriterLog(ex.Message);
            }
            catch (Exception ex)
            {
                // Unlike Save, other exceptions are only logged here, with no message box.
                LogHelper.Init().WriterLog(ex.Message);
            }
            LogHelper.Init().WriterLog("SaveAs,end");
        }
        /// <summary>
        /// 截取图像的编辑框内容确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripButton_cut_Click(object sender, EventArgs e)
        {
            LogHelper.Init().WriterLog("toolStripButton_cut_Click,start");
            Program.glExitApp = false;
            try
            {
                // Cropping needs HeadImageBool set and a selection. If all three corner points are
                // (0,0), nothing was marked, so the user is told and nothing changes.
                if (!HeadImageBool || (p1.X == 0 && p1.Y == 0 && p2.X == 0 && p2.Y == 0 && p3.X == 0 && p3.Y == 0))
                {
                    MessageBox.Show(Language.HintMsg09, Language.Hint, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                DialogResult drDisplay = MessageBox.Show(Language.HintMsg10, Language.Hint, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if (drDisplay != System.Windows.Forms.DialogResult.Yes)
                {
                    return;
                }
                // After confirmation the edit is marked unsaved. The selection points are reset so
                // the next crop starts fresh. The cropped image is taken as it stands from
                // pictureBox3.
                isChange = true;
                p1 = new Point(0, 0);
                p2 = new Point(0, 0);
                p3 = new Point(0, 0);
                Image image = pictureBox3.Image;

                // The same Image object becomes both the shown image and image_Source, so later
                // zoom and rotate steps work on the cropped result.
                pictureBox1.Image = image;
                image_Source = pictureBox1.Image;


                pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
                // In fit mode (IsSP) the zoom is recomputed for the new size. The test compares
                // the panel height with the height the image needs at full panel width. Example: a
                // 2000x1000 image in an 800x600 panel has aspect 2, and 800/2 = 400. Since 600 >
                // 400, width limits, so zoom = (800-20)/2000 = 0.39. A taller image uses panel
                // height / image height instead.
                if (IsSP)
                {
                    if (dSkinPanel_Center_right.Size.Height > dSkinPanel_Center_right.Size.Width / (image_Source.Width * 1.0 / image_Source.Height))
                    {
                        imageZoom = (dSkinPanel_Center_right.Size.Width - 20) * 1.0 / image_Source.Width;
                    }
                    else
                    {
                        imageZoom = dSkinPanel_Center_right.Size.Height * 1.0 / image_Source.Height;
                    }
                }
                // Box size is source size times imageZoom; 2000x1000 at 0.39 gives 780x390.
                pictureBox1.Height = Convert.ToInt32(image_Source.Height * imageZoom);
                pictureBox1.Width = Convert.ToInt32(image_Source.Width * imageZoom);

                // Half the spare panel width becomes the left margin, which centers the box: 800 -
                // 780 = 20 gives 10. Integer division drops an odd pixel.
                int iPadding = dSkinPanel_Center_right.Width - pictureBox1.Width;
                pictureBox1.Margin = new Padding(iPadding / 2, 0, 0, 0);

            }
            catch (ExternalException ex)
            {
                // GDI+ failures show HintMsg11; any other error is only logged.
                MessageBox.Show(Language.HintMsg11, Language.Hint, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                LogHelper.Init().WriterLog(ex.Message);
            }
            catch (Exception ex)
            {
                LogHelper.Init().WriterLog(ex.Message);
            }
            LogHelper.Init().WriterLog("toolStripButton_cut_Click,end");
        }

        /// <summary>
        /// 保存图片按钮处理方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripButton_save_Click(object sender, EventArgs e)
        {
            LogHelper.Init().WriterLog("toolStripButton_save_Click,start");
            try
            {
                // isChange is cleared and ClearRange drops any selection range before the save
                // runs.
                isChange = false;
                ClearRange();
                toolStripLabel_workState.Text = Language.Saving;
                Save();
                // The status label shows the saving text, then the UI thread waits one second
                // before clearing it, and the window does not respond during that pause.
                Thread.Sleep(1000);
                toolStripLabel_workState.Text = "";
                // When output is not to a local folder, the whole imageList is mailed to
                // formConfig.Mail, not just the current image. A false result shows HintMsg12.
                if (!isOutputFolder)//是否输出本地文件夹
                {
                    toolStripLabel_workState.Text = Language.MailSending;
                    if (!MailHelper.SendMail(formConfig.Mail, imageList))
                    {
                        MessageBox.Show(Language.HintMsg12, Language.Hint, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    toolStripLabel_workState.Text = "";
                }
            }
            catch (COMException)
            {
                // A COMException from sending is logged as a missing mail client and reported with
                // HintMsg13; any other error is only logged.
                LogHelper.Init().WriterLog("Please confirm Outlook installed");
                MessageBox.Show(Language.HintMsg13, Language.Hint, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception ex)
            {
                LogHelper.Init().WriterLog(ex.Message);
            }
            LogHelper.Init().WriterLog("toolStripButton_save_Click,end");

        }

        /// <summary>
        /// 另存为按钮处理方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripButton_saveas_Click(object sender, EventArgs e)
        {

            LogHelper.Init().WriterLog("toolStripButton_saveas_Click,start");
            try
            {
                // Same preparation as the save button, but SaveAs asks for a path and sends no
                // mail. The status label is cleared as soon as SaveAs returns.
                isChange = false;
                ClearRange();
                toolStripLabel_workState.Text = Language.Saving;
                SaveAs();
                toolStripLabel_workState.Text = "";
            }
            catch (Exception ex)
            {
                LogHelper.Init().WriterLog(ex.Message);
            }
            LogHelper.Init().WriterLog("toolStripButton_saveas_Click,end");
        }

        /// <summary>
        /// 下一张图片按钮处理方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripButton_next_Click(object sender, EventArgs e)
        {
            LogHelper.Init().WriterLog("toolStripButton_next_Click,start");
            try
            {
                isChange = false;
                ClearRange();
                // Moves on only when a following file exists. At the last image the view stays as
                // it is, but the buttons are still enabled below.
                if (imageList.Count > 1 && imageIndex < imageList.Count - 1)
                {
                    imageIndex += 1;
                    //释放上一页的图框与图（图框不再显示，图也不再用）
                    pictureBox1.Dispose();
                    // ImageSourceDispose frees the old full-size bitmap before the next file is
                    // loaded, so one source bitmap is held at a time.
                    ImageSourceDispose();
                    // The next file is shown at the current imageZoom, so the zoom level carries
                    // over between pages; fit mode is not recalculated here.
                    image_Source = new Bitmap(imageList[imageIndex]);
                    // A fresh PictureBox replaces the disposed one. It has none of the old
                    // control's handlers, so Paint, MouseDown and MouseLeave are attached again
                    // below.
                    pictureBox1 = new PictureBox();
                    pictureBox1.Image = image_Source;
                    pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
                    pictureBox1.Height = Convert.ToInt32(image_Source.Height * imageZoom);
                    pictureBox1.Width = Convert.ToInt32(image_Source.Width * imageZoom);

                    int iPadding = dSkinPanel_Center_right.Width - pictureBox1.Width;
                    pictureBox1.Margin = new Padding(iPadding / 2, 0, 0, 0);
                    // Clearing the panel removes the disposed control before the new one is added,
                    // so the panel holds one picture box.
                    dSkinPanel_Center_right.Controls.Clear();
                    dSkinPanel_Center_right.Controls.Add(pictureBox1);


                    pictureBox1.Paint += new PaintEventHandler(pictureBox1_Paint);
                    pictureBox1.MouseDown += new MouseEventHandler(pictureBox1_MouseDown);
                    pictureBox1.MouseLeave += new EventHandler(PictureBox1_MouseLeave);
                }
                // SetTrueBtn(true) runs whether or not the page changed.
                SetTrueBtn(true);
            }
            catch (Exception ex)
            {
                LogHelper.Init().WriterLog(ex.Message);
            }
            LogHelper.Init().WriterLog("toolStripButton_next_Click,end");
        }

        /// <summary>
        /// Resets the form cursor to the default whenever the pointer leaves the picture box. The
        /// page buttons attach it to each new picture box they create.
        /// </summary>
        private void PictureBox1_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Default;
        }



        /// <summary>
        /// 前一张图片按钮处理方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripButton_pre_Click(object sender, EventArgs e)
        {
            LogHelper.Init().WriterLog("toolStripButton_pre_Click,start");
            try
            {
                isChange = false;
                ClearRange();
                // While imageIndex is within the list, the middle test always holds. So this moves
                // back only when imageIndex is at least 1; at the first image only the button
                // reset below runs.
                if (imageList.Count > 1 && imageIndex - 1 < imageList.Count - 1 && imageIndex - 1 >= 0)
                {
                    imageIndex -= 1;
                    //释放上一页的图框与图（图框不再显示，图也不再用）
                    pictureBox1.Dispose();
                    // Same reload as the next button: the old bitmap and control are freed, the
                    // file is reopened at the current zoom, and the handlers are attached again.
                    ImageSourceDispose();
                    image_Source = new Bitmap(imageList[imageIndex]);
                    pictureBox1 = new PictureBox();
                    pictureBox1.Image = image_Source;
                    pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
                    pictureBox1.Height = Convert.ToInt32(image_Source.Height * imageZoom);
                    pictureBox1.Width = Convert.ToInt32(image_Source.Width * imageZoom);

                    int iPadding = dSkinPanel_Center_right.Width - pictureBox1.Width;
                    pictureBox1.Margin = new Padding(iPadding / 2, 0, 0, 0);
                    dSkinPanel_Center_right.Controls.Clear();
                    dSkinPanel_Center_right.Controls.Add(pictureBox1);

                    pictureBox1.Paint += new PaintEventHandler(pictureBox1_Paint);
                    pictureBox1.MouseDown += new MouseEventHandler(pictureBox1_MouseDown);
                    pictureBox1.MouseLeave += new EventHandler(PictureBox1_MouseLeave);
                }
                SetTrueBtn(true);
            }
            catch (Exception ex)
            {
                LogHelper.Init().WriterLog(ex.Message);
            }
            LogHelper.Init().WriterLog("toolStripButton_pre_Click,end");
        }



        /// <summary>
        /// 放大按钮处理方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripButton_big_Click(object sender, EventArgs e)
        {
            LogHelper.Init().WriterLog("toolStripButton_big_Click,start");
            bool isError = false;
            try
            {
                // Zoom is capped at ImageZoomMax; at the cap a click does nothing.
                if (imageZoom >= ImageZoomMax) return;
                // Any manual zoom leaves fit mode, so later crop and rotate steps keep this scale
                // instead of refitting.
                IsSP = false;
                ClearRange();
                // Each step is one fifteenth of the zoom range. With a range of 0.1 to 3.1 the
                // step is 0.2, so 3.0 becomes 3.2 and the clamp below pulls it back to 3.1.
                imageZoom += (ImageZoomMax - ImageZoomMin) / 15;
                if (imageZoom >= ImageZoomMax) imageZoom = ImageZoomMax;
                pictureBox1.Image = image_Source;
                pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
                // The {0:0%} format multiplies by 100 and rounds, so 0.39 shows as 39% and 1.25 as
                // 125%.
                toolStripLabel_imageZoom.Text = string.Format("{0:0%}", imageZoom);

                pictureBox1.Height = Convert.ToInt32(image_Source.Height * imageZoom);
                pictureBox1.Width = Convert.ToInt32(image_Source.Width * imageZoom);

                int iPadding = dSkinPanel_Center_right.Width - pictureBox1.Width;
                pictureBox1.Margin = new Padding(iPadding / 2, 0, 0, 0);   //留边距
            }
            catch (Exception ex)
            {
                // The failure is only flagged here; the message box appears after the end log
                // line, outside the try.
                isError = true;
                LogHelper.Init().WriterLog("toolStripButton_big_Click,error");
                LogHelper.Init().WriterLog(ex.Message);
            }
            LogHelper.Init().WriterLog("toolStripButton_big_Click,end");
            if (isError)
            {
                MessageBox.Show(Language.HintMsg07, Language.Hint, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// 显示原图按钮处理方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripButton_yuan_Click(object sender, EventArgs e)
        {
            LogHelper.Init().WriterLog("toolStripButton_yuan_Click,start");
            try
            {
                IsSP = false;
                ClearRange();
                // A zoom of 1.0 sizes the box to the bitmap's own pixel size. Like the other zoom
                // buttons, it leaves fit mode.
                imageZoom = 1.0;

                pictureBox1.Image = image_Source;
                pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;

                pictureBox1.Height = Convert.ToInt32(image_Source.Height * imageZoom);
                pictureBox1.Width = Convert.ToInt32(image_Source.Width * imageZoom);
                int iPadding = dSkinPanel_Center_right.Width - pictureBox1.Width;
                pictureBox1.Margin = new Padding(iPadding / 2, 0, 0, 0);   //留边距

                toolStripLabel_imageZoom.Text = string.Format("{0:0%}", imageZoom);
            }
            catch (Exception ex)
            {
                // The full exception text, stack included, is logged before HintMsg07 is shown.
                LogHelper.Init().WriterLog(ex.ToString());
                MessageBox.Show(Language.HintMsg07, Language.Hint, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            LogHelper.Init().WriterLog("toolStripButton_yuan_Click,end");
        }

        /// <summary>
        /// 缩小按钮处理方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripButton_small_Click(object sender, EventArgs e)
        {
            LogHelper.Init().WriterLog("toolStripButton_small_Click,start");
            try
            {
                // Mirror of zoom-in: nothing happens at ImageZoomMin, and a step that falls below
                // it is clamped back to the minimum.
                if (imageZoom <= ImageZoomMin) return;
                IsSP = false;
                imageZoom -= (ImageZoomMax - ImageZoomMin) / 15;
                if (imageZoom <= ImageZoomMin) imageZoom = ImageZoomMin;
                pictureBox1.Image = image_Source;
                pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;

                pictureBox1.Height = Convert.ToInt32(image_Source.Height * imageZoom);
                pictureBox1.Width = Convert.ToInt32(image_Source.Width * imageZoom);

                int iPadding = dSkinPanel_Center_right.Width - pictureBox1.Width;
                pictureBox1.Margin = new Padding(iPadding / 2, 0, 0, 0);  //留边距

                // Here the range is cleared after resizing, while zoom-in clears it before.
                ClearRange();

                toolStripLabel_imageZoom.Text = string.Format("{0:0%}", imageZoom);
            }
            catch (Exception ex)
            {
                LogHelper.Init().WriterLog(ex.ToString());
                MessageBox.Show(Language.HintMsg07, Language.Hint, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            LogHelper.Init().WriterLog("toolStripButton_small_Click,end");
        }

        /// <summary>
        /// 清除图过处理方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripButton_del_Click(object sender, EventArgs e)
        {
            LogHelper.Init().WriterLog("toolStripButton_del_Click,start");
            try
            {
                // The picture and its file are removed only after the user confirms. Answering No
                // returns at once, leaving the buttons and range as they are.
                DialogResult drDisplay = MessageBox.Show(Language.HintMsg15, Language.Hint, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if (drDisplay == System.Windows.Forms.DialogResult.Yes)
                {
                    // The panel is emptied and a fresh PictureBox that is not in the panel takes
                    // the field, so nothing is shown until another page is loaded.
                    dSkinPanel_Center_right.Controls.Clear();
                    pictureBox1.Image = null;
                    pictureBox1 = new PictureBox();

                    pictureBox1.Refresh();
                    // image_Source is disposed and set to null. Zoom handlers that read its size
                    // will throw until a new image is loaded; they catch that and show HintMsg07.
                    image_Source.Dispose();
                    image_Source = null;

                    #region 删除文件

                    // Both lists are indexed by the same imageIndex, so imageMailList must stay
                    // aligned with imageList. File.Delete does nothing for a file that is not
                    // there. A bad path or a file in use throws, and that exception is logged and
                    // skips SetFalseBtn and ClearRange.
                    File.Delete(imageList[imageIndex]);
                    File.Delete(imageMailList[imageIndex]);

                    #endregion

                    toolStripLabel_imageInfo.Text = "";
                    toolStripLabel_imageZoom.Text = "";
                }
                else
                {
                    return;
                }
                // SetFalseBtn and ClearRange run only after a confirmed delete has finished.
                SetFalseBtn();
                ClearRange();
            }
            catch (Exception ex)
            {
                LogHelper.Init().WriterLog(ex.Message);
            }
            LogHelper.Init().WriterLog("toolStripButton_del_Click,end");
        }

        /// <summary>
        /// 顺时针旋转处理方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripButton_r90_Click(object sender, EventArgs e)
        {
            LogHelper.Init().WriterLog("toolStripButton_r90_Click,start");
            try
            {
                // Rotation works on a new Bitmap copied from the shown image, so the result does
                // not depend on the images freed next.
                Bitmap image_Rotate = new Bitmap(pictureBox1.Image);
                // Rotate90FlipNone turns the copy a quarter turn clockwise and swaps its sides:
                // 2000x1000 becomes 1000x2000.
                image_Rotate.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);

                ImageSourceDispose();
                image_Source = image_Rotate;

                // The old source and the image in the box are both disposed before the rotated
                // copy replaces them, so neither stays in use.
                pictureBox1.Image.Dispose();
                pictureBox1.Image = image_Rotate;
                pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;

                // Because the sides swap, fit mode must recompute the zoom with the same
                // height-versus-width test as cropping. Outside fit mode the old zoom is kept and
                // only the box's shape changes.
                if (IsSP)
                {
                    if (dSkinPanel_Center_right.Size.Height > dSkinPanel_Center_right.Size.Width / (image_Source.Width * 1.0 / image_Source.Height))
                    {
                        imageZoom = (dSkinPanel_Center_right.Size.Width - 20) * 1.0 / image_Source.Width;
                    }
                    else
                    {
                        imageZoom = dSkinPanel_Center_right.Size.Height * 1.0 / image_Source.Height;
                    }
                }

                pictureBox1.Height = Convert.ToInt32(image_Source.Height * imageZoom);
                pictureBox1.Width = Convert.ToInt32(image_Source.Width * imageZoom);
                int iPadding = dSkinPanel_Center_right.Width - pictureBox1.Width;
                pictureBox1.Margin = new Padding(iPadding / 2, 0, 0, 0);


                ClearRange();
                // isChange is set last, so it is true only when the rotation finished without an
                // exception.
                isChange = true;
            }
            catch (ArgumentException ex)
            {
                // Invalid-argument failures, such as rotating when no image is shown, are logged
                // in full and reported with HintMsg07.
                LogHelper.Init().WriterLog(ex.ToString());
                MessageBox.Show(Language.HintMsg07, Language.Hint, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception ex)
            {
                LogHelper.Init().WriterLog(ex.ToString());
                MessageBox.Show(Language.HintMsg07, Language.Hint, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            LogHelper.Init().WriterLog("toolStripButton_r90_Click,end");
        }
        #endregion
    }
}
