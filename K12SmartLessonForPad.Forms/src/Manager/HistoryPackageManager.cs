/*
 * Keeps recently sent packages in three in-memory caches so that a student who reconnects can be
 * given what it missed. The event handlers fill the caches: data packages that failed for some
 * students go to one cache, control packages to another, and question packages to a third, keyed
 * by command key. Question packages under "40" and "43" also start a re-send task for their failed
 * students. Receipts and hand-ins remove students from those failed lists and tasks, and a teacher
 * disconnection of type 0 or 1 clears everything. The static GetUnsentPackage reads the same
 * static caches, so an instance must be constructed before it is called.
 */
using K12SmartLessonForPad.Data.Dto;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.QuestionModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Handlers;
using K12SmartLessonForPad.Forms.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Caching;

namespace K12SmartLessonForPad.Forms.Manager
{
    public class HistoryPackageManager:IEventHandler<HistoryDataPackageModel>,IEventHandler<HistoryControlPackageModel>,IEventHandler<QuestionHistoryDataPackageModel>,IEventHandler<DisconnectionReasonModel>,IEventHandler<StudentReceiveQuestion>,IEventHandler<StudentHandJsonInfo>
    {
        public HistoryPackageManager()
        {
            // The caches and policies are static but assigned here, so each new instance replaces
            // the caches and drops whatever earlier instances stored.
            mPackageCache = new MemoryCache("PackageCache");
            mConsolePackageCache = new MemoryCache("ConsolePackageCache");
            mQuestionPackageCache = new MemoryCache("QuestionPackageCache");
            // Sliding expirations differ per cache: each entry lives 5, 20 or 45 minutes past its
            // last access.
            mPackageItemPolicy= new CacheItemPolicy();
            mPackageItemPolicy.SlidingExpiration = TimeSpan.FromMinutes(5);
            mQuestionPackageItemPolicy = new CacheItemPolicy();
            mQuestionPackageItemPolicy.SlidingExpiration = TimeSpan.FromMinutes(20);
            mConsolePackageItemPolicy = new CacheItemPolicy();
            mConsolePackageItemPolicy.SlidingExpiration = TimeSpan.FromMinutes(45);
        }

        private static MemoryCache mPackageCache;

        private static MemoryCache mQuestionPackageCache;

        private static MemoryCache mConsolePackageCache;

        private static CacheItemPolicy mPackageItemPolicy;

        private static CacheItemPolicy mQuestionPackageItemPolicy;

        private static CacheItemPolicy mConsolePackageItemPolicy;

        private static SendMessageTaskHandler mSendQuestionTask;

        private static SendMessageTaskHandler mEndQuestionTask;

        public HistoryDataPackageModel EventHandle(HistoryDataPackageModel model)
        {
            try
            {
                // Only packages that failed for at least one student are kept, all under the
                // single key "file". Each one replaces the previous entry, so at most one data
                // package is held.
                if(model.FailKids.Count > 0)
                {
                    mPackageCache.Set("file", model, mPackageItemPolicy);
                    // Caching a data package discards every cached question package. The running
                    // re-send tasks are left as they are.
                    mQuestionPackageCache.ToList().ForEach(p =>
                    {
                        mQuestionPackageCache.Remove(p.Key);
                    });
                }
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error(GetType().Name+":HistoryDataPackageModel", e);
            }
            
            return model;
        }

        public HistoryControlPackageModel EventHandle(HistoryControlPackageModel model)
        {
            try
            {
                string key;
                // Toggle decides the key order, so a command and its opposite share one slot. For
                // example, CommandKey "A", OpposeCommandKey "B", Toggle true gives "A_B".
                // CommandKey "B", OpposeCommandKey "A", Toggle false also gives "A_B", so the
                // later package replaces the earlier one.
                if (model.Toggle)
                {
                    key = model.CommandKey + "_" + model.OpposeCommandKey;
                }
                else
                {
                    key = model.OpposeCommandKey+ "_" + model.CommandKey;
                }
                mConsolePackageCache.Set(key, model, mConsolePackageItemPolicy);
                Console.WriteLine("历史控制包数量:"+ mConsolePackageCache.Count());
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":HistoryControlPackageModel", e);
            }

