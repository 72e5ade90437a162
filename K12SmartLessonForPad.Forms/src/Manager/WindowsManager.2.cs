/*
 * Keeps a static list of open forms, fed by FormManagerInfo notices, and closes them all on a
 * FormCloseInfo event. During that bulk close, isFormClosing makes each close notice skip removal,
 * so the list is not changed inside its own ForEach; Clear empties it afterwards.
 */
using K12SmartLessonForPad.Delegates;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.Manager
{
	public class WindowsManager : BasePageManager
		,IEventHandler<FormManagerInfo>
		, IEventHandler<FormCloseInfo>
	{
		private static bool isFormClosing = false;
		private static List<Form> _Windows = new List<Form>();

		public static List<Form> GetForms()
		{
			return _Windows;
		}

		public static void ActivateForms()
		{
			_Windows.ForEach(p =>
			{
				p.Activate();
			});
		}

		public FormManagerInfo EventHandle(FormManagerInfo evt)
		{
			try
			{
				if (evt.IsOpen)
				{
					// The Contains check keeps each form listed at most once, even when Show is
					// called again.
					if (!_Windows.Contains(evt.Source))
						_Windows.Add(evt.Source);
				}
				else
				{
					if (isFormClosing)
						return evt;
					if (_Windows.Contains(evt.Source))
						_Windows.Remove(evt.Source);
				}
			}
			catch (Exception ex)
			{
				LoggerManager.LogInstance.Error(GetType().Name + ":FormManagerInfo", ex);
			}

			return evt;
		}

		public FormCloseInfo EventHandle(FormCloseInfo evt)
		{
			try
			{
				Task.Delay(500);
				isFormClosing = true;
				_Windows.ForEach(p =>
				{
					// Skips null entries and forms already disposed, which the list can still
					// hold.
					if (p != null && !p.IsDisposed)
					{
						_mainContext.Invoke(new Action(() =>
						{
							p.Close();
						}));
					}
				});
				_Windows.Clear();
				isFormClosing = false;
			}
			catch (Exception ex)
			{
				LoggerManager.LogInstance.Error(GetType().Name + ":FormCloseInfo", ex);
			}

			return evt;
		}
	}
}
