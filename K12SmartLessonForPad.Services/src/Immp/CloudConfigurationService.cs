/*
 * Stores one free-form cloud server configuration string in the database. GetContent and
 * SetContent both treat the first row with a non-negative Id as the configuration. SetContent
 * overwrites that row or inserts a first one, then commits through the unit of work made in the
 * constructor. Errors are logged and never reach the caller.
 */
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Services.Interfaces;
using System;
using System.Linq;
using K12SmartLessonForPad.Data.Platform;
using K12SmartLessonForPad.Data.Contact.DbModels;

namespace K12SmartLessonForPad.Services.Immp
{
    /// <summary>
    /// 云服务器配置管理
    /// </summary>
    public class CloudConfigurationService : ICloudConfigurationService
    {
        private static object _lock = new object();
        private IUnitOfWork mUnitOfWork;
        private ILogService mLogService;

        private Repository<TbCloudConfiguration> mRepository;

        public CloudConfigurationService()
        {
            mUnitOfWork = new UnitOfWork();
            mLogService = new LogService();

            mRepository = mUnitOfWork.Repository<TbCloudConfiguration>();
        }

        /// <summary>
        ///     获取配置内容
        /// </summary>
        /// <returns></returns>
        public string GetContent()
        {
            try
            {
                // The Id >= 0 filter picks the first row. When none comes back, or the read
                // throws, the method falls through to an empty string, so callers cannot tell a
                // missing row from empty content.
                var cfg = mRepository.First(p => p.Id >= 0);
                if (cfg != null)
                {
                    return cfg.Content;
                }
            }
            catch (Exception ex)
            {
                mLogService.WriteLog(typeof(CloudConfigurationService), ex);
            }

            return string.Empty;
        }

        /// <summary>
        /// 设置云服务器配置
        /// </summary>
        /// <param name="content"></param>
        public void SetContent(string content)
        {
        
            try
            {
                var cfg = mRepository.First(p => p.Id >= 0);

                // With no row present, a new one is added with both timestamps set; otherwise only
                // Content and DateUpdated change.
                if (cfg != null)
                {
                    cfg.Content = content;
                    cfg.DateUpdated = DateTime.Now;
                    mRepository.Update(cfg);
                }
                else
                {
                    mRepository.Add(new TbCloudConfiguration() {
                        Content = content,
                         DateAdded = DateTime.Now,
                          DateUpdated = DateTime.Now
                    });
                }

                mUnitOfWork.Commit();
            }
            catch (Exception ex)
            {
                // A failure is only logged, so the caller gets no signal that the content was not
                // saved.
                mLogService.WriteLog(typeof(CloudConfigurationService), ex);
            }
        }
    }
}
