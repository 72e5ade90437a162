using System;
using System.Collections.Concurrent;
using System.IO;

namespace K12SmartLessonForPad.Tests.AnswerAdapter
{
    /// <summary>
    /// The base station's HID reports as the tests see them: what the PC writes is kept, and the
    /// reports a test queues are what the PC reads.
    /// </summary>
    public class TestBaseStation : Stream
    {
        public static TestBaseStation Current;
        public readonly BlockingCollection<byte[]> Written = new BlockingCollection<byte[]>();
        public readonly BlockingCollection<byte[]> ToRead = new BlockingCollection<byte[]>();

        public TestBaseStation() { Current = this; }

        public override int Read(byte[] buffer, int offset, int count)
        {
            var report = ToRead.Take();
            Array.Copy(report, 0, buffer, offset, report.Length);
            return report.Length;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            var copy = new byte[count];
            Array.Copy(buffer, offset, copy, 0, count);
            Written.Add(copy);
        }

        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => true;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override void Flush() { }
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
    }
}
