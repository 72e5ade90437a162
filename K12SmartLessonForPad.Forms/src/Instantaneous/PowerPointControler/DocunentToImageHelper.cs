/*
 * Turns Word and Excel documents into one JPEG per page. Each office file is first exported
 * through COM automation to a PDF in the upload folder. ConvertPDFtoImage then renders each page
 * into a folder named for the document, and reports progress to the teacher and on the event bus.
 * Documents over GlobalConfigConstant.DocumentMaxPage pages are not rendered; only their page
 * count is sent, with a current count of 0. Processes with no main window title are killed around
 * the automation, and failures are sent as error replies.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using Res = K12SmartLessonForPad.Forms.Properties.Resources;
using MessageBox = System.Windows.Forms.MessageBox;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using Word = Microsoft.Office.Interop.Word;
using K12SmartLessonForPad.Data.Dto.Constants;
using O2S.Components.PDFRender4NET;
using K12SmartLessonForPad.Forms.Manager;
using System.IO;
using System.Drawing.Imaging;
using K12SmartLessonForPad.Forms.Utility;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Models.EventModels;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Forms.SuperSocket;
using SlideControlModel = K12SmartLessonForPad.Forms.Models.EventModels.SlideControlModel;

namespace K12SmartLessonForPad.Forms.Instantaneous.PowerPointControler
{
    public class DocunentToImageHelper
    {
        //主要解决WPS和OFFICEWORD兼容性
        //1.转成PDF,2.将PDF转比图片

        public static void WPSWordToImageByPDF(string filePath)
        {
            try
            {
                // Kills any WINWORD process without a main window title before a new
                // Word.Application is created.
                WordProcessKiller();
                Word.Application winword;
                // The PDF is named after the source file and placed in the upload folder; for
                // example, Lesson.docx gives Lesson.pdf there.
                var fullFilePath = Path.Combine(K12FilePathConstants.UploadFilePath, Path.GetFileNameWithoutExtension(filePath) + ".pdf");
                winword = new Word.Application();
                // Marking the normal template as saved keeps Quit from asking whether to save it.
                winword.NormalTemplate.Saved = true;
                winword.Visible = false;
                object missing = System.Reflection.Missing.Value;
                object readOnly = false; //设置word文件只读属性为假 
                object fileName = filePath;
                var doc = winword.Documents.Open(ref fileName, ref missing, ref readOnly, ref missing, ref missing,
                    ref missing, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref missing, ref missing, ref missing, ref missing,
                    ref missing);
                // The page count comes from Word statistics, so an oversize document is rejected
                // before any PDF is written.
                var pageCount = doc.ComputeStatistics(Word.WdStatistic.wdStatisticPages, ref missing);
                if (pageCount > GlobalConfigConstant.DocumentMaxPage)
                {
                    // Sends the real page count with a current count of 0 and stops; no PDF or
                    // images are produced.
                    DocumentFilesHelper.SendDocumentInformation(pageCount, 0, Path.GetFileNameWithoutExtension(filePath));
                    doc.Close(ref missing, ref missing, ref missing);
                    return;
                }
                // Exports the whole document, optimised for print and without bookmarks; the From
                // and To values of 1 do not apply because the range is the whole document.
                doc.ExportAsFixedFormat(fullFilePath, Word.WdExportFormat.wdExportFormatPDF, false,
                    Word.WdExportOptimizeFor.wdExportOptimizeForPrint,
                    Word.WdExportRange.wdExportAllDocument, 1, 1, Word.WdExportItem.wdExportDocumentContent, false,
                    true, Word.WdExportCreateBookmarks.wdExportCreateNoBookmarks,
                    true, true, false, ref missing);

                doc.Close(ref missing, ref missing, ref missing);
                // Only the document object is released explicitly; the application is closed with
                // Quit, then KillWPSWordProcess runs.
                if (System.Runtime.InteropServices.Marshal.IsComObject(doc))
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(doc);
                winword.Quit(ref missing, ref missing, ref missing);
              K12SmartLesson.Common.Helpers.ProcessKiller.KillWPSWordProcess();

                // The original extension, not .pdf, is passed on so
                // FileOperaterHelper.GetDocumentFileName can use it when naming the image folder.
                ConvertPDFtoImage(fullFilePath.ToString(), Path.GetExtension(filePath));
            }
            catch (Exception ex)
            {
                // Any failure, including a failed Open, sends an error reply, kills the WPS word
                // process and logs the exception.
                DocumentFilesHelper.SendErrorMessage(ex.Message);
                K12SmartLesson.Common.Helpers.ProcessKiller.KillWPSWordProcess();
                LoggerManager.LogInstance.Error(ex);
            }
        }

        public static void WPSExcelToImageByPDF(string filePath)
        {
            // Windowless EXCEL and et processes are killed before the workbook is opened and again
            // after cleanup.
            ExcelProcessKiller();
            WPSExcelProcessKiller();
            object missing = Type.Missing;
            Excel.Application excel = null;
            Excel.Workbook workbook = null;
            try
            {
                var fullFilePath = Path.Combine(K12FilePathConstants.UploadFilePath, Path.GetFileNameWithoutExtension(filePath) + ".pdf");
                excel = new Excel.Application();

                object outPath = fullFilePath;
                workbook = excel.Workbooks.Open(filePath, missing, false, missing, missing,
                    missing, missing, missing, missing, missing, missing,
                    missing, missing, missing, missing);
                // Exports the whole workbook as a standard-quality PDF, including document
                // properties and honouring print areas.
                workbook.ExportAsFixedFormat(Excel.XlFixedFormatType.xlTypePDF, outPath, Excel.XlFixedFormatQuality.xlQualityStandard, true, false, missing, missing, missing, missing);
                ConvertPDFtoImage(fullFilePath.ToString(), Path.GetExtension(filePath));
            }
            catch (Exception ex)
            {
                DocumentFilesHelper.SendErrorMessage(ex.Message);
            }
            finally
            {
                if (workbook != null)
                {
                    // Passing true saves changes to the source workbook before it is closed.
                    workbook.Close(true, missing, missing);
                    workbook = null;
                }
                if (excel != null)
                {
                    excel.Quit();
                    excel = null;
                }
                // Collecting twice and waiting for finalizers lets the dropped COM wrappers
                // release their Excel references before the processes are killed.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            ExcelProcessKiller();
            WPSExcelProcessKiller();
        }

        public static void ConvertPDFtoImage(string filePath, string sourceFileType = "")
        {
            // The image folder name is computed before the PDF is opened, so the oversize reply
            // can use it too.
            var file = FileOperaterHelper.GetDocumentFileName(filePath, sourceFileType);
            try
            {
                using (PDFFile pdfFile = PDFFile.Open(filePath))
                {
                    var pageCount = pdfFile.PageCount;

                    if (pageCount > GlobalConfigConstant.DocumentMaxPage)
                    {
                        DocumentFilesHelper.SendDocumentInformation(pageCount, 0, file);
                        return;
                    }
                    var newFilePath = Path.Combine(K12FilePathConstants.DocumentImageFilePath, file);
                    var fileCount = DocumentFilesHelper.VerifyFile(newFilePath);
                    // This is the resume index. No files gives 1, and a file count equal to
                    // pageCount gives pageCount, so only the last page is drawn again. Any other
                    // count gives the page after the existing ones. For example, 3 files for a
                    // 10-page PDF resumes at 4.
                    var currentIndex = fileCount == 0 ? 1 : fileCount == pageCount ? pageCount : fileCount + 1;
                    // An empty PDF is rejected with an error reply after its folder has already
                    // been created.
                    if (pageCount <= 0)
                    {
                        DocumentFilesHelper.SendErrorMessage("页数为空");
                        return;
                    }
                    // More files than pages counts as finished: a final progress reply and an
                    // event pointing at 1.jpg are sent, and nothing is rendered.
                    if (fileCount > pageCount)
                    {
                        DocumentFilesHelper.SendDocumentInformation(pageCount, pageCount, file);
                        EventBusManager.Instance.Publish(new DocumentConvertToImageEventModel(pageCount, pageCount,
                            SlideControlModel.PageType.IMAGE, Path.Combine(newFilePath, "1.jpg")));
                        return;
                    }

                    while (currentIndex <= pageCount)
                    {
                        var fullPath = string.Empty;
                        try
                        {
                             fullPath = Path.Combine(newFilePath, string.Format("{0}.jpg", currentIndex.ToString()));
                            // PDFFile pages are zero-based while image names start at 1; the
                            // resolution is 50 times the configured quality.
                            var image = pdfFile.GetPageImage(currentIndex - 1, 50 * GlobalConfigConstant.DocumentImageQuality);
                            image.Save(fullPath, ImageFormat.Jpeg);
                            image.Dispose();
                        }
                        catch (Exception exception1)
                        {
                            // A page that fails to render is only written to the console; progress
                            // is still reported for it, with fullPath naming the intended file if
                            // it was built.
                            Console.WriteLine(exception1.Message);
                        }
                        
                        // Each page sends progress to the teacher and publishes an event with its
                        // 1-based index and its image path.
                        DocumentFilesHelper.SendDocumentInformation(pageCount, currentIndex, file);
                        EventBusManager.Instance.Publish(new DocumentConvertToImageEventModel(currentIndex, pageCount,
                            SlideControlModel.PageType.IMAGE, fullPath));
                        currentIndex++;
                    }
                }
            }
            catch (Exception exception)
            {
                // A failure to open the PDF, or any failure outside the per-page try, ends
                // conversion with an error reply.
                DocumentFilesHelper.SendErrorMessage(exception.Message);
            }
        }

        #region Kill Word and Excel Process

        /// <summary>
        /// Kills every WINWORD process with an empty main window title; any exception silently ends
        /// the scan.
        /// </summary>
        private static void WordProcessKiller()
        {
            try
            {
                var process = new Process();
                foreach (Process theprocess in Process.GetProcessesByName("WINWORD"))
                {
                    if (string.IsNullOrEmpty(theprocess.MainWindowTitle))
                    {
                        theprocess.Kill();
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Same rule applied to processes named EXCEL.
        /// </summary>
        private static void ExcelProcessKiller()
        {
            try
            {
                var process = new Process();
                foreach (Process theprocess in Process.GetProcessesByName("EXCEL"))
                {
                    if (string.IsNullOrEmpty(theprocess.MainWindowTitle))
                    {
                        theprocess.Kill();
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Same rule applied to processes named et.
        /// </summary>
        private static void WPSExcelProcessKiller()
        {
            try
            {
                var process = new Process();
                foreach (Process theprocess in Process.GetProcessesByName("et"))
                {
                    if (string.IsNullOrEmpty(theprocess.MainWindowTitle))
                    {
                        theprocess.Kill();
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion
    }
}
