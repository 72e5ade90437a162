/*
 * Declares a get-and-set pair for one stored configuration content string.
 */
using K12SmartLessonForPad.Data.Contact.DbModels;

namespace K12SmartLessonForPad.Services.Interfaces
{
    public interface ICloudConfigurationService
    {
        string GetContent();

        void SetContent(string content);
    }
}
