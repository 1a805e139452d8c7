/*
 * Adjusts the shared view bitmap on a background worker thread and hands each finished image to a
 * callback. The settings properties lock on the instance, and a setter that changes its value
 * raises the modified flag. Start launches the worker, and each Update signal makes it process a
 * fresh clone through a chain of helper stages chosen by Color and Reticulate. Between stages the
 * worker checks the run switch and the modified flag. It drops a pass whose settings changed, and
 * it leaves the loop once Stop clears the switch.
 */
using Melvenor.ScanApp.Data;
using System;
using System.Drawing;
using System.Threading;

namespace Melvenor.ScanApp
{
    class ImgProc
    {
        /// <summary>
        /// Raised by any setter whose value changes and cleared by the worker at the start of each
        /// pass, so the worker can tell that the pass it is running was built from outdated
        /// settings.
        /// </summary>
        bool _bModified; 
        public bool IsModified 
        {
            get { lock (this) { return _bModified; } }
        }
        /// <summary>
        /// Only BW skips the brightness, contrast, gamma, tone and correction stages in the worker.
        /// </summary>
        public enum ColorMode
        {
            RGB,
            Gray,
            BW = 3
        }
        ColorMode _color;
        public ColorMode Color 
        { 
            get { lock (this) { return _color; } }
            set
            { 
                lock (this)
                {
                    if (_color != value)
                    {
                        _color = value;
                        _bModified = true;
                    }
                }
            }
        }
        bool _bReticulate;
        public bool Reticulate 
        {
            get { lock (this) { return _bReticulate; } }
            set
            {
                lock (this)
                {
                    if (_bReticulate != value)
                    {
                        _bReticulate = value;
                        _bModified = true;
                    }
                }
            }
        }
        int _brightness;
        public int Brightness 
        {
            get { lock (this) { return _brightness; } }
            set
            {
                lock (this)
                {
                    if (_brightness != value)
                    {
                        _brightness = value;
                        _bModified = true;
                    }
                }
            }
        }
        int _contrast;
        public int Contrast 
        {
            get { lock (this) { return _contrast; } }
            set
            {
                lock (this)
                {
                    if (_contrast != value)
                    {
                        _contrast = value;
                        _bModified = true;
                    }
                }
            }
        }
        float _gamma;
        public float Gamma 
        {
            get { lock (this) { return _gamma; } }
            set
            {
                lock (this)
                {
                    if (_gamma != value)
                    {
                        _gamma = value;
                        _bModified = true;
                    }
                }
            }
        }
        float _tone;
        public float Tone 
        {
            get { lock (this) { return _tone; } }
            set
            {
                lock (this)
                {
                    if (_tone != value)
                    {
                        _tone = value;
                        _bModified = true;
                    }
                }
            }
        }
        float _correction;
        public float Correction 
        {
            get { lock (this) { return _correction; } }
            set
            {
                lock (this)
                {
                    if (_correction != value)
                    {
                        _correction = value;
                        _bModified = true;
                    }
                }
            }
        }
        /// <summary>
        /// Starts at 150, and the setter clamps lower values, so setting -5 stores 1.
        /// </summary>
        int _threshold = 150;
        public int Threshold 
        {
            get { lock (this) { return _threshold; } }
            set
            {
                lock (this)
                {
                    if (_threshold != value)
                    {
                        _threshold = value;
                        if ( _threshold < 1)
                        {
                            _threshold = 1;
                        }
                        _bModified = true;
                    }
                }
            }
        }
        public delegate void dgOutput(Bitmap b);
        /// <summary>
        /// Called with the finished bitmap, after which the worker drops its reference and never
        /// disposes it, so the receiver becomes responsible for it.
        /// </summary>
        Action<Bitmap> _output;
 	    public Action<Bitmap> Output
        {
            get { lock(this) { return _output; } }
            set 
            { 
                lock (this)
                {
                    if (this._output != value)
                    {
                        _output = value;
                        _bModified = true;
                    }
                }
            }
        }


        //换成下一步处理的图，释放上一步的
        private static Bitmap Next(Bitmap last, Bitmap b)
        {
            // Each stage's input is released as soon as its result arrives, so only one
            // intermediate bitmap stays alive.
            last.Dispose();
            return b;
        }

