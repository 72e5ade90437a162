/*
 * Shows a live stream of image frames from the shared UDP listener singleton: loading subscribes
 * to its events and starts it, and closing stops it and unsubscribes. Each frame is decoded from
 * bytes. A frame already at the canvas size goes to the display control as is. Any other size is
 * letterboxed, scaled with its aspect ratio kept and centred on a blank canvas of that size.
 */
using K12SmartLessonForPad.Forms.Instantaneous.Exhibition;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.UserControls;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    public partial class FrmExhibitionLiving : BaseCommandForm
    {
        private bool isFirstFrame;
        private int actualWidth;
        private int actualHeight;

        /// <summary>
        /// Drawing rectangle for a letterboxed frame, set by CalculateResolution just before each
        /// draw.
        /// </summary>
        private int topMargin;
        private int leftMargin;
        /// <summary>
        /// Canvas size for frames; the defaults are replaced by the form's size on load.
        /// </summary>
        private int width = 1920;
        private int height = 1080;



        public FrmExhibitionLiving()
        {
            InitializeComponent();
        }

        private void FrmExhibitionLiving_Load(object sender, EventArgs e)
        {
            width = this.Width;
            height = this.Height;
            // Handlers are attached before Start so frames that arrive at once are not missed.
            LivingUdpListenerManager.Instance.OnBeginReceivedData += BeginReceivedData;
            LivingUdpListenerManager.Instance.OnFrameReceived += FrameReceived;
            LivingUdpListenerManager.Instance.Start();
        }


        private void FrmExhibitionLiving_FormClosed(object sender, FormClosedEventArgs e)
        {
            LivingUdpListenerManager.Instance.Stop();
            LivingUdpListenerManager.Instance.OnBeginReceivedData -= BeginReceivedData;
            LivingUdpListenerManager.Instance.OnFrameReceived -= FrameReceived;
        }

        /// <summary>
        /// Marks the time a stream begins and flags the event as handled.
        /// </summary>
        private void BeginReceivedData(object sender, AsyncSocketUDPEventArgs e)
        {
            livingImage.LiveLoadTime = DateTime.Now;
            e.IsHandled = true;
            isFirstFrame = true;
        }

        private void FrameReceived(object sender, LiveEventArgs e)
        {
            try
            {
                using (var stream = new MemoryStream(e.ReceivedImageFrameData))
                {

                    livingImage.LiveTime = e.ReceivedImageFrameTime;
                    // The decoded image is disposed when this using ends, so only a clone or a
                    // redrawn copy is handed to the control.
                    using (var bm = Image.FromStream(stream))
                    if (bm.Width == width && bm.Height == height)
                    {
                        //用于移除因释放刷新时图片损坏的现象
                        Image bmNew = (Image)bm.Clone();
                        livingImage.Image = bmNew;
                    }
                    else
                    {
                        // Example: an 800×400 frame on a 1000×800 form fills the width at 1000×500
                        // with 150 pixels of margin above and below.
                        Bitmap bmp = new Bitmap(width, height);
                        isFirstFrame = false;
                        CalculateResolution(bm.Width, bm.Height);
                        Console.WriteLine("actualWidth:" + actualWidth);
                        Console.WriteLine("actualHeight:" + actualHeight);

                        using (Graphics gs = Graphics.FromImage(bmp))
                        {
                            gs.DrawImage(bm, new Rectangle(leftMargin, topMargin, actualWidth, actualHeight),
                                new Rectangle(0, 0, bm.Width, bm.Height), GraphicsUnit.Pixel);
                        }
                        livingImage.Image = bmp;
                    }
                }
            }
            catch (Exception ex)
            {
                // A frame that fails to decode or draw is logged and dropped, and the last image
                // stays shown.
                LoggerManager.LogInstance.Error(ex);
            }
        }

        private void CalculateResolution(int imageWidth, int imageHeight)
        {
            //1.计算长宽比
            double aspectRatio = (double)imageWidth / imageHeight;
            double controlAspectRatio = (double)this.Width / this.Height;
            // The wider shape fills the form's width, otherwise its height, so the frame never
            // overflows.
            if (aspectRatio > controlAspectRatio)
            {
                actualWidth = this.Width;
                actualHeight = (int)(actualWidth / aspectRatio);
            }
            else
            {
                actualHeight = this.Height;
                actualWidth = (int)(actualHeight * aspectRatio);
            }
            topMargin = (this.Height - actualHeight) / 2;
            leftMargin = (this.Width - actualWidth) / 2;
        }
    }
}
