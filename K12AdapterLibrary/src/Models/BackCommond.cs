/*
 * Holds the last command sent to the device, with a repeat flag, a question number, a work name
 * and its kind. Clear resets Commond to an empty array rather than null, and Type to None.
 */
using System;

namespace K12AdapterLibrary.Models
{
    public class BackCommond
    {
        public byte[] Commond { get; set; }

        public bool IsRepeate { get; set; }

        public int Number { get; set; }

        public string WorkName { get; set; }

        public BackCommondType Type { get; set; }

        public void Clear()
        {
            Commond = new byte[0];
            IsRepeate = false;
            Number = 0;
            WorkName = string.Empty;
            Type = BackCommondType.None;
        }

        public enum BackCommondType
        {
            None,
            Question,
            GatherAnswer,
        }
    }
}
