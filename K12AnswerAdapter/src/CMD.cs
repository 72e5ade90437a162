namespace K12AnswerAdapter
{
    /// <summary>
    /// Command ids written into the frames that BulidCommond builds (values as in ConstantManager).
    /// </summary>
    public enum CMD : byte
    {
        CMD_WKDL = ConstantManager.CMD_ID_WKDL,
        CMD_CLWK = ConstantManager.CMD_ID_CLWK,
        CMD_GDDL = ConstantManager.CMD_ID_GDDL,
        CMD_RCGD = ConstantManager.CMD_ID_RCGD,
        CMD_CMDL = ConstantManager.CMD_ID_CMDL,
        CMD_EXDL = ConstantManager.CMD_ID_EXDL,
        CMD_STNO = ConstantManager.CMD_ID_STNO,
        CMD_DLHZ = ConstantManager.CMD_ID_DLHZ,
        CMD_GTBI = ConstantManager.CMD_ID_GTBI,
        CMD_STBC = ConstantManager.CMD_ID_STBC,
        CMD_GTSI = ConstantManager.CMD_ID_GTSI,
        CMD_HOME = ConstantManager.CMD_ID_HOME,
        CMD_GTUI = ConstantManager.CMD_ID_GTUI,
        CMD_STDI = ConstantManager.CMD_ID_STDI,
        CMD_STBI = ConstantManager.CMD_ID_STBI,
        CMD_SIGC = ConstantManager.CMD_ID_SIGC,
        CMD_CSRS = ConstantManager.CMD_ID_CSRS,
        CMD_BDOK = ConstantManager.CMD_ID_BDOK,
        CMD_WCMD = ConstantManager.CMD_ID_WCMD,
        CMD_RSCM = ConstantManager.CMD_ID_RSCM,
        CMD_ACKE = ConstantManager.CMD_ID_ACKE,
        CMD_ACKO = ConstantManager.CMD_ID_ACKO,
    }
}
