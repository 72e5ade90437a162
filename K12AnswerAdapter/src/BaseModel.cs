using System.Collections.Generic;
using System.Text;

namespace K12AnswerAdapter
{
    /// <summary>
    /// 通用模型基类
    /// </summary>
    public class BaseModel
    {
        /// <summary>
        /// 命令字
        /// </summary>
        public byte Cmd { get; set; }

        /// <summary>
        /// mac地址
        /// </summary>
        public byte[] MacAddress { get; set; }

        /// <summary>
        /// 数据内容
        /// </summary>
        public byte[] ResultData { get; set; }

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool Status { get; set; }

        /// <summary>
        /// 错误消息
        /// </summary>
        public string ErrorMsg { get; set; }
    }

    #region 通用命令模型

    /// <summary>
    /// CMD_ACKO指令模型
    /// </summary>
    public class ACKOModel : BaseModel
    {
        /// <summary>
        /// 设备确认名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 结构体初始化
        /// </summary>
        public ACKOModel()
        {
            // The acknowledgement models use the top command codes, 255 and 254, while the
            // homework and grading models number from 1.
            this.Cmd = 255;
        }
    }

    /// <summary>
    /// CMD_ACKE指令模型
    /// </summary>
    public class ACKEModel : BaseModel
    {
        /// <summary>
        /// 错误编号
        /// </summary>
        public int ErrorCode { get; set; }

        /// <summary>
        /// 结构体初始化
        /// </summary>
        public ACKEModel()
        {
            this.Cmd = 254;
        }
    }
    #endregion

    #region 作业命令模型

    /// <summary>
    /// CMD_WKDL指令模型
    /// </summary>
    public class WKDLModel : BaseModel
    {
        /// <summary>
        /// 作业名称
        /// </summary>
        public string WorkName { get; set; }

        /// <summary>
        /// 题目数量
        /// </summary>
        public int WorkCount { get; set; }

        /// <summary>
        /// 作业类型编号 0是选择题 1是判断题 2是填空题 3是问答题
        /// </summary>
        public int[] WorkType { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="workName"></param>
        /// <param name="workCount"></param>
        /// <param name="workType"></param>
        public WKDLModel(string workName, int workCount, int[] workType)
        {
            // Cmd is fixed per model type, so a consumer can tell the models apart by this byte.
            this.Cmd = 1;
            this.WorkName = workName;
            this.WorkCount = workCount;
            this.WorkType = workType;
        }
    }
    /// <summary>
    /// CMD_CLWK指令模型
    /// </summary>
    public class CLWKModel : BaseModel
    {
        /// <summary>
        /// 德育信作业名称
        /// </summary>
        public string WorkName { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="workName"></param>
        public CLWKModel(string workName)
        {
            this.Cmd = 2;
            this.WorkName = workName;
        }
    }
    /// <summary>
    /// CMD_SDWK指令模型
    /// </summary>
    public class SDWKModel : BaseModel
    {
        #region 附加属性

        /// <summary>
        /// 科目
        /// </summary>
        public int Course { get; set; }

        /// <summary>
        /// 德育信作品名称
        /// </summary>
        public string WorkName { get; set; }

        /// <summary>
        /// 作业题目数量
        /// </summary>
        public int WorkCount { get; set; }

        /// <summary>
        /// 本次上传总包数
        /// </summary>
        public int AllPage { get; set; }

        /// <summary>
        /// 本包序号
        /// </summary>
        public int Page { get; set; }
        
        /// <summary>
        /// 作业学生回答
        /// </summary>
        public List<string> Answers { get; set; }

