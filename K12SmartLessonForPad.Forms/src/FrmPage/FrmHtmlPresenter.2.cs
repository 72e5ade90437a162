/*
 * Renders question content in a full-screen borderless web browser and reports its zoom state to
 * the teacher side. SetHtml wraps an uploaded HTML fragment, while SetJson and SetAnswer build
 * pages from an uploaded JSON question list, either full questions or a compact answer grid. Each
 * of them writes the page to Assert\temp.html under the startup folder and navigates to it. When
 * the page finishes loading, the static scale is applied through Zoom and the resulting zoom and
 * scroll figures are sent with SendZoomModel; later Zoom and Move calls adjust the view. The
 * temporary page is deleted when the form closes.
 */
using DSkin;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.SuperSocket;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    public partial class FrmHtmlPresenter : BaseCommandForm
    {
        /// <summary>
        /// Zoom factor shared by every instance, where 1 means 100%. It is applied when a page
        /// finishes loading and replaced by each Zoom call. SetAnswer sets it to 2, while SetHtml
        /// and SetJson keep whatever value is current (4 until changed).
        /// </summary>
        private static float scale = 4;
        /// <summary>
        /// Static, so zoom commands from any instance run one at a time.
        /// </summary>
        private static volatile object _lock = new object();
        private int currentX;
        private int currentY;
        private bool isMoving;
        /// <summary>
        /// Output argument for ExecWB; it is passed by reference and not read here.
        /// </summary>
        private object obj = null;

        
        /// <summary>
        /// Subfolder of the startup path that holds the generated page; the page's relative links
        /// to extra.css and the script files resolve against this folder.
        /// </summary>
        private string extendFolderName = "Assert";
        private string fileName = "temp.html";
        private string fullName = string.Empty;
        /// <summary>
        /// Current optical zoom in percent, boxed as object because ExecWB takes it by reference.
        /// </summary>
        private object value = 100;

        public FrmHtmlPresenter()
        {
            InitializeComponent();
            // With scroll bars off, the view moves only through Move and the scroll reset in Zoom.
            webBrowser.ScrollBarsEnabled = false;
            FormClosing += FrmHtmlPresenter_FormClosing;

        }

        /// <summary>
        /// Removes the generated page. An empty fullName (no page built yet) fails the File.Exists
        /// check, and any delete error is ignored so closing goes on.
        /// </summary>
        private void FrmHtmlPresenter_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (File.Exists(fullName))
                {
                    File.Delete(fullName);
                }
            }
            catch (Exception ex)
            {
                
            }
        }

        /// <summary>
        /// Returns true once navigation has started, and false after logging any failure, such as a
        /// missing file or a name outside the upload folder; the page itself loads later.
        /// </summary>
        public bool SetHtml(string fileName)
        {
            try
            {
                // Resets the stored scroll position so a new page starts at the top when zoom
                // restores it.
                currentX = 0;
                currentY = 0;

                // The fragment is inserted as-is between the generated head and the closing
                // script, so it must be valid inside a body element.
                string d = System.IO.File.ReadAllText(ResolveUploadPath(fileName), Encoding.UTF8);

                string html = "<head> <meta http-equiv=\"X-UA-Compatible\"content=\"IE = 9;IE = 8;IE = 7;IE = EDGE\" /> <link href=\"extra.css\" rel=\"stylesheet\" /><script src=\"jquery-2.2.0.min.js\"></script></head>" +
                    "<body>" +
                     d;

                html += "<script src=\"jquery.mathjax.js\"></script>";
                 html += "</body>";

                // Every build writes to the same file, replacing the previous page.
                fullName = System.IO.Path.Combine(Application.StartupPath, this.extendFolderName, this.fileName);


                System.IO.File.WriteAllText(fullName, html, Encoding.UTF8);


                this.webBrowser.ScriptErrorsSuppressed = true;
                webBrowser.IsWebBrowserContextMenuEnabled = false;
                webBrowser.WebBrowserShortcutsEnabled = false;
                this.webBrowser.AllowWebBrowserDrop = false;
                // Navigation is asynchronous, so zoom can only be applied once DocumentCompleted
                // fires.
                this.webBrowser.Navigate("file:///" + fullName);

                // Covers the primary screen's working area from its top-left corner.
                this.Width = Screen.PrimaryScreen.WorkingArea.Width;
                this.Height = Screen.PrimaryScreen.WorkingArea.Height;
                this.Location = new System.Drawing.Point(0, 0);
                this.webBrowser.DocumentCompleted += WebBrowser_DocumentCompleted;
                return true;
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error(e);

            }

            return false;
        }

        /// <summary>
        /// Same flow as SetHtml, but the page is built from a JSON array of questions grouped under
        /// their big-question titles, each shown with its answer and analysis.
        /// </summary>
        public bool SetJson(string fileName)
        {
            try
            {
                currentX = 0;
                currentY = 0;

                // A JSON null deserializes to null, which makes CreateBody throw; the catch then
                // logs the error and the method returns false.
                var questions = JsonConvert.DeserializeObject<List<JsonQuestionModel>>(System.IO.File.ReadAllText(ResolveUploadPath(fileName), Encoding.UTF8));

                var head = CreateHeader();
                var body = CreateBody(questions);
                StringBuilder sb = new StringBuilder();

                sb.Append(head);
                sb.Append(body);

                fullName = System.IO.Path.Combine(Application.StartupPath, this.extendFolderName, this.fileName);


                File.WriteAllText(fullName, sb.ToString(), Encoding.UTF8);

                webBrowser.ScriptErrorsSuppressed = true;
                webBrowser.IsWebBrowserContextMenuEnabled = false;
                webBrowser.WebBrowserShortcutsEnabled = false;
                this.webBrowser.AllowWebBrowserDrop = false;
                this.webBrowser.Navigate("file:///" + fullName);

                this.Width = Screen.PrimaryScreen.WorkingArea.Width;
                this.Height = Screen.PrimaryScreen.WorkingArea.Height;
                this.Location = new System.Drawing.Point(0, 0);
                this.webBrowser.DocumentCompleted += WebBrowser_DocumentCompleted;
                return true;
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }
            return false;
        }

        /// <summary>
        /// Builds the compact answer grid instead of full questions, and sets the shared scale to 2
        /// before the page loads so that this factor is applied on completion.
        /// </summary>
        public bool SetAnswer(string fileName)
        {
            try
            {
                currentX = 0;
                currentY = 0;
                scale = 2f;
                var questions = JsonConvert.DeserializeObject<List<JsonQuestionModel>>(System.IO.File.ReadAllText(ResolveUploadPath(fileName), Encoding.UTF8));

                var head = CreateHeader();
                var body = CreateAnswerBody(questions);
                StringBuilder sb = new StringBuilder();

                sb.Append(head);
                sb.Append(body);

                fullName = System.IO.Path.Combine(Application.StartupPath, this.extendFolderName, this.fileName);


                File.WriteAllText(fullName, sb.ToString(), Encoding.UTF8);

                webBrowser.ScriptErrorsSuppressed = true;
                webBrowser.IsWebBrowserContextMenuEnabled = false;
                webBrowser.WebBrowserShortcutsEnabled = false;
                this.webBrowser.AllowWebBrowserDrop = false;
                this.webBrowser.Navigate("file:///" + fullName);

                this.Width = Screen.PrimaryScreen.WorkingArea.Width;
                this.Height = Screen.PrimaryScreen.WorkingArea.Height;
                this.Location = new System.Drawing.Point(0, 0);
                this.webBrowser.DocumentCompleted += WebBrowser_DocumentCompleted;
                return true;
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }
            return false;
        }

        private static string ResolveUploadPath(string name)
        {
            string baseDir = K12FilePathConstants.UploadFilePath;
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
            string prefix = root.EndsWith(Path.DirectorySeparatorChar.ToString()) ? root : root + Path.DirectorySeparatorChar;
            string path = Path.GetFullPath(Path.Combine(root, name));
            // Compared without regard to case, as Windows paths are.
            if (!path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new UnauthorizedAccessException("File is outside the upload folder: " + name);
            }
            return path;
        }

        /// <summary>
        /// Runs after each page load. It applies the current static scale, which sends a
        /// non-initial report, then sends a second report flagged as initial.
        /// </summary>
        private void WebBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            this.Zoom(new AnswerAdpaterQuestionZoomModel { Scale = scale });
            this.SendZoomModel(true);
        }

        /// <summary>
        /// Head used by the JSON pages; it matches the head SetHtml builds inline.
        /// </summary>
        private string CreateHeader()
        {
            return "<head> <meta http-equiv=\"X-UA-Compatible\"content=\"IE = 9;IE = 8;IE = 7;IE = EDGE\" /> <link href=\"extra.css\" rel=\"stylesheet\" /><script src=\"jquery-2.2.0.min.js\"></script></head>";
        }

        /// <summary>
        /// For each bNumber group, emits the title from the group's first question, then every
        /// question in the group. GroupBy keeps groups in order of first appearance and gathers
        /// scattered members, so bNumbers 1, 2, 1 give group 1 with two items, then group 2.
        /// </summary>
        private string CreateBody(List<JsonQuestionModel> questions)
        {
            StringBuilder sb = new StringBuilder("<body>");

            var gb = questions.GroupBy(p => p.bNumber);
            foreach (var item in gb)
            {
                var first = item.FirstOrDefault();
                sb.Append(CreateTitle(first));
                foreach (var q in item)
                {
                    sb.Append(CreateItem(q));
                }
            }

            sb.Append("<script src=\"jquery.mathjax.js\"></script>");
            sb.Append("</body>");
            return sb.ToString();
        }

        /// <summary>
        /// 生成题目信息
        /// </summary>
        /// <param name="questions"></param>
        /// <returns></returns>
        private string CreateAnswerBody(List<JsonQuestionModel> questions)
        {
            // Each answer becomes a 100px list item in a wrapping flex row, so answers flow across
            // lines in grouped list order.
            StringBuilder sb = new StringBuilder("<body><ul style=\"display: flex;flex-wrap:wrap;list-style-type:none;\">");

            var gb = questions.GroupBy(p => p.bNumber);
            foreach (var item in gb)
            {
                var first = item.FirstOrDefault();
                foreach (var q in item)
                {
                    var answer = q.answer;
                    // For type 2, answer "1" shows as 正确 and any other value, null included, shows
                    // as 错误; other types show the raw answer.
                    if (q.type == 2)
                    {
                        answer = q.answer == "1" ? "正确" : "错误";
                    }
                    var html = "<li style=\"width: 100px\"><span>" + q.sNumber + ".<span style=\"color:#63DE78\"> " + answer + "</span></span></li>";
                    sb.Append(html);
                }
            }

            sb.Append("<script src=\"jquery.mathjax.js\"></script>");
            sb.Append("</ul>");
            sb.Append("</body>");
            return sb.ToString();
        }

        private string CreateTitle(JsonQuestionModel model)
        {
            // Groups with a blank bTitle get no heading.
            if (string.IsNullOrWhiteSpace(model.bTitle))
            {
                return string.Empty;
            }

            StringBuilder sb = new StringBuilder("<p>");
            sb.Append(model.bNumber + ":" + model.bTitle);
            sb.Append("</p>");

            return sb.ToString();
        }

        /// <summary>
        /// Lays out one question as a 25px number column beside its body, followed by answer and
        /// analysis paragraphs; body is inserted as HTML markup.
        /// </summary>
        private string CreateItem(JsonQuestionModel model)
        {
            StringBuilder sb = new StringBuilder();
            
            sb.Append("<div style='display:flex'>");

            sb.Append("<div style='width:25px'>" + model.sNumber + "、</div>");
            sb.Append("<div style='flex'>");
            sb.Append(model.body);
            sb.Append("</div>");
            sb.Append("</div>");

            sb.Append("<p>");
            // Same type 2 mapping as in CreateAnswerBody.
            if (model.type == 2)
            {
                var answer = model.answer == "1" ? "正确" : "错误";
                sb.Append("答案:" + answer);
            }
            else
            {
                sb.Append("答案:" + model.answer);
            }
            sb.Append("</p>");
            sb.Append("<p>");
            sb.Append("解析:" + model.analysis);
            sb.Append("</p>");

            return sb.ToString();
        }

        /// <summary>
        /// Scrolls the page to the given point and records Y so that a later Zoom scrolls back to
        /// it. Does nothing until a document exists.
        /// </summary>
        public void Move(AnswerAdpaterQuestionMoveModel model)
        {
            if (this.webBrowser.Document == null)
            {
                return;
            }
            this.currentY = model.Y;
            this.webBrowser.Document.Window.ScrollTo(model.X, model.Y);
            Console.WriteLine(string.Format("Scale:{0},CurrentY:{1}", scale, model.Y));
        }

        /// <summary>
        /// Stores the new scale even when no document is loaded, so the next page load applies it.
        /// Errors from the ActiveX call are swallowed.
        /// </summary>
        public void Zoom(AnswerAdpaterQuestionZoomModel model)
        {
            try
            {
                scale = model.Scale;
                if (this.webBrowser.Document == null)
                {
                    return;
                }
                lock (_lock)
                {
                    // The difference is added straight back, so value becomes (int)(Scale*100):
                    // Scale 1.5 gives 150, and the cast truncates, so 1.239 gives 123.
                    var diff = (int)(model.Scale * 100) - (int)this.value;
                    this.value = (int)this.value + diff;
                    (this.webBrowser.ActiveXInstance as SHDocVw.WebBrowser).ExecWB(SHDocVw.OLECMDID.OLECMDID_OPTICAL_ZOOM,
                     SHDocVw.OLECMDEXECOPT.OLECMDEXECOPT_DONTPROMPTUSER, ref this.value, ref this.obj);
                    //重置回当前的移动位置
                    this.webBrowser.Document.Window.ScrollTo(currentX, currentY);
                    // Reports the new state as non-initial, after the view has scrolled back to
                    // the stored position.
                    SendZoomModel(false);
                    Console.WriteLine(scale);
                }
            }
            catch (Exception exception)
            {
            }
        }

        /// <summary>
        /// Sends command 2 with the current scale, the body's full scroll height as MaxValue, and
        /// the stored Y clamped to that height; a stored Y of 1500 on a 1200px page sends CurrentY
        /// 1200. The JSON is packed with type "62" and sent to the teacher. A loaded document is
        /// required, since Body is read without a null check.
        /// </summary>
        private void SendZoomModel(bool IsInitial)
        {
            var model = new AnswerAdpaterQuestionDisplayModel();
            model.Cmd = 2;
            var zoomModel = new AnswerAdpaterQuestionZoomModel();
            zoomModel.Scale = scale;
            zoomModel.IsInitial = IsInitial;
            zoomModel.MaxValue = this.webBrowser.Document.Body.ScrollRectangle.Height;
            zoomModel.CurrentY = Math.Min(this.currentY, zoomModel.MaxValue);
            model.ZoomModel = zoomModel;
            K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(JsonConvert.SerializeObject(model), "62"));
            Console.WriteLine(string.Format("Scale:{0},MaxValue:{1},CurrentY:{2}", scale, zoomModel.MaxValue, zoomModel.CurrentY));
        }
    }

    partial class FrmHtmlPresenter
    {
        /// <summary>
        ///  Designer variable used to keep track of non-visual components.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Docked to fill the form; all content is shown through it.
        /// </summary>
        private System.Windows.Forms.WebBrowser webBrowser;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        ///  true if managed resources should be disposed; otherwise, false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            webBrowser = new System.Windows.Forms.WebBrowser();
            SuspendLayout();
            // 
            // webBrowser
            // 
            webBrowser.Dock = DockStyle.Fill;
            webBrowser.Location = new System.Drawing.Point(0, 0);
            webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            webBrowser.Name = "webBrowser";
            webBrowser.Size = new System.Drawing.Size(943, 535);
            webBrowser.TabIndex = 0;
            // 
            // FrmHtmlPresenter
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(943, 535);
            Controls.Add(webBrowser);
            FormBorderStyle = FormBorderStyle.None;
            Name = "FrmHtmlPresenter";
            ShowInTaskbar = false;
            Text = "FrmHtmlPresenter";
            ResumeLayout(false);
        }
    }
}
