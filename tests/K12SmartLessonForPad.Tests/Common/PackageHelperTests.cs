using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Forms.SuperSocket;
using Xunit;

namespace K12SmartLessonForPad.Tests.Common
{
    public class PackageHelperTests
    {
        [Fact]
        public void PackedMessagesAreReadBackByTheReceiveFilter()
        {
            var first = "{\"Type\":\"L\"}";
            var second = "{\"Name\":\"第一组\"}";
            var stream = PackageHelper.MessageToBytes(first, "05").Concat(second.MessageToBytes("ab")).ToArray();

            // The bytes arrive in reads of 5, so headers and bodies are split across reads.
            var filter = new K12ReceiveFilter();
            var requests = new List<K12RequestInfo>();
            for (int pos = 0; pos < stream.Length; pos += 5)
            {
                int offset = pos, length = Math.Min(5, stream.Length - pos);
                while (length > 0)
                {
                    var request = filter.Filter(stream, offset, length, out int rest);
                    if (request != null)
                        requests.Add(request);
                    offset += length - rest;
                    length = rest;
                }
            }

            Assert.Equal(new[] { "05", "ab" }, requests.Select(r => r.Key));
            Assert.Equal(new[] { first, second }, requests.Select(r => Encoding.UTF8.GetString(r.Body)));
            Assert.Equal(Encoding.UTF8.GetByteCount(second), requests[1].ContentLength);
            Assert.All(requests, r => Assert.Equal((1, 1), (r.CurrentBlockNo, r.TotalBlockCount)));
        }
    }
}
