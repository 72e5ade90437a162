/*
 * Plays audio and video through native VLC handles that draw into a full-screen panel. The Load
 * handler creates one VLC instance and one player bound to the panel's window handle, and every
 * control method passes these handles on, so they are zero until the form has loaded. Play stores
 * the media info, shows or hides the form, picks a network or local source and sets the volume.
 * Stop releases both handles on a background task, and each control method logs errors instead of
 * throwing them.
 */
using K12SmartLesson.Common.Enums;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Forms.Instantaneous;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Utility;
using System;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    public partial class FrmMediaPlayer : BaseCommandForm
    {
        /// <summary>
        /// Last media passed to Play; Type, MediaInfo and SetDisplay read it, and it stays null
        /// until the first Play.
        /// </summary>
        private MediaControlInfo mMediaInfo;
        /// <summary>
        /// Native handles created in the Load handler; Stop releases them but never sets them back
        /// to zero.
        /// </summary>
        IntPtr libvlc_instance = IntPtr.Zero;
        IntPtr libvlc_media_player = IntPtr.Zero;

        /// <summary>
        /// 构造函数
        /// </summary>
        public FrmMediaPlayer()
        {
            InitializeComponent();
            this.Width = Screen.PrimaryScreen.Bounds.Width;
            this.Height = Screen.PrimaryScreen.Bounds.Height;
            this.VisibleChanged+= FrmMediaPlayer_VisibleChanged;
        }

        private void FrmMediaPlayer_VisibleChanged(object sender, EventArgs e)
        {
        }
        public DocumentType Type
        {
            get
            {
                // Before any Play call this returns Other; afterwards it classifies by FilePath,
                // even when the media came from a Url.
                if (mMediaInfo == null)
                    return DocumentType.Other;
                else
                    return DocumentHelper.DocumentCheck(mMediaInfo.FilePath);
            }
        }
        public MediaControlInfo MediaInfo
        {
            get { return mMediaInfo; }
        }

        private void FrmMediaPlayer_Load(object sender, EventArgs e)
        {
            libvlc_instance = VLCMediaPlayerClass.Create_Media_Instance();
            libvlc_media_player = VLCMediaPlayerClass.Create_MediaPlayer(libvlc_instance, pnl_VideoPlay.Handle);
        }


        /// <summary>
        /// 播放
        /// </summary>
        /// <param name="mediaInfo"></param>
        public double Play(MediaControlInfo mediaInfo)
        {
            double total_time = 0;
            try
            {
                mMediaInfo = mediaInfo;
                // SetDisplay reads mMediaInfo, so the field has to be assigned before this call.
                SetDisplay(mediaInfo.IsShow);
                bool rt = false;
                // Types picks the source: 0 plays Url, 1 plays FilePath as given, and 2 plays
                // FileName under the upload folder. Any other value plays nothing and returns 0.
                if (mediaInfo.Types == 0)
                {
                    rt = VLCMediaPlayerClass.NetWork_Media_Play(libvlc_instance, libvlc_media_player, mediaInfo.Url);
                }
                else if (mediaInfo.Types == 1)
                {
                    rt = VLCMediaPlayerClass.Local_Media_Play(libvlc_instance, libvlc_media_player, mediaInfo.FilePath);
                    // Only local sources read a duration, so network media always return 0 as
                    // their total time.
                    total_time = VLCMediaPlayerClass.Duration();
                }
                else if (mediaInfo.Types == 2)
                {
                    // The combined path is written back into the caller's MediaControlInfo, so
                    // later reads of FilePath see it.
                    mediaInfo.FilePath = Path.Combine(K12FilePathConstants.UploadFilePath, mediaInfo.FileName);
                    Console.WriteLine("FilePath:" + mediaInfo.FilePath);
                    // Plays only if the resolved path stays under the upload folder; a FileName of
                    // ..\x.mp4 resolves outside it, so rt stays false and nothing plays.
                    if (IsInsideFolder(K12FilePathConstants.UploadFilePath, mediaInfo.FilePath))
                    {
                        rt = VLCMediaPlayerClass.Local_Media_Play(libvlc_instance, libvlc_media_player, mediaInfo.FilePath);
                        total_time = VLCMediaPlayerClass.Duration();
                    }
                }
                if (rt)
                {
                    // A volume of 0 counts as unset and becomes 50; the volume is set only when
                    // playback started.
                    VLCMediaPlayerClass.MediaPlayer_Volume(libvlc_media_player,mediaInfo.Volume==0?50:mediaInfo.Volume);
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }
            return total_time;
        }

        /// <summary>
        /// Both paths are made absolute and compared as prefixes, ignoring case. The trailing
        /// separator keeps C:\Upload2\a.mp3 from matching a root of C:\Upload, and an empty base
        /// folder falls back to the current directory.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 停止
        /// </summary>
        public void Stop()
        {
            try
            {
                Console.WriteLine("开始停止视频----------");
                // Stopping, releasing the player and releasing the instance run in that order on a
                // background task, and this method returns at once. The releases happen only if
                // the stop call reports success, and the catch below covers only starting the
                // task.
                Task.Factory.StartNew(() =>
                {
                    Console.WriteLine("MediaPlayer_Stop----------");
                    if (VLCMediaPlayerClass.MediaPlayer_Stop(libvlc_media_player))
                    {
                        Console.WriteLine("Release_MediaPlayer----------");
                        VLCMediaPlayerClass.Release_MediaPlayer(libvlc_media_player);
                        Console.WriteLine("Release_Media_Instance----------");
                        VLCMediaPlayerClass.Release_Media_Instance(libvlc_instance);
                    }
                    Console.WriteLine("开始停止视频结束----------");
                });
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }
        }

        /// <summary>
        /// 暂停
        /// </summary>
        public void Pause()
        {
            try
            {
                VLCMediaPlayerClass.MediaPlayer_Pause(libvlc_media_player);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }
        }

        /// <summary>
        /// 继续播放
        /// </summary>
        public void Restore()
        {
            try
            {
                VLCMediaPlayerClass.MediaPlayer_Restore(libvlc_media_player);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }
        }
        /// <summary>
        /// 定位
        /// </summary>
        public void SetLocate(long time)
        {
            try
            {
                VLCMediaPlayerClass.MediaPlayer_Locate(libvlc_media_player, time);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }
        }
        /// <summary>
        /// 设置音量
        /// </summary>
        public void SetVolume(int volume)
        {
            try
            {
                VLCMediaPlayerClass.MediaPlayer_Volume(libvlc_media_player, volume);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }
        }

        /// <summary>
        /// Always moves the form to the origin and sizes it to the primary screen. A null or true
        /// isShow maximizes and shows the form; false minimizes and hides it. The audio layout is
        /// chosen by Url for network media and by FilePath otherwise.
        /// </summary>
        public void SetDisplay(bool? isShow)
        {
            //设置窗口位置（左上角）
            this.Location = new Point(0, 0);
            this.Width = Screen.PrimaryScreen.Bounds.Width;
            this.Height = Screen.PrimaryScreen.Bounds.Height;

            if (isShow==null || isShow == true)
            {
                //窗口大小为最大
                this.WindowState = FormWindowState.Maximized;
                //显示窗体
                this.Show();
            }
            else
            {
                this.WindowState = FormWindowState.Minimized;
                this.Hide();
            }

            string path = string.Empty;
            if (mMediaInfo.Types == 0)
                path = mMediaInfo.Url;
            else
                path = mMediaInfo.FilePath;
            //如果为音频文件呢
            if (FlashDiskHelper.DocumentGroup(path) == FileType.Audio)
            {
                //设置音频前置等属性
                pb_audio.Location = new Point((this.Width - pb_audio.Width) / 2, (this.Height - pb_audio.Height) / 2);
                pb_audio.Visible = true;
                lb_Name.Visible = true;
                lb_Name.AutoSize = false;
                lb_Name.Width = this.Width;
                lb_Name.Height = 50;
                lb_Name.ForeColor = Color.White;
                lb_Name.TextAlign = ContentAlignment.TopCenter;
                lb_Name.Font = new Font("微软雅黑", 20);
                //文件带后缀隐藏
                lb_Name.Text = Path.GetFileNameWithoutExtension(mMediaInfo.FileName);
                // The label sits 10 pixels below the centered image: on a 1920x1080 screen the
                // 200x260 image lands at (860, 410), so the label goes at y = 680.
                lb_Name.Location = new Point(0, pb_audio.Location.Y + pb_audio.Height + 10);
            }
            else
            {
                pb_audio.Visible = false;
                lb_Name.Visible = false;
                pnl_VideoPlay.BackColor = Color.White;
            }

            //背景颜色设为黑色
            pnl_VideoPlay.BackColor = Color.Black;
        }
    }
}
