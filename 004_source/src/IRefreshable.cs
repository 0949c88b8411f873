/// <summary>
/// Contract for any type that can be asked to refresh itself.
/// </summary>
interface IRefreshable
{
    void Refresh();
}
