/*
 * Reports this form's lifecycle on the event bus: Show publishes an open FormManagerInfo, closing
 * publishes a closed one, and each visibility change publishes the new Visible value.
 */
using K12SmartLessonForPad.Forms.Models;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.FrmPage
{
	public class BaseCommandForm : Form
	{
		public BaseCommandForm()
		{
			this.VisibleChanged+= BaseCommandForm_VisibleChanged;
		}

		/// <summary>
		/// Hides Form.Show with new rather than overriding it, so a call through a plain Form
		/// reference skips the open notice.
		/// </summary>
		public new void Show()
		{
			EventBusManager.Instance.Publish<FormManagerInfo>(new FormManagerInfo(this, true));
			base.Show();
			Activate();
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			EventBusManager.Instance.Publish<FormManagerInfo>(new FormManagerInfo(this, false));
			base.OnClosing(e);
		}

		private void BaseCommandForm_VisibleChanged(object sender, EventArgs e)
		{
			EventBusManager.Instance.Publish<FormVisibleChangedEventModel>(new FormVisibleChangedEventModel(this, this.Visible));
		}
	}
}
