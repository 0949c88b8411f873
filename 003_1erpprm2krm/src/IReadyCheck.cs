/// <summary>
/// One readiness query returning true or false.
/// </summary>
internal interface IReadyCheck
{
    bool IsReady();
}
