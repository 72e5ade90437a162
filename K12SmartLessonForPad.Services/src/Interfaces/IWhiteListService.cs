/*
 * Declares reading and replacing one stored whitelist content string.
 */
using K12SmartLessonForPad.Data.Contact.DbModels;
using K12SmartLessonForPad.Data.Dto.Models.ConnectModels;
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Services.Interfaces
{
    public interface IWhiteListService
    {
        string GetContent();

        void SetContent(string content);
    }
}
