/*
 * Resends one byte package to a set of receivers every ten seconds from a background task.
 * StartQuestion stores the package, copies the receiver ids and starts the loop. Callers then
 * shrink the set with RemoveKid or mark acknowledgements with AddPassKid; both take mLock, which
 * the loop also holds while sending. Each cycle skips acknowledged receivers and then forgets all
 * acknowledgements. The loop ends when EndTask clears the flag, when the receiver list is empty,
 * or when a newer StartQuestion has replaced mTask.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket;

namespace K12SmartLessonForPad.Forms.Handlers
{
    public class SendMessageTaskHandler
    {
        /// <summary>
        /// The current loop task. Each loop compares its own id with this one, so only the latest
        /// StartQuestion keeps sending.
        /// </summary>
        private Task mTask;

        private bool mIsStart;

        private byte[] mPackage;

        private List<string> mKids;

        private List<string> mPassKids;

        private readonly object mLock = new object();

        /// <summary>
        /// 开启任务
        /// </summary>
        /// <param name="package">数据包</param>
        /// <param name="kids">发送给学生kids</param>
        public void StartQuestion(byte[] package, List<string> kids)
        {
            mPackage = package;
            mKids = new List<string>();
            // Fresh lists for each question, so receivers and acknowledgements from an earlier
            // question do not carry over.
            mPassKids = new List<string>();
            mKids.AddRange(kids);
            // The task is created unstarted and stored before Start, so mTask already holds it
            // when the loop first checks Task.CurrentId.
            mTask = new Task(SendQuestionPackageHandler);
            mIsStart = true;
            mTask.Start();
        }

        /// <summary>
        /// 停止任务
        /// </summary>
        public void EndTask()
        {
            if (mTask != null)
            {
                mIsStart = false;
                // A task that is still sleeping is not disposed; it sees the cleared flag when it
                // wakes and returns.
                if (mTask.Status == TaskStatus.RanToCompletion || mTask.Status == TaskStatus.Faulted || mTask.Status == TaskStatus.Canceled)
                {
                    mTask.Dispose();
                }
            }
        }

        /// <summary>
        /// 移除某个接收者
        /// </summary>
        public void RemoveKid(string kid)
        {
            lock (mLock)
            {
                if (mKids != null && mKids.Contains(kid))
                {
                    mKids.Remove(kid);
                }
            }
        }

        /// <summary>
        /// 添加已经收到某消息
        /// </summary>
        public void AddPassKid(string kid)
        {
            lock (mLock)
            {
                if (mPassKids == null)
                {
                    mPassKids = new List<string>();
                }
                if (!mPassKids.Contains(kid))
                {
                    mPassKids.Add(kid);
                }
            }
        }

        /// <summary>
        /// 发送数据包
        /// </summary>
        private void SendQuestionPackageHandler()
        {
            try
            {
                while (mIsStart)
                {
                    // The first send happens ten seconds after StartQuestion, not at once.
                    Thread.Sleep(10000);
                    // A loop replaced by a later StartQuestion ends here.
                    if (mTask == null || Task.CurrentId != mTask.Id)
                    {
                        return;
                    }
                    // Once RemoveKid has emptied the list, the loop clears the flag and stops.
                    if (mKids == null || mKids.Count <= 0)
                    {
                        mIsStart = false;
                        return;
                    }
                    if (!mIsStart)
                    {
                        return;
                    }
                    lock (mLock)
                    {
                        foreach (string mKid in mKids)
                        {
                            if (mPassKids == null || !mPassKids.Contains(mKid))
                            {
                                K12SessionFactory.SendMessageByKid(mKid, mPackage);
                            }
                        }
                        // An acknowledgement skips only one round: a receiver that acked before
                        // this pass is sent the package again next time unless it acks again.
                        if (mPassKids != null)
                        {
                            mPassKids.Clear();
                        }
                        LoggerManager.LogInstance.Debug("定时发送数据给Kid:" + string.Join(",", mKids));
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }
        }
    }
}
