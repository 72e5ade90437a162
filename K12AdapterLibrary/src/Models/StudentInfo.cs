using K12AnswerAdapter;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;

namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// A student and the keypad identifiers matched to them. One class for the roster the pads send
    /// (command "03") and the clicker library, so it lives here where both can see it.
    /// </summary>
    public class StudentInfo
    {
        public string Name { get; set; }

        public string Kid { get; set; }

        public string ClassName { get; set; } = string.Empty;

        public int ClassId { get; set; }

        public bool IsLock { get; set; }

        public bool IsLogin { get; set; }

        public string SNumber { get; set; }

        /// <summary>
        /// Clicker serial number as the roster sends it; AddSN files it into SnList.
        /// </summary>
        public string SN { get; set; }

        /// <summary>
        /// Writing-pad id (AlroTix uid or TelmeNia mac) bound to the student.
        /// </summary>
        public string Wacom_SN { get; set; }

        public List<string> SnList { get; private set; } = new List<string>();

        public List<byte[]> MacAddressList { get; private set; } = new List<byte[]>();

        /// <summary>
        /// True when macAddress equals any stored address byte for byte.
        /// </summary>
        public bool Match(byte[] macAddress)
        {
            foreach (var address in MacAddressList)
            {
                if (Common.CompareBytes(macAddress, address))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Compares only from index 7 onward on strings longer than 6 characters,
        /// case-insensitively.
        /// </summary>
        public bool Match(string sn)
        {
            for(int i = 0; i < SnList.Count; i++)
            {
                string m1 = SnList[i];
                // A string of exactly 7 characters becomes empty here, and Substring(7) throws on
                // lengths 0 to 6 only if they pass this test, which they cannot.
                if (m1.Length > 6)
                {
                    m1 = m1.Substring(7);
                }
                // sn is trimmed in place, so after the first pass later entries are compared
                // against the already trimmed value.
                if (sn.Length > 6)
                {
                    sn = sn.Substring(7);
                }
                if (sn.Equals(m1, StringComparison.CurrentCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Stores the address both as its ASCII text and as raw bytes, skipping either if already
        /// present.
        /// </summary>
        public void AddMacAddress(byte[] address)
        {
            if (address == null)
                return;
            var txtAdd = Encoding.ASCII.GetString(address);
            if (!Match(txtAdd))
            {
                SnList.Add(txtAdd);
            }
            if (!Match(address))
            {
                MacAddressList.Add(address);
            }
        }

        /// <summary>
        /// Takes a full serial (13 characters or more) or the 6-character address that the binding
        /// list keeps (AdapterBindTemplateManager).
        /// </summary>
        public void AddSN(string sn)
        {
            if (string.IsNullOrEmpty(sn) || sn.Length < 6)
                return;
            byte[] address = null;
            if (sn.Length == 6)
            {
                address = Encoding.ASCII.GetBytes(sn);
            }
            else if (sn.Length >= 13)
            {
                // The stored address is the ASCII bytes after the first 7 characters; a
                // 13-character sn gives 6 bytes.
                address = Encoding.ASCII.GetBytes(sn.Substring(7));
            }
            else
            {
                return;
            }

            if (!Match(sn))
            {
                SnList.Add(sn);
            }

            if (!Match(address))
            {
                MacAddressList.Add(address);
            }
        }
    }
}
