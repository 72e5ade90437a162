/*
 * Keeps an ordered list of the forms added while listening is on. StartListener clears the list
 * and enables Add, while Remove and the queries work either way. Re-adding a form moves it to the
 * end, so index 0 holds the earliest form that has not been re-added since.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.Manager
{
    public class FormContainerManager
    {
        List<Form> _list = new List<Form>();

        bool isListening;
        public bool IsListening
        {
            get
            {
                return isListening;
            }
        }
        public void StartListener()
        {
            this._list.Clear();
            this.isListening = true;
        }

        public void StopListener()
        {
            this.isListening = false;
        }

        public void Add(Form form)
        {
            if (!this.isListening) return;
            if (this._list.Contains(form))
            {
                this._list.Remove(form);
                this._list.Add(form);
                return;
            }
            this._list.Add(form);
        }

        public void Remove(Form form)
        {
            this._list.Remove(form);
        }

        public bool IsEmpty()
        {
            return this._list.Count() <= 0;
        }

        public bool IsLastForm(Form form)
        {
            // With an empty list any form counts as the last one; otherwise only the form at index
            // 0 matches.
            if (this._list.Count <= 0) return true;
            return this._list[0] == form;
        }
    }
}
