/*
 * Word-to-PDF message used both ways: the two-argument constructor builds a request tagged
 * WordConvert (10), the four-argument one a reply tagged ReturnWordConvert (11) with a success
 * flag and error text.
 */
namespace K12SmartLessonForPad.WPS.Models
{
    public class WordModel : TranferModel
    {
        /// <summary>
        /// Leaves cmd at 0 and every property at its default, so values come only from the setters.
        /// </summary>
        public WordModel() { }

        /// <summary>
        /// Word转换(请求)
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="exportFileName"></param>
        public WordModel(string fileName, string exportFileName)
        {
            this.FileName = fileName;
            this.PDFExportFileName = exportFileName;
            cmd = WPSCommandConstants.WordConvert;
        }

        /// <summary>
        /// Word转换（返回）
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="exportFileName"></param>
        /// <param name="isSuccess"></param>
        /// <param name="errorMsg"></param>
        public WordModel(string fileName, string exportFileName, bool isSuccess, string errorMsg = "")
        {
            this.FileName = fileName;
            this.PDFExportFileName = exportFileName;
            this.IsSuccess = isSuccess;
            this.ErrorMsg = errorMsg;
            cmd = WPSCommandConstants.ReturnWordConvert;
        }

        public string FileName { get; set; }

        public string PDFExportFileName { get; set; }

        /// <summary>
        /// False by default and on failure replies; WordHelper sends true only after the export and
        /// Quit have returned.
        /// </summary>
        public bool IsSuccess { get; set; }

        public string ErrorMsg { get; set; }
    }
}
