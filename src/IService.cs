/// <summary>
/// Marks the game's services, so that ServiceFactory can hold them in one table.
/// </summary>
public interface IService
{
}
