using K12SmartLessonForPad.Data.Dto.Models;
using Newtonsoft.Json;
using Xunit;

namespace K12SmartLessonForPad.Tests.Dto
{
    public class LoginInfoTests
    {
        [Fact]
        public void TeacherLoginBodyKeepsTheMillisecondTimestamp()
        {
            // The "01" body of a teacher pad, read the way LoginCommandHandler reads it. The pads
            // stamp the login in milliseconds (TimeUtils cuts 13 digits to seconds), which an int
            // field could not hold although the code that copies it would still compile.
            const string body = "{\"Type\":\"T\",\"Kid\":\"10086\",\"Name\":\"王老师\",\"ClassId\":12,\"ClassName\":\"三年级二班\"," +
                "\"SchoolCode\":\"S01\",\"SchoolName\":\"实验小学\",\"RegionId\":\"440300\",\"Subject\":\"数学\"," +
                "\"Timestamp\":1700000000123,\"isActivation\":true}";

            var login = JsonConvert.DeserializeObject<LoginInfo>(body);

            Assert.Equal("T", login.Type);
            Assert.Equal("10086", login.Kid);
            Assert.Equal(12, login.ClassId);
            Assert.Equal("440300", login.RegionId);
            Assert.Equal(1700000000123L, login.Timestamp);
            Assert.True(login.isActivation);
        }
    }
}
