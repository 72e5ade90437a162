/*
 * Makes a form announce its lifecycle on the event bus. Show publishes an open notice before
 * showing and activating the form. Closing publishes a close notice before base handling. Every
 * visibility change publishes the new Visible value.
 */
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Models;
using System;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    public class BaseCommandForm : System.Windows.Forms.Form
    {
        public BaseCommandForm() : base()
        {
            this.VisibleChanged += BaseCommandForm_VisibleChanged;
        }

        /// <summary>
        /// Because this hides rather than overrides Form.Show, the open notice is published only
        /// when Show is called through a BaseCommandForm-typed reference.
        /// </summary>
        public new void Show()
        {
            EventBusManager.Instance.Publish(new FormManagerInfo(this, true));
            base.Show();
            this.Activate();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            EventBusManager.Instance.Publish(new FormManagerInfo(this, false));
            base.OnClosing(e);
        }

        void BaseCommandForm_VisibleChanged(object sender, EventArgs e)
        {
            EventBusManager.Instance.Publish(new FormVisibleChangedEventModel(this, this.Visible));
        }
    }
}
