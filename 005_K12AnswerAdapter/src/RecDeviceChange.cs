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
}
