/*
 * Carries out answer-adapter events that touch the UI or the student caches. It binds an adapter
 * serial number to a cached student, and it opens, zooms, moves or closes an HTML presenter
 * window. It opens or closes an image window, and it rewrites cached student names when the
 * single-list setting changes. Work on forms is marshalled to the UI thread: the presenter goes
 * through the inherited _mainContext with Invoke, and the image window through mContext with
 * BeginInvoke. Student changes are made in both the app's CacheDataFactory and the adapter
 * library's cache, then pushed with UpdateStudentList. Image paths built from event data are
 * checked by IsInsideFolder before they are shown.
 */
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.AnswerAdapter.Models;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.Mapping;
using K12SmartLessonForPad.Forms.Utility;
using System;
using System.Linq;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.Manager
{
    public class AnswerAdapterManager : BasePageManager,
                                        IEventHandler<BindAdapterModel>,
                                        IEventHandler<AnswerAdpaterQuestionDisplayModel>,
                                        IEventHandler<AnswerAdpaterCutScreenImageModel>,
                                        IEventHandler<SingleListEnabledChanged>
    {
        /// <summary>
        /// This is the first open form at construction time, so at least one form must already be
        /// open. It is used only for marshalling the image window.
        /// </summary>
        private Control mContext;
        /// <summary>
        /// Reused across display commands; CheckWindow recreates it when it is null or disposed.
        /// </summary>
        private FrmHtmlPresenter mPresenter;
        /// <summary>
        /// Recreated on the next image event whenever it is null or disposed, for example after a
        /// close command.
        /// </summary>
        FrmImage frmImage;

        public AnswerAdapterManager() : base()
        {
            mContext = System.Windows.Forms.Application.OpenForms[0];
        }

        public BindAdapterModel EventHandle(BindAdapterModel evt)
        {
            try
            {
                var student = CacheDataFactory.StudentList.FirstOrDefault(p => p.Kid == evt.Kid);
                if (student != null)
                {
                    // The serial number replaces SN and macAddress is cleared in both caches, but
                    // only the adapter-library record is pushed back.
                    student.SN = evt.SN;
                    student.macAddress = null;
                }
                var adStudent = K12AdapterLibrary.DataCache.CacheDataFactory.StudentList.FirstOrDefault(p => p.Kid == evt.Kid);
                if (adStudent != null)
                {
                    adStudent.SN = evt.SN;
                    adStudent.macAddress = null;
                }
                K12AdapterLibrary.DataCache.CacheDataFactory.UpdateStudentList(new System.Collections.Generic.List<K12AdapterLibrary.Models.StudentInfo> { adStudent });
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":BindAdapterModel", e);
            }
            return evt;
        }

        public AnswerAdpaterQuestionDisplayModel EventHandle(AnswerAdpaterQuestionDisplayModel evt)
        {
            try
            {
                // Cmds 1, 5 and 7 load HTML, JSON or an answer into the presenter, creating it if
                // needed. Cmds 2 and 3 act only on a live window, and 4 closes it. Any other
                // value, including 6, does nothing.
                switch (evt.Cmd)
                {
                    case 1:
                        // CheckWindow runs first so that mPresenter exists when the delegate runs.
                        // Invoke is synchronous, so the event thread waits for the UI update.
                        CheckWindow();
                        _mainContext.Invoke(new Action(() =>
                        {
                            mPresenter.SetHtml(evt.FileName);
                            mPresenter.Show();
                            mPresenter.Activate();
                        }));
                        break;

                    case 2:
                        // Zoom and move never recreate the presenter; they are skipped once it is
                        // gone.
                        if (mPresenter != null && !mPresenter.IsDisposed)
                        {
                            _mainContext.Invoke(new Action(() =>
                            {
                                mPresenter.Zoom(evt.ZoomModel);
                            }));
                        }
                        break;

                    case 3:
                        if (mPresenter != null && !mPresenter.IsDisposed)
                        {
                            _mainContext.Invoke(new Action(() =>
                            {
                                mPresenter.Move(evt.MoveModel);
                            }));
                        }
                        break;

                    case 4:
                        _mainContext.Invoke(new Action(() =>
                        {
                            // Closing a modeless form disposes it, so the next cmd 1, 5 or 7 goes
                            // through CheckWindow and builds a new presenter.
                            mPresenter?.Close();

                        }));
                        break;

                    case 5:
                        CheckWindow();
                        _mainContext.Invoke(new Action(() =>
                        {
                            mPresenter.SetJson(evt.FileName);
                            mPresenter.Show();
                            mPresenter.Activate();
                        }));
                        break;

               

                    case 7:
                        CheckWindow();
                        _mainContext.Invoke(new Action(() =>
                        {
                            mPresenter.SetAnswer(evt.FileName);
                            mPresenter.Show();
                            mPresenter.Activate();
                        }));
                        break;
                }
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":AnswerAdpaterQuestionDisplayModel", e);
            }
            return evt;
        }


        public AnswerAdpaterCutScreenImageModel EventHandle(AnswerAdpaterCutScreenImageModel evt)
        {
            if (frmImage == null || frmImage.IsDisposed)
            {
                frmImage = new FrmImage();
            }
            try
            {
                // BeginInvoke returns at once, so errors raised inside ImageOpenCmd are caught and
                // logged there, not by this catch.
                mContext.BeginInvoke(new Action(() =>
                {
                    ImageOpenCmd(evt);
                }));
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":AnswerAdpaterCutScreenImageModel", e);
            }
            return evt;
        }

        public SingleListEnabledChanged EventHandle(SingleListEnabledChanged evt)
        {
            // 1. 当前学生信息
            // 2. 单列表状态发生修改
            try
            {
                // When the list is disabled, every student's name and number are reset to the kid.
                // Otherwise they are restored from the record container, and students with no
                // record keep their current values.
                if (evt.ListDisabled)
                {
                    CacheDataFactory.StudentList.ForEach(p =>
                    {
                        p.SNumber = p.Kid;
                        p.Name = p.Kid;
                    });
                }
                else
                {
                    foreach (var item in CacheDataFactory.StudentList)
                    {
                        var result = CacheDataFactory.RecordStudentInfoContainer.FirstOrDefault(t => t.Kid == item.Kid);
                        if (result != null)
                        {
                            item.SNumber = result.SNumber;
                            item.Name = result.Name;
                        }
                    }
                }
                // The whole list is mapped and pushed to the adapter cache on every change of the
                // setting.
                K12AdapterLibrary.DataCache.CacheDataFactory.UpdateStudentList(CacheDataFactory.StudentList.Select(p => StudentListMapping.StudentListToAdpaterStudentList(p)).ToList());
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":SingleListEnabledChanged", e);
            }

            return evt;
        }

        private void CheckWindow()
        {
            if (mPresenter == null || mPresenter.IsDisposed)
            {
                // The presenter is created on the UI thread so that its later Invoke calls run on
                // the thread that owns it.
                _mainContext.Invoke(new Action(() =>
                {
                    mPresenter = new FrmHtmlPresenter();
                }));
            }
        }

        private void ImageOpenCmd(ImageOpen model)
        {
            try
            {
                // Only cmd 0 opens an image; any other value closes and disposes the window.
                if (model.cmd == 0)
                {
                    if (model.types == 1)
                    { // 如果是文档图片；
                        // The path is the document image folder, then a folder derived from
                        // fileName, then name. For example, with the folder "C:\Docs" and name
                        // "..\..\a.png", the path resolves outside "C:\Docs\" and is rejected.
                        var imagePath = System.IO.Path.Combine(K12FilePathConstants.DocumentImageFilePath, FileOperaterHelper.GetDocumentFileName(model.fileName, ""), model.name);
                        if (!IsInsideFolder(K12FilePathConstants.DocumentImageFilePath, imagePath))
                        {
                            throw new ArgumentException("Image path is outside the document image folder.");
                        }
                        // name is overwritten with the checked full path before it reaches the
                        // image window.
                        model.name = imagePath;
                    }
                    else
                    {
                        // If name is rooted, Path.Combine returns it unchanged, so the folder
                        // check below is what confines it.
                        var imagePath = System.IO.Path.Combine(K12FilePathConstants.UploadFilePath, model.name);
                        if (!IsInsideFolder(K12FilePathConstants.UploadFilePath, imagePath))
                        {
                            throw new ArgumentException("Image path is outside the upload folder.");
                        }
                        model.name = imagePath;
                    }

                    // The window is shown only when hidden but activated every time, so a repeated
                    // open brings it to the front.
                    frmImage.Execute(0, model);
                    if (!frmImage.Visible)
                    {
                        frmImage.Show();
                    }
                    frmImage.Activate();
                }
                else
                {
                    frmImage.Close();
                    frmImage.Dispose();
                }
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":ImageOpenCmd", e);
            }
        }

        private static bool IsInsideFolder(string folder, string path)
        {
            // A null or empty folder means the current directory. The trailing separator stops a
            // sibling such as "C:\Docs2" from matching the root "C:\Docs".
            var root = System.IO.Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            if (!root.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                root += System.IO.Path.DirectorySeparatorChar;
            }
            // GetFullPath resolves ".." segments before the case-insensitive prefix test.
            var fullPath = System.IO.Path.GetFullPath(path);
            return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

    }
}
