/*
 * Keeps annotation strokes in memory for each document page and serves event-bus requests to
 * replay, report and export them. SetPowerPointPage and SetImagePage pick the current page, record
 * it on a static stack of shown pages, and publish a restore event carrying that page's stroke
 * list. AddImageDraw then edits the current page's list according to each stroke's command code.
 * Each list also holds one entry with id -1 that copies the latest stroke, and the redraw handler
 * reads its rotation. Export draws stored strokes over saved page images on the main context and
 * writes JPEG files into a desktop folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.DocumentModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Models;
using static K12SmartLessonForPad.Forms.Models.Constants;
using K12SmartLessonForPad.Forms.Models.EventModels;
using K12SmartLessonForPad.Forms.Models.EventModels.DocumentControlModel;
using K12SmartLessonForPad.Forms.Utility;

namespace K12SmartLessonForPad.Forms.Manager
{
    /// <summary>
    /// Subscribes itself in its constructor to redraw, export, draw-status and form-close events,
    /// and answers each through the matching EventHandle overload.
    /// </summary>
    public class AnnotationManager : BasePageManager,
        IEventHandler<RequestDrawPointEventModel>, IEventHandler<DocumentImageExportEventModel>,
        IEventHandler<DrawStatusReportEventModel>, IEventHandler<FormCloseInfo>
    {
        /// <summary>
        /// Top-level folder under the user's desktop that ExportToDesktop writes into.
        /// </summary>
        private const string AnnonatationDesktopDirName = "【智慧课堂批注】";
        /// <summary>
        /// Created on first read of Instance.
        /// </summary>
        private static AnnotationManager _instance;
        /// <summary>
        /// Static, so it is shared by every instance. RecordAnnotation keeps at most one entry per
        /// file name at the top, ClosePage pops from it, and a FormCloseInfo event empties it.
        /// </summary>
        private static readonly Stack<AnnotationDestinationModel> _AnnotationFrmStack = new Stack<AnnotationDestinationModel>();

        /// <summary>
        /// Stroke lists per page. Keys compare by FileName and Page only, so a key built with
        /// DocumentType.None in the redraw handler still finds a page stored as PPT or Document.
        /// </summary>
        private Dictionary<AnnotationDestinationModel, List<DocumentImageDrawModel>> _store =
            new Dictionary<AnnotationDestinationModel, List<DocumentImageDrawModel>>();

        public AnnotationManager()
        {
            EventBusManager.Instance.Subscribe<RequestDrawPointEventModel>(this);
            EventBusManager.Instance.Subscribe<DocumentImageExportEventModel>(this);
            EventBusManager.Instance.Subscribe<DrawStatusReportEventModel>(this);
            EventBusManager.Instance.Subscribe<FormCloseInfo>(this);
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
        /// Page that AddImageDraw writes to. While it is null, incoming strokes are dropped.
        /// </summary>
        public AnnotationDestinationModel CurrentDocument { get; set; }

        public void SetPowerPointPage(string fileName, int page)
        {
            Console.WriteLine($"--设置当前页{fileName},页码{page}");
            // Keys always use the bare file name, so the same file opened from different folders
            // shares one annotation set.
            fileName = Path.GetFileName(fileName);
            AnnotationDestinationModel singleModel = new AnnotationDestinationModel(fileName, page,
                DocumentType.PPT);

            // Returning to the page already shown skips the stack update and publishes no restore
            // event.
            if (CurrentDocument != null && CurrentDocument.FileName == fileName && CurrentDocument.Page == page)
            {
                return;
            }
            CurrentDocument = singleModel;
            // The page is pushed on the stack before its list is created, so ClosePage can fall
            // back to it later.
            RecordAnnotation(singleModel);
            if (!_store.ContainsKey(CurrentDocument))
            {
                _store.Add(CurrentDocument, new List<DocumentImageDrawModel>());
            }

            var points = _store[CurrentDocument];
            var eventArg = new AnnotationRestoreEventModel(fileName, DocumentType.PPT, page, points);

            EventBusManager.Instance.Publish(eventArg);
        }

        public void SetImagePage(string fullName, string fileName, int types)
        {
            // For types 1 the page number comes from the full name without its extension; TryParse
            // leaves 0 when that is not a number, e.g. "3.jpg" gives page 3 and "cover.jpg" gives
            // page 0.
            int page = 0;
            if (types == 1)
            {
                //判断fileName 是否是数字
                int.TryParse(Path.GetFileNameWithoutExtension(fullName), out page);
            }
            else
            {
                // Any type other than 1 clears the current page, so strokes arriving afterwards
                // are ignored until a page is set again.
                CurrentDocument = null;
                return;
            }
            var model = new AnnotationDestinationModel(Path.GetFileName(fileName), page,
                types == 0 ? DocumentType.Image : DocumentType.Document);
            // Unlike SetPowerPointPage, the page is recorded on the stack before the same-page
            // check, so a repeated call still refreshes the top of the stack.
            RecordAnnotation(model);
            if (CurrentDocument != null && CurrentDocument.FileName == fileName && CurrentDocument.Page == page)
            {
                return;
            }
            CurrentDocument = model;

            if (!_store.ContainsKey(CurrentDocument))
            {
                _store.Add(CurrentDocument, new List<DocumentImageDrawModel>());
            }

            var points = _store[CurrentDocument];
            var eventArg = new AnnotationRestoreEventModel(fileName, types == 0 ? DocumentType.Image : DocumentType.Document, page, points);
            EventBusManager.Instance.Publish(eventArg);
        }

        public void ClosePage(string fileName)
        {
            // Only the top of the stack is compared with the closed file.
            if (_AnnotationFrmStack.Count <= 0) return;
            var name = Path.GetFileName(fileName);
            var model = _AnnotationFrmStack.Peek();
            if (model.FileName == name)
            {
                // If the stack becomes empty after this pop, CurrentDocument keeps its previous
                // value.
                _AnnotationFrmStack.Pop();
                if (_AnnotationFrmStack.Count > 0)
                {
                    CurrentDocument = _AnnotationFrmStack.Peek();
                }
            }
            else
                CurrentDocument = model;

            if (CurrentDocument != null)
            {
                Console.WriteLine("!!!当前页面:" + CurrentDocument.FileName);
            }
        }

        public void AddImageDraw(ImageDraw imageDraw, int rotation)
        {
            // Strokes that arrive before any page is set are discarded.
            if (CurrentDocument == null)
            {
                return;
            }
            if (!_store.ContainsKey(CurrentDocument))
            {
                _store.Add(CurrentDocument, new List<DocumentImageDrawModel>());
            }
            var points = _store[CurrentDocument];
            if (imageDraw.cmd == 2)//ctrl+z
            {
                // Undo removes every entry that shares the highest id. For ids {3, 3, 5, -1} it
                // removes the entry with id 5. If only the -1 entry is left, that entry is removed
                // and then added again below.
                if (points.Count > 0)
                {
                    var maxId = points.Max(p => p.id);
                    points.RemoveAll(p => p.id == maxId);
                }
            }
            else if (imageDraw.cmd == 3 || imageDraw.cmd == 4)
            {
                // Commands 3 and 4 empty the page; after the refresh below, the list holds only
                // the -1 entry.
                _store[CurrentDocument].Clear();
            }
            else if (imageDraw.cmd == 5 || imageDraw.cmd == 6 || imageDraw.cmd == 7)
            {
                // Commands 5 to 7 replace the stroke with the same id. With fewer than two points
                // the method returns before the -1 entry is refreshed.
                if (imageDraw.points == null || imageDraw.points.Count() < 2)
                {
                    return;
                }
                points.RemoveAll(p => p.id == imageDraw.id);
                points.Add(new DocumentImageDrawModel(imageDraw, rotation));
            }
            else
            {
                // Other commands append, so several entries can share one id; the redraw handler
                // joins their points.
                points.Add(new DocumentImageDrawModel(imageDraw, rotation));
            }
            // Exactly one -1 entry is kept per page. It copies the latest draw command and
            // rotation, even after an undo or a clear.
            points.RemoveAll(p => p.id == -1);
            DocumentImageDrawModel lastModel = new DocumentImageDrawModel(imageDraw, rotation);
            lastModel.id = -1;
            points.Add(lastModel);

            Console.WriteLine("XXXXXXXXXXXXX记录点：" + points.Count);
        }

        public void Clear()
        {
            // Only stroke data is dropped; the page stack and CurrentDocument keep their values.
            _store.Clear();
        }

        public bool HasContainPoints(string documentName)
        {
            documentName = Path.GetFileName(documentName);
            foreach (var models in _store.Keys.Where(p => p.FileName == documentName))
            {
                // The -1 entry is skipped. A page counts as drawn when any id group has more than
                // one entry or its first entry has a non-zero cmd, so one lone cmd 0 entry does
                // not count.
                foreach (var models1 in _store[models].Where(p => p.id >= 0).ToList().GroupBy(p => p.id))
                {
                    if (models1.FirstOrDefault().cmd != 0 || models1.Count() > 1)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void ExportToDesktop(string fileName, string displayName)
        {

            var key = FileOperaterHelper.GetDocumentFileName(fileName);
            var imageFilePath = Path.Combine(K12FilePathConstants.DocumentImageFilePath, key);
            // For example, "lesson.pptx" with an empty displayName and page 3 gives the output
            // name "pptx_lesson_3.jpg".
            var documentFileName = string.IsNullOrWhiteSpace(displayName) ? Path.GetFileNameWithoutExtension(fileName) : displayName;
            var documentExtension = Path.GetExtension(fileName).TrimStart('.');
            var desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            // Output goes to Desktop\【智慧课堂批注】\【subject + month and day】, so exports of the same
            // subject on the same day share one folder.
            var prefix = $"【{CacheDataFactory.Subject}{DateTime.Now.ToString("MMdd")}】";
            var outputDir = Path.Combine(desktopPath, AnnonatationDesktopDirName, prefix);
            if (!Directory.Exists(outputDir))
            {
                Directory.CreateDirectory(outputDir);
            }
            foreach (var annontaition in _store.Keys.Where(p => p.FileName == Path.GetFileName(fileName)))
            {
                try
                {
                    // Pages that hold only the -1 entry produce no image.
                    var points = _store[annontaition].Where(p => p.id >= 0).ToList();
                    if (points.Count <= 0)
                    {
                        continue;
                    }
                    var fullName = Path.Combine(imageFilePath, annontaition.Page + ".jpg");

                    // Opening the page image first makes a missing or unreadable file throw. The
                    // outer catch then skips that page and the loop goes on.
                    using (var tempImage = new Bitmap(fullName))
                    {
                        try
                        {
                            // Rendering runs on the main context inside Invoke. Stroke entries are
                            // passed as stored, without the per-id joining the redraw handler
                            // does.
                            _mainContext.Invoke(new Action(() =>
                            {
                                var manager = new DrawCanvasManager();
                                manager.SetBackImage(fullName);
                                using (var memoryStream = new MemoryStream())
                                {
                                    manager.SaveImage(memoryStream, points);
                                    var image = new Bitmap(memoryStream);
                                    image.Save(Path.Combine(outputDir, documentExtension + "_" + documentFileName + "_" + annontaition.Page + ".jpg"));
                                    image.Dispose();
                                }
                            }));
                        }
                        catch (Exception ex)
                        {
                            
                        }
                    }
                }
                catch (Exception ex)
                {
                }
            }
        }

        public void ClearStatus()
        {
            // Only forgets the current page; stored strokes and the stack are kept.
            CurrentDocument = null;
        }

        public RequestDrawPointEventModel EventHandle(RequestDrawPointEventModel evt)
        {
            Console.WriteLine($"重绘请求。文档:{evt.name},页码:{evt.page}");
            try
            {
                // Only name and page take part in the key lookup, so DocumentType.None matches any
                // stored type.
                var documentModel = new AnnotationDestinationModel(Path.GetFileName(evt.name), evt.page, DocumentType.None);
                if (_store.ContainsKey(documentModel))
                {
                    var points = _store[documentModel];
                    List<DocumentImageDrawModel> newPoints = new List<DocumentImageDrawModel>();

                    var rotation = 0;
                    // Rotation comes from the -1 entry, or else from the entry with the highest
                    // id.
                    var rotateModel = points.FirstOrDefault(p => p.id == -1);
                    if (rotateModel != null)
                    {
                        rotation = rotateModel.rotation;
                    }
                    else if (points.Count > 0)
                    {
                        var maxId = points.Max(p => p.id);
                        rotation = points.FirstOrDefault(p => p.id == maxId).rotation;
                    }

                    foreach (var keyValue in points.Where(p => p.id >= 0).ToList().GroupBy(p => p.id))
                    {
                        // Each id becomes one stroke: properties from its last entry and points
                        // joined in list order, e.g. two entries with 4 and 6 points give one
                        // stroke with 10 points.
                        var pointModel = new DocumentImageDrawModel(keyValue.LastOrDefault(), rotation);
                        var pointArray = keyValue.SelectMany(p => p.points).ToArray();
                        pointModel.points = pointArray;
                        newPoints.Add(pointModel);
                    }
                    // With no real strokes, the -1 entry alone is returned so the receiver still
                    // gets the rotation.
                    if (newPoints.Count <= 0 && rotateModel != null)
                    {
                        newPoints.Add(rotateModel);
                    }
                    // For a page that is not stored, evt.points is left as the sender set it.
                    evt.points = newPoints;
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":RequestDrawPointEventModel", ex);
            }
            return evt;
        }

        public DocumentImageExportEventModel EventHandle(DocumentImageExportEventModel evt)
        {
            try
            {
                // Errors are logged here, but ExportToDesktop also catches per-page errors itself,
                // so only folder or setup failures reach this catch.
                ExportToDesktop(evt.fileName, evt.displayName);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name+":DocumentImageExportEventModel", ex);
            }
            return evt;
        }

        public DrawStatusReportEventModel EventHandle(DrawStatusReportEventModel evt)
        {
            try
            {
                // If the check throws, hasDraw keeps the value the sender gave it.
                evt.hasDraw = HasContainPoints(evt.name);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":DrawStatusReportEventModel", ex);
            }
            return evt;
        }

        public FormCloseInfo EventHandle(FormCloseInfo evt)
        {
            // Closing a form empties the page stack only; stroke data stays.
            _AnnotationFrmStack.Clear();
            return evt;
        }

        private void RecordAnnotation(AnnotationDestinationModel model)
        {
            // Replaces the top entry when it belongs to the same file. For example, [a.pptx p1]
            // followed by a.pptx p2 gives [a.pptx p2], and then b.jpg gives [a.pptx p2, b.jpg].
            if (_AnnotationFrmStack.Count > 0 && _AnnotationFrmStack.Peek().FileName == model.FileName)
            {
                _AnnotationFrmStack.Pop();
            }
            _AnnotationFrmStack.Push(model);
        }

        /// <summary>
        /// Store key for one page of a document.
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

            public override bool Equals(object obj)
            {
                // The cast throws for objects of another type. DocumentType is not compared, so
                // one file and page is a single key whatever its type.
                var o = (AnnotationDestinationModel) obj;
                return o.FileName == FileName && o.Page == Page;
            }

            public override int GetHashCode()
            {
                var hash1 = FileName.GetHashCode();
                var hash2 = Page.GetHashCode();
                // Adds the name and page hashes. This stays in line with Equals because both use
                // only FileName and Page.
                var result = hash1 + hash2;
                return result;
            }
        }
    }
}
