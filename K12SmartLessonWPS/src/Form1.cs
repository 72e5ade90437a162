using K12SmartLessonForPad.Pipe;
using K12SmartLessonForPad.WPS.Models;
using Newtonsoft.Json;
using System;
using System.Windows.Forms;

namespace K12SmartLessonForPad.WPS
{
    /// <summary>
    /// The helper's window, kept out of sight: it connects the socket client and hands each message
    /// to WPSHelper or WordHelper by its cmd (WPSCommandConstants).
    /// </summary>
    public class Form1 : Form
    {
        private readonly WPSHelper wpsHelper = new WPSHelper();
        private readonly WordHelper wordHelper = new WordHelper();

        public Form1()
        {
            Text = "K12SmartLessonWPS";
            ShowInTaskbar = false;
            WindowState = FormWindowState.Minimized;
            SocketClientManager.Instance.OnReceiveMessageEvent += OnReceiveMessage;
            Load += (sender, e) => SocketClientManager.Instance.Start();
        }

        /// <summary>
        /// Runs on the socket's receive thread, so the commands of one connection run one after
        /// another in the order they came.
        /// </summary>
        private void OnReceiveMessage(string message)
        {
            try
            {
                switch (JsonConvert.DeserializeObject<TranferModel>(message).cmd)
                {
                    case WPSCommandConstants.Open:
                        var open = JsonConvert.DeserializeObject<WPSOpenModel>(message);
                        wpsHelper.OpenPPT(open.PowerPoint, open.FileName, open.documentFile, open.ExportDir, open.Number, open.FrameIndex);
                        break;
                    case WPSCommandConstants.Page:
                        var page = JsonConvert.DeserializeObject<WPSPageModel>(message);
                        if (page.Operate == 0)
                            wpsHelper.Previous(page.PowerPointInfo);
                        else if (page.Operate == 1)
                            wpsHelper.Next(page.PowerPointInfo);
                        else if (page.Operate == 2)
                            wpsHelper.GotoSpecifyPage(page.PowerPointInfo, page.Page);
                        break;
                    case WPSCommandConstants.Close:
                        wpsHelper.ClosePPT();
                        break;
                    case WPSCommandConstants.WordConvert:
                        wordHelper.OpenWPS(JsonConvert.DeserializeObject<WordModel>(message));
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.LogInstance.Error(ex);
                wpsHelper.SendError(ex);
            }
        }
    }
}
