using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Services.Interfaces
{
    /// <summary>
    /// Stores teacher and student sign-ins.
    /// </summary>
    public interface ILoginService : IEventHandler<LoginInfo>
    {
    }
}