        /// <summary>
        /// 答案
        /// </summary>
        public List<byte> Result { get; set; }

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public SDWKModel()
        {
            // Submission models get their field values after construction, so only the command
            // code is set here.
            this.Cmd = 3;
        }
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder("[提交作业]");
            // The label says IP, but the value shown is the device address bytes as hex separated
            // by spaces.
            builder.Append("-[IP:"+Common.ByteConvertToHexStr(this.MacAddress, ' ')+"]");
            builder.Append("-[名称:" + this.WorkName + "]");
            builder.Append(string.Format("-[题目总数量:{0}]" ,WorkCount.ToString()));
            builder.Append(string.Format("-[总页数:{0}]", AllPage.ToString()));
            builder.Append(string.Format("-[当前页:{0}]", Page.ToString()));
            // A null answer list is rendered as an empty field rather than throwing.
            if (this.Answers != null)
            {
                builder.Append("-[答案:" + string.Join(",", this.Answers.ToArray()) + "]");
            }
            else
            {
                builder.Append("-[答案:]");
            }
            return builder.ToString();

        }
    }
    #endregion

    #region 互批命令模型

    /// <summary>
    /// CMD_GDDL指令模型
    /// </summary>
    public class GDDLModel : BaseModel
    {
        /// <summary>
        /// 互批信作业名称
        /// </summary>
        public string WorkName { get; set; }

        /// <summary>
        /// 题目数量
        /// </summary>
        public int WorkCount { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="workName"></param>
        /// <param name="workCount"></param>
        public GDDLModel(string workName, int workCount)
        {
            this.Cmd = 4;
            this.WorkName = workName;
            this.WorkCount = workCount;
        }
    }
    /// <summary>
    /// CMD_RCGD指令模型
    /// </summary>
    public class RCGDModel : BaseModel
    {
        /// <summary>
        /// 互批信作业名称
        /// </summary>
        public string WorkName { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="workName"></param>
        public RCGDModel(string workName)
        {
            this.Cmd = 5;
            this.WorkName = workName;
        }
    }
    /// <summary>
    /// CMD_SDGD指令模型
    /// </summary>
    public class SDGDModel : BaseModel
    {
        #region 附加属性

        /// <summary>
        /// 科目
        /// </summary>
        public int Course { get; set; }

        /// <summary>
        /// 互批信作品名称
        /// </summary>
        public string WorkName { get; set; }
        
        /// <summary>
        /// 互批学号
        /// </summary>
        public string StudentNum { get; set; }

        /// <summary>
        /// 作业题目数量
        /// </summary>
        public int WorkCount { get; set; }

        /// <summary>
        /// 本次上传总包数
        /// </summary>
        public int AllPage { get; set; }

        /// <summary>
        /// 本包序号
        /// </summary>
        public int Page { get; set; }

        /// <summary>
        /// 作业教师批改
        /// </summary>
        public List<string> CorrectResult { get; set; }

        /// <summary>
        /// 答案
        /// </summary>
        public List<byte> Result { get; set; }

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public SDGDModel()
        {
            // Peer-grading submissions use code 6, next to the peer-grading download (4) and clear
            // (5).
            this.Cmd = 6;
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder("[提交互批]");
            builder.Append("-[IP:" + Common.ByteConvertToHexStr(this.MacAddress, ' ') + "]");
            builder.Append("-[名称:" + this.WorkName + "]");
            builder.Append("-[批改学号:" + this.StudentNum + "]");
            builder.Append(string.Format("-[题目总数量:{0}]", WorkCount.ToString()));
            builder.Append(string.Format("-[总页数:{0}]", AllPage.ToString()));
            builder.Append(string.Format("-[当前页:{0}]", Page.ToString()));
            // A null grading list is rendered as an empty field, the same as in the homework
            // submission.
            if (this.CorrectResult != null)
            {
                builder.Append("-[答案:" + string.Join(",", this.CorrectResult.ToArray()) + "]");
            }
            else
            {
                builder.Append("-[答案:]");
            }
            return builder.ToString();
        }
    }
    /// <summary>
    /// CMD_CMDL指令模型
    /// </summary>
    public class CMDLModel : BaseModel
    {
        #region 附加属性

        /// <summary>
        /// 选项数量
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// 解析题目号
        /// </summary>
        public int QuestionNo { get; set; }

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public CMDLModel(int count, int questionNo)
        {
            // The count and the question number are taken from the constructor arguments; the
            // command code is fixed at 7.
            this.Cmd = 7;
            this.Count = count;
            this.QuestionNo = questionNo;
        }
    }
    #endregion 

}
