/*
 * Sends queued messages of one type to the teacher on a background task. Each message is
 * serialized to JSON and packed with a fixed command string. AddItem enqueues the item under a
 * lock and makes sure a worker task is running. The worker drains the queue one item every 20 ms,
 * then polls every 500 ms until Stop clears the flag.
 */
using K12SmartLessonForPad.Forms.SuperSocket;
using K12SmartLessonForPad.Utility;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using K12SmartLesson.Common.Helpers;

namespace K12SmartLessonForPad.Forms.Manager
{
    /// <summary>
    /// 消息队列--无线投屏 发送
    /// </summary>
    public class MessageQueueManager<T> where T : class
    {
        /// <summary>
        /// Guards both the queue and the task reference, which are touched by callers and by the
        /// worker.
        /// </summary>
        private object _lock = new object();

        private bool isStart = true;



        private Queue<T> mCache = new Queue<T>();

        public string Command
        {
            get;private set;
        }

        public event Action<T> onMessageSend;

        public MessageQueueManager(string command)
        {
            Command = command;
        }

        private Task mTask;

        public void AddItem(T model)
        {
            lock (_lock)
                mCache.Enqueue(model);

            StartNewTask();
        }

        public void Stop()
        {
            isStart = false;
        }

        private void TaskHandler()
        {
            while (isStart)
            {
                // Count takes the lock on each check, so items added during draining are sent in
                // the same pass.
                while (Count > 0)
                {
                    SendMessage();
                    System.Threading.Thread.Sleep(20);
                }
                System.Threading.Thread.Sleep(500);
            }
        }


        private void SendMessage()
        {
            T model;
            lock (_lock)
            {
                // Rechecked here because the earlier Count read took the lock separately.
                if (mCache.Count <= 0)
                    return;
                model = mCache.Dequeue();
            }

            K12SessionFactory.SendMessageToTeacher(
                PackageHelper.MessageToBytes(JsonConvert.SerializeObject(model), this.Command));

            // Raised after the send, on the worker task rather than the caller's thread.
            onMessageSend?.Invoke(model);
        }

        private int Count
        {
            get { lock (_lock) return mCache.Count; }
        }

        private void StartNewTask()
        {
            lock (_lock)
            {
                // A new task is created only when none exists or the previous one has ended, so
                // repeated AddItem calls reuse the running worker.
                if (mTask == null || mTask.IsCanceled || mTask.IsCompleted)
                {
                    mTask = new Task(TaskHandler);
                    mTask.Start();
                }
            }
        }
    }
}
