/*
 * Exports each slide of an open presentation to a numbered JPEG in a folder named after the
 * document. The same steps exist twice, once with the WPS interop types and once with the
 * Microsoft Office ones. A presentation with more slides than DocumentMaxPage is not exported, and
 * only a page-0 notice is sent. Otherwise each exported page is reported through
 * DocumentFilesHelper and published as a DocumentConvertToImageEventModel with its image path.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Models.EventModels;
using K12SmartLessonForPad.Forms.Utility;
using SlideControlModel = K12SmartLessonForPad.Forms.Models.EventModels.SlideControlModel;

namespace K12SmartLessonForPad.Forms.Instantaneous.PowerPointControler
{
    public class PPTToImageHelper
    {
        public static void ConvertByWPSCom(PowerPoint.Slides slides, string fileName)
        {
            if (GlobalConfigConstant.DocumentMaxPage < slides.Count)
            {
                DocumentFilesHelper.SendDocumentInformation(slides.Count, 0, fileName);
                return;
            }
            string documentFileName = FileOperaterHelper.GetDocumentFileName(fileName, "");
            string text = Path.Combine(K12FilePathConstants.DocumentImageFilePath, documentFileName);
            int num = DocumentFilesHelper.VerifyFile(text);
            // The start page comes from VerifyFile's count. A count of 0 starts at 1, a count
            // equal to the slide total re-exports only the last slide, and any other count resumes
            // after it. For example, 10 slides with a count of 4 gives pages 5 to 10, and a count
            // above 10 exports nothing.
            for (int i = ((num != 0) ? ((num != slides.Count) ? (num + 1) : slides.Count) : 1); i <= slides.Count; i++)
            {
                // Pages are named by their 1-based slide number, for example 5.jpg.
                string text2 = Path.Combine(text, $"{i}.jpg");
                ((PowerPoint._Slide)slides[i]).Export(text2, "jpg");
                DocumentFilesHelper.SendDocumentInformation(slides.Count, i, documentFileName);
                EventBusManager.Instance.Publish(new DocumentConvertToImageEventModel(i, slides.Count, SlideControlModel.PageType.PPT, text2));
            }
        }

        public static void ConvertByOfficeCom(Microsoft.Office.Interop.PowerPoint.Slides slides, string fileName)
        {
            if (GlobalConfigConstant.DocumentMaxPage < slides.Count)
            {
                DocumentFilesHelper.SendDocumentInformation(slides.Count, 0, fileName);
                return;
            }
            string documentFileName = FileOperaterHelper.GetDocumentFileName(fileName, "");
            string text = Path.Combine(K12FilePathConstants.DocumentImageFilePath, documentFileName);
            int num = DocumentFilesHelper.VerifyFile(text);
            // Same start rule as ConvertByWPSCom.
            for (int i = ((num != 0) ? ((num != slides.Count) ? (num + 1) : slides.Count) : 1); i <= slides.Count; i++)
            {
                string text2 = Path.Combine(text, $"{i}.jpg");
                ((Microsoft.Office.Interop.PowerPoint._Slide)slides[i]).Export(text2, "jpg");
                DocumentFilesHelper.SendDocumentInformation(slides.Count, i, documentFileName);
                Console.WriteLine("--Index:" + i);
                EventBusManager.Instance.Publish(new DocumentConvertToImageEventModel(i, slides.Count, SlideControlModel.PageType.PPT, text2));
            }
        }
    }
}
