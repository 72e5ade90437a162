using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.Manager;
using Newtonsoft.Json.Linq;
using Xunit;

namespace K12SmartLessonForPad.Tests.Server
{
    /// <summary>
    /// The "21" video/audio player: CoursewarePagesManager subscribed as MainForm subscribes it,
    /// FrmMediaPlayer playing through Debian's libvlc (a 2-second clip made by ffmpeg).
    /// </summary>
    public class MediaJobTests : BoardServer
    {
        private readonly string _teacherKid = CacheDataFactory.TeacherKid;
        private readonly Pad _teacher;

        public MediaJobTests()
        {
            _teacher = LoggedIn("T", "t21");
            CacheDataFactory.TeacherKid = "t21";
            Subscribe((IEventHandler<MediaControlInfo>)Manager(() => CoursewarePagesManager.Instance));
        }

        public override void Dispose()
        {
            CacheDataFactory.TeacherKid = _teacherKid;
            base.Dispose();
        }

        private JObject Media(string json)
        {
            _teacher.Send(json, "21");
            var reply = _teacher.ReadReply();
            Assert.Equal("21", reply.Item1);
            return JObject.Parse(reply.Item2);
        }

        [Fact]
        public void AnUploadedClipPlaysWithItsTotalTimeAndClosesAndANameOutsideTheUploadFolderPlaysNothing()
        {
            var clip = Path.Combine(K12FilePathConstants.UploadFilePath, "clip21.mp4");
            var ffmpeg = Process.Start(new ProcessStartInfo("ffmpeg", "-y -loglevel error -f lavfi -i color=c=red:duration=2:size=160x120:rate=10 -c:v mpeg4 \"" + clip + "\"") { UseShellExecute = false });
            ffmpeg.WaitForExit();
            Assert.Equal(0, ffmpeg.ExitCode);

            var open = Media("{\"Flag\":1,\"Types\":2,\"FileName\":\"clip21.mp4\",\"IsShow\":true}");
            Assert.Equal(2.0, (double)open["TotalTime"], 1);
            Assert.Equal(clip, (string)open["FilePath"]);
            var player = Shown<FrmMediaPlayer>(f => f.MediaInfo?.FileName == "clip21.mp4");
            Assert.NotNull(player);
            // libvlc draws the clip's red into the player's window: read from the screen.
            var middle = OnUi(() => player.PointToScreen(new Point(player.ClientSize.Width / 2, player.ClientSize.Height / 2)));
            WaitFor(() =>
            {
                using (var shot = new Bitmap(1, 1))
                {
                    using (var g = Graphics.FromImage(shot))
                        g.CopyFromScreen(middle, Point.Empty, shot.Size);
                    var color = shot.GetPixel(0, 0);
                    return color.R > 200 && color.G < 60 && color.B < 60;
                }
            });

            Media("{\"Flag\":2}");
            WaitFor(() => player.IsDisposed);

            var outside = Media("{\"Flag\":1,\"Types\":2,\"FileName\":\"../clip21.mp4\",\"IsShow\":true}");
            Assert.Equal(0.0, (double)outside["TotalTime"]);
            Media("{\"Flag\":2}");
        }
    }
}
