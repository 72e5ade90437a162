namespace K12SmartLessonForPad.Forms.Models
{
    public class PadBasicModel
    {
        public PadBasicModel()
        {
            // -100 marks a model whose cmd was never set. The generic constructor runs this first
            // and then overwrites it.
            this.cmd = -100;
        }
        public int cmd { get; set; }
    }

    /// <summary>
    /// T must be a reference type, so data can be null.
    /// </summary>
    public class PadBasicModel<T> : PadBasicModel where T : class
    {
        public PadBasicModel(int cmd, T data)
        {
            this.cmd = cmd;
            this.data = data;
        }

        /// <summary>
        /// T实体
        /// </summary>
        public T data { get; set; }
    }
}
