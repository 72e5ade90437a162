using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.UForms;
using K12SmartLessonForPad.Forms.Utility;
using Newtonsoft.Json.Linq;
using Xunit;

namespace K12SmartLessonForPad.Tests.Server
{
    /// <summary>
    /// Courseware jobs through the command server started as MainForm starts it, a
    /// teacher pad marked logged in (the tests' domain has no store), and the managers made on
    /// a UI thread and subscribed as MainForm makes and subscribes them.
    /// </summary>
    public class CoursewareJobsTests : BoardServer
    {
        private readonly string _teacherKid = CacheDataFactory.TeacherKid;
        private readonly K12SmartLessonForPad.Forms.Models.Constants.DocumentType _documentType = K12SmartLessonForPad.Forms.Models.Constants.CurrentDocumentType;
        private readonly Pad _teacher;
        private ImageOperateManager _images;

        public CoursewareJobsTests()
        {
            _teacher = LoggedIn("T", "t11");
            CacheDataFactory.TeacherKid = "t11";
            // The singletons keep the context of whichever form was open when they were first used.
            Manager(() => CoursewarePagesManager.Instance);
            Manager(() => AnnotationManager.Instance);
        }

        public override void Dispose()
        {
            if (_images != null)
                Leave(_images);
            EventBusManager.Instance.Unsubscribe((IEventHandler<AskFileExistInfo>)CoursewarePagesManager.Instance);
            CacheDataFactory.TeacherKid = _teacherKid;
            base.Dispose();
            K12SmartLessonForPad.Forms.Models.Constants.CurrentDocumentType = _documentType;
        }

        private void SubscribeImages()
        {
            _images = Manager(() => new ImageOperateManager());
            EventBusManager.Instance.Subscribe((IEventHandler<ImageOperate>)_images);
        }

        private static T OnForm<T>(Form form, Func<T> read)
        {
            T value = default(T);
            form.Invoke(new Action(() => value = read()));
            return value;
        }

        private static Chart ChartOf(Form form) =>
            (Chart)form.GetType().GetField("chart1", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);

