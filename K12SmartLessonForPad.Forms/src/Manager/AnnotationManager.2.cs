/*
 * Keeps annotation strokes in memory for each document page and serves them back over the event
 * bus. SetPowerPointPage or SetImagePage picks the current page and publishes its stored strokes
 * as a restore event. AddImageDraw then records strokes into that page's list. The event handlers
 * rebuild strokes for redraw requests, report whether a document has annotations, and render
 * annotated pages to the desktop. All of these share the _store dictionary and CurrentDocument, so
 * a page must be selected before AddImageDraw records anything.
 */
using K12SmartLessonForPad.Data.Dto;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.DocumentModels;
using K12SmartLessonForPad.Data.Dto.Models.PPTControlModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.Constants;
using K12SmartLessonForPad.Forms.Models.EventModels;
using K12SmartLessonForPad.Forms.Models.EventModels.DocumentControlModel;
using K12SmartLessonForPad.Forms.Utility;
using K12SmartLessonForPad.Forms.WebServer.Http;
using K12SmartLessonForPad.WebServer.HttpFacility.Session;
using K12SmartLessonForPad.WebServer.HttpFacility.View;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using DrawPoint = K12SmartLessonForPad.Data.Dto.Models.ImageDraw;

namespace K12SmartLessonForPad.Forms.Manager
{
    /// <summary>
    /// 批注管理器
    /// </summary>
    public class AnnotationManager : BasePageManager,
        EventBus.IEventHandler<RequestDrawPointEventModel>,
        EventBus.IEventHandler<DocumentImageExportEventModel>,
        EventBus.IEventHandler<DrawStatusReportEventModel>
    {
        /// <summary>
        /// 【智慧课堂批注】 
        /// </summary>
        const string AnnonatationDesktopDirName = "【智慧课堂批注】";

        /// <summary>
        /// Lazily created by the Instance getter; creating it subscribes the instance to all three
        /// event types.
        /// </summary>
        private static AnnotationManager _instance;

        /// <summary>
        /// Maps each page to its stroke frames. Entries with id -1 are "shadow" copies of the
        /// latest frame, and every reader that counts or exports real strokes filters on id &gt;=
        /// 0.
        /// </summary>
        private Dictionary<AnnotationDestinationModel, List<DocumentImageDrawModel>> _store = new Dictionary<AnnotationDestinationModel, List<DocumentImageDrawModel>>();

        /// <summary>
        /// Key for _store. DocumentType is carried but ignored by Equals, so a key built with
        /// DocumentType.None still finds a page stored as PPT or PDF.
        /// </summary>
        public class AnnotationDestinationModel
        {
            public AnnotationDestinationModel(string fileName, int page, DocumentType type)
            {
                FileName = fileName;
                Page = page;
                DocumentType = type;
            }

            public string FileName { get; set; }

            public int Page { get; set; }

            public DocumentType DocumentType { get; set; }

            /// <summary>
            /// Equality uses FileName and Page only, so ("a.pptx", 3, PPT) equals ("a.pptx", 3,
            /// None).
            /// </summary>
            public override bool Equals(object obj)
            {
                var target = (AnnotationDestinationModel)obj;
                return target.FileName == this.FileName && target.Page == this.Page;
            }

            /// <summary>
            /// Sums the file name and page hashes, which stays consistent with Equals because both
            /// use the same two fields.
            /// </summary>
            public override int GetHashCode()
            {
                var value = FileName.GetHashCode();
                var value1 = Page.GetHashCode();
                return value + value1;
            }
        }

        /// <summary>
        /// Subscribes in the constructor, so every created instance receives the three events.
        /// </summary>
        public AnnotationManager()
        {
            EventBusManager.Instance.Subscribe<RequestDrawPointEventModel>(this);
            EventBusManager.Instance.Subscribe<DocumentImageExportEventModel>(this);
            EventBusManager.Instance.Subscribe<DrawStatusReportEventModel>(this);
        }

        public static AnnotationManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AnnotationManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// The page that AddImageDraw writes to. It is null until a page is set, and after
        /// ClearStatus.
        /// </summary>
        public AnnotationDestinationModel CurrentDocument { get; set; }

        public void SetPowerPointPage(string fileName, int page)
        {
            Console.WriteLine(String.Format("--设置当前页{0},页码{1}", fileName, page));
            var current = new AnnotationDestinationModel(fileName, page, K12SmartLessonForPad.Forms.Models.Constants.DocumentType.PPT);
            // Re-selecting the same page returns early, so no restore event is published again for
            // it.
            if (this.CurrentDocument != null && this.CurrentDocument.FileName == fileName && this.CurrentDocument.Page == page)
            {
                return;
            }
            else
            {
                this.CurrentDocument = current;
            }
            // The first visit to a page creates an empty list, so the restore event always carries
            // a non-null list.
            if (!this._store.ContainsKey(this.CurrentDocument))
            {
                this._store.Add(this.CurrentDocument, new List<DocumentImageDrawModel>());
            }
            var points = this._store[this.CurrentDocument];
            var evt = new AnnotationRestoreEventModel(fileName, K12SmartLessonForPad.Forms.Models.Constants.DocumentType.PPT, page, points);

            // Publishes the stored list itself rather than a copy, so any later change made
            // through AddImageDraw also shows in that list.
            EventBusManager.Instance.Publish(evt);
        }

        /// <summary>
        /// Only types == 1 is handled. The page number comes from the image file name, so "7.jpg"
        /// gives page 7, and a name that does not parse gives 0 through TryParse.
        /// </summary>
        public void SetImagePage(string fullName, string fileName, int types)
        {
            int page = 0;
            if (types == 1)
            {
                int.TryParse(Path.GetFileNameWithoutExtension(fullName), out page);
            }
            else
            {
                return;
            }

            // With types fixed at 1 here, the key and the restore event are tagged as PDF.
            var current = new AnnotationDestinationModel(fileName, page, types == 0 ? DocumentType.Image : DocumentType.PDF);
            if (this.CurrentDocument != null && this.CurrentDocument.FileName == fileName && this.CurrentDocument.Page == page)
            {
                return;
            }
            else
            {
                this.CurrentDocument = current;
            }

            if (!this._store.ContainsKey(this.CurrentDocument))
            {
                this._store.Add(this.CurrentDocument, new List<DocumentImageDrawModel>());
            }
            var points = this._store[this.CurrentDocument];
            var evt = new AnnotationRestoreEventModel(fileName, types == 0 ? DocumentType.Image : DocumentType.PDF, page, points);

            EventBusManager.Instance.Publish(evt);
        }

        /// <summary>
        /// Applies one drawing command to the current page and then refreshes that page's shadow
        /// frame. rotation is stored with each frame and later reused as the rotation for a redraw.
        /// </summary>
        public void AddImageDraw(DrawPoint imageDraw, int rotation)
        {
            if (this.CurrentDocument == null)
            {
                return;
            }
            if (!this._store.ContainsKey(this.CurrentDocument))
            {
                this._store.Add(this.CurrentDocument, new List<DocumentImageDrawModel>());
            }
            var points = this._store[this.CurrentDocument];
            // cmd 2 undoes a stroke, 3 and 4 clear the page, 5 to 7 replace a stroke by id, and
            // any other value appends the frame.
            if (imageDraw.cmd == 2)
            {
                //撤销策略
                if (points.Count > 0)
                {
                    // Undo removes every frame of the highest id. If only the shadow (id -1) is
                    // present, maxId is -1 and the shadow is removed instead.
                    var maxId = points.Max(p => p.id);

                    //移除关联数据
                    points.RemoveAll(p => p.id == maxId);
                }
            }
            else if (imageDraw.cmd == 3 || imageDraw.cmd == 4)
            {
                //清除策略
                this._store[this.CurrentDocument].Clear();
            }
            else if (imageDraw.cmd == 5 || imageDraw.cmd == 6 || imageDraw.cmd == 7)
            {
                // Replacement frames with fewer than two points are dropped. The early return also
                // skips the shadow refresh below.
                if (imageDraw.points == null || imageDraw.points.Count() < 2)
                {
                    return;
                }

                // Removing frames with the same id first leaves exactly one frame for that stroke.
                points.RemoveAll(p => p.id == imageDraw.id);
                points.Add(new DocumentImageDrawModel(imageDraw, rotation));
            }
            else
            {
                points.Add(new DocumentImageDrawModel(imageDraw, rotation));
            }

            //移除影子数据
            points.RemoveAll(p => p.id == -1);

            // Commands that reach this point, including undo and clear, leave exactly one shadow:
            // a copy of the latest command with id -1. The redraw handler reads its rotation from
            // it and falls back to sending it alone when a page has no strokes.
            var shadow = new DocumentImageDrawModel(imageDraw, rotation);
            shadow.id = -1;

            points.Add(shadow);
            Console.WriteLine("XXXXXXXXXXXXX记录点：" + points.Count);
        }

        /// <summary>
        /// Drops every page's strokes. CurrentDocument is kept and only reset by ClearStatus.
        /// </summary>
        public void Clear()
        {
            this._store.Clear();
        }
        /// <summary>
        /// 检测是否引用了画图
        /// </summary>
        /// <param name="documentName"></param>
        /// <returns></returns>
        public bool HasContainPoints(string documentName)
        {
            // Scans every page of the named document. A page holding only a shadow frame does not
            // count as annotated.
            foreach (var info in this._store.Keys.Where(p => p.FileName == documentName))
            {
                if (this._store[info].Where(p => p.id >= 0).Count() > 0)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 导出到桌面进行批注
        /// </summary>
        /// <param name="fileName"></param>
        public void ExportToDesktop(string fileName, string displayName)
        {
            var name = FileOperaterHelper.GetDocumentFileName(fileName);
            var path = Path.Combine(K12FilePathConstants.DocumentImageFilePath, name);

            // An empty or whitespace displayName falls back to the file name without its
            // extension.
            var documentFileName = String.IsNullOrWhiteSpace(displayName) ? Path.GetFileNameWithoutExtension(fileName) : displayName;
            var documentExtension = Path.GetExtension(fileName).TrimStart('.');

            var desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);

            // The subfolder combines the subject with month and day, so each day's exports are
            // grouped under the desktop annotation folder.
            var date = "【" + CacheDataFactory.Subject + DateTime.Now.ToString("MMdd") + "】";

            var outputDir = Path.Combine(desktopPath, AnnonatationDesktopDirName, date);
            if (!Directory.Exists(outputDir))
            {
                Directory.CreateDirectory(outputDir);
            }

            //所有批注
            foreach (var annontaition in this._store.Keys.Where(p => p.FileName == fileName))
            {
                try
                {
                    // Shadow frames are excluded, and pages without real strokes produce no output
                    // file.
                    var points = this._store[annontaition].Where(p => p.id >= 0).ToList();
                    if (points.Count <= 0)
                    {
                        continue;
                    }
                    // If the page image is missing, the Bitmap constructor throws, the outer catch
                    // swallows it, and only that page is skipped.
                    var fullName = Path.Combine(path, annontaition.Page + ".jpg");
                    using (Bitmap bitmap = new Bitmap(fullName))
                    {
                        try
                        {
                            // The rendering runs through _mainContext.Invoke. DrawCanvasManager
                            // draws the strokes over the page image into a memory stream, which is
                            // then reloaded as a Bitmap and saved.
                            _mainContext.Invoke(new Action(() =>
                            {
                                DrawCanvasManager drawCanvas = new DrawCanvasManager();
                                drawCanvas.SetBackImage(fullName);
                                using (var stream = new System.IO.MemoryStream())
                                {
                                    drawCanvas.SaveImage(stream, points);
                                    var result = new Bitmap(stream);
                                    // For "lesson.pptx" with no displayName, page 3 is saved as
                                    // "pptx_lesson_3.jpg".
                                    result.Save(Path.Combine(outputDir, documentExtension + "_" + documentFileName + "_" + annontaition.Page + ".jpg"));
                                    result.Dispose();
                                }
                            }));
                        }
                        catch (Exception)
                        {

                        }
                        finally
                        {
                            bitmap.Dispose();
                        }
                    }
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Clearing the current page means the next SetPowerPointPage or SetImagePage call always
        /// publishes a restore event, even for the same page.
        /// </summary>
        public void ClearStatus()
        {
            CurrentDocument = null;
        }

        #region -EventBus-
        public RequestDrawPointEventModel EventHandle(RequestDrawPointEventModel evt)
        {
            Console.WriteLine(String.Format("重绘请求。文档:{0},页码:{1}", evt.name, evt.page));
            try
            {
                // DocumentType.None is enough to find the page because the key's equality ignores
                // the type.
                AnnotationDestinationModel target = new AnnotationDestinationModel(evt.name, evt.page, K12SmartLessonForPad.Forms.Models.Constants.DocumentType.None);

                if (this._store.ContainsKey(target))
                {
                    var points = this._store[target];

                    var temp = new List<DocumentImageDrawModel>();

                    int rotation = 0;


                    // Rotation is taken from the shadow frame. Without one, it comes from the
                    // first frame of the highest id.
                    var proto = points.FirstOrDefault(p => p.id == -1);
                    if (proto != null)
                    {
                        rotation = proto.rotation;
                    }
                    else
                    {
                        var maxId = points.Max(p => p.id);
                        rotation = points.FirstOrDefault(p => p.id == maxId).rotation;
                    }
                    // Each stroke id becomes one output item. The item copies the last frame of
                    // its group and joins the points of all that stroke's frames in stored order.
                    foreach (var group in points.Where(p => p.id >= 0).GroupBy(p => p.id))
                    {
                        //最后一帧为执行过程（正在书写）
                        DocumentImageDrawModel item = new DocumentImageDrawModel(group.LastOrDefault(), rotation);
                        //提取整条线的点
                        var pointsArray = group.SelectMany(p => p.points).ToArray();
                        item.points = pointsArray;

                        temp.Add(item);
                    }

                    // When only the shadow exists, for example after a clear, the shadow is sent
                    // so that the receiver redraws a blank page.
                    if (temp.Count <= 0)
                    {
                        //终止重绘，发送一帧空白数据
                        temp.Add(proto);
                    }

                    // If the page was never stored, evt.points is left as the caller set it.
                    evt.points = temp;
                }
            }
            catch (System.Exception ex)
            {
                LoggerManager.LogInstance.Error(this.GetType().Name + ":RequestDrawPointEventModel", ex);
            }

            return evt;
        }

        public DocumentImageExportEventModel EventHandle(DocumentImageExportEventModel evt)
        {
            try
            {
                // Export failures outside the per-page catches are logged, and the event is still
                // returned.
                this.ExportToDesktop(evt.fileName, evt.displayName);
            }
            catch (System.Exception ex)
            {
                LoggerManager.LogInstance.Error(this.GetType().Name + ":DocumentImageExportEventModel", ex);
            }

            return evt;
        }

        public DrawStatusReportEventModel EventHandle(DrawStatusReportEventModel evt)
        {
            try
            {
                // hasDraw is only assigned if the check succeeds. An exception leaves the incoming
                // value unchanged.
                evt.hasDraw = HasContainPoints(evt.name);
            }
            catch (System.Exception ex)
            {
                LoggerManager.LogInstance.Error(this.GetType().Name + ":DrawStatusReportEventModel", ex);
            }

            return evt;
        }
        #endregion
    }
}
