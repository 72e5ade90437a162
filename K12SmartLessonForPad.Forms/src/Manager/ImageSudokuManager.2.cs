/*
 * Shows and closes a FrmSudoku image window in response to ImageSudoku events, and closes it when
 * a FormCloseInfo arrives. All form work is marshalled through the first open form's Invoke. Image
 * names are resolved into the upload folder, and any name that resolves outside it is rejected.
 */
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Utility;
using K12SmartLessonForPad.Services;
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using K12SmartLessonForPad.Data.Dto.Constants;

namespace K12SmartLessonForPad.Forms.Manager
{
    public class ImageSudokuManager : IEventHandler<ImageSudoku>, IEventHandler<FormCloseInfo>
    {
        private Control mContext;
        private FrmSudoku frmImage;
        public ImageSudokuManager()
        {
            // Requires at least one open form when this manager is built; that form is used only
            // to reach the UI thread.
            mContext = System.Windows.Forms.Application.OpenForms[0];
        }

        public ImageSudoku EventHandle(ImageSudoku evt)
        {
            // A missing or disposed form is replaced, so a request after cmd 1 gets a fresh
            // window. The form is constructed on the calling thread, before the Invoke.
            if (frmImage == null || frmImage.IsDisposed)
            {
                frmImage = new FrmSudoku();
            }
            mContext.Invoke(new Action(() =>
            {
                try
                {
                    if (evt.cmd == 0)
                    {
                        // Names are rewritten in place to upload-folder paths, so the returned
                        // event carries those paths; a null list skips the loop. A name outside
                        // the folder throws and is logged, and the window is not shown.
                        for (int i = 0; i < (evt.names?.Count() ?? 0); i++)
                        {
                            evt.names[i] = GetUploadFilePath(evt.names[i]);
                        }
                        frmImage.Show();
                        frmImage.ShowImages(evt);
                    }
                    else if(evt.cmd==1)
                    {                       
                        // cmd 1 closes and disposes the form, and frmImage keeps it until the next
                        // request replaces it. Other cmd values do nothing.
                        frmImage.Close();
                        frmImage.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    LoggerManager.LogInstance.Error(GetType().Name + ":ImageSudoku", ex);
                }
            }));
            return evt;
        }

        /// <summary>
        /// Combines the name with the upload folder and normalises it. Throws when the result does
        /// not start with the folder plus a separator, compared without regard to case.
        /// </summary>
        private static string GetUploadFilePath(string fileName)
        {
            var filePath = Path.Combine(K12FilePathConstants.UploadFilePath, fileName);
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(K12FilePathConstants.UploadFilePath)
                ? "."
                : K12FilePathConstants.UploadFilePath);
            var fullPath = Path.GetFullPath(filePath);
            var prefix = basePath.EndsWith(Path.DirectorySeparatorChar.ToString())
                ? basePath
                : basePath + Path.DirectorySeparatorChar;
            if (!fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("文件不在上传目录内: " + fileName, "fileName");
            }
            return filePath;
        }

        public FormCloseInfo EventHandle(FormCloseInfo evt)
        {
            mContext.Invoke(new Action(() =>
            {
                // Closes the form if one was ever created. The field is not cleared; the
                // IsDisposed check above replaces it on the next request.
                if (frmImage != null)
                {
                    frmImage.Close();
                    frmImage.Dispose();
                }
            }));
            return evt;
        }

    }
}