        private static string Picture(string path, int width = 40, int height = 30, Color? color = null)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var bitmap = new Bitmap(width, height))
            {
                using (var g = Graphics.FromImage(bitmap))
                    g.Clear(color ?? Color.White);
                bitmap.Save(path, ImageFormat.Jpeg);
            }
            return path;
        }

        // Page 1 of a slide deck as the "09"/"24" pre-render leaves it.
        private static string SlidePage(string deck) =>
            Picture(Path.Combine(K12FilePathConstants.DocumentImageFilePath, FileOperaterHelper.GetDocumentFileName(deck, ""), "1.jpg"), 400, 300, Color.Blue);

        // Opens page 1 of a deck on FrmImage ("15" types 1) and draws a red stroke down its left quarter ("17").
        private FrmImage SlideWithStroke(string deck)
        {
            var page = SlidePage(deck);
            SubscribeImages();
            _teacher.Send("{\"cmd\":0,\"types\":1,\"name\":\"1.jpg\",\"fileName\":\"" + deck + "\"}", "15");
            Assert.Equal("15", _teacher.ReadReply().Item1);
            var image = Shown<FrmImage>(f => f.Fullname == page);
            Assert.NotNull(image);
            // A stroke comes in pieces under one id.
            _teacher.Send("{\"cmd\":0,\"flag\":0,\"id\":1,\"width\":10,\"Color\":\"#ff0000\",\"points\":[{\"x\":100,\"y\":0},{\"x\":100,\"y\":150}]}", "17");
            _teacher.Send("{\"cmd\":0,\"flag\":0,\"id\":1,\"width\":10,\"Color\":\"#ff0000\",\"points\":[{\"x\":100,\"y\":300}]}", "17");
            for (int i = 0; i < 50 && OnForm(image, () => ChartOf(image).Series.Sum(s => s.Points.Count)) < 3; i++)
                Thread.Sleep(100);
            return image;
        }

        private static Color At(Bitmap bitmap, double x, double y) => bitmap.GetPixel((int)(bitmap.Width * x), (int)(bitmap.Height * y));

        private static bool IsRed(Color c) => c.R > 200 && c.G < 80 && c.B < 80;
        private static bool IsBlue(Color c) => c.B > 200 && c.R < 80 && c.G < 80;

        [Fact]
        public void AFileInTheUploadFolderIsFoundAndANameOutsideItIsNot()
        {
            File.WriteAllText(Path.Combine(K12FilePathConstants.UploadFilePath, "lesson11.txt"), "x");
            var outside = Path.Combine(Path.GetDirectoryName(K12FilePathConstants.UploadFilePath), "outside11.txt");
            File.WriteAllText(outside, "x");

            _teacher.Send("{\"FileName\":\"lesson11.txt\"}", "09");
            Assert.Equal(Tuple.Create("09", "{\"Result\":\"True\",\"FileName\":\"lesson11.txt\"}"), _teacher.ReadReply());

            _teacher.Send("{\"FileName\":\"../outside11.txt\"}", "09");
            Assert.Equal(Tuple.Create("09", "{\"Result\":\"False\",\"FileName\":\"../outside11.txt\"}"), _teacher.ReadReply());
        }

        [Fact]
        public void AnUploadedPdfIsFoundAndPreRenderedToJpgPages()
        {
            var path = Path.Combine(K12FilePathConstants.UploadFilePath, "deck11.pdf");
            File.WriteAllBytes(path, OnePagePdf());
            var pages = Path.Combine(K12FilePathConstants.DocumentImageFilePath, FileOperaterHelper.GetDocumentFileName(path, ""));
            if (Directory.Exists(pages))
                Directory.Delete(pages, true);
            EventBusManager.Instance.Subscribe((IEventHandler<AskFileExistInfo>)CoursewarePagesManager.Instance);

            _teacher.Send("{\"FileName\":\"deck11.pdf\"}", "09");
            Assert.Equal(Tuple.Create("09", "{\"Result\":\"True\",\"FileName\":\"deck11.pdf\"}"), _teacher.ReadReply());

            var progress = _teacher.ReadReply();
            Assert.Equal("23", progress.Item1);
            Assert.Contains("\"TotalCount\":1,", progress.Item2);
            Assert.Contains("\"CurrentCount\":1,", progress.Item2);
            // The Url is the link of the pages' folder.
            Assert.True(File.Exists(Path.Combine(FileOf((string)JObject.Parse(progress.Item2)["Url"]), "1.jpg")));
            using (var page = Image.FromFile(Path.Combine(pages, "1.jpg")))
                Assert.Equal(ImageFormat.Jpeg, page.RawFormat);
        }

        [Fact]
        public void AnUploadedWordDocumentIsFoundAndPreRenderedThroughPdfToJpgPages()
        {
            var path = Path.Combine(K12FilePathConstants.UploadFilePath, "notes11.docx");
            File.Delete(path);
            using (var docx = ZipFile.Open(path, ZipArchiveMode.Create))
            using (var writer = new StreamWriter(docx.CreateEntry("word/document.xml").Open()))
                writer.Write("<w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><w:body>"
                    + "<w:p><w:r><w:t>one</w:t><w:br w:type=\"page\"/><w:t>two</w:t></w:r></w:p></w:body></w:document>");
            var pages = Path.Combine(K12FilePathConstants.DocumentImageFilePath, FileOperaterHelper.GetDocumentFileName(
                Path.Combine(K12FilePathConstants.UploadFilePath, "notes11.pdf"), ".docx"));
            if (Directory.Exists(pages))
                Directory.Delete(pages, true);
            EventBusManager.Instance.Subscribe((IEventHandler<AskFileExistInfo>)CoursewarePagesManager.Instance);

            _teacher.Send("{\"FileName\":\"notes11.docx\"}", "09");
            Assert.Equal("09", _teacher.ReadReply().Item1);

            Tuple<string, string> progress;
            do
            {
                progress = _teacher.ReadReply();
                Assert.Equal("23", progress.Item1);
                Assert.Contains("\"TotalCount\":2,", progress.Item2);
            } while (!progress.Item2.Contains("\"CurrentCount\":2,"));
            Assert.True(File.Exists(Path.Combine(pages, "1.jpg")));
            Assert.True(File.Exists(Path.Combine(pages, "2.jpg")));
        }

        // A one-page PDF (a filled square) with a correct cross-reference table.
        private static byte[] OnePagePdf()
        {
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 200] /Contents 4 0 R >>",
                "<< /Length 27 >>\nstream\n0 0 1 rg 50 50 100 100 re f\nendstream",
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new int[objects.Length];
            for (int i = 0; i < objects.Length; i++)
            {
                offsets[i] = pdf.Length;
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            var xref = pdf.Length;
            pdf.Append("xref\n0 5\n0000000000 65535 f \n");
            foreach (var offset in offsets)
                pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size 5 /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }

        [Fact]
        public void OpeningAnUploadedImageShowsItOnFrmImageAndAnswers15Once()
        {
            var path = Picture(Path.Combine(K12FilePathConstants.UploadFilePath, "picture11.jpg"));
            SubscribeImages();

            _teacher.Send("{\"cmd\":0,\"types\":0,\"name\":\"picture11.jpg\",\"fileName\":\"picture11.jpg\",\"studentName\":\"s1\"}", "15");
            Assert.Equal(Tuple.Create("15", "{\"Result\":\"true\"}"), _teacher.ReadReply());

            Assert.NotNull(Shown<FrmImage>(f => f.Fullname == path));
            _teacher.AssertNothingElseWasSent();
        }

        [Fact]
        public void DrawingOnASlidePageShowsTheStrokeOverThePage()
        {
            var image = SlideWithStroke("deck17.pptx");

            using (var shot = OnForm(image, () =>
            {
                var chart = ChartOf(image);
                var bitmap = new Bitmap(chart.Width, chart.Height);
                chart.DrawToBitmap(bitmap, new Rectangle(0, 0, chart.Width, chart.Height));
                return bitmap;
            }))
            {
                Assert.True(IsRed(At(shot, 0.25, 0.5)));
                Assert.True(IsBlue(At(shot, 0.75, 0.5)));
            }
        }

        [Fact]
        public void DocumentControlShowsAndHidesTheToolPanelOfAnOpenPage()
        {
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "CustomerSetting.xml");
            var before = File.Exists(file) ? File.ReadAllBytes(file) : null;
            CacheStatus.PCDocumentToolPanelDisplayStatus = false;
            try
            {
                SlideWithStroke("deck26p.pptx");
                // ShowFrmSlide has applied the setting (off) before the page showed.
                Assert.False(OnForm(_main, () => Application.OpenForms.OfType<FrmSlideControl>().Any(f => f.Visible)));

                _teacher.Send("{\"cmd\":1,\"data\":{\"Flag\":true}}", "26");
                var panel = Shown<FrmSlideControl>();
                Assert.NotNull(panel);

                _teacher.Send("{\"cmd\":1,\"data\":{\"Flag\":false}}", "26");
                _teacher.AssertNothingElseWasSent();
                for (int i = 0; i < 50 && OnForm(panel, () => panel.Visible); i++)
                    Thread.Sleep(100);
                Assert.False(OnForm(panel, () => panel.Visible));
            }
            finally
            {
                CacheStatus.PCDocumentToolPanelDisplayStatus = false;
                if (before != null)
                    File.WriteAllBytes(file, before);
                else if (File.Exists(file))
                    File.Delete(file);
            }
        }

        [Fact]
        public void DocumentControlReportsAndRepliesTheStrokesAndExportsThePage()
        {
            SlideWithStroke("deck26.pptx");

            _teacher.Send("{\"cmd\":5,\"data\":{\"name\":\"deck26.pptx\"}}", "26");
            var report = _teacher.ReadReply();
            Assert.Equal("26", report.Item1);
            Assert.True((bool)JObject.Parse(report.Item2)["data"]["hasDraw"]);

            _teacher.Send("{\"cmd\":3,\"data\":{\"name\":\"deck26.pptx\",\"page\":1}}", "26");
            var reply = _teacher.ReadReply();
            Assert.Equal("26", reply.Item1);
            var stroke = JObject.Parse(reply.Item2)["data"]["points"].Single();
            Assert.Equal(new[] { 0f, 150f, 300f }, stroke["points"].Select(p => (float)p["y"]).ToArray());

            var desktop = Path.Combine(Path.GetTempPath(), "desktop26");
            if (Directory.Exists(desktop))
                Directory.Delete(desktop, true);
            var before = Environment.GetEnvironmentVariable("XDG_DESKTOP_DIR");
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", desktop);
            try
            {
                _teacher.Send("{\"cmd\":4,\"data\":{\"displayName\":\"Deck\",\"fileName\":\"deck26.pptx\"}}", "26");
                _teacher.AssertNothingElseWasSent();
                var exported = Directory.GetFiles(desktop, "pptx_Deck_1.jpg", SearchOption.AllDirectories).Single();
                using (var page = new Bitmap(exported))
                {
                    Assert.True(IsRed(At(page, 0.25, 0.5)));
                    Assert.True(IsBlue(At(page, 0.75, 0.5)));
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", before);
            }
        }

        [Fact]
        public void ZoomDoublesTheShownImage()
        {
            var path = Picture(Path.Combine(K12FilePathConstants.UploadFilePath, "zoom18.jpg"));
            SubscribeImages();
            _teacher.Send("{\"cmd\":0,\"types\":0,\"name\":\"zoom18.jpg\",\"fileName\":\"zoom18.jpg\"}", "15");
            _teacher.ReadReply();
            var image = Shown<FrmImage>(f => f.Fullname == path);
            var fitted = OnForm(image, () => ChartOf(image).Size);

            _teacher.Send("{\"cmd\":0,\"multiple\":2,\"x\":0,\"y\":0}", "18");
            _teacher.AssertNothingElseWasSent();

            // The manager zooms on the UI thread after the command is handled.
            for (int i = 0; i < 50 && OnForm(image, () => ChartOf(image).Width) != fitted.Width * 2; i++)
                Thread.Sleep(100);
            Assert.Equal(fitted.Width * 2, OnForm(image, () => ChartOf(image).Width));
        }

        [Fact]
        public void AQuestionImageFromTheUploadFolderReplacesTheShownOneAndANameOutsideItIsIgnored()
        {
            var path = Picture(Path.Combine(K12FilePathConstants.UploadFilePath, "open19.jpg"));
            var question = Picture(Path.Combine(K12FilePathConstants.UploadFilePath, "question19.jpg"), 100, 400);
            Picture(Path.Combine(Path.GetDirectoryName(K12FilePathConstants.UploadFilePath), "outside19.jpg"));
            SubscribeImages();
            _teacher.Send("{\"cmd\":0,\"types\":0,\"name\":\"open19.jpg\",\"fileName\":\"open19.jpg\"}", "15");
            _teacher.ReadReply();
            var image = Shown<FrmImage>(f => f.Fullname == path);

            _teacher.Send("{\"cmd\":0,\"name\":\"../outside19.jpg\"}", "19");
            _teacher.Send("{\"cmd\":0,\"name\":\"question19.jpg\"}", "19");
            _teacher.AssertNothingElseWasSent();

            Assert.NotNull(Shown<FrmImage>(f => f.Fullname == question));
            // The question image fills the form's width.
            Assert.Equal(OnForm(image, () => image.Width), OnForm(image, () => ChartOf(image).Width));
        }

        [Fact]
        public void SudokuShowsTheStudentsImagesInAGridAndClosesIt()
        {
            var names = new[] { "sudoku16a.jpg", "sudoku16b.jpg", "sudoku16c.jpg" };
            foreach (var name in names)
                Picture(Path.Combine(K12FilePathConstants.UploadFilePath, name));
            var sudoku = Manager(() => new ImageSudokuManager());
            EventBusManager.Instance.Subscribe((IEventHandler<ImageSudoku>)sudoku);
            try
            {
                _teacher.Send("{\"cmd\":0,\"names\":[\"" + string.Join("\",\"", names) + "\"],\"stdentName\":[\"s1\",\"s2\",\"s3\"]}", "16");
                var grid = Shown<FrmSudoku>();
                Assert.NotNull(grid);
                Assert.Equal(3, OnForm(grid, () => grid.Controls.OfType<TableLayoutPanel>().Single().Controls.OfType<PictureBox>().Count()));

                _teacher.Send("{\"cmd\":1}", "16");
                _teacher.AssertNothingElseWasSent();
                for (int i = 0; i < 50 && !grid.IsDisposed; i++)
                    Thread.Sleep(100);
                Assert.True(grid.IsDisposed);
            }
            finally
            {
                Leave(sudoku);
            }
        }
    
        private static int RedPixels(Form form) => OnForm(form, () =>
        {
            var chart = ChartOf(form);
            using (var bitmap = new Bitmap(chart.Width, chart.Height))
            {
                chart.DrawToBitmap(bitmap, new Rectangle(0, 0, chart.Width, chart.Height));
                int red = 0;
                for (int x = 0; x < bitmap.Width; x += 4)
                    for (int y = 0; y < bitmap.Height; y += 4)
                        if (IsRed(bitmap.GetPixel(x, y)))
                            red++;
                return red;
            }
        });

        [Fact]
        public void WhiteboardShowsTheBoardAndGivesEachBoardItsOwnStrokesBack()
        {
            var first = Picture(Path.Combine(K12FilePathConstants.UploadFilePath, "board30a.jpg"), 400, 300);
            var second = Picture(Path.Combine(K12FilePathConstants.UploadFilePath, "board30b.jpg"), 400, 300);
            var boards = Manager(() => new WhiteBoardManager());
            EventBusManager.Instance.Subscribe((IEventHandler<WhiteBoardOperate>)boards);
            try
            {
                Func<string, string, string> open = (name, id) =>
                    "{\"cmd\":0,\"ImageOpenModel\":{\"cmd\":0,\"types\":0,\"name\":\"" + name + "\",\"fileName\":\"" + name + "\",\"boardID\":\"" + id + "\"}}";
                _teacher.Send(open("board30a.jpg", "b1"), "30");
                var board = Shown<FrmImage>(f => f.Fullname == first);
                Assert.NotNull(board);
                _teacher.Send("{\"cmd\":2,\"ImageDrawModel\":{\"cmd\":0,\"flag\":0,\"id\":1,\"width\":10,\"Color\":\"#ff0000\",\"points\":[{\"x\":100,\"y\":0},{\"x\":100,\"y\":300}]}}", "30");
                _teacher.AssertNothingElseWasSent();
                Assert.NotNull(Shown<FrmImage>(f => RedPixels(f) > 0));

                _teacher.Send(open("board30b.jpg", "b2"), "30");
                Assert.NotNull(Shown<FrmImage>(f => f.Fullname == second && RedPixels(f) == 0));

                _teacher.Send(open("board30a.jpg", "b1"), "30");
                Assert.NotNull(Shown<FrmImage>(f => f.Fullname == first && RedPixels(f) > 0));
            }
            finally
            {
                Leave(boards);
            }
        }

        [Fact]
        public void AWhiteboardOpenedWhileItsCloseStillWaitsOnTheUiThreadShows()
        {
            var path = Picture(Path.Combine(K12FilePathConstants.UploadFilePath, "board30c.jpg"), 400, 300);
            var boards = Manager(() => new WhiteBoardManager());
            EventBusManager.Instance.Subscribe((IEventHandler<WhiteBoardOperate>)boards);
            try
            {
                var open = "{\"cmd\":0,\"ImageOpenModel\":{\"cmd\":0,\"types\":0,\"name\":\"board30c.jpg\",\"fileName\":\"board30c.jpg\",\"boardID\":\"b3\"}}";
                _teacher.Send(open, "30");
                Assert.NotNull(Shown<FrmImage>(f => f.Fullname == path));
                // The UI thread is busy while the close and the next open arrive, so both wait in its queue.
                _main.BeginInvoke(new Action(() => Thread.Sleep(2000)));
                _teacher.Send("{\"cmd\":0,\"ImageOpenModel\":{\"cmd\":1}}", "30");
                _teacher.Send(open, "30");
                _teacher.AssertNothingElseWasSent();
                Assert.NotNull(Shown<FrmImage>(f => f.Fullname == path));
            }
            finally
            {
                Leave(boards);
            }
        }

        [Fact]
        public void UndoOnASlidePageTellsTheTeacherTheIdOfTheRemovedStroke()
        {
            SlideWithStroke("deck26u.pptx");

            // The toolbar's undo button publishes this on the UI thread.
            _main.Invoke(new Action(() => EventBusManager.Instance.Publish(new K12SmartLessonForPad.Forms.Models.EventModels.DocumentControlModel.DocumentDrawRedoEventModel(
                K12SmartLessonForPad.Forms.Models.EventModels.SlideControlModel.PageType.IMAGE), null)));
            var reply = _teacher.ReadReply();
            Assert.Equal("26", reply.Item1);
            var erase = JObject.Parse(reply.Item2)["data"]["points"].Single();
            Assert.Equal(2, (int)erase["cmd"]);
            Assert.Equal(1, (int)erase["id"]);
        }

        // A deck of the given slide texts, as the viewer reads a .pptx.
        private static void Deck(string path, params string[] texts)
        {
            File.Delete(path);
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
                for (int i = 0; i < texts.Length; i++)
                    using (var writer = new StreamWriter(zip.CreateEntry("ppt/slides/slide" + (i + 1) + ".xml").Open()))
                        writer.Write("<p:sld xmlns:p=\"http://schemas.openxmlformats.org/presentationml/2006/main\" xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\"><a:t>"
                            + texts[i] + "</a:t></p:sld>");
        }

        [Fact]
        public void ASlideShowInTheViewerOpensPagesAndReportsThePageAndIgnoresAPagePastTheLast()
        {
            Deck(Path.Combine(K12FilePathConstants.UploadFilePath, "deck24.pptx"), "one", "two", "three");
            InTheViewer(() =>
            {
                // The page the show is on, sent back on "24": after a page change twice, once from the
                // show's slide event and once from the page command.
                Action<int, int> AssertPage = (page, times) =>
                {
                    for (int i = 0; i < times; i++)
                        Assert.Equal(Tuple.Create("24", "{\"Flag\":5,\"FileName\":\"deck24.pptx\",\"Number\":" + page + ",\"Result\":0}"), _teacher.ReadReply());
                };

                _teacher.Send("{\"Flag\":1,\"FileName\":\"deck24.pptx\"}", "24");
                AssertPage(1, 1);
                Assert.NotNull(Shown<FrmPowerPoint>(f => f.FileName == "deck24.pptx"));
                var board = Shown<FrmBoard>();
                Assert.NotNull(board);

                // "30" cmd 3 hides the slide board and shows it again; the pad's next command is answered.
                _teacher.Send("{\"cmd\":3,\"ImageDisplayModel\":{\"flag\":0}}", "30");
                _teacher.Send("{\"cmd\":3,\"ImageDisplayModel\":{\"flag\":1}}", "30");
                _teacher.Send("{\"Flag\":5,\"FileName\":\"deck24.pptx\",\"Number\":3}", "24");
                AssertPage(3, 2);
                Assert.True(OnUi(() => board.Visible));

                _teacher.Send("{\"Flag\":5,\"FileName\":\"deck24.pptx\",\"Number\":9}", "24");
                _teacher.AssertNothingElseWasSent();

                _teacher.Send("{\"Flag\":4,\"FileName\":\"deck24.pptx\"}", "24");
                AssertPage(2, 2);

                _teacher.Send("{\"Flag\":2,\"FileName\":\"deck24.pptx\"}", "24");
                _teacher.AssertNothingElseWasSent();
                Func<bool> open = () => OnForm(_main, () => Application.OpenForms.OfType<FrmPowerPoint>().Any());
                for (int i = 0; i < 50 && open(); i++)
                    Thread.Sleep(100);
                Assert.False(open());
            });
        }
    
        [Fact]
        public void APenStrokeOnTheSlideBoardAfterTheTeacherErasedAMiddleStrokeTakesAnIdOfItsOwn()
        {
            Deck(Path.Combine(K12FilePathConstants.UploadFilePath, "deck24d.pptx"), "one");
            SlidePage("deck24d.pptx");
            InTheViewer(() =>
            {
                _teacher.Send("{\"Flag\":1,\"FileName\":\"deck24d.pptx\"}", "24");
                Assert.Equal("24", _teacher.ReadReply().Item1);
                var board = Shown<FrmBoard>();
                Assert.NotNull(board);

                // The teacher draws strokes 1 to 3 on the slide ("17" flag 1) and erases stroke 2 (cmd 2).
                for (int id = 1; id <= 3; id++)
                    _teacher.Send("{\"cmd\":0,\"flag\":1,\"id\":" + id + ",\"width\":4,\"Color\":\"#ff0000\",\"points\":[{\"x\":10,\"y\":" + 10 * id + "},{\"x\":90,\"y\":" + 10 * id + "}]}", "17");
                _teacher.Send("{\"cmd\":2,\"flag\":1,\"id\":2}", "17");
                var chart = ChartOf(board);
                Func<string> names = () => OnForm(board, () => string.Join(",", chart.Series.Select(s => s.Name)));
                for (int i = 0; i < 50 && names() != "Ch1,Ch3"; i++)
                    Thread.Sleep(100);
                Assert.Equal("Ch1,Ch3", names());

                // The toolbar's pen button publishes this on the UI thread; then the user presses, moves and releases.
                _main.Invoke(new Action(() => EventBusManager.Instance.Publish(new K12SmartLessonForPad.Forms.Models.EventModels.DocumentControlModel.DrawPenStatusChangedEventModel(
                    true, K12SmartLessonForPad.Forms.Models.EventModels.SlideControlModel.PageType.PPT), null)));
                Action<string, int> mouse = (handler, y) => typeof(FrmBoard).GetMethod(handler, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(board, new object[] { null, new MouseEventArgs(MouseButtons.Left, 1, 300, y, 0) });
                board.Invoke(new Action(() => { mouse("Chart1_MouseDown", 200); mouse("Chart1_MouseMove", 300); mouse("Chart1_MouseUp", 300); }));

                var reply = _teacher.ReadReply();
                Assert.Equal("26", reply.Item1);
                Assert.Equal(4, (int)JObject.Parse(reply.Item2)["data"]["points"].Single()["id"]);
                Assert.Equal(2, OnForm(board, () => chart.Series["Ch3"].Points.Count));
            });
        }

        /// <summary>
        /// Runs a slide show in the viewer (Office type 3, the viewer control in FrmPowerPoint)
        /// through a PowerPointManager, then leaves the manager and puts the settings file back.
        /// </summary>
        private void InTheViewer(Action show)
        {
            var setting = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "CustomerSetting.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(setting));
            var before = File.Exists(setting) ? File.ReadAllBytes(setting) : null;
            PowerPointManager slides = null;
            try
            {
                CustomerSettingManager.SetOfficeUsageType(3);
                slides = Manager(() => new PowerPointManager());
                show();
            }
            finally
            {
                if (slides != null)
                    Leave(slides);
                if (before != null)
                    File.WriteAllBytes(setting, before);
                else
                    File.Delete(setting);
            }
        }

        [Fact]
        public void FlashOpensAnUploadedMovieAndClosesItAndRefusesANameOutsideTheUploadFolder()
        {
            File.WriteAllBytes(Path.Combine(K12FilePathConstants.UploadFilePath, "movie20.swf"), new byte[] { 0x46, 0x57, 0x53 });
            EventBusManager.Instance.Subscribe((IEventHandler<FlashControlInfo>)CoursewarePagesManager.Instance);
            try
            {
                _teacher.Send("{\"Flag\":1,\"FileName\":\"movie20.swf\"}", "20");
                Assert.Equal(Tuple.Create("20", "{\"Result\":\"Success\"}"), _teacher.ReadReply());
                var player = Shown<FrmFlashPlayer>(f => f.FileName == "movie20.swf");
                Assert.NotNull(player);

                _teacher.Send("{\"Flag\":2,\"FileName\":\"movie20.swf\"}", "20");
                Assert.Equal(Tuple.Create("20", "{\"Result\":\"Success\"}"), _teacher.ReadReply());
                Assert.True(player.IsDisposed);

                _teacher.Send("{\"Flag\":1,\"FileName\":\"../movie20.swf\"}", "20");
                Assert.Equal(Tuple.Create("20", "{\"Result\":\"Error\"}"), _teacher.ReadReply());
            }
            finally
            {
                EventBusManager.Instance.Unsubscribe((IEventHandler<FlashControlInfo>)CoursewarePagesManager.Instance);
            }
        }
    }
}
