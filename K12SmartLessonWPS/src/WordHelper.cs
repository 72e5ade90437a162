/*
 * Converts a Word document to PDF through Word COM automation and reports the outcome. OpenWPS
 * creates the export folder, starts a hidden application, opens the source, exports the whole
 * document as PDF, closes it and quits, then sends a success reply; any exception instead sends a
 * failure reply with its message. Both replies are WordModel JSON tagged ReturnWordConvert, sent
 * through SocketClientManager.Instance.
 */
using K12SmartLessonForPad.Pipe;
using K12SmartLessonForPad.WPS.Models;
using Newtonsoft.Json;
using System;
using System.IO;

namespace K12SmartLessonForPad.WPS
{
    public class WordHelper
    {

        public void OpenWPS(WordModel wordModel)
        {
            try
            {
                // A bare file name has no folder part, and creating that folder throws, which is
                // reported as a failed conversion.
                string exportDirectory = Path.GetDirectoryName(wordModel.PDFExportFileName);
                if (!Directory.Exists(exportDirectory))
                {
                    Directory.CreateDirectory(exportDirectory);
                }

                string outputFileName = wordModel.PDFExportFileName;

                // Creates the word processor through the coclass of Word.Application: its COM class
                // where the interop types are embedded, the stand-in where there is no COM.
                Word._Application wordApplication = new Word.Application();
                // Marks the Normal template as unchanged so quitting does not stop to ask about
                // saving it.
                wordApplication.NormalTemplate.Saved = true;
                wordApplication.Visible = false;

                // Passed in the ReadOnly position of Documents.Open, so the source opens writable.
                object readOnly = false;
                // Missing.Value tells COM to use each optional parameter's default.
                object missing = System.Reflection.Missing.Value;

                object path = wordModel.FileName;
                Word.Document document = wordApplication.Documents.Open(ref path,
                    ref missing,
                    ref readOnly,
                    ref missing,
                    ref missing,
                    ref missing,
                    ref missing,
                    ref missing,
                    ref missing,
                    ref missing,
                    ref missing,
                    ref missing,
                    ref missing,
                    ref missing,
                    ref missing,
                    ref missing);

                ((Word._Document)document).ComputeStatistics(Word.WdStatistic.wdStatisticPages, ref missing);

                // The export below writes a PDF of the whole document, optimized for print,
                // without opening it afterwards or creating bookmarks; the 1, 1 page range does
                // not narrow wdExportAllDocument.
                object fixedFormatExtClassPtr = System.Type.Missing;
                ((Word._Document)document).ExportAsFixedFormat(outputFileName,
                    Word.WdExportFormat.wdExportFormatPDF,
                    false,
                    Word.WdExportOptimizeFor.wdExportOptimizeForPrint,
                    Word.WdExportRange.wdExportAllDocument,
                    1,
                    1,
                    Word.WdExportItem.wdExportDocumentContent,
                    false,
                    true,
                    Word.WdExportCreateBookmarks.wdExportCreateNoBookmarks,
                    true,
                    true,
                    false,
                    ref fixedFormatExtClassPtr);

                ((Word._Document)document).Close(ref missing, ref missing, ref missing);

                // Releasing the document proxy lets the document be freed before the application
                // quits; a document that is no COM proxy (the stand-in) has none to release.
                if (System.Runtime.InteropServices.Marshal.IsComObject(document))
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(document);
                
                missing = System.Type.Missing;
                object saveChange = System.Type.Missing;
                object format = System.Type.Missing;
                // Quit runs with all three options left to their defaults.
                wordApplication.Quit(ref missing, ref saveChange, ref format);

                // Sent only after Quit returns; a failure anywhere above skips it.
                SendSuccess(wordModel);
            }
            catch (Exception ex)
            {
                SendError(wordModel, ex.Message);
            }
        }

        private void SendSuccess(WordModel wordModel)
        {
            // IsSuccess true; ErrorMsg takes the constructor's default.
            WordModel model = new WordModel(wordModel.FileName, wordModel.PDFExportFileName, true);
            SocketClientManager.Instance.Send(JsonConvert.SerializeObject(model));
        }

        private void SendError(WordModel wordModel, string msg)
        {
            WordModel model = new WordModel(wordModel.FileName, wordModel.PDFExportFileName, false, msg);
            SocketClientManager.Instance.Send(JsonConvert.SerializeObject(model));
        }
    }
}