            return model;
        }

        public QuestionHistoryDataPackageModel EventHandle(QuestionHistoryDataPackageModel evt)
        {
            try
            {
                string key = evt.CommandKey;
                // The package is stored before the branches, so the Get of "40" or "43" below
                // normally returns this same evt.
                mQuestionPackageCache.Set(key, evt, mQuestionPackageItemPolicy);
                if (evt.CommandKey == "40")
                {
                    // Storing "40" evicts "43" and ends both re-send tasks before a new send task
                    // starts for the failed students of "40".
                    mQuestionPackageCache.Remove("43");
                    if (mSendQuestionTask != null)
                    {
                        mSendQuestionTask.EndTask();
                    }

                    if (mEndQuestionTask != null)
                    {
                        mEndQuestionTask.EndTask();
                    }

                    QuestionHistoryDataPackageModel model = mQuestionPackageCache.Get("40") as QuestionHistoryDataPackageModel;
                    if (model != null)
                    {
                        mSendQuestionTask = new SendMessageTaskHandler();
                        mSendQuestionTask.StartQuestion(model.Package, model.FailKids);
                    }
                }
                else if(evt.CommandKey == "43")
                {
                    // The mirror case: storing "43" evicts "40", ends both tasks and starts an end
                    // task for the failed students of "43".
                    mQuestionPackageCache.Remove("40");
                    if (mSendQuestionTask != null)
                    {
                        mSendQuestionTask.EndTask();
                    }

                    if (mEndQuestionTask != null)
                    {
                        mEndQuestionTask.EndTask();
                    }

                    QuestionHistoryDataPackageModel model = mQuestionPackageCache.Get("43") as QuestionHistoryDataPackageModel;
                    if (model != null)
                    {
                        mEndQuestionTask = new SendMessageTaskHandler();
                        mEndQuestionTask.StartQuestion(model.Package, model.FailKids);
                    }
                }

                // Any question package, whatever its key, clears the data package cache.
                mPackageCache.ToList().ForEach(p =>
                {
                    mPackageCache.Remove(p.Key);
                });
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":QuestionHistoryDataPackageModel", e);
            }

