/*
 * Table-driven CRC-8: the constructor builds a 256-entry lookup table from the polynomial, and
 * Checksum folds each input byte through it, starting from 0 with no final XOR.
 * Common.BuildCommand uses it to checksum frame payloads.
 */
using System;

namespace K12AnswerAdapter
{
    public class CRC8Calc
    {
        private byte[] table = new byte[256];

        public CRC8Calc(CRC8_POLY polynomial)
        {
            table = GenerateTable(polynomial);
        }

        /// <summary>
        /// An empty array returns 0 and a single byte b returns table[b], since the running value
        /// starts at 0; null throws.
        /// </summary>
        public byte Checksum(params byte[] val)
        {
            if (val == null)
            {
                throw new ArgumentNullException("val");
            }
            byte num = 0;
            foreach (byte num2 in val)
            {
                num = this.table[num ^ num2];
            }
            return num;
        }

        public byte[] Table
        {
            get
            {
                return this.table;
            }
            set
            {
                this.table = value;
            }
        }

        /// <summary>
        /// Entry i is i shifted left eight times, XORing the polynomial whenever bit 7 was set;
        /// higher bits pile up in the int but the byte cast drops them, so table[0] is 0.
        /// </summary>
        public byte[] GenerateTable(CRC8_POLY polynomial)
        {
            byte[] numArray = new byte[0x100];
            for (int i = 0; i < 0x100; i++)
            {
                int num3 = i;
                for (int j = 0; j < 8; j++)
                {
                    if ((num3 & 0x80) != 0)
                    {
                        num3 = (num3 << 1) ^ ((int)polynomial);
                    }
                    else
                    {
                        num3 = num3 << 1;
                    }
                }
                numArray[i] = (byte)num3;
            }
            return numArray;
        }
    }
}
