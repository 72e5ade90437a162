/*
 * Keeps a received buffer minus its first byte: 65 bytes in give 64 in data, and an empty buffer
 * throws.
 */
using System;

namespace K12AnswerAdapter.Hid
{
	public class DataRecievedEventArgs : EventArgs
	{
		public readonly byte[] data;

		public DataRecievedEventArgs(byte[] newData)
		{
			data = new byte[newData.Length -1];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = newData[i + 1];
            }
		}
	}
}