            return evt;
        }

        public DisconnectionReasonModel EventHandle(DisconnectionReasonModel evt)
        {
            // Only a teacher disconnection of type 0 or 1 resets state. It empties all three
            // caches and ends both tasks; any other reason returns evt unchanged.
            if (evt.UserType == "T")
            {
                if(evt.Type == 0 || evt.Type == 1)
                {
                    mConsolePackageCache.ToList().ForEach(p =>
                    {
                        mConsolePackageCache.Remove(p.Key);
                    });

                    mPackageCache.ToList().ForEach(p =>
                    {
                        mPackageCache.Remove(p.Key);
                    });

                    mQuestionPackageCache.ToList().ForEach(p =>
                    {
                        mQuestionPackageCache.Remove(p.Key);
                    });

                    if (mSendQuestionTask != null)
                    {
                        mSendQuestionTask.EndTask();
                    }

                    if (mEndQuestionTask != null)
                    {
                        mEndQuestionTask.EndTask();
                    }
                }
            }
            return evt;
        }

        public StudentReceiveQuestion EventHandle(StudentReceiveQuestion evt)
        {
            try
            {
                // Cmd 0 is a receipt handled by the send task alone. Cmd 1 also removes the
                // student from the cached "43" failed list, so GetUnsentPackage will not return
                // "43" to it again.
                if (evt.Cmd == 0)
                {
                    if (mSendQuestionTask != null)
                    {
                        mSendQuestionTask.RemoveKid(evt.Kid);
                    }
                }
                else if (evt.Cmd == 1)
                {
                    if (mEndQuestionTask != null)
                    {
                        mEndQuestionTask.RemoveKid(evt.Kid);
                    }
                    
                    QuestionHistoryDataPackageModel model = mQuestionPackageCache.Get("43") as QuestionHistoryDataPackageModel;
                    if (model != null)
                    {
                        model.FailKids.Remove(evt.Kid);
                    }
                }
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":StudentReceiveQuestion", e);
            }

            return evt;
        }

        public StudentHandJsonInfo EventHandle(StudentHandJsonInfo evt)
        {
            try
            {
                QuestionHistoryDataPackageModel model = mQuestionPackageCache.Get("40") as QuestionHistoryDataPackageModel;
                // A hand-in only counts as receipt of "40" when its version matches the cached
                // package's version: like a receipt it also ends the re-send to that student.
                // Answers to an older question leave FailKids unchanged.
                if (model != null && model.Version == evt.version)
                {
                    model.FailKids.Remove(evt.kid);
                    mSendQuestionTask?.RemoveKid(evt.kid);
                }
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":StudentHandJsonInfo", e);
            }
            
            return evt;
        }

        /// <summary>
        /// Collects the bytes to resend to one student, in a fixed order: data packages, then at
        /// most one question package, then every control package.
        /// </summary>
        public static List<byte[]> GetUnsentPackage(string kid)
        {
            List<byte[]> packages = new List<byte[]>();
            // Iterates a snapshot from ToList, so removing entries inside the loop is allowed.
            foreach (var pInfo in mPackageCache.ToList())
            {
                HistoryDataPackageModel model = pInfo.Value as HistoryDataPackageModel;
                if (model != null)
                {
                    // Each matching package is returned once: the student leaves its FailKids, and
                    // the entry is evicted when that list empties. For example, FailKids {k1} with
                    // kid "k1" yields the package, leaves the list empty and removes the cache
                    // entry.
                    if (model.FailKids.Contains(kid))
                    {
                        packages.Add(model.Package);
                        model.FailKids.Remove(kid);
                        if (model.FailKids.Count <= 0)
                        {
                            mPackageCache.Remove(pInfo.Key);
                        }
                    }
                }
            }

            var qInfo = mQuestionPackageCache.Get("40") as QuestionHistoryDataPackageModel;
            var endqInfo = mQuestionPackageCache.Get("43") as QuestionHistoryDataPackageModel;

            if (qInfo != null)
            {
                // When the student failed "40" and "43" is also cached, only "43" is returned, and
                // only if the student failed it too. The student is then dropped from the end
                // task.
                if (qInfo.FailKids.Contains(kid))
                {
                    if (endqInfo != null)
                    {
                        if (endqInfo.FailKids.Contains(kid))
                        {
                            packages.Add(endqInfo.Package);
                        }

                        if (mEndQuestionTask != null)
                        {
                            mEndQuestionTask.RemoveKid(kid);
                        }
                    }
                    else
                    {
                        // With no "43" cached, "40" is returned and the student is handed to the
                        // send task through AddPassKid.
                        packages.Add(qInfo.Package);
                        mSendQuestionTask.AddPassKid(kid);
                    }
                }
            }
            else if (endqInfo != null && endqInfo.FailKids.Contains(kid))
            {
                packages.Add(endqInfo.Package);
                if (mEndQuestionTask != null)
                {
                    mEndQuestionTask.RemoveKid(kid);
                }
            }

            // Control packages are not filtered by student and are not removed, so every call
            // returns all of them until they expire or a disconnection clears them.
            foreach (var info in mConsolePackageCache.ToList())
            {
                HistoryControlPackageModel model = info.Value as HistoryControlPackageModel;
                if (model != null)
                {
                    packages.Add(model.Package);
                }
            }

            return packages;
        }
    }
}
