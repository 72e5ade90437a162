/*
 * Shows a Flash file in a borderless, maximized form by writing a small HTML page that embeds the
 * file into a WebBrowser control. The caller sets FilePath before the form loads; the Load handler
 * passes that path to OpenFlashVideo and then makes the form visible.
 */
using System;
using System.Linq;
using System.Text;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    public partial class FrmFlashPlayer : BaseCommandForm
    {
        private string _filePath;
        public string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }

        public string FileName
        {
            // Worked out from the stored path on each read, so it yields null while no path has
            // been set.
            get { return System.IO.Path.GetFileName(_filePath); }
        }


        public FrmFlashPlayer()
        {
            InitializeComponent();
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
        }

        private void FrmFlashPlayer_Load(object sender, EventArgs e)
        {
            OpenFlashVideo(_filePath);
            this.Visible = true;
        }

        /// <summary>
        /// 播放Flash视频
        /// </summary>
        /// <param name="flashSrc">flash文件</param>
        public void OpenFlashVideo(string flashSrc)
        {
            // When the file does not exist no page is written, yet the Load handler still makes
            // the form visible.
            if (System.IO.File.Exists(flashSrc))
            {
                StringBuilder html = new StringBuilder();
                html.Append("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\">");
                html.Append("<HTML><HEAD></HEAD><BODY style=\"margin:0; padding:0;\">");
                html.Append("<embed style=\"POSITION:absolute;\" align=\"center\" src=\"" + flashSrc + "\" width=\"100%\" height=\"100% \" type=\"application/x-shockwave-flash\" wmode=\"transparent\" quality=\"high\"></embed>");
                html.Append("</BODY></HTML>");
                wbr_FlashPlay.DocumentText = html.ToString();
                wbr_FlashPlay.IsWebBrowserContextMenuEnabled = false;
            }
        }
    }
}
