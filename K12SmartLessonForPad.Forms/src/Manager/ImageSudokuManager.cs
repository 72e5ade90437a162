/*
 * Shows and closes one image grid form in response to two events. One is a show or close command
 * carrying image file names; the other is a form-close notice. Both handlers run their work on the
 * UI thread of the first open form and share the frmImage field, which is rebuilt whenever it is
 * missing or disposed. On show, each file name is turned into a full path before the form displays
 * the images.
 */
using System;
using System.Linq;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.Models;
using System.Windows.Forms;
using K12SmartLessonForPad.Data.Dto.Constants;
using System.IO;

namespace K12SmartLessonForPad.Forms.Manager
{
    /// <summary>
    /// 数独
    /// </summary>
    public class ImageSudokuManager : IEventHandler<ImageSudoku>, IEventHandler<FormCloseInfo>
    {

        Control mContext;

        public ImageSudokuManager()
        {
            // Captured once at construction. Invoke on it runs each handler's body synchronously
            // on that form's UI thread.
            mContext = Application.OpenForms[0];
        }

        FrmSudoku frmImage;
        public ImageSudoku EventHandle(ImageSudoku evt)
        {
            if (frmImage == null || frmImage.IsDisposed)
            {
                frmImage = new FrmSudoku();
            }
            mContext.Invoke(new Action(() =>
            {
                try
                {
                    if (evt.cmd == (int)HomeworkEventType.Show)
                    {
                        frmImage.Show();

                        int namesCount = evt.names == null ? 0 : evt.names.Count();
                        // The key array must match the names one-to-one. With 3 names and 2 keys
                        // it becomes 3 nulls, so all three names fall back to the upload folder.
                        if (evt.classKey == null || evt.classKey.Count() != namesCount)
                        {
                            evt.classKey = new string[namesCount];
                        }
                        for (int i = 0; i < evt.names?.Count(); i++)
                        {
                            var classKey = evt.classKey[i];
                            if (string.IsNullOrWhiteSpace(classKey))
                            {
                                // Names are overwritten in place, so the returned event carries
                                // full paths.
                                evt.names[i] = Path.Combine(K12FilePathConstants.UploadFilePath, evt.names[i]);
                            }
                            else
                            {
                                evt.names[i] = Path.Combine(K12FilePathConstants.GetCloudDecompressFilePath(classKey), evt.names[i]);
                            }
                        }
                        frmImage.ShowImages(evt);
                    }
                    else if (evt.cmd == (int)HomeworkEventType.Close)
                    {
                        frmImage.Close();
                        frmImage.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged and swallowed, so the handler still returns the event.
                    LoggerManager.LogInstance.Error(this.GetType().Name + ":ImageSudoku", ex);
                }
            }));
            return evt;
        }

        public FormCloseInfo EventHandle(FormCloseInfo evt)
        {
            mContext.Invoke(new Action(() => {
                // This runs whether or not the form is already disposed.
                if (frmImage != null)
                {
                    frmImage.Close();
                    frmImage.Dispose();
                }
            }
            ));
            return evt;
        }
    }
}
