/*
 * Keeps a single whitelist text in the database: the first row with a non-negative Id is treated
 * as the only record. Reading returns an empty string when there is no row or an error occurs.
 * Writing updates that row or inserts one when none exists, then commits.
 */
using K12SmartLessonForPad.Data.Contact.DbModels;
using K12SmartLessonForPad.Data.Dto.Models.ConnectModels;
using K12SmartLessonForPad.Data.Platform;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Services.Immp;
using K12SmartLessonForPad.Services.Interfaces;
using System;
using System.Linq;

namespace K12SmartLessonForPad.Services.Immp
{
    public class WhiteListService:IWhiteListService
    {
        private IUnitOfWork mUnitOfWork;
        private ILogService mLogService;
        private Repository<TbWhitelist> mRepository;
        private static object _lock = new object();

        public WhiteListService()
        {
            mUnitOfWork = new UnitOfWork();
            mLogService = new LogService();
            mRepository = mUnitOfWork.Repository<TbWhitelist>();
        }

        public string GetContent()
        {
            try
            {
                // Any row with Id >= 0 qualifies, so with several rows the one returned depends on
                // the repository's First.
                var model = mRepository.First(p => p.Id >= 0);
                if (model != null)
                {
                    return model.Content;
                }
            }
            catch (Exception ex)
            {
                mLogService.WriteLog(typeof(WhiteListService), ex);
            }
            return string.Empty;
        }

        public void SetContent(string content)
        {
            try
            {
                var model = mRepository.First(p => p.Id >= 0);
                if (model != null)
                {
                    model.Content = content;
                    model.DateUpdated = DateTime.Now;
                    mRepository.Update(model);
                }
                else
                {
                    // The first save creates the row with both timestamps set to now; later saves
                    // update Content and DateUpdated only.
                    mRepository.Add(new TbWhitelist { Content = content,  DateAdded = DateTime.Now, DateUpdated = DateTime.Now });
                }
                mUnitOfWork.Commit();
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so a caller cannot tell whether the
                // content was saved.
                mLogService.WriteLog(typeof(WhiteListService), ex);
            }
        }
    }
}
