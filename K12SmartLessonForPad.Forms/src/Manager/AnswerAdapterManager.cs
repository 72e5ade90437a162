/*
 * Drives the tablet's presentation windows and roster data in response to answer-adapter commands
 * from the event bus. An HTML presenter is created lazily by CheckWindow and then shown, zoomed,
 * moved or closed by command number, with each such window operation run synchronously on the UI
 * thread through _mainContext from BasePageManager. Screenshot images use a separate image form,
 * dispatched asynchronously on the first open form. Binding and single-list changes edit the local
 * student cache and then push matching records into the adapter library's own cache.
 */
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Forms.AnswerAdapter.Models;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Models.Mapping;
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
        /// The first open form, unlike _mainContext which prefers a MainForm; only the image
        /// handler dispatches through it.
        /// </summary>
        Control mContext;
        /// <summary>
        /// Shared by all display commands; created by CheckWindow on the UI thread and reused until
        /// disposed.
        /// </summary>
        FrmHtmlPresenter mPresenter;
        FrmImage frmImage;
        public AnswerAdapterManager()
        {
            this.mContext = Application.OpenForms[0];
        }

        /// <summary>
        /// 绑定设备
        /// </summary>
        /// <param name="evt"></param>
        /// <returns></returns>
        public BindAdapterModel EventHandle(BindAdapterModel evt)
        {
            try
            {
                // The SN is written into both the local cache entry and the adapter library's
                // entry; either may be absent, and then only that side's AddSN is skipped.
                var studentInfo = CacheDataFactory.StudentList.FirstOrDefault(p => p.Kid == evt.Kid);
                // 同步SN
                if (studentInfo != null)
                {
                    studentInfo.AddSN(evt.SN);
                }
                var adapterStudentInfo = K12AdapterLibrary.DataCache.CacheDataFactory.StudentList.FirstOrDefault(p => p.Kid == evt.Kid);
                if (adapterStudentInfo != null)
                {
                    adapterStudentInfo.AddSN(evt.SN);
                }
                // The adapter-side record is then passed back as a one-element list.
                K12AdapterLibrary.DataCache.CacheDataFactory.UpdateStudentList(new List<StudentInfo> { adapterStudentInfo });
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":BindAdapterModel", ex);
            }
            return evt;
        }

        public AnswerAdpaterQuestionDisplayModel EventHandle(AnswerAdpaterQuestionDisplayModel evt)
        {
            try
            {
                // Commands 1, 5 and 7 create the presenter if needed and load HTML, JSON or an
                // answer from FileName before showing and activating it; 2 and 3 act only on a
                // live presenter; 4 closes it; any other number does nothing.
                switch (evt.Cmd)
                {
                    case 1:
                        // CheckWindow runs first, and because Invoke blocks until the creation
                        // finishes, mPresenter is set inside the delegate that follows.
                        CheckWindow();
                        _mainContext.Invoke(new Action(() =>
                        {
                            mPresenter.SetHtml(evt.FileName);
                            mPresenter.Show();
                            mPresenter.Activate();
                        }));
                        break;
                    case 2:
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
                            if (mPresenter != null)
                            {
                                mPresenter.Close();
                            }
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
            catch (Exception ex)
            {

                LoggerManager.LogInstance.Error(GetType().Name + ":AnswerAdpaterQuestionDisplayModel", ex);
            }
            return evt;
        }

        /// <summary>
        /// 打开图片
        /// </summary>
        /// <param name="evt"></param>
        /// <returns></returns>
        public AnswerAdpaterCutScreenImageModel EventHandle(AnswerAdpaterCutScreenImageModel evt)
        {
            // The image form is rebuilt when absent or disposed, for example after a non-zero
            // command closed and disposed it in ImageOpenCmd.
            if (frmImage == null || frmImage.IsDisposed)
            {
                frmImage = new FrmPage.FrmImage();
            }
            try
            {
                // BeginInvoke returns immediately, so this catch only sees dispatch failures;
                // errors inside ImageOpenCmd are handled by its own catch.
                mContext.BeginInvoke(new Action(() =>
                 {
                     ImageOpenCmd(evt);
                 }));
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":AnswerAdpaterCutScreenImageModel", ex);
            }
            return evt;
        }

        public SingleListEnabledChanged EventHandle(SingleListEnabledChanged evt)
        {
            try
            {
                // With the list disabled every cached student shows the kid as name and number;
                // when enabled, values are restored from RecordStudentInfoContainer, and students
                // not recorded there keep what they had.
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
                        var moduel = CacheDataFactory.RecordStudentInfoContainer.FirstOrDefault(t => t.Kid == item.Kid);
                        if (moduel != null)
                        {
                            item.SNumber = moduel.SNumber;
                            item.Name = moduel.Name;
                        }
                    }
                }
                // The whole local list, not just changed entries, is mapped and passed to the
                // adapter library's UpdateStudentList.
                K12AdapterLibrary.DataCache.CacheDataFactory.UpdateStudentList(CacheDataFactory.StudentList.Select(p => StudentListMapping.StudentListToAdpaterStudentList(p)).ToList());


            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":SingleListEnabledChanged", ex);
            }
            return evt;
        }

        /// <summary>
        /// Creating the presenter inside Invoke builds it on the UI thread where later Show and
        /// Activate calls run; a live presenter is left as is.
        /// </summary>
        private void CheckWindow()
        {
            if (mPresenter == null || mPresenter.IsDisposed)
            {
                _mainContext.Invoke(new Action(() =>
                {
                    mPresenter = new FrmHtmlPresenter();
                }));
            }
        }

        /// <summary>
        /// 图片有关操作
        /// </summary>
        /// <param name="model"></param>
        void ImageOpenCmd(ImageOpen model)
        {
            try
            {
                if (model.cmd == 0)
                {
                    if (model.types == 1)
                    {
                        model.name = Path.Combine(K12FilePathConstants.DocumentImageFilePath, FileOperaterHelper.GetDocumentFileName(model.fileName), model.name);
                    }
                    else
                    {
                        model.name = Path.Combine(K12FilePathConstants.UploadFilePath, model.name);
                    }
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
            catch (Exception ex)
            {

                LoggerManager.LogInstance.Error(GetType().Name + ":ImageOpenCmd", ex);
            }
        }


    }
}
