/*
 * Queues outgoing items and sends them one at a time from a background task. Each item is
 * serialized to JSON and framed with the queue's Command code before it goes to the teacher
 * session. AddItem enqueues under _lock and starts the worker when none is running. The worker
 * drains the queue with a 20 ms pause per item, then polls every 500 ms until Stop clears isStart.
 * onMessageSend fires after each send.
 */
using K12SmartLessonForPad.Forms.SuperSocket;
using K12SmartLesson.Common.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace K12SmartLessonForPad.Forms.Manager
{
    public class MessageQueueManager<T> where T : class
    {
        object _lock = new object();

        bool isStart = true;

        /// <summary>
        /// 发送队列
        /// </summary>
        Queue<T> mCache = new Queue<T>();

        public MessageQueueManager(string command)
        {
            Command = command;
        }
        public string Command { get; private set; }

        Task mTask;

        public event Action<T> onMessageSend;

        /// <summary>
        /// The Queue is locked; adds and the background dequeues share it under _lock.
        /// </summary>
        public void AddItem(T model)
        {
            lock (this._lock)
            {
                mCache.Enqueue(model);
            }
            StartNewTask();
        }

        public void Stop()
        {
            isStart = false;
        }

        private void TaskHandler()
        {
            while (this.isStart)
            {
                while (mCache.Count > 0)
                {
                    SendMessage();
                    System.Threading.Thread.Sleep(20);
                }
                System.Threading.Thread.Sleep(500);
            }
        }

        private void SendMessage()
        {
            T item;
            lock (this._lock)
            {
                // Returns without sending if the queue emptied between the worker's count check
                // and taking the lock.
                if (mCache.Count <= 0)
                    return;

                item = mCache.Dequeue();
            }
            K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(JsonConvert.SerializeObject(item), Command));
            onMessageSend?.Invoke(item);
        }

        private void StartNewTask()
        {
            lock (this._lock)
            {
                // A task that has ended, for example after Stop, is replaced and isStart is set
                // back to true. An AddItem after Stop therefore resumes sending.
                if (this.mTask == null || this.mTask.IsCanceled || this.mTask.IsCompleted)
                {
                    this.isStart = true;
                    this.mTask = new Task(this.TaskHandler);
                    this.mTask.Start();
                }
            }
        }
    }
}
