namespace K12AdapterLibrary
{
    /// <summary>
    /// Reason codes the teacher's pad gets in a disconnect ("70" Type), after the
    /// ConnectCloseReasonType codes 0 to 3: NeedActive, the software is not activated for the mode
    /// in use.
    /// </summary>
    public enum RequestCode
    {
        NeedActive = 4
    }
}
