/*
 * Tracks open forms in a static list, fed by open and close notices from the event bus, and
 * republishes each add or remove as a visibility-status event. A close-all notice closes every
 * tracked form through _mainContext and then clears the list. A static flag makes single-form
 * close notices be ignored while that runs. All state is static, so every instance shares one list
 * and one flag.
 */
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.EventModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.Manager
{
    /// <summary>
    /// 窗口管理器
    /// </summary>
    public class WindowsManager : BasePageManager, IEventHandler<FormManagerInfo> , IEventHandler<FormCloseInfo>
    {
        /// <summary>
        /// 窗体
        /// </summary>
        private static List<Form> _Windows = new List<Form>();
        /// <summary>
        /// 窗体正在关闭
        /// </summary>
        private static bool isFormClosing = false;

        /// <summary>
        /// 获取打开的窗体
        /// </summary>
        public static List<Form> GetForms()
        {
            // Returns the live list itself, so a caller that modifies it changes the tracked set.
            return _Windows;
        }
        /// <summary>
        /// 激活窗口
        /// </summary>
        public static void ActivateForms()
        {
            _Windows.ForEach(p => {
                p.Activate();
            });
        }
        /// <summary>
        /// 窗体修改通知
        /// </summary>
        public FormManagerInfo EventHandle(FormManagerInfo evt)
        {
            try
            {
                if (evt.IsOpen)
                {
                    // The Contains check means a duplicate open notice, such as Show called twice
                    // on one form, adds the form once and publishes one event.
                    if (!_Windows.Contains(evt.Source))
                    {
                        _Windows.Add(evt.Source);
                        EventBusManager.Instance.Publish(new FrmVisbleStatusChangedEventModel(true, evt.Source));
                    }
                }
                else
                {
                    // While close-all runs, close notices return without touching the list, so no
                    // per-form false status event is published and Clear drops the form instead.
                    if (isFormClosing)
                    {
                        return evt;
                    }
                    if (_Windows.Contains(evt.Source))
                    {
                        _Windows.Remove(evt.Source);
                        EventBusManager.Instance.Publish(new FrmVisbleStatusChangedEventModel(false, evt.Source));
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged and evt is still returned to the bus.
                LoggerManager.LogInstance.Error(this.GetType().Name + ":FormManagerInfo", e);
            }
            return evt;
        }

        

        /// <summary>
        /// 窗体BaseCommandForm通知关闭事件
        /// </summary>
        public FormCloseInfo EventHandle(FormCloseInfo evt)
        {
            try
            {
                Task.Delay(500);
                WindowsManager.isFormClosing = true;
                _Windows.ForEach(p => 
                {
                    if (p != null && !p.IsDisposed)
                    {
                       // Close is run through _mainContext.Invoke rather than directly on the
                       // calling thread.
                       _mainContext.Invoke(new Action(()=> { p.Close(); }));
                    }
                });
                _Windows.Clear();
                // Resetting the flag lets later single-form close notices update the list again.
                WindowsManager.isFormClosing = false;
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error(this.GetType().Name + ":FormCloseInfo", e);
            }
            return evt;
        }

  
    }
}