        /// <summary>
        /// Loops until Stop, running one processing pass per wake-up.
        /// </summary>
        private void ThreadProc()
        {
            Bitmap b = null;
            while (true)
            {
                // Blocks until Update or Stop sets the event.
                _event.WaitOne();
                if (!_bRun)
                {
                    break;
                }

                // The flag is cleared before the clone is taken, so any setting changed during
                // this pass raises it again and the pass is abandoned.
                _bModified = false;
                //上一遍中途放弃的图
                if (b != null) b.Dispose();
                // A clone is processed because Next disposes each input, and the shared view
                // bitmap must survive.
                b = StaticData._ViewBitmap.Clone() as Bitmap;

                if (Color != ColorMode.BW)
                {
                    // The Reticulate stage runs only in RGB mode and is skipped for Gray, even
                    // when the flag is on.
                    if (Reticulate && Color == ColorMode.RGB)
                    {
                        b = Next(b, Ex.Image.ImageHelper.GetQWW(b, StaticData.TempDataFolder));
                        if (!_bRun)
                        {
                            break;
                        }
                        if (IsModified)
                        {
                            continue;
                        }
                    }
                    // After each stage, a stop ends the loop, and a settings change jumps back to
                    // the wait. The pass then reruns only on the next Update, and the
                    // half-processed bitmap is disposed at the top of that pass.
                    b = Next(b, Ex.Image.ImageHelper.KiLighten(b, Brightness));
                    if (!_bRun)
                    {
                        break;
                    }
                    if (IsModified)
                    {
                        continue;
                    }
                    b = Next(b, Ex.Image.ImageHelper.KiContrast(b, Contrast));
                    if (!_bRun)
                    {
                        break;
                    }
                    if (IsModified)
                    {
                        continue;
                    }
                    b = Next(b, Ex.Image.ImageHelper.KiGamma(b, Gamma));
                    if (!_bRun)
                    {
                        break;
                    }
                    if (IsModified)
                    {
                        continue;
                    }
                    b = Next(b, Ex.Image.ImageHelper.GetPGD(b, Tone, StaticData.TempDataFolder));
                    if (!_bRun)
                    {
                        break;
                    }
                    if (IsModified)
                    {
                        continue;
                    }
                    b = Next(b, Ex.Image.ImageHelper.ToYSXZ(b, Correction));
                    if (!_bRun)
                    {
                        break;
                    }
                    if (IsModified)
                    {
                        continue;
                    }
                }

                // Gray and BW both go through RGB2Gray, and BW then passes Threshold to GTo2Bit.
                // RGB adds nothing here, and neither conversion is followed by a modified check.
                switch (Color)
                {
                    case ColorMode.Gray:
                        b = Next(b, Ex.Image.ImageHelper.RGB2Gray(b));
                        break;
                    case ColorMode.BW:
                        b = Next(b, Ex.Image.ImageHelper.RGB2Gray(b));
                        b = Next(b, Ex.Image.ImageHelper.GTo2Bit(b, Threshold));
                        break;
                }

                if (!_bRun)
                {
                    break;
                }

                // When settings changed during the pass, the result is withheld and kept in b
                // until the next pass or the loop exit disposes it.
                if (!IsModified)
                {
                    Output(b);
                    b = null;
                }
            }
            // Releases a bitmap left by a withheld or interrupted pass when the worker exits.
            if (b != null) b.Dispose();
        }


        /// <summary>
        /// Auto-reset, so several Update calls made before the worker waits again produce a single
        /// pass.
        /// </summary>
        AutoResetEvent _event = new AutoResetEvent(false);
        public void Update()
        {
            _event.Set();
        }

        Thread _thd;
        bool _bRun;
        /// <summary>
        /// A second worker is never created while one exists. _bRun is set before the thread starts
        /// so that its first wake-up is not taken as a stop. The return value reports whether the
        /// worker thread is alive.
        /// </summary>
        public bool Start()
        {
            if (_thd == null)
            {
                _thd = new Thread(ThreadProc);
                _bRun = true;
                _thd.Start();
            }

            return _thd.IsAlive;
        }
        public void Stop()
        {
            if (_thd != null)
            {
                // The switch is cleared before the event is set, so the woken worker sees the stop
                // and breaks out of its loop.
                _bRun = false;
                _event.Set();
                // Waits for the worker to finish before clearing the reference, so a later Start
                // creates a new thread instead of finding a running one.
                _thd.Join();
                _thd = null;
            }
        }

    }
}
