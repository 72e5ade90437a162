/*
 * Shows uploaded question content full screen in an embedded browser and reports zoom and scroll
 * state back to the teacher session. SetHtml, SetJson and SetAnswer each read a file from the
 * upload folder, build an HTML page, write it under the Assert folder beside the executable and
 * navigate to it. When the page finishes loading, the stored scale is applied through Zoom and a
 * first zoom report is sent. Afterwards, remote Move and Zoom commands scroll and rescale the
 * page. The static scale is shared by every instance, so a value set by SetAnswer or Zoom carries
 * over to later pages.
 */
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage {
	public class FrmHtmlPresenter : BaseCommandForm {
		private int currentX;
		private int currentY;
		private bool isMoving;
		private System.ComponentModel.IContainer components;
		private WebBrowser webBrowser;
		/// <summary>
		/// Output folder under Application.StartupPath; the page's relative links to extra.css and
		/// the jQuery scripts resolve against the folder the page is written to.
		/// </summary>
		private string extendFolderName = "Assert";
		private string fileName = "temp.html";
		/// <summary>
		/// Path of the last generated page, which the closing handler deletes.
		/// </summary>
		private string fullName = string.Empty;
		private object obj;
		/// <summary>
		/// Zoom factor where 1 means 100 percent; it is static, so it outlives the form and is read
		/// when each page completes loading.
		/// </summary>
		private static float scale = 4f;
		private static object _lock = new object();
		/// <summary>
		/// Boxed zoom percentage passed by ref to ExecWB, so it has to stay an object.
		/// </summary>
		private object value = 100;
		public FrmHtmlPresenter() {
			InitializeComponent();
			// Scroll bars are hidden because scrolling is driven by Move commands, not by the
			// user.
			this.webBrowser.ScrollBarsEnabled = false;
			base.FormClosing += new FormClosingEventHandler(this.FrmHtmlPresenter_FormClosing);
		}

		/// <summary>
		/// Removes the generated page when the form closes; any failure to delete is ignored.
		/// </summary>
		private void FrmHtmlPresenter_FormClosing(object sender, FormClosingEventArgs e) {
			try {
				if (File.Exists(this.fullName)) {
					File.Delete(this.fullName);
				}
			} catch (Exception) {
			}
		}

		public bool SetHtml(string fileName) {
			try {
				this.currentX = 0;
				this.currentY = 0;
				// CombineInFolder throws if fileName climbs out of the upload folder, so SetHtml
				// logs the error and returns false.
				var html = File.ReadAllText(CombineInFolder(K12FilePathConstants.UploadFilePath, fileName), Encoding.UTF8);
				var header = "<head> <meta http-equiv=\"X-UA-Compatible\"content=\"IE = 9;IE = 8;IE = 7;IE = EDGE\" /> <link href=\"extra.css\" rel=\"stylesheet\" /><script src=\"jquery-2.2.0.min.js\"></script></head>";
				// The uploaded text goes straight after the opening body tag with the shared head
				// before it, and it is not parsed or escaped.
				var body = $"{header}<body>{html}";
				body += @"<script src=""jquery.mathjax.js""></script>";
				body += "</body>";
				this.fullName = CombineInFolder(Path.Combine(Application.StartupPath, this.extendFolderName), fileName);
				File.WriteAllText(this.fullName, body, Encoding.UTF8);
				this.webBrowser.ScriptErrorsSuppressed = true;
				this.webBrowser.IsWebBrowserContextMenuEnabled = false;
				this.webBrowser.WebBrowserShortcutsEnabled = false;
				this.webBrowser.AllowWebBrowserDrop = false;
				this.webBrowser.Navigate($"file:///{this.fullName}");
				this.Width = Screen.PrimaryScreen.WorkingArea.Width;
				this.Height = Screen.PrimaryScreen.WorkingArea.Height;
				this.Location = new System.Drawing.Point(0, 0);
				// Zoom and the initial report run only once loading has finished, since both need
				// webBrowser.Document.
				this.webBrowser.DocumentCompleted += this.WebBrowser_DocumentCompleted;
				return true;
			} catch (Exception ex) {
				LoggerManager.LogInstance.Error(ex);
			}
			return false;
		}

		public bool SetJson(string fileName) {
			try {
				this.currentX = 0;
				this.currentY = 0;
				var json = File.ReadAllText(CombineInFolder(K12FilePathConstants.UploadFilePath, fileName), Encoding.UTF8);
				// A JSON null gives a null list, so GroupBy in CreateBody throws and the method
				// returns false.
				var questions = JsonConvert.DeserializeObject<List<JsonQuestionModel>>(json);
				var header = this.CreateHeader();
				var body = this.CreateBody(questions);
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append(header);
				stringBuilder.Append(body);
				this.fullName = CombineInFolder(Path.Combine(Application.StartupPath, this.extendFolderName), fileName);
				File.WriteAllText(fullName, stringBuilder.ToString(), Encoding.UTF8);
				this.webBrowser.ScriptErrorsSuppressed = true;
				this.webBrowser.IsWebBrowserContextMenuEnabled = false;
				this.webBrowser.WebBrowserShortcutsEnabled = false;
				this.webBrowser.AllowWebBrowserDrop = false;
				this.webBrowser.Navigate($"file:///{this.fullName}");
				this.Width = Screen.PrimaryScreen.WorkingArea.Width;
				this.Height = Screen.PrimaryScreen.WorkingArea.Height;
				this.Location = new System.Drawing.Point(0, 0);
				this.webBrowser.DocumentCompleted += this.WebBrowser_DocumentCompleted;
				return true;
			} catch (Exception ex) {
				LoggerManager.LogInstance.Error(ex);
			}
			return false;
		}

		public bool SetAnswer(string fileName) {
			try {
				this.currentX = 0;
				this.currentY = 0;
				// Answer sheets are set to 2x, and because scale is static this also becomes the
				// starting zoom for later SetHtml or SetJson pages.
				scale = 2f;
				var json = File.ReadAllText(CombineInFolder(K12FilePathConstants.UploadFilePath, fileName), Encoding.UTF8);
				var questions = JsonConvert.DeserializeObject<List<JsonQuestionModel>>(json);
				var header = this.CreateHeader();
				var body = this.CreateAnswerBody(questions);
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append(header);
				stringBuilder.Append(body);
				this.fullName = CombineInFolder(Path.Combine(Application.StartupPath, this.extendFolderName), fileName);
				File.WriteAllText(fullName, stringBuilder.ToString(), Encoding.UTF8);
				this.webBrowser.ScriptErrorsSuppressed = true;
				this.webBrowser.IsWebBrowserContextMenuEnabled = false;
				this.webBrowser.WebBrowserShortcutsEnabled = false;
				this.webBrowser.AllowWebBrowserDrop = false;
				this.webBrowser.Navigate($"file:///{this.fullName}");
				this.Width = Screen.PrimaryScreen.WorkingArea.Width;
				this.Height = Screen.PrimaryScreen.WorkingArea.Height;
				this.Location = new System.Drawing.Point(0, 0);
				this.webBrowser.DocumentCompleted += this.WebBrowser_DocumentCompleted;
				return true;
			} catch (Exception ex) {
				LoggerManager.LogInstance.Error(ex);
			}
			return false;
		}

		private static string CombineInFolder(string baseDir, string fileName) {
			var root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
			var full = Path.GetFullPath(Path.Combine(root, fileName));
			var prefix = root.EndsWith(Path.DirectorySeparatorChar.ToString()) ? root : root + Path.DirectorySeparatorChar;
			if (!full.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) {
				throw new ArgumentException("Invalid file name.", nameof(fileName));
			}
			return full;
		}

		private void WebBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e) {
			this.Zoom(new AnswerAdpaterQuestionZoomModel() { Scale = scale });
			this.SendZoomModel(true);
		}

		private string CreateHeader() {
			return "<head> <meta http-equiv=\"X-UA-Compatible\"content=\"IE = 9;IE = 8;IE = 7;IE = EDGE\" /> <link href=\"extra.css\" rel=\"stylesheet\" /><script src=\"jquery-2.2.0.min.js\"></script></head>";
		}

		private string CreateBody(List<JsonQuestionModel> questions) {
			StringBuilder stringBuilder = new StringBuilder("<body>");
			// GroupBy keeps the order in which each bNumber first appears, and it gathers
			// questions that share a bNumber even when they are not next to each other in the
			// file.
			foreach (var group in questions.GroupBy<JsonQuestionModel,string>(p=>p.bNumber)) {
				var item = group.FirstOrDefault();
				stringBuilder.Append(this.CreateTitle(item));
				foreach (var question in group) {
					stringBuilder.Append(this.CreateItem(question));
				}
			}
			stringBuilder.Append(@"<script src=""jquery.mathjax.js""></script>");
			stringBuilder.Append("</body>");
			return stringBuilder.ToString();
		}

		private string CreateAnswerBody(List<JsonQuestionModel> questions) {
			StringBuilder stringBuilder = new StringBuilder(@"<body><ul style=""display: flex;flex-wrap:wrap;list-style-type:none;"">");
			foreach (var group in questions.GroupBy<JsonQuestionModel,string>(p=>p.bNumber)) {
				var item = group.FirstOrDefault();
				foreach (var question in group) {
					string answer = question.answer;
					// For type 2 questions, the answer "1" is shown as correct (正确) and any other
					// value, null included, as wrong (错误).
					if (question.type == 2) {
						answer= question.answer == "1" ? "正确" : "错误";
					}
					string sText = "<li style=\"width: 100px\"><span>" + question.sNumber + ".<span style=\"color:#63DE78\"> " + answer + "</span></span></li>";
					stringBuilder.Append(sText);
				}
			}
			stringBuilder.Append(@"<script src=""jquery.mathjax.js""></script>");
			stringBuilder.Append("</ul>");
			stringBuilder.Append("</body>");
			return stringBuilder.ToString();
		}

		private string CreateTitle(JsonQuestionModel model) {
			// A blank section title adds nothing, so its questions follow without a heading.
			if (string.IsNullOrWhiteSpace(model.bTitle)) {
				return string.Empty;
			}
			StringBuilder stringBuilder = new StringBuilder("<p>");
			stringBuilder.Append(model.bNumber + ":" + model.bTitle);
			stringBuilder.Append("</p>");
			return stringBuilder.ToString();
		}

		private string CreateItem(JsonQuestionModel model) {
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("<div style='display:flex'>");
			stringBuilder.Append("<div style='width:25px'>" + model.sNumber + "、</div>");
			stringBuilder.Append("<div style='flex'>");
			// The question body is appended as-is, so it renders as HTML markup.
			stringBuilder.Append(model.body);
			stringBuilder.Append("</div>");
			stringBuilder.Append("</div>");
			stringBuilder.Append("<p>");
			if (model.type == 2) {
				string answer= model.answer == "1" ? "正确" : "错误";
				stringBuilder.Append("答案:" + answer);
			} else {
				stringBuilder.Append("答案:" + model.answer);
			}
			stringBuilder.Append("</p>");
			stringBuilder.Append("<p>");
			stringBuilder.Append("解析:" + model.analysis);
			stringBuilder.Append("</p>");
			return stringBuilder.ToString();
		}

		public void Move(AnswerAdpaterQuestionMoveModel model) {
			if (this.webBrowser.Document == null) return;
			// Only Y is stored; currentX is set only to 0 in the Set methods, so Zoom always
			// scrolls back to the left edge.
			this.currentY = model.Y;
			this.webBrowser.Document.Window.ScrollTo(model.X, model.Y);
			Console.WriteLine($"Scale:{scale},CurrentY:{model.Y}");
		}

		public void Zoom(AnswerAdpaterQuestionZoomModel model) {
			try {
				// scale is stored before the document check, so a Zoom that arrives before loading
				// still takes effect in WebBrowser_DocumentCompleted.
				scale = model.Scale;
				if (this.webBrowser.Document == null) return;
				lock (_lock) {
					// Adding count back to value leaves value equal to the new percentage: Scale
					// 2.5 gives 250 - 100 = 150, and then 100 + 150 = 250.
					var count = (int)(model.Scale * 100) - (int)value;
					value = (int)value + count;
					try {
						var axIw = this.webBrowser.ActiveXInstance as SHDocVw.WebBrowser;
						axIw.ExecWB(SHDocVw.OLECMDID.OLECMDID_OPTICAL_ZOOM, SHDocVw.OLECMDEXECOPT.OLECMDEXECOPT_DONTPROMPTUSER, ref value, ref obj);
					} catch (NotSupportedException) {
						// Mono's WebBrowser has no ActiveX browser (Internet Explorer) to zoom: the page keeps its size.
					}
					// Optical zoom shifts the view, so the last known position is restored before
					// the state is reported.
					this.webBrowser.Document.Window.ScrollTo(this.currentX, this.currentY);
					this.SendZoomModel(false);
					Console.WriteLine(scale);
				}
			} catch (Exception) {
			}
		}

		/// <summary>
		/// Reports the zoom state to the teacher as display command 2. IsInitial is true only for
		/// the report sent after a page load.
		/// </summary>
		private void SendZoomModel(bool IsInitial) {
			var displayModel = new AnswerAdpaterQuestionDisplayModel() {
				Cmd = 2
			};
			var zoomModel = new AnswerAdpaterQuestionZoomModel() {
				Scale = scale,
				IsInitial = IsInitial,
				MaxValue = this.webBrowser.Document.Body.ScrollRectangle.Height
			};
			// The reported Y is capped at the page height; for example, a stored 3000 on a
			// 2400-high page is sent as 2400.
			zoomModel.CurrentY = Math.Min(this.currentY, zoomModel.MaxValue);
			displayModel.ZoomModel = zoomModel;
			// The serialized model is framed by PackageHelper with the fixed "62" argument before
			// it is sent to the teacher session.
			var buffer = PackageHelper.MessageToBytes(JsonConvert.SerializeObject(displayModel), "62");
			SuperSocket.K12SessionFactory.SendMessageToTeacher(buffer);
			Console.WriteLine($"Scale:{scale},MaxValue:{zoomModel.MaxValue},CurrentY:{zoomModel.CurrentY}");
		}

		protected override void Dispose(bool disposing) {
			if (disposing && this.components != null) {
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds a borderless form kept out of the taskbar, with the browser docked to fill it;
		/// the Set methods later resize it to the primary screen's working area.
		/// </summary>
		private void InitializeComponent() {
			this.webBrowser = new WebBrowser();
			this.SuspendLayout();
      this.webBrowser.Dock = DockStyle.Fill;
      this.webBrowser.Location = new System.Drawing.Point(0, 0);
      this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
      this.webBrowser.Name = "webBrowser";
      this.webBrowser.Size = new System.Drawing.Size(943, 535);
      this.webBrowser.TabIndex = 0;
      this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(943, 535);
      this.Controls.Add(this.webBrowser);
      this.FormBorderStyle = FormBorderStyle.None;
      this.Name = "FrmHtmlPresenter";
      this.ShowInTaskbar = false;
      this.Text = "FrmHtmlPresenter";
      this.ResumeLayout(false);
		}
	}
}
