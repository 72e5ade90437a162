/*
 * Records the forms added while listening is on, ordered by their latest Add. StartListener
 * empties the list and turns listening on; Add is ignored otherwise. IsLastForm compares against
 * the oldest entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.Manager
{
    //<summary>
    //其他窗体占位管理类
    //</summary>
    public class FormContainerManager
    {
        List<Form> _list = new List<Form>();

        private bool isListening;
        public bool IsListening
        {
            get { return isListening; }
        }

        public void StartListener()
        {
            _list.Clear();
            isListening = true;
        }

        public void StopListener()
        {
            isListening = false;
        }

        /// <summary>
        /// Adding a form that is already listed moves it to the end, so index 0 stays the oldest
        /// remaining form.
        /// </summary>
        public void Add(Form form)
        {
            if (!isListening) return;

            if (_list.Contains(form))
            {
                _list.Remove(form);
                _list.Add(form);
                return;
            }

            _list.Add(form);
        }

        public void Remove(Form form)
        {
            _list.Remove(form);
        }

        public bool IsEmpty()
        {
            return _list.Count() <= 0;
        }

        /// <summary>
        /// An empty list counts as true for any form, including null.
        /// </summary>
        public bool IsLastForm(Form form)
        {
            if (_list.Count <= 0) return true;

            return _list[0] == form;
        }
    }
}
