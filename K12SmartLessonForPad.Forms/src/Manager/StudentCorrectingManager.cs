/*
 * Runs peer correction of student answers for a class, driven entirely by event-bus handlers.
 * While a question is being answered, submissions collect in _answers keyed by kid. When answering
 * ends, the answers and the question are written to a folder named by the answering id, but only
 * if some answer carries a zipPackageName. When the teacher starts correcting, that folder is read
 * back, each answer is assigned to a student who corrects it, and that student is unlocked and
 * sent the answer. Completion, reconnect and stop events then update or clear the allocateKids
 * list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using K12SmartLesson.Common;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.QuestionModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.EventModels;
using K12SmartLessonForPad.Forms.Models.EventModels.CorrectingQuestion;
using K12SmartLessonForPad.Forms.SuperSocket;
using K12SmartLessonForPad.Forms.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace K12SmartLessonForPad.Forms.Manager
{
    /// <summary>
    /// 学生批改管理的代码.
    /// </summary>
    public class StudentCorrectingManager : BasePageManager,
        IEventHandler<DistributeQuestionEventModel>,
        IEventHandler<StudentSubmitAnswer>,
        IEventHandler<CorrectingTypeChangedEventModel>,
        IEventHandler<EndHandQuestionInfo>,
        IEventHandler<StudentSorrectingCompletedModel>,
        IEventHandler<DeviceOnOfflineStatusChanged>
    {
        /// <summary>
        /// 是否开始答题.
        /// </summary>
        private bool isAnswering = false;

        /// <summary>
        /// 布置习题的缓存.
        /// </summary>
        private JObject _currentQuestion = null;

        /// <summary>
        /// Id of the saved answering session being corrected; set only after reading from disk
        /// succeeds, and used by BuildModel as the storage subfolder name.
        /// </summary>
        private string _currentQuestionId = null;

        /// <summary>
        /// 当前班级学生答案的缓存.
        /// </summary>
        private Dictionary<string, StudentHandJsonInfo> _answers = new Dictionary<string, StudentHandJsonInfo>();

        /// <summary>
        /// Item1 is the kid who receives and corrects an answer; Item2.kid is the kid whose answer
        /// it is. It is cleared on a new question, before every allocation and on stop.
        /// </summary>
        private List<Tuple<string, CorrectingStatus>> allocateKids = new List<Tuple<string, CorrectingStatus>>();

        /// <summary>
        /// Created on first use and reused until it is disposed; it is only touched inside
        /// _mainContext.Invoke.
        /// </summary>
        private FrmStudentCorrectingListAnswer _frmStudentCorrectingListAnswer;

        /// <summary>
        /// A class rather than a value in the tuple, so isSubmit can be flipped in place even
        /// though Tuple items are read-only.
        /// </summary>
        public class CorrectingStatus
        {
            public CorrectingStatus(string kid, bool isSubmit)
            {
                this.kid = kid;
                this.isSubmit = isSubmit;
            }

            public string kid { get; set; }

            public bool isSubmit { get; set; }
        }


        /// <summary>
        /// Each subscription routes that event type to the matching EventHandle overload below.
        /// </summary>
        public StudentCorrectingManager()
        {
            //发放题目，用于保存当前题目的信息
            EventBusManager.Instance.Subscribe<DistributeQuestionEventModel>(this);
            //学生提交答案
            EventBusManager.Instance.Subscribe<StudentSubmitAnswer>(this);
            EventBusManager.Instance.Subscribe<CorrectingTypeChangedEventModel>(this);
            EventBusManager.Instance.Subscribe<EndHandQuestionInfo>(this);

            EventBusManager.Instance.Subscribe<StudentSorrectingCompletedModel>(this);

            EventBusManager.Instance.Subscribe<DeviceOnOfflineStatusChanged>(this);
        }

        /// <summary>
        /// Gates both saving answers when answering ends and resending correction work on
        /// reconnect; nothing in this class changes it.
        /// </summary>
        private bool isRecordAnswer = true;

        public DistributeQuestionEventModel EventHandle(DistributeQuestionEventModel evt)
        {
            /*当老师点击发题按钮的时候，会触发事件，系统将题目的内容赋值给_currentQuestion*/
            isAnswering = true;
            // Both lists are reset so submissions and allocations from an earlier question cannot
            // mix with the new one.
            _answers.Clear();
            allocateKids.Clear();
            _currentQuestion = evt.Question;
            return evt;
        }

        /// <summary>
        /// The question file sits next to the answer file; for id "abc" the files are
        /// &lt;storage&gt;/abc/abc and &lt;storage&gt;/abc/Question_abc.
        /// </summary>
        private const string prefixSaveQuestion = "Question_";

        /// <summary>
        /// AddAnswer logs and swallows its own errors, so its result is ignored here.
        /// </summary>
        public StudentSubmitAnswer EventHandle(StudentSubmitAnswer evt)
        {
            /*当有学生提交答案,添加到答案缓存中*/
            AddAnswer(evt.Answer);
            return evt;
        }

        /// <summary>
        /// flag 1 gives each student their own answer, flag 2 passes answers round a ring, and flag
        /// 3 stops correcting; any other flag does nothing.
        /// </summary>
        public CorrectingTypeChangedEventModel EventHandle(CorrectingTypeChangedEventModel evt)
        {
            try
            {
                if (evt.flag == 1 || evt.flag == 2)
                {
                    // On success this replaces _answers and _currentQuestion with the saved
                    // copies, so correcting works on the stored session, not on live memory.
                    var isReadSuccess = ReadCorrectionQuestion(evt.id);
                    if (!isReadSuccess)
                    {
                        SentResponseToTeacher(isReadSuccess, "答题信息已被删除,无法进行批改");
                        return evt;
                    }

                    // Checked after the read, because the count comes from the stored answers.
                    if (_answers.Count <= 0)
                    {
                        SentResponseToTeacher(false, "该场答题没有学生作答");
                        return evt;
                    }

                    // The teacher gets a success reply with an empty message before the window
                    // opens and before any student receives work.
                    SentResponseToTeacher(isReadSuccess, "");
                    _currentQuestionId = evt.id;
                    _mainContext.Invoke(new Action(() =>
                    {
                        var isInit = false;
                        // A closed form is disposed, so it is rebuilt here rather than shown
                        // again.
                        if (this._frmStudentCorrectingListAnswer == null || this._frmStudentCorrectingListAnswer.IsDisposed)
                        {
                            this._frmStudentCorrectingListAnswer = new FrmStudentCorrectingListAnswer(CacheDataFactory.StudentList);
                            isInit = true;
                        }

                        this._frmStudentCorrectingListAnswer.Show();
                        this._frmStudentCorrectingListAnswer.Activate();
                        // A new form is filled through LoadStudents, while a reused one is reset
                        // through Init; both get an empty list.
                        if (isInit)
                        {
                            // 初始化表格
                            _frmStudentCorrectingListAnswer.LoadStudents(new List<string>());
                        }
                        else
                        {
                            _frmStudentCorrectingListAnswer.Init(new List<string>());
                        }
                    }));

                    // 分配学生
                    allocateKids.Clear();
                    var answerList = _answers.Values.ToArray();
                    // With one answer the ring would pair that student with their own answer
                    // anyway, so it falls back to self-correction.
                    if (evt.flag == 1 || _answers.Count <= 1)
                    {
                        foreach (var v in answerList)
                        {
                            allocateKids.Add(new Tuple<string, CorrectingStatus>(v.kid, new CorrectingStatus(v.kid, false)));
                        }
                    }
                    else if (evt.flag == 2)
                    {
                        // Rotation in dictionary order: for answers A, B, C, B gets A's answer and
                        // C gets B's. The line after the loop gives A the last answer, C's,
                        // closing the ring.
                        for (int i = 1; i < answerList.Count(); i++)
                        {
                            var current = answerList[i - 1];
                            var next = answerList[i];
                            allocateKids.Add(new Tuple<string, CorrectingStatus>(next.kid, new CorrectingStatus(current.kid, false)));
                        }

                        // Same dictionary, unchanged since answerList was taken, so this is
                        // answerList's last element.
                        var last = _answers.Values.LastOrDefault();
                        allocateKids.Add(new Tuple<string, CorrectingStatus>(answerList[0].kid, new CorrectingStatus(last.kid, false)));
                    }

                    // Each receiving kid is unlocked and sent the answer they were assigned; an
                    // assignment whose answer kid is missing from _answers is skipped.
                    foreach (var relation in allocateKids)
                    {
                        if (_answers.ContainsKey(relation.Item2.kid))
                        {
                            var model = BuildModel(_currentQuestionId, _answers[relation.Item2.kid]);
                            this.SendToStudent(relation.Item1, model);
                        }
                    }
                }
                else if (evt.flag == 3)
                {
                    // 终止批改
                    StopCorrect();
                    // With allocations cleared and answering already ended, the reconnect handler
                    // returns early and stops resending work.
                    allocateKids.Clear();
                    _mainContext.Invoke(new Action(() =>
                    {
                        if (this._frmStudentCorrectingListAnswer != null && !this._frmStudentCorrectingListAnswer.IsDisposed)
                        {
                            // Closing disposes the form, so the next correction rebuilds it.
                            this._frmStudentCorrectingListAnswer.Close();
                        }
                    }));
                    // 学生端锁定终端
                    QuickSendHelper.SendLockScreen();
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged; messages already sent to the teacher or students stay
                // sent.
                LoggerManager.LogInstance.Error(ex);
            }

            return evt;
        }

        public EndHandQuestionInfo EventHandle(EndHandQuestionInfo evt)
        {
            // A positive EndSecond is only a countdown tick shown on the form; answering ends only
            // when EndSecond is zero or below.
            if (evt.EndSecond > 0)
            {
                _mainContext.Invoke(new Action(() =>
                {
                    if (this._frmStudentCorrectingListAnswer != null && !this._frmStudentCorrectingListAnswer.IsDisposed)
                    {
                        this._frmStudentCorrectingListAnswer.SetCountDown(evt.EndSecond);
                    }
                }));

                return evt;
            }

            try
            {
                // Saving needs a current question and a non-blank id.
                if (isRecordAnswer && _currentQuestion != null && !string.IsNullOrWhiteSpace(evt.ID))
                {
                    // Answers are kept only when at least one has a zipPackageName; without one
                    // nothing is written, and a later correction for this id reports that the
                    // answer data was deleted.
                    var current = _answers.Values.FirstOrDefault(p => !string.IsNullOrWhiteSpace(p.zipPackageName));
                    LoggerManager.LogInstance.Info($"当前答题{current != null}包含主观题");
                    if (current != null)
                    {
                        var id = evt.ID;
                        string targetDiretory = Path.Combine(K12FilePathConstants.UploadStorageFilePath, id);
                        if (!Directory.Exists(targetDiretory)) Directory.CreateDirectory(targetDiretory);
                        // The answer file has the same name as its folder, which is where
                        // ReadCorrectionQuestion looks for it.
                        string path = Path.Combine(targetDiretory, evt.ID);
                        //存储这次答题
                        string jsonString = JsonConvert.SerializeObject(_answers);
                        File.WriteAllText(path, jsonString);
                        Console.WriteLine("---存储答案");

                        string saveCurrentKey = Path.Combine(targetDiretory, prefixSaveQuestion + evt.ID);
                        //存储这次的题目
                        string saveCurrent = JsonConvert.SerializeObject(_currentQuestion);
                        File.WriteAllText(saveCurrentKey, saveCurrent);
                        Console.WriteLine("---存储题目");
                        //存储题目的文件
                        if (_currentQuestion.ContainsKey("fileName"))
                        {
                            var fileName = _currentQuestion["fileName"].ToString();
                            if (!string.IsNullOrWhiteSpace(fileName))
                            {
                                var sourceFile = Path.Combine(K12FilePathConstants.UploadFilePath, fileName);
                                var targetFile = Path.Combine(targetDiretory, fileName);
                                File.Copy(sourceFile, targetFile, true);
                            }
                        }
                        Console.WriteLine("---拷贝题目文件");

                        // 拷贝主观题文件
                        foreach (var v in _answers)
                        {
                            try
                            {
                                //copy file to targetFile
                                if (string.IsNullOrWhiteSpace(v.Value.zipPackageName)) continue;
                                var sourceFile = Path.Combine(K12FilePathConstants.UploadFilePath, v.Value.zipPackageName);
                                var targetFile = Path.Combine(targetDiretory, v.Value.zipPackageName);
                                // Names that resolve outside either folder are skipped; for
                                // example "..\x.zip" resolves above UploadFilePath.
                                if (!IsInsideFolder(K12FilePathConstants.UploadFilePath, sourceFile) || !IsInsideFolder(targetDiretory, targetFile))
                                {
                                    LoggerManager.LogInstance.Error("主观题文件名无效:" + v.Key);
                                    continue;
                                }
                                File.Copy(sourceFile, targetFile, true);
                                Console.WriteLine($"---拷贝答题信息:{targetFile}");
                            }
                            catch (Exception ex)
                            {
                                LoggerManager.LogInstance.Error("拷贝主观题文件出错:" + v.Key);
                                LoggerManager.LogInstance.Error(ex);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }

            // Reached only when answering really ends, whether or not saving worked.
            isAnswering = false;
            return evt;
        }

        /// <summary>
        /// The screen is unlocked first so the student can act on the correction message that
        /// follows.
        /// </summary>
        private void SendToStudent(string sendKid, StudentCorrectiingModel model)
        {
            QuickSendHelper.SendUnlockScreen(sendKid);

            // The answer is wrapped as PadBasicModel type 1 and framed with code "48", the same
            // code the stop and teacher-reply messages use.
            var message = PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new PadBasicModel<StudentCorrectiingModel>(1, model)), "48");
            K12SessionFactory.SendMessageByKid(sendKid, message);
        }

        /// <summary>
        /// Broadcast to every connected client as PadBasicModel type 3 carrying flag 3.
        /// </summary>
        private void StopCorrect()
        {
            K12SessionFactory.SendMessageAllClient(PackageHelper.MessageToBytes(
                   JsonConvert.SerializeObject(new PadBasicModel<CorrectingTypeChangedEventModel>(3, new CorrectingTypeChangedEventModel()
                   {
                       flag = 3,
                   })), "48"));
        }

        /// <summary>
        /// The teacher reply goes out as PadBasicModel type 4 carrying isSuccess and msg.
        /// </summary>
        private void SentResponseToTeacher(bool isSuccess, string msg)
        {
            K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(
                   JsonConvert.SerializeObject(new PadBasicModel<CorrectingResponseModel>(4, new CorrectingResponseModel()
                   {
                       isSuccess = isSuccess,
                       msg = msg
                   })), "48"));
        }

        /// <summary>
        /// 每当一个学生提交答案，服务器便会用到这个方法，如果答案对应的kid已经在缓存中存在，
        /// 则用新的答案替换原来的答案，否则将答案添加到缓存中
        /// </summary>
        /// <param name="handAnswerJson"></param>
        /// <returns></returns>
        private bool AddAnswer(StudentHandJsonInfo handAnswerJson)
        {
            // The last submission from a kid wins. A null answer or null kid throws, and the error
            // is logged and false is returned.
            try
            {
                if (!_answers.ContainsKey(handAnswerJson.kid))
                {
                    _answers.Add(handAnswerJson.kid, handAnswerJson);
                }
                else
                {
                    _answers[handAnswerJson.kid] = handAnswerJson;
                }
                
                Console.WriteLine("==学生提交答案");
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                LoggerManager.LogInstance.Error(ex);

                return false;
            }
        }

        /// <summary>
        /// Puts the question, the answer, the kid and the student's name into one model, then adds
        /// links to the answer's files, which depend on the file extension.
        /// </summary>
        private StudentCorrectiingModel BuildModel(string id, StudentHandJsonInfo evt)
        {
            var model = new StudentCorrectiingModel();

            /*将题目存储在这个类对象中*/
            model.question = _currentQuestion;
            model.answer = evt;
            model.kid = evt.kid;

            /*根据kid找到该学生对象，并把该学生对象的姓名赋为model类对象的name属性*/
            var student = CacheDataFactory.StudentList.FirstOrDefault(p => p.Kid == evt.kid);
            if (student != null)
            {
                model.name = student.Name;
            }

            // Path.GetExtension returns null for a null name and keeps the case as given, so
            // "A.ZIP" goes to the non-zip branch.
            var extensionName = Path.GetExtension(model.answer.zipPackageName);
            string targetDiretory = Path.Combine(K12FilePathConstants.UploadStorageFilePath, id);
            // An unsafe name returns the model with no file links, but the question and answer
            // text are still sent.
            if (!string.IsNullOrWhiteSpace(model.answer.zipPackageName)
                && !IsInsideFolder(targetDiretory, Path.Combine(targetDiretory, model.answer.zipPackageName)))
            {
                LoggerManager.LogInstance.Error("主观题文件名无效:" + evt.kid);
                return model;
            }

            if (extensionName == ".zip")
            {
                var zipfile = Path.Combine(targetDiretory, model.answer.zipPackageName);
                var directoryName = "dir_" + Path.GetFileNameWithoutExtension(model.answer.zipPackageName);
                var dir = Path.Combine(K12FilePathConstants.UploadFilePath, directoryName);
                if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);

                ZipHelper.DecompressFullName(zipfile, dir).ForEach(p =>
                {
                    var subDir = $"{directoryName}/" + Path.GetFileName(p);
                    model.address.Add(K12FilePathConstants.GetFileUrlAddress(subDir, FileNames.STUDENTEXTEN));
                });
            }
            else if (!string.IsNullOrWhiteSpace(model.answer.zipPackageName))
            {
                // A file that is not a zip is linked straight from its storage subfolder, as
                // "<id>/<name>".
                model.address.Add(K12FilePathConstants.GetFileUrlAddress(id+"/"+model.answer.zipPackageName, FileNames.UPLOADFILENAME));
            }

            return model;
        }

        private static bool IsInsideFolder(string baseDir, string path)
        {
            try
            {
                var root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir)
                    .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                var full = Path.GetFullPath(path);
                // The comparison ignores case.
                return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                // Any path that GetFullPath cannot resolve counts as outside the folder.
                return false;
            }
        }

        /// <summary>
        /// Returns false for a blank id, a missing folder or file, JSON that parses to null, or any
        /// exception; the teacher handler turns false into a "deleted" reply.
        /// </summary>
        private bool ReadCorrectionQuestion(string id)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(id))
                {
                    return false;
                }
                string targetDiretory = Path.Combine(K12FilePathConstants.UploadStorageFilePath, id);
                if (!Directory.Exists(targetDiretory))
                {
                    return false;
                }
                string path = Path.Combine(targetDiretory, id);
                string saveCurrentKey = Path.Combine(targetDiretory, prefixSaveQuestion + id);
                if (File.Exists(path) && File.Exists(saveCurrentKey))
                {
                    var jsonString = File.ReadAllText(path);
                    var QuestionJson = File.ReadAllText(saveCurrentKey);
                    // Both fields are replaced before they are checked for null.
                    _answers = JsonConvert.DeserializeObject<Dictionary<string, StudentHandJsonInfo>>(jsonString);
                    _currentQuestion = JsonConvert.DeserializeObject<JObject>(QuestionJson);
                    if (_answers == null || _currentQuestion == null)
                    {
                        LoggerManager.LogInstance.Error("批改:题目/答案解析失败");
                        return false;
                    }
                    if (_currentQuestion.ContainsKey("fileName"))
                    {
                        var fileName = _currentQuestion["fileName"].ToString();
                        if (!string.IsNullOrWhiteSpace(fileName))
                        {
                            var targetFile = Path.Combine(K12FilePathConstants.UploadFilePath, fileName);
                            var sourceFile = Path.Combine(targetDiretory, fileName);
                            // Copies the question file back to UploadFilePath, overwriting any
                            // existing copy.
                            File.Copy(sourceFile, targetFile, true);
                        }
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
                return false;
            }
        }

        private static StudentCorrectingManager _instance;

        /// <summary>
        /// Created on first access and kept for the life of the process; the constructor subscribes
        /// it to the event bus.
        /// </summary>
        public static StudentCorrectingManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new StudentCorrectingManager();
                }
                return _instance;
            }
        }

        public StudentSorrectingCompletedModel EventHandle(StudentSorrectingCompletedModel evt)
        {
            /*标记该kid已提交批改*/
            var allocateKid = allocateKids.FirstOrDefault(p => p.Item1 == evt.kid);
            if (allocateKid != null)
            {
                allocateKid.Item2.isSubmit = true;
            }

            // 结束批改后给上一个kid锁屏
            var session = K12SessionFactory.GetSession(evt.oKid);
            if (session != null)
            {
                QuickSendHelper.SendLockScreen(session);
            }

            return evt;
        }

        public DeviceOnOfflineStatusChanged EventHandle(DeviceOnOfflineStatusChanged evt)
        {
            // Returns early when no question is being answered and nothing is allocated.
            if (!isAnswering && allocateKids.Count == 0)
            {
                return evt;
            }

            if (!isRecordAnswer)
            {
                return evt;
            }

            // Only a student device ("S") that is coming online is handled here.
            if (evt.Type == "S" && evt.IsConnection)
            {
                // 解决隔离后重新连接导致无法发题问题
                var mapItem = allocateKids.FirstOrDefault(p => p.Item1 == evt.Kid);
                // Work is resent only if the kid still has an unfinished assignment whose answer
                // is still cached; a kid that already submitted is not sent work again.
                if (mapItem != null && mapItem.Item2.isSubmit == false && _answers.ContainsKey(mapItem.Item2.kid))
                {
                    var model = BuildModel(_currentQuestionId, _answers[mapItem.Item2.kid]);
                    this.SendToStudent(mapItem.Item1, model);
                }
            }

            return evt;
        }
    }
}
