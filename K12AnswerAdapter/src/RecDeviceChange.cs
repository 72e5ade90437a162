namespace K12AnswerAdapter
{
    /// <summary>
    /// 基座状态
    /// </summary>
    public enum BaseStatus
    {
        /// <summary>
        /// 基座插入
        /// </summary>
        BASE_STATUS_ARRIVED = 0,

        /// <summary>
        /// 基座拔除
        /// </summary>
        BASE_STATUS_REMOVED = 1,
    }

    /// <summary>
    /// 基座状态改变事件代理类型
    /// </summary>
    public delegate void DeviceChangedHandler(BaseStatus status);

    /// <summary>
    /// 基座的接收数据的回调代理类型
    /// </summary>
    public delegate void BackDataHandler(byte[] data,int flag);

    /// <summary>
    /// 基座数据的返回状态
    /// </summary>
    public enum ResponseStatus
    { 
        /// <summary>
        /// 应答错误
        /// </summary>
        RES_ERR=0,

        /// <summary>
        /// 返回ACK0
        /// </summary>
        RES_ACKO=1,

        /// <summary>
        /// 返回ACK1
        /// </summary>
        RES_ACKE=2,

        /// <summary>
        /// 返回数据
        /// </summary>
        RES_DATA=3,

        /// <summary>
        /// 超时
        /// </summary>
        RES_TIMEOUT=4,
    }

    /// <summary>
    /// 应答基座数据的代理类型
    /// </summary>
    public delegate void ReceiveDataHandler(ResponseStatus status, BaseModel model);
}
