namespace K12SmartLessonForPad.Data.Dto.DataCache
{
    /// <summary>
    /// Short reply to the teacher: {"cmd":..}.
    /// </summary>
    public class Message<T>
    {
        public Message(T cmd)
        {
            this.cmd = cmd;
        }

        public T cmd { get; set; }
    }

    /// <summary>
    /// Short reply to the teacher with a text: {"cmd":..,"msg":..}.
    /// </summary>
    public class Message<T, TMsg> : Message<T>
    {
        public Message(T cmd, TMsg msg)
            : base(cmd)
        {
            this.msg = msg;
        }

        public TMsg msg { get; set; }
    }
}
