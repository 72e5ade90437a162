namespace K12AlroTixWritingPad
{
    /// <summary>
    /// DLL回應
    /// </summary>
    public enum enumReturnState
    {
        /// <summary>
        /// Codes returned by the native library.
        /// </summary>
        Success = 0,//成功
        NotInit = 2101,//未初始化
        NetworkFail = 3001//網絡錯誤
    }
}
